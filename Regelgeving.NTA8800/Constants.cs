
/*
 * Holds the fixed input values that the NTA 8800 formula classes read, grouped by topic from
 * heating and cooling through ventilation, hot water, heat pumps, PV and solar collectors. Most
 * values are const, which C# copies into each calling assembly when it compiles, so a changed
 * value only takes effect once the callers are rebuilt. Next to many of them sit static fields
 * ending in _calc that start from the const value and can be reassigned while the program runs.
 * Formulas that read a _calc field, such as the cooling emission-loss cap, see such a change;
 * formulas that read the const do not. The class has no methods, so no call order applies beyond
 * its one-time static initialization.
 */
namespace Regelgeving.NTA8800
{
    public static class Constants
    {
        public const double ThresholdHorizontal = 15;
        /// <summary>
        /// Conversion.GetConversionFactor uses this as the numerator of every carrier factor except
        /// its default of 1.
        /// </summary>
        public const double Conversion_kWh = 3.6;
        public const double Conversion_m3 = 35.17;
        public const double ConversionBiomass = 17.2;
        public const double ConversionFuelOil = 37.9;

        /// <summary>
        /// Added to a Celsius value to give kelvin. T_e_ref below is evaluated as 20 + 273 = 293.
        /// </summary>
        public const double T0 = 273; //°C
        /// <summary>
        /// Together with c_a this gives 1.205 × 1005 ≈ 1211 J/(m³·K), the product that
        /// FormulasCooling.Q_C_Thetakoelgrens_in_air_zi_mi multiplies the air flow by.
        /// </summary>
        public const double rho_a_ref = 1.205; //kg/m³
        public const double c_a = 1005; //J/(kg K)
        public const double f_Pren_renheat = 1; //-
        public const double f_Pren_rencold = 1; //-

        public const double a_0 = 1;
        public const double tau_0 = 15;

        public const double f_mod_t = 0.8;
        public const double f_mod_sp = 0.6;
        public const double f_mod_sp_residential = 0.5;
        public const double H_H_int_spec = 2;
        public const double q_HC_int_dir_spec = 180;

        /// <summary>
        /// Each _calc field is set once, when the class is first used, from the const next to it.
        /// Because the field is static, a later reassignment is seen by every reader in the
        /// process.
        /// </summary>
        public static double f_mod_t_calc = f_mod_t;
        public static double f_mod_sp_calc = f_mod_sp;
        public static double f_mod_sp_residential_calc = f_mod_sp_residential;
        public static double H_H_int_spec_calc = H_H_int_spec;
        public static double q_HC_int_dir_spec_calc = q_HC_int_dir_spec;

        public const double q_0_p_woon = 80; //W/m²

        //Opake delen
        public const double h_lr_e = 4.14;
        public const double Delta_Theta_sky = 11;

        //Transparante delen
        public const double alfa_sol = 0.6;
        public static double alfa_sol_calc = alfa_sol;
        public const double b_C_red_wknd = 0.3;

        /// <summary>
        /// This field has no const counterpart, so its starting value of 3 is set only here.
        /// </summary>
        public static double N_P_woon_calc = 3;

        //Zon-ruimte
        public const double a_gl = 0.75;
        public const double F_W = 0.9;
        public const double d_bw = 0.5;
        public const double lambda_gr = 2;
        public const double z_j = 0.5;
        public const double f_u = 0.05;
        public const double u_10 = 5;
        public const double epsilon = 0.0012;

        // Spreiding Unobstructed Height

        public static double f_Delta_U = 1;
        /// <summary>
        /// This is a copy taken from f_Delta_U at type initialization only. Reassigning f_Delta_U
        /// afterwards leaves this field unchanged, so a run that needs another value must set the
        /// _calc field itself.
        /// </summary>
        public static double f_Delta_U_calc = f_Delta_U;

        // Hoogteverschil
        public static double f_H_p = 1;
        /// <summary>
        /// Like f_Delta_U_calc, this is a one-time copy of f_H_p rather than a live link to it.
        /// </summary>
        public static double f_H_p_calc = f_H_p;

        // Total emission
        public const double PipingPartUnheated = 0.15;
        public static double PipingPartUnheated_calc = PipingPartUnheated;

        // loss factor
        public const double f_H_dis_aux_rbl = 0.25;
        public const double Theta_e_ontw = -10; //°C
        public const double Theta_i_ref = 20; //°C
        public const double Theta_ztu_H = 13; //°C
        public const double W_H_gen_gi_aux_fi = 695;
        public const double Beta_dis_si = 1;
        public const double f_special_si = 1;
        public const double Q_H_em_ls_max = 0.15;
        public static double Q_H_em_ls_max_calc = Q_H_em_ls_max;
        /// <summary>
        /// FormulasCooling.Q_C_em_ls_zi_mi passes this to Math.Min as the upper bound of the loss
        /// ratio; it starts at 0.15.
        /// </summary>
        public static double Q_C_em_ls_max_calc = Q_H_em_ls_max;
        // buffer
        public const double Theta_str_a = 16;
        public const double Theta_str_b = 1.1;
        public const double b = 2;
        public const double C_P1_si = 0.25;
        public const double C_P2_si = 0.75;
        public const double f_comp_si = 0.4;
        public const double R_H_max_si = 0.1;
        // utilization factor
        public const double f_prac_gen = 0.95;

        // effective efficiency utilized generation
        public const double DeviceConstantA = 13;
        public const double DeviceConstantAPre2015 = 87.6;
        public const double DeviceConstantB = 0.132;
        public const double DeviceConstantC = 0.4;
        public const double DeviceBnom = 24; //kW
        public const double P_aux_gen_e = 10; //W
        public const double P_aux_gen_v_spec_gas = 1; //W/kW
        public const double P_aux_gen_v_spec_bio = 10; //W/kW
        public const double P_aux_gen_sp_spec_sorp = 10; //W/kW
        public const double P_aux_gen_hs_spec = 10; //W/m²

        // gross system efficiency
        public const double f_H_gen_ctr_gi_min = 0.4;
        // loss during renewable generation part 1
        public const double f_W_el = 1;
        public const double f_W_th = 1;

        public const double Delta_Theta_e_sol_zi_domestic = 8; //K
        public const double Delta_Theta_e_sol_zi_utility = 12; //K

        // Cooling

        //Climate
        public const double Theta_ztu_C = 19; //°C

        // loss factor
        public const double Q_C_em_ls_max = 0.15;

        public const double f_C_dis_aux_rbl = 0.1;
        public const double R_C_max_si = 0.1;
        // utilization factor
        public const double f_prpr_si = 0.9;

        /// <summary>
        /// FormulasCooling.W_ctrl_el_in_si_mi writes its own literal 0.01 rather than reading this
        /// constant, so changing the value here does not change that result.
        /// </summary>
        public const double Sum_P_ctrl_el_si_j = 0.01; //kW

        // Ventilation

        // "Climate"
        public const double f_qV_ODA_req_des = 1;
        public static double f_qV_ODA_req_des_calc = f_qV_ODA_req_des;
        public const double f_qV_argI_in = 1;  // Factor ARGI afwijking
        public static double f_qV_argI_in_calc = f_qV_argI_in;  // Factor ARGI afwijking
        public const double f_qV1_lea_ref = 1;
        public static double f_qV1_lea_ref_calc = f_qV1_lea_ref;
        public const double n_lea = 0.67;
        public const double n_vent = 0.5;
        public const double n_argI = 0.5;
        public const double n_comb = 0.5;
        /// <summary>
        /// Both operands are const, so this is fixed at compile time as 293.
        /// </summary>
        public const double T_e_ref = 20 + T0;
        public const double g = 9.81; //m/s²
        public const double E_V = 1;

        // Ventilation losses
        public const double f_prac_req = 0.95;
        //default Recirculation ration
        public const double PercentageRecirculation = 20; // %
        public const double PercentageFlowRegulation = 80; // %

        // Air Handling Unit
        // Tabel 7.7
        public const double f_lea_AHU = 1.02; //-
        public const double c_a_kWh = 0.000279; // kWh/(m3.K)
        public const double f_ins_AHU = 0.02; //-
        public const double eta_C_AHU = 0.98; //-
        public const double eta_H_AHU = 0.98;

        public const double C_wnd = 0.001;
        public const double C_st = 0.0035;
        public const double C_dw = 0.67;
        public const double u_10_site_max = 3;
        public const double f_prac_vent = 0.9;



        // Domestic hot water

        public const double c = 1; //-

        public const double q_usi_min = 35; //l/(m².d)

        public const double f_HU = 1;
        public const double h_we = 2538.2; // kJ/kg
        public const double rho_air = 1.205; //kg/m³

        //B.6.2 Tabel B.23 Tabel B.24
        public const double Q_W_nd_spec_p = 856; //kWh/m².jr Residential
        public static double Q_W_nd_spec_p_calc = Q_W_nd_spec_p;

        //B.6.2 Tabel B.21
        public const double Ck = 0.2;
        public const double Cb = 0.8;

        //loss factor
        public const double eta_W_em_b = 0.86; // Buisleiding
        public const double eta_W_em_k = 0.36; // Kraan
        public const double P_conv_stb = 30; // W
        public const double eta_W_dis_conv = 0.75; // -
        public const double PW_aux_gen_e = 10; // W

        //utilization factor
        public const double C_W_sh_rcd_T = 0.83;
        public const double f_prac_sh = 0.95;
        public const double beta_W_dis = 1;

        //Effective Efficiency
        public const double f_comp = 0.4;
        public const double R_W_max = 0.1;

        // Heat pump System
        public const double delta_rho_W_add = 80; // W/m²
        public const double rho_water = 1000; //kg/m³
        /// <summary>
        /// FormulasCooling.V_C_dis_si writes 4.20 as a literal instead of reading this field, so
        /// the two must be kept in step by hand.
        /// </summary>
        public const double Cp_water = 4.2; // kJ/(kg.K)
        public const double delta_T_W_water = 50; // K
        public const double tapWaterCirculation = 62.5;
        public const double tapWaterCentralHeated = 67.5;

        public const double h_a = 8; // W/(m².K)

        public const double f_special = 1;

        public const double f_HB = 1.15; // -
        public const double f_rbi_dis = 0.2; // -
        public const double f_W_conv_rbl = 1;

        // "buffer"
        public const double Beta_W_dis_si = 1;
        public const double f_sto_bac_acc = 1; // -
        public const double Theta_W_c_m_high = 60;
        public const double Theta_W_c_m_low = 55;

        // "utilization factor"
        public const double eta_100p = 0.84; // -
        public const double f_Hs_Hi = 1.11;
        public const double f_prac_sol = 0.95; // -
        public const double theta_sto_amb_forf = 13; // °C

        // "Production"
        public const double f_app = 1.08;//firmaspecifieke waarden
        public const double eta_loop = 0.9; // -
        public const double c1 = 100; // J/K
        public const double H_loop_p_std = 5; // m
        public const double H_loop_p_area = 0.5; // m²

        // Variabel HP

        public const double VHP_P_nom = 1.0;
        public const double BWP_temp_low = 24;
        public const double BWP_temp_high = 40;
        public const double BWP_eta_gen_low = 1.15;
        public const double BWP_eta_gen_high = 1.05;
        public const double BWP_COP_low = 3;
        public const double BWP_COP_high = 4;
        public const double eta_W_gen_add_el = 1.0; // 1.00 geen dimensionering binnen EED

        public const double f_dyn = 1;
        public const double f_prac = 1;

        // Lichtdoorlatende delen
        public const double F_CC = 1;
        // Voorwaarden solar heates
        public const double h_TA_i = 0.75; // -
        // Pump Power
        public const double W_pe_spec = 1; //W/m²
        public const double W_pc_spec = 1.5; //W/m²

        // PV
        public const double t_D65_SNA_i = 0.6; // -
        public const double F_D_art = 1; //-
        public const double I_ref = 1; // W/m²
        public const double f_prac_PV = 0.95;

        // Solar collectors
        public const double A_T_i = 2;   //m²
        public const double A_T_e = 7.9;   //m²

        //helperfunction
        public const int tau = 1;
        public const double delta = 3;
        public const double n = 0.3;
        public const double Theta_evap_in = 20;
        public const double Theta_evap_out = 3;


    }
}
