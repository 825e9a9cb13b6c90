using LorsaLin;


namespace Regelgeving.EPA
{
    /// <summary>
    /// Fixed constants for the energy-performance advice calculation. All are static readonly
    /// rather than const, so assemblies that reference them read the value at run time instead of
    /// baking it in at compile time.
    /// </summary>
    public static class Constanten
    {
        #region Inputvariabelen

        //************************************************************************
        //
        // Inputvariabelen
        //
        //************************************************************************

        #region Standaard invoer
        public static readonly double Nel = 0.39; // eilfactor
        #endregion


        #region Design
        /// <summary>
        /// Hgas: Gasstandaard, fysische verbrandingswarde van aardgas = Q_ree in mp
        /// </summary>
        public static readonly double Hgas = 35.17; //MJ/m3

        /// <summary>
        /// Hel: Omzetting van de hoeveelheid MJ naar aantal kWh (1 kWh = 3,60 MJ)
        /// </summary>
        public static readonly double Hel = 3.6; //MJ/kWh

        /// <summary>
        /// Hwarmte: Omzetting van de hoeveelheid J naar kJ, van MJ naar kJ (1 MJ = 1.000 kJ)
        /// </summary>
        public static readonly double Hwarmte = 1000;

        /// <summary>
        /// c: spec warmtecapaciteit water
        /// </summary>
        public static readonly double c = 4.18;

        /// <summary>
        /// Ri: weerstand bij warmteoverdracht
        /// </summary>
        public static readonly double Ri = 0.13;

        /// <summary>
        /// pl: soortelijke massa lucht
        /// </summary>
        public static readonly double pl = 1.2;

        /// <summary>
        /// cl: spec warmtecapaciteit lucht
        /// </summary>
        public static readonly int cl = 1000;

        /// <summary>
        /// nsys_max: maximale ventilatie systemrendement
        /// </summary>
        public static readonly double nsys_max = 1;

        /// <summary>
        /// rb: percentage onbenut buffervat in de woning, 10%
        /// </summary>
        public static readonly double rb = 0.1;

        /// <summary>
        /// roa: percentage onbenut buffervat in de woning, 3%
        /// </summary>
        public static readonly double roa = 0.03;

        /// <summary>
        /// Cconv: Gemiddelde capaciteit liter opslag
        /// </summary>
        public static readonly double Cconv = 68.734;

        /// <summary>
        /// r_ll_tap: correctiefactor leidingverlies ruimteverwarming
        /// </summary>
        public static readonly double r_ll_tap = 0.1;

        /// <summary>
        /// q_kb: ketelefficientie
        /// </summary>
        public static readonly double q_kb = 8164.1;

        /// <summary>
        /// D: 0.61 (D = BB)
        /// </summary>
        public static readonly double D = 0.61;

        /// <summary>
        /// BAD: 0.096 (niet gefixeerd in de FORTRAN code, interpolatie)
        /// </summary>
        public static readonly double BAD = 0.096;


        /// <summary>
        /// Solar fraction held at 1, matching the rwterm_0 rule for collector areas below 2.5 m2,
        /// so the solar term is not reduced for small systems.
        /// </summary>
        public static readonly double z_ze_DST = 1; // zonnefractie (1 overeenkomstig met de rwterm_0 rekenregel met name <2,5 m2)

        /// <summary>
        /// r_ze_DST: correctiefactor zonnesysteem (1 overeenkomstig met de rwterm_0 rekenregel met name <2,5 m2)
        /// </summary>
        public static readonly double r_ze_DST = 1;

        /// <summary>
        /// Qze_tap_opv_DST
        /// </summary>
        public static readonly int Qze_tap_opv_DST = 8360;

        /// <summary>
        /// Qze_tap_col_m2
        /// </summary>
        public static readonly int Qze_tap_col_m2 = 1600;

        #endregion

        #region CentraleVerwarming
        /// <summary>
        /// Ppomp_cv: fixed value, varies to system parameters
        /// Vermogen circulatiepomp, let op: alleen geldig voor kleine CV
        /// </summary>
        public static readonly double Ppomp_cv = 0.06;
        /// <summary>
        /// Pump power for a collective installation. It sits beside Ppomp_cv, which its own summary
        /// limits to small individual CV systems.
        /// </summary>
        public static readonly double Ppomp_cv_coll = 0.1;

        /// <summary>
        /// Per-m3 values for the CV installation. qel_cv is in Ws/m3, so a gas volume in m3 times
        /// 0.88 gives Ws, and dividing by 3600 gives Wh.
        /// </summary>
        public static readonly double qvent_cv = 0.56;
        public static readonly double qel_cv = 0.88; //Ws/m3

        /// <summary>
        /// fixed value, varies to system parameters
        /// qpomp_zb: Vermogen circulatiepomp zonneboiler (ws/m3)
        /// </summary>
        public static readonly double qpomp_zb = 60;

        /// <summary>
        /// Qhulp_el_coll: Vermogen hulpelektriciteit collectieve zonne-energie
        /// </summary>
        public static readonly int Qhulp_el_coll = 500;


        /// <summary>
        /// tpomp_cv
        /// </summary>
        public static readonly double tpomp_cv = 5083;
        /// <summary>
        /// Pump run times in hours per year, one per pump case, all below the 8760 hours in a year.
        /// For example 0.06 kW times 5083 h is about 305 kWh a year for a small CV pump.
        /// </summary>
        public static readonly double tpomp_cv_reg = 2264;
        public static readonly double tpomp_cv_coll = 5088;

        /// <summary>
        /// Reserve factor of 0.8. Multiplying by it keeps 80% of the value it is applied to.
        /// </summary>
        public static readonly double f_reserve = 0.8; //Fixed factor, reserve
        /// <summary>
        /// Solar-boiler pump value for a collective installation, used in place of qpomp_zb (60)
        /// when the system is collective.
        /// </summary>
        public static readonly double qpomp_zb_coll = 13;
        #endregion

        #region SpeciaalElektriciteit

        /// <summary>
        /// Qhulp_el_derden
        /// </summary>
        public static readonly int Qhulp_el_derden = 1400;
        #endregion

        #region Verlichting
        /// <summary>
        /// (c.q., 0.7 * 8.5)
        /// qverlichting
        /// </summary>
        public static readonly double qverlichting = 6;
        #endregion

        #region Zontoestemming
        /// <summary>
        /// fixed value, varies to system parameters
        /// RF_PV:
        /// </summary>
        public static readonly double RF_PV = 0.69;
        /// <summary>
        /// vaste referentie woning: 2800 kWh/jaar
        /// qzon_z_v_jaar
        /// </summary>
        public static readonly double qzon_z_v_jaar = 2800;
        #endregion

        #region Emissie
        /// <summary>
        /// Fixed, varies with type gas
        /// f_CO2_gas: emissie-coëfficient aardgas (Fixed in FORTRAN)
        /// </summary>
        public static readonly double f_CO2_gas = 1.78; // kg/m3

        /// <summary>
        /// Fixed
        /// f_CO2_el: emissie-coëfficient elektra (Fixed in FORTRAN)
        /// </summary>
        public static readonly double f_CO2_el = 0.566; // kg/kWh

        /// <summary>
        /// Fixed
        /// Nel_marg: Aandeel netto elektriciteitsproductie (cv) dat onder CO2-gewicht valt (Fixed in FORTRAN)
        /// </summary>
        public static readonly double Nel_marg = 0.39; //-

        /// <summary>
        /// Fixed, varies with type fossiel brandstof
        /// f_CO2_warmte: emissie-coëfficient warmte (Fixed in FORTRAN)
        /// </summary>
        public static readonly double f_CO2_warmte = 87.7; //kg/GJ ;

        /// <summary>
        /// Qze_rv_m2: Zon thermische energieopbrengst Ruimteverwarming
        /// Zonne-energie voor ruimteverwarming = 320 Wh/(m2.jaar)
        /// </summary>
        public static readonly double Qze_rv_m2 = 320;

        #endregion

        #endregion
    }
}
