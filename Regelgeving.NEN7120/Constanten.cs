namespace Regelgeving.NEN7120 {
    /// <summary>
    /// Fixed inputs of the calculation method, grouped by topic; changing one changes every result
    /// that uses it.
    /// </summary>
    public static class Constanten {

        #region EPG versie 3.6

        public const double a_0 = 1.0;                             // (--)     Waarde voor vastleggen parameter a (-)
        public const double a_H_S_c = 0.5;                         // (--)     Waarde voor vastleggen parameter a_H_Sc (-)
        public const double a_C_S_c = 0.8;                         // (--)     Waarde voor vastleggen parameter a_C_Sc (-)
        public const double t_0 = 15.0;                          // (--)     Waarde voor vastleggen parameter t_0 (-)

        public const double c_red_1 = 1.0;                 //              Waarde voor vastleggen parameter c_red_1 (-)
        public const double c_red_2 = 0.5;                 //              Waarde voor vastleggen parameter c_red_2 (-)
        public const double c_red_3 = 0.075;               //              Waarde voor vastleggen parameter c_red_3 (-)
        /// <summary>
        /// Residential and lodging buildings have separate values for this parameter, as for
        /// t_day_low below; choose by building use.
        /// </summary>
        public const double t_H_hr_low_woning = 10.0;      // (°/h)        Waarde voor vastleggen parameter t_H_hr_low (-)
        public const double t_H_hr_low_logies = 13.0;      // (°/h)        Waarde voor vastleggen parameter t_H_hr_low (-)
        public const double t_day_low_woning = 0.0;        // (h)          Waarde voor vastleggen parameter t_day_low (-)
        public const double t_day_low_logies = 1.0;        // (h)          Waarde voor vastleggen parameter t_day_low (-)

        public const double b_red = 0.3;                         //              Factor [-] voor bepalen warmteverlies naar onverwarmde ruimte of grond

        public const double f_mod_t = 0.8;                       // (--)           Waarde voor vastleggen parameter f_mod_t (-)
        public const double f_mod_sp = 0.5;                      // (--)           Waarde voor vastleggen parameter f_mod_sp (-)

        /// <summary>
        /// The trailing comments on each line give the unit that the calculations assume for that
        /// value.
        /// </summary>
        public const double H_int_spec = 2.0;                    // (m)            Interne vloerhoogte
        public const double T_int_set_H = 20.0;                  // (°C)           Interne stooktemperatuur verwarming
        public const double T_int_set_C = 24.0;                  // (°C)           Interne stooktemperatuur koeling
        public const double T_e_repres = 5.0;                    // (°C)           Representative buitentemperatuur

        /// <summary>
        /// Air density times specific heat gives about 1214.6 J/(m3.K), the heat that one cubic
        /// metre of air carries per kelvin.
        /// </summary>
        public const double p_a = 1.205;                         // (kg/m3)        Dichtheid van lucht
        public const double c_a = 1008.0;                        // (J/(kg.K))     Soortelijke warmte van droge lucht
        /// <summary>
        /// Water: 1000 times 4190 gives 4.19E6 J/(m3.K), the heat that one cubic metre of water
        /// carries per kelvin.
        /// </summary>
        public const double p_w = 1000.0;                        // (kg/m3)        Dichtheid van water*
        public const double c_w = 4190.0;                        // (J/(kg.K))     Soortelijke warmte van water

        //ventilatie

        public const double n_AHU_em = 1.0;                      // (--)           Ventilator efficiency plus motor
        public const double DT_AHU_fans = 2.0;                   // (m)            Drukopbouw binnen ventilator
        public const double DT_H_HRU_fans = 1.0;                 // (m)            Additionele drukopbouw bij gebruik WTW (verwarmingsmodus)
        public const double DT_C_HRU_fans = 1.5;                 // (m)            Additionele drukopbouw bij gebruik WTW (koelmodus)
        /// <summary>
        /// Each pair of specific and minimum power suggests a minimum value for the power; at 0.25
        /// W per dm3/s, the 70 W minimum would hold up to a flow of 280 dm3/s.
        /// </summary>
        public const double P_aux_pu_hd_spec = 0.25;             // (W/(dm3/s))    Waarde voor vastleggen parameter P_aux_pu_hd_spec (-)
        public const double P_aux_pu_hd_min = 70.0;              // (W)            Waarde voor vastleggen parameter P_aux_pu_hd_min (-)
        public const double P_aux_pu_ad_spec = 1.0;              // (W/(dm3/s))    Waarde voor vastleggen parameter P_aux_pu_ad_spec (-)
        public const double P_aux_pu_ad_min = 50.0;              // (W)            Waarde voor vastleggen parameter P_aux_pu_ad_min (-)
        public const double f_aux_pu_hd_ctr = 0.5;               // (--)           Waarde voor vastleggen parameter f_aux_pu_hd_ctr (-)
        public const double f_aux_pu_ad_ctr = 0.3;               // (--)           Waarde voor vastleggen parameter f_aux_pu_ad_ctr (-)

        //verlichting

        public const double P_aux_gen_e = 10.0;                 // (W)            Elektrisch energieverbruik generieke extra componenten
        /// <summary>
        /// P_gen_aux has the same value and description as P_aux_gen_e, so check which name a
        /// formula uses before changing either one.
        /// </summary>
        public const double P_gen_aux = 10.0;                   // (W)            Elektrisch energieverbruik generieke extra componenten
        public const double P_aux_gen_v_spec = 1.0;             // (W)            Specifiek elektrisch energieverbruik centrale hulpapparaten mechanische ventilatie
        public const double P_aux_gen_v_spec_bio = 10.0;        // (W/(dm3/s))    Specifiek elektrisch energieverbruik LTV hulpapparaten mechanische ventilatie
        public const double P_aux_gen_hs_spec = 10.0;           // (W)            Specifiek elektrisch energieverbruik centrale hulpapparaten verwarming
        public const double P_aux_gen_sp_spec = 10.0;           // (W)            Specifiek elektrisch energieverbruik centrale hulpapparaten sanitair
        public const double f_gen_ctr = 1.0;                    // (--)           Regelfactor
        public const double f_gen_ctr_min = 0.4;                // (--)           Minimale regelfactor
        public const double F_C = 1.0;                          // (g/kWh)        CO2-emissiefactor
        /// <summary>
        /// One kWh of electricity counts as 3 kWh of primary energy.
        /// </summary>
        public const double e_P = 3.0;                          // (kWh/kWh)      Omrekeningefficiëntie elektriciteit naar primaire energie

        public const double P_aux_ngen_spec = 2.0;              // (W)            Specifiek elektrisch energieverbruik centrale niet-generieke apparaten

        /// <summary>
        /// Operating time factors differ for non-residential (U) and residential (W) buildings.
        /// </summary>
        public const double t_on_gen_an_U = 1.8;                // (-)            Waarde voor vastleggen parameter t_on_gen_an_U utiliteitsgebouwen (-)

        public const double t_on_gen_an_W = 0.9;                // (-)            Waarde voor vastleggen parameter t_on_gen_an_W woongebouwen (-)

        public const double T_circ = 70.0;                      // (°C)           Circulatie temperatuur
        public const double T_amb = 20.0;                       // (°C)           Omgevingstemperatuur

        public const double f_x = 0.8;                          // (-)            Factor om conversie, distributie en emissie te benaderen bij open haarden
        public const double f_g_adm_nb = 310.0;                 // (W)            Specifiek elektraverbruik gaswarmtepomp
        public const double f_g_W_low_adm_nb = 160.0;           // (W)            Specifiek elektraverbruik lage temperatuur warmtepomp vloerverwarming
        public const double f_ls_adm_nb = 85.0;                 // (Pa)           Drukverlies per zonecircuit
        public const double f_start_W_high_adm_nb = 9000.0;     // (W)            Startverlies circulatiepomp hoge temperatuur
        public const double f_start_W_low_adm_nb = 19500.0;     // (W)            Startverlies vloerverwarming-circulatiepomp lage temperatuur
        public const double A_g_W_lim_adm_nb = 70.0;            // (dm3/s)        Maximum debiet
        public const double A_ls_U_max_adm_nb = 2000.0;         // (--)           Waarde voor vastleggen parameter A_ls_U_max_adm_nb (-)

        public const double f_g_W_high_adm_bb = 248.0;          // (W)            Specifiek elektraverbruik lage temperatuur warmtepomp
        public const double f_g_W_low_adm_bb = 185.0;           // (W)            Specifiek elektraverbruik lage temperatuur warmtepomp vloerverwarming
        public const double f_ls_W_adm_bb = 87.0;               // (Pa)           Drukverlies per zonecircuit
        public const double f_start_W_high_adm_bb = 5844.0;     // (W)            Startverlies circulatiepomp vloerverwarming
        public const double f_start_W_low_adm_bb = 10501.0;     // (W)            Startverlies vloerverwarming-circulatiepomp
        public const double A_g_W_lim_adm_bb = 74.0;            // (dm3/s)        Maximum debiet

        // systeem 5: Centrale lucht-lucht warmtepomp; systeem 6: Split-airco van lucht-lucht-warmtepomptype
        public const double C_EI = 0.84;                        // (SEER/SCOP)     Conversiefactor deel-lastefficiëntie naar jaarefficiëntie
        /// <summary>
        /// Values in this group apply to systems 5 and 6 as named above, not to other heating
        /// systems.
        /// </summary>
        public const double E_aux = 2500.0;                     // (kWh/a)        Elektrische energie hulpwerken
        public const double t_ss = 8.0;                         // (h/a)          Gemiddelde stilstandstijd
        public const double E = 0.9;                            // (-)            Emissiecoëfficiënt
        /// <summary>
        /// Stefan-Boltzmann constant, used with the emission coefficient E for radiation losses.
        /// </summary>
        public const double s = 5.67E-8;                        // (W/(m2.K4))    Stefan-Boltzmann constante
        public const double T_ss = 10.0;                        // (K)            Verwarmingstemperatuursverschil met omgeving
        public const double DT_er = 11.0;                       // (K)            Jaarlijkse uitstralingsverlies in temperatuurverschil
        public const double F_F_ss = 0.25;                      // (m.s)          Thermisch capaciteit per vierkante meter warmteafgiftesoppervlak

        // DHW

        public const double Q_W_nd_spec = 3081.0;               // (J/(m2.K))     Waarde voor vastleggen referentiekoudevraag per m2 (J/(m2.K))
        /// <summary>
        /// The two correction factors add up to 1.0.
        /// </summary>
        public const double C_W_nd_k = 0.2;                     // (--)           Correctiefaktor koudevraag conform artikel [7.8.2] 
        public const double C_W_nd_b = 0.8;                     // (--)           Correctiefaktor koudevraag conform artikel [7.8.2] 
        public const double C_sh_rcd_T = 0.9;                   // (--)           Waarde voor vastleggen parameter C_sh_rcd_T (-)
        public const double T_e_avg = 20;                       // (°C)           Temperatuur van het aangevoerde water
        public const double T_set = 60;                         // (°C)           Temperatuur van het geleverde water
        public const double n_dis_int_sto = 0.03;               // (-)            ReferentiedistributierendemEfficiency distribution circulation loss, internal storage tank

        // koeling

        public const double h_b_grens = 0.36;                                        // (m)            Parameter voor koelplafondhoogte
        /// <summary>
        /// This parameter and h_b_grens and b_b_grens above are limits for the cooling ceiling
        /// geometry, in metres.
        /// </summary>
        public const double h_o_grens = 1.0;                                         // (m)            Parameter voor koelplafondhoogte
        public const double b_b_grens = 3.73;                                        // (m)            Parameter voor maximale koelplafondbreedte
        public const double T_evap_in = 20.0;                                   // (°C)           Internal evaporator temperature
        public const double T_evap_out = 3.0;                                   // (°C)           Temperatuur retourwater
        public const double P_ctr = 2.0;                                        // (W)            Besturingsvermogen
        public const double t_defrost = 455.0;                                  // (h)            Totale ontdooitijd

        //dim

        public const double W_L_spec_woning = 5.0;                                           // (m3/s/((°C).W)) specificiek ventilatieverliescoëfficiënt woongebouw
        public const double W_L_spec_logies = 2.5;                                           // (m3/s/((°C).W)) specificiek ventilatieverliescoëfficiënt logiesfunctie

        // omrekenwaarden
        public const double VerbrandingswaardeAardgas = 35.17;    // (J/m3)          Verbrandingswaarde aardgas (lage waarde)
        public const double VerbrandingswaardeStookolie = 37.9;   // (J/l)           Verbrandingswaarde stookolie
        public const double VerbrandingswaardeHout = 15.5;        // (J/kg)          Verbrandingswaarde hout
        public const double Omrekenwaarde_kWh = 3.6;              // (J/kWh)         Omrekenwaarde tussen Joules en kWh

        //ISSO Opp

        public const double c1 = 1.029;
        public const double c2 = -0.065;
        public const double c3 = -0.245;
        public const double c4 = 0.0018;
        public const double c5 = 0.0215;
        public const double c6 = 0.0;

        //GND

        public const double f_afst = 1.6;                                  // (--)          Afstandsfractie

        /// <summary>
        /// Note that T_W here and T_e_avg in the DHW group hold different values for incoming
        /// water; use the one that belongs to the right group.
        /// </summary>
        public const double T_W = 40;                                      // (°C)          Temperatuur van het aangevoerde water
        public const double T_cw = 10;                                     // (°C)          Temperatuur van het geleverde water


        // NIET IN EPG VERSIE 3.4                        
        public const double n_loop = 0.85;                                      // (-)           Recirculatiefactor nachtstroom
        public const double f_ctr = 1;                                         // (--)          Waarde voor vastleggen parameter f_ctr (-)
        public const double f_ctr_nachtstroom = 0.7;                          // (--)          Waarde voor vastleggen parameter f_ctr_nachtstroom (-)

        /// <summary>
        /// Insulation thickness and pipe diameter are both 0.05 m.
        /// </summary>
        public const double l_iso = 0.05;                                     // (m)           Dikte van de isolatie
        public const double d_iso = 0.05;                                     // (m)           Diameter van de buis
        public const double l_g = 1.75;                                      // (m)           Lengte van de buis

        #endregion
    }
}
