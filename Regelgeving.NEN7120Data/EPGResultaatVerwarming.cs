/*
 * Defines a top-level result record with many twelve-slot arrays, scalar factors, per-carrier
 * arrays and lists, and a list of EPGResultaatVerwarmingSysteem records, plus flat records for
 * Afgifte, Distributie, Hulpenergie and Opwekker entries. The top-level constructor allocates each
 * array separately and builds three per-carrier lists from Enumeratie.Energiedragers(), one entry
 * per carrier in the same order as E_H. Every constructor here only sets starting values, and
 * callers fill in the fields afterwards.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Has twenty-two twelve-slot arrays, all allocated in the constructor, plus scalar factors and
    /// the per-carrier E_H array and lists; the scalars all start at zero.
    /// </summary>
    public class EPGResultaatVerwarming
    {
        public double[] Q_H_nd;
        public double[] Q_H_nd_ruimtes;
        public double[] Q_H_tr;
        public double[] Q_H_tr_ruimtes;
        public double[] Q_H_ve;
        public double[] Q_H_ve_ruimtes;
        public double[] Q_H_i_ruimtes;
        public double[] Q_H_vent_ruimtes;
        public double[] Q_H_int;
        public double[] Q_H_sol;
        public double[] Q_H_ren;
        /// <summary>
        /// n_H_gn is a twelve-slot array, unlike the n_H_em, n_H_dis and n_H_gen fields below,
        /// which hold a single value each.
        /// </summary>
        public double[] n_H_gn; 
        public double[] H_H_tr;
        public double[] H_H_tr_adj;
        public double[] H_H_ve_adj;
        public double q_H_ve_sys;
        public double q_H_ve_spui;
        public double q_H_ve_verbr;
        public double q_H_ve_inf; 
        public double b_H_ve;
        public double F_int_Oc;
        public double F_int_A;
        public double F_int_L;
        public double F_int_V;
        public double F_int_dis;
        public double[] Q_H_sol_trans;
        public double[] Q_H_sol_ntrans;

        public double a_H_red_night;
        public double a_H_red_wknd;

        public double n_H_em;
        public double n_H_dis;
        public double n_H_gen_pref;
        public double n_H_gen_npref1;
        public double n_H_gen_npref2;
        public double F_H_gen_si_gpref;
        public double B_H_gen;

        public double[] W_H_aux_ngen;
        public double[] W_H_aux_gen_pref;
        public double[] W_H_aux_gen_npref1;
        public double[] W_H_aux_gen_npref2;
        public double[] W_H_aux_sol;
        /// <summary>
        /// W_H_aux is a single scalar kept apart from the twelve-slot W_H_aux arrays and the
        /// per-carrier W_H_aux_mi list; nothing in this class keeps it equal to their sum.
        /// </summary>
        public double W_H_aux;

        public double[] E_H;

        public List<EPGResultaatMaandWaardes> E_H_mi;
        public List<EPGResultaatMaandWaardes> E_H_aux_mi;
        public List<EPGResultaatMaandWaardes> W_H_aux_mi;
        public double E_P_H;

        public List<EPGResultaatVerwarmingSysteem> Systemen;

        public EPGResultaatVerwarming()
        {
            // Each array is its own new double[12] with every slot 0.0; H_H_ve_adj is allocated
            // after the W_H_aux arrays, and the order does not matter because each assignment
            // stands alone.
            Q_H_nd = new double[12];
            Q_H_nd_ruimtes = new double[12];
            Q_H_tr = new double[12];
            Q_H_tr_ruimtes = new double[12];
            Q_H_ve = new double[12];
            Q_H_ve_ruimtes = new double[12];
            Q_H_i_ruimtes = new double[12];
            Q_H_vent_ruimtes = new double[12];
            Q_H_int = new double[12];
            Q_H_sol = new double[12];
            Q_H_ren = new double[12];
            n_H_gn = new double[12];
            H_H_tr = new double[12];
            H_H_tr_adj = new double[12];
            Q_H_sol_trans = new double[12];
            Q_H_sol_ntrans = new double[12];
            W_H_aux_ngen = new double[12];
            W_H_aux_gen_pref = new double[12];
            W_H_aux_gen_npref1 = new double[12];
            W_H_aux_gen_npref2 = new double[12];
            W_H_aux_sol = new double[12];
            H_H_ve_adj = new double[12];
            q_H_ve_sys = 0.0;
            q_H_ve_spui = 0.0;
            q_H_ve_verbr = 0.0;
            q_H_ve_inf = 0.0;
            b_H_ve = 0.0;
            F_int_Oc = 0.0;
            F_int_A = 0.0;
            F_int_L = 0.0;
            F_int_V = 0.0;
            F_int_dis = 0.0;

            a_H_red_night = 0.0;
            a_H_red_wknd = 0.0;

            n_H_em = 0.0;
            n_H_dis = 0.0; 
            n_H_gen_pref = 0.0;
            n_H_gen_npref1 = 0.0;
            n_H_gen_npref2 = 0.0;
            F_H_gen_si_gpref = 0.0;
            B_H_gen = 0.0;

            // E_H gets one slot per entry of Enumeratie.Energiedragers(), so it can be indexed in
            // step with the three lists filled below.
            E_H = new double[Enumeratie.Energiedragers().Count];

            E_H_mi = new List<EPGResultaatMaandWaardes>();
            E_H_aux_mi = new List<EPGResultaatMaandWaardes>();
            W_H_aux_mi = new List<EPGResultaatMaandWaardes>();
            // The loop appends one record per carrier to each of the three lists, each record with
            // its own array, so E_H[i], E_H_mi[i], E_H_aux_mi[i] and W_H_aux_mi[i] refer to the
            // same carrier, provided Enumeratie.Energiedragers() yields the same sequence on every
            // call. For example, with five carriers each list holds five records of twelve zero
            // slots.
            foreach (EnergiedragerEnum energiedrager in Enumeratie.Energiedragers())
            {
                E_H_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
                E_H_aux_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
                W_H_aux_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
            }
            W_H_aux = 0.0;

            Systemen = new List<EPGResultaatVerwarmingSysteem>();
        }
    }

    /// <summary>
    /// AfgifteTypes and AfgifteRendementen are two independent lists that start empty; this class
    /// does not tie their lengths or positions together, so any pairing by index is up to the
    /// callers.
    /// </summary>
    public class EPGResultaatVerwarmingAfgifte
    {
        public string Naam;
        public string Type;
        public string Positie;
        public double Ruimtehoogte;
        public double Afgifterendement;
        public bool EigenWaarde;
        public bool IndividueelBemeterd;
        public bool IndividueleRegeling;
        public bool IsLT;

        public List<WarmteAfgifteEnum> AfgifteTypes;
        public List<double> AfgifteRendementen;

        public EPGResultaatVerwarmingAfgifte()
        {
            Naam = String.Empty;
            Type = String.Empty;
            Positie = String.Empty;
            Ruimtehoogte = 0.0;
            Afgifterendement = 0.0;
            EigenWaarde = false;
            IndividueelBemeterd = false;
            IndividueleRegeling = false;
            IsLT = false;

            AfgifteTypes = new List<WarmteAfgifteEnum>();
            AfgifteRendementen = new List<double>();
        }
    }

    /// <summary>
    /// Holds an overall Rendement plus seven component Rendement doubles, all starting at zero; the
    /// class itself does not combine them into the overall value.
    /// </summary>
    public class EPGResultaatVerwarmingDistributie
    {
        public string Naam;
        public string Uitvoering;
        public double Rendement;
        public double RendementIntern;
        public double RendementInternOngecorrigeerd;
        public double RendementInternCorrectie;
        public double RendementInternBuffervat;
        public double RendementExtern;
        public double RendementAfstand;

        public EPGResultaatVerwarmingDistributie()
        {
            Naam = String.Empty;
            Uitvoering = String.Empty;
            Rendement = 0.0;
            RendementIntern = 0.0;
            RendementInternOngecorrigeerd = 0.0;
            RendementInternCorrectie = 0.0;
            RendementInternBuffervat = 0.0;
            RendementExtern = 0.0;
            RendementAfstand = 0.0;
        }
    }

    /// <summary>
    /// Holds coefficients A, B, C and B_nom, several scalar inputs and a twelve-slot W_H_aux_gen
    /// array, labelled by the Opwekker string; everything starts at zero or empty.
    /// </summary>
    public class EPGResultaatVerwarmingHulpenergie
    {
        public string Opwekker;
        public double A;
        public double B;
        public double C;
        public double B_nom;
        public double E_H;
        public double f_P_del;
        public double[] W_H_aux_gen;

        public double m_Min;
        public double P_H_aux_gen_E;
        public double P_H_aux_gen_spec;
        public double f_H_gen_ctr;

        public EPGResultaatVerwarmingHulpenergie()
        {
            Opwekker = String.Empty;
            A = 0.0;
            B = 0.0;
            C = 0.0;
            B_nom = 0.0;
            E_H = 0.0;
            f_P_del = 0.0;
            W_H_aux_gen = new double[12];

            m_Min = 0.0;
            P_H_aux_gen_E = 0.0;
            P_H_aux_gen_spec = 0.0;
            f_H_gen_ctr = 0.0;
        }
    }

    /// <summary>
    /// BinnenEPCschil is a nullable bool that starts at null, so callers can tell "not set" apart
    /// from an explicit false; the other flags start false and the enums start at Onbekend.
    /// </summary>
    public class EPGResultaatVerwarmingOpwekker
    {
        public string Naam;
        public string Type;
        public VerwarmingstoestelEnum ToestelType;
        public string Aanvoertemperatuur;
        public bool? BinnenEPCschil;
        public EnergiedragerEnum Energiedrager;
        public double Opwekkingsrendement;
        public double Energiefractie;
        public bool EigenWaarde;
        public bool AdditioneelToestel;
        public bool Gelijkwaardigheidsverklaring;
        public bool Waakvlam;
        public WarmtepompTypeEnum WarmtepompBron;
        public bool Warmtepompkeur;
        public double ElektrVermogenWKK;
        public bool HReLabel;
        public bool BouwjaarWKKNa2006;
        public double eHchpTh;
        public double eHchpEl;
        public double PHgen;
        public bool PHgenForfaitair;
        public double BetaHgen;

        public EPGResultaatVerwarmingOpwekker()
        {
            Naam = String.Empty;
            Type = String.Empty;
            ToestelType = VerwarmingstoestelEnum.Onbekend;
            Aanvoertemperatuur = String.Empty;
            BinnenEPCschil = null;
            Energiedrager = EnergiedragerEnum.Onbekend;
            Opwekkingsrendement = 0.0;
            Energiefractie = 0.0;
            EigenWaarde = false;
            AdditioneelToestel = false;
            Gelijkwaardigheidsverklaring = false;
            Waakvlam = false;
            WarmtepompBron = WarmtepompTypeEnum.Onbekend;
            Warmtepompkeur = false;
            ElektrVermogenWKK = 0.0;
            HReLabel = false;
            BouwjaarWKKNa2006 = false;
            eHchpTh = 0.0;
            eHchpEl = 0.0;
            PHgen = 0.0;
            PHgenForfaitair = false;
            BetaHgen = 0.0;
        }
    }
}
