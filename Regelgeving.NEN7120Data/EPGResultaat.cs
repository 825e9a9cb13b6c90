/*
 * Defines the result tree of an energy performance calculation. EPGResultaat is the root, holding
 * one sub-result object per area (Verwarming through Productie), building data in Gebouw, zone and
 * solar collector lists, and the overall totals and label strings. The constructor creates the
 * sub-results, the building object and most lists up front, so callers can write into nested
 * members directly. Arrays sized by Enumeratie.Energiedragers().Count hold one slot per energy
 * carrier. Twelve-slot arrays follow the monthly layout documented in EPGResultaatRuimte, January
 * at index 0. Most classes here expose public fields; EPGResultaat and EPGResultaatKoelSysteem
 * wrap private fields in plain get/set properties, and no type validates what is written.
 */
using System;
using System.Collections.Generic;
using Regelgeving.NEN8088;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaat
    {
        private EPGResultaatVerwarming mVerwarming;
        private EPGResultaatBevochtiging mBevochtiging;
        private EPGResultaatKoeling mKoeling;
        private EPGResultaatOntvochtiging mOntvochtiging;
        private EPGResultaatTapwater mTapwater;
        private EPGResultaatVentilatie mVentilatie;
        private EPGResultaatVerlichting mVerlichting;
        private EPGResultaatHulpenergie mHulpenergie;
        private EPGResultaatProductie mProductie;

        // EPC resultaten

        private double mToelaatbaar;
        /// <summary>
        /// Both totals start at 0 and are only changed through the Toelaatbar and Totaal
        /// properties.
        /// </summary>
        private double mTotaal;

        // Gebouwkenmerken

        private EPGResultaatGebouw mGebouw;

        // Klimatiseringszones

        private List<EPGResultaatKlimatiseringszone> mKlimatiseringszones;

        // Rekenzones

        private List<RekenzoneMetId> mRekenzones;

        // ZonnecollectorSystemen (hoofdstuk 4.5)

        private List<EPGResultaatZonnecollectorSysteem> mZonnecollectorSystemen;

        // EPC waarden

        private double mEPC;

        private double mEPCeis;
        private String mEPCfunctie;

        /// <summary>
        /// Has one slot per energy carrier. The length is fixed when the result is constructed,
        /// from the count Enumeratie.Energiedragers() returns at that moment.
        /// </summary>
        private double[] mEP_tot_ci;

        private double mE_nEPus_el;
        private double[] mCO2_tot_ci;

        private double mGebruiksoppervlakte;
        private double mVerliesoppervlakte;

        /// <summary>
        /// Both strings start as empty strings, not null, so a result with no label can be tested
        /// with a length or String.IsNullOrEmpty check.
        /// </summary>
        private String mDefinitiefEnergielabel;
        private String mCSJ_Codering;

        /// <summary>
        /// Builds every sub-result before any calculation runs. A result that is never filled
        /// therefore reports zeros, empty strings, empty lists and an EPC of 99 instead of throwing
        /// on null members.
        /// </summary>
        public EPGResultaat()
        {
            mVerwarming = new EPGResultaatVerwarming();
            mBevochtiging = new EPGResultaatBevochtiging();
            mKoeling = new EPGResultaatKoeling();
            mOntvochtiging = new EPGResultaatOntvochtiging();
            mTapwater = new EPGResultaatTapwater();
            mVentilatie = new EPGResultaatVentilatie();
            mVerlichting = new EPGResultaatVerlichting();
            mHulpenergie = new EPGResultaatHulpenergie();
            mProductie = new EPGResultaatProductie();

            mToelaatbaar = 0.0;
            mTotaal = 0.0;

            mGebouw = new EPGResultaatGebouw();

            mKlimatiseringszones = new List<EPGResultaatKlimatiseringszone>();

            mZonnecollectorSystemen = new List<EPGResultaatZonnecollectorSysteem>();

            // Worst case
            mEPC = 99;

            mEPCeis = 0.0;
            mEPCfunctie = String.Empty;

            // Uses the same sizing as the CO2 array below, giving both one element per energy
            // carrier.
            mEP_tot_ci = new double[Enumeratie.Energiedragers().Count];

            mE_nEPus_el = 0.0;
            mCO2_tot_ci = new double[Enumeratie.Energiedragers().Count];

            mGebruiksoppervlakte = 0.0;
            mVerliesoppervlakte = 0.0;

            mDefinitiefEnergielabel = String.Empty;
            mCSJ_Codering = String.Empty;
        }

        public EPGResultaatVerwarming Verwarming 
        {
            get { return mVerwarming; }
            set { mVerwarming = value; }
        }

        public EPGResultaatBevochtiging Bevochtiging 
        {
            get { return mBevochtiging; }
            set { mBevochtiging = value; }
        }

        public EPGResultaatKoeling Koeling 
        {
            get { return mKoeling; }
            set { mKoeling = value; }
        }

        public EPGResultaatOntvochtiging Ontvochtiging
        {
            get { return mOntvochtiging; }
            set { mOntvochtiging = value; }
        }

        public EPGResultaatTapwater Tapwater 
        {
            get { return mTapwater; }
            set { mTapwater = value; }
        }

        public EPGResultaatVentilatie Ventilatie 
        {
            get { return mVentilatie; }
            set { mVentilatie = value; }
        }

        public EPGResultaatVerlichting Verlichting 
        {
            get { return mVerlichting; }
            set { mVerlichting = value; }
        }

        public EPGResultaatHulpenergie Hulpenergie 
        {
            get { return mHulpenergie; }
            set { mHulpenergie = value; }
        }

        public EPGResultaatProductie Productie 
        {
            get { return mProductie; }
            set { mProductie = value; }
        }

        public double Toelaatbar 
        {
            get { return mToelaatbaar; }
            set { mToelaatbaar = value; }
        }
        public double Totaal 
        {
            get { return mTotaal; }
            set { mTotaal = value; }
        }

        public EPGResultaatGebouw Gebouw 
        {
            get { return mGebouw; }
            set { mGebouw = value; }
        }

        public List<EPGResultaatKlimatiseringszone> Klimatiseringszones
        {
            get { return mKlimatiseringszones; }
            set { mKlimatiseringszones = value; }
        }

        public List<RekenzoneMetId> Rekenzones
        {
            get { return mRekenzones; }
            set { mRekenzones = value; }
        }

        public List<EPGResultaatZonnecollectorSysteem> ZonnecollectorSystemen
        {
            get { return mZonnecollectorSystemen; }
            set { mZonnecollectorSystemen = value; }
        }

        public double EPC 
        {
            get { return mEPC; }
            set { mEPC = value; }
        }

        public double EPCeis
        {
            get { return mEPCeis; }
            set { mEPCeis = value; }
        }

        public String EPCfunctie
        {
            get { return mEPCfunctie; }
            set { mEPCfunctie = value; }
        }

        public double[] EP_tot_ci
        {
            get { return mEP_tot_ci; }
            set { mEP_tot_ci = value; }
        }

        public double E_nEPus_el
        {
            get { return mE_nEPus_el; }
            set { mE_nEPus_el = value; }
        }

        public double[] CO2_tot_ci
        {
            get { return mCO2_tot_ci; }
            set { mCO2_tot_ci = value; }
        }

        public double Gebruiksoppervlakte 
        {
            get { return mGebruiksoppervlakte; }
            set { mGebruiksoppervlakte = value; }
        }
        public double Verliesoppervlakte 
        {
            get { return mVerliesoppervlakte; }
            set { mVerliesoppervlakte = value; }
        }

        public String DefinitiefEnergielabel 
        {
            get { return mDefinitiefEnergielabel; }
            set { mDefinitiefEnergielabel = value; }
        }

        public String CSJ_Codering
        {
            get { return mCSJ_Codering; }
            set { mCSJ_Codering = value; }
        }
    }

    public class EPGResultaatBevochtiging
    {
        /// <summary>
        /// Has one slot per energy carrier, like the other per-carrier arrays. Q_hum_nd is not set
        /// in the constructor and starts at 0 as a field default.
        /// </summary>
        public double[] E_hum;
        public double E_P_hum;

        public double Q_hum_nd;

        public EPGResultaatBevochtiging()
        {
            E_hum = new double[Enumeratie.Energiedragers().Count];
            E_P_hum = 0.0;
        }
    }

    public class EPGResultaatRuimteScheiding
    {
        public String Naam;
        public BegrenzingTypeEnum Begrenzing;

        public double A;
        public double U;
        public double f;

        public double Ti;
        public double Te;
        public double Ta;

        /// <summary>
        /// HT is a single value per separating construction, whereas EPGResultaatRuimte keeps a
        /// twelve-slot H_T.
        /// </summary>
        public double HT;

        public EPGResultaatRuimteScheiding()
        {
            Naam = String.Empty;
            // Ta is the only temperature given a start value here; Ti and Te keep the field
            // default of 0.
            Ta = -273;
        }
    }

    public class EPGResultaatRuimte
    {
        public String Naam;

        /// <summary>
        /// Ag, both Ti values and the scalars qi, z, qv and fv are not set in the constructor and
        /// start at 0.
        /// </summary>
        public double Ag;

        public double Ti_hoog;
        public double Ti_laag;

        // Maandelijkse verliezen en winsten
        // 0 = januari, ..., 11 = december

        public double[] Q_T;
        public double[] Q_V;

        public double[] Q_gain;

        // Gebruikersafhankelijk
        public double[] Phi_T_hoog;
        public double[] Phi_T_laag;

        public double[] Phi_i;
        public double[] Phi_vent;

        public double[] H_T;

        public double qi;
        public double z;
        public double qv;
        public double fv;

        /// <summary>
        /// Holds the separating constructions of this room as EPGResultaatRuimteScheiding items. It
        /// starts empty and is filled by the code that builds the room result.
        /// </summary>
        public List<EPGResultaatRuimteScheiding> Scheidingsconstructies;

        /// <summary>
        /// Allocates twelve zeroed slots for each of the eight monthly arrays, so they can be
        /// indexed by month straight away.
        /// </summary>
        public EPGResultaatRuimte()
        {
            Naam = String.Empty;

            Q_T = new double[12];
            Q_V = new double[12];
            Q_gain = new double[12];
            Phi_T_hoog = new double[12];
            Phi_T_laag = new double[12];
            Phi_i = new double[12];
            Phi_vent = new double[12];
            H_T = new double[12];

            Scheidingsconstructies = new List<EPGResultaatRuimteScheiding>();
        }
    }

    public class EPGResultaatGebouw
    {
        public String Naam;
        public String Uitvoering;
        public int Bouwjaar;
        public int Renovatiejaar;
        /// <summary>
        /// Starts false, with Renovatiejaar at 0, so a building with no renovation year reports
        /// neither.
        /// </summary>
        public bool RenovatiejaarMag;

        /// <summary>
        /// All four building classifications start at their Onbekend value until the calculation
        /// fills them in.
        /// </summary>
        public WoningtypeEnum Woningtype;
        public DaktypeEnum Daktype;
        public VerdiepingEnum Verdieping;
        public GeveltypeEnum Geveltype;

        public double Lengte;
        public double Breedte;
        public double Hoogte;

        /// <summary>
        /// This list is separate from EPGResultaat.Klimatiseringszones. Each constructor creates
        /// its own, so adding to one does not show up in the other.
        /// </summary>
        public List<EPGResultaatKlimatiseringszone> Klimatiseringszones;

        public EPGResultaatGebouw()
        {
            Naam = String.Empty;
            Uitvoering = String.Empty;

            Bouwjaar = 0;
            Renovatiejaar = 0;
            RenovatiejaarMag = false;

            Woningtype = WoningtypeEnum.Onbekend;
            Daktype = DaktypeEnum.Onbekend;
            Verdieping = VerdiepingEnum.Onbekend;
            Geveltype = GeveltypeEnum.Onbekend;

            Lengte = 0.0;
            Breedte = 0.0;
            Hoogte = 0.0;

            Klimatiseringszones = new List<EPGResultaatKlimatiseringszone>();
        }
    }

    public class EPGResultaatGebruiksfunctie
    {
        public String Naam;
        public GebruiksfunctieEnum Gebruiksfunctie;
        public String Type;
        public String Subtype;
        public double Gebruiksoppervlakte;
        /// <summary>
        /// Kept alongside Gebruiksoppervlakte as a second area figure; both start at 0 and are set
        /// independently.
        /// </summary>
        public double GebruiksoppervlakteIncl;
        public double Verliesoppervlakte;

        public EPGResultaatGebruiksfunctie()
        {
            Naam = String.Empty;
            Gebruiksfunctie = GebruiksfunctieEnum.Onbekend;
            Type = String.Empty;
            Subtype = String.Empty;

            Gebruiksoppervlakte = 0.0;
            GebruiksoppervlakteIncl = 0.0;
            Verliesoppervlakte = 0.0;
        }
    }

    public class EPGResultaatHulpenergie
    {
        /// <summary>
        /// These lists start empty and grow independently. Nothing ties index i of Energiedrager to
        /// index i of W_aux_tot or the W_ lists, so code that reads them in parallel depends on
        /// writers adding to each in the same order.
        /// </summary>
        public List<EnergiedragerEnum> Energiedrager;

        public List<double> W_aux_tot;

        public List<double> W_H_aux;
        public List<double> W_hum_aux;
        public List<double> W_C_aux;
        public List<double> W_dhum_aux;
        public List<double> W_W_aux;

        public EPGResultaatHulpenergie()
        {
            Energiedrager = new List<EnergiedragerEnum>();

            W_aux_tot = new List<double>();

            W_H_aux = new List<double>();
            W_hum_aux = new List<double>();
            W_C_aux = new List<double>();
            W_dhum_aux = new List<double>();
            W_W_aux = new List<double>();
        }
    }

    public class EPGResultaatInstallatie
    {
        public String Naam;
        public String Type;

        public EPGResultaatInstallatie()
        {
            Naam = String.Empty;
            Type = String.Empty;
        }
    }

    public class EPGResultaatKlimatiseringszone
    {
        public String Naam;
        public double Gebruiksoppervlakte;

        /// <summary>
        /// Holds Guids of the same type as RekenzoneMetId.Id. Nothing here checks that each one
        /// matches an entry of EPGResultaat.Rekenzones.
        /// </summary>
        public List<Guid> RekenzoneIds;

        public List<EPGResultaatInstallatie> Installaties;

        public EPGResultaatKlimatiseringszone()
        {
            Naam = String.Empty;
            Gebruiksoppervlakte = 0.0;

            RekenzoneIds = new List<Guid>();

            Installaties = new List<EPGResultaatInstallatie>();
        }
    }

    public class EPGResultaatKoeling
    {
        /// <summary>
        /// Each of these arrays is allocated with twelve slots in the constructor, matching the
        /// monthly layout of the room results.
        /// </summary>
        public double[] Q_C_nd;
        public double[] Q_C_tr;
        public double[] Q_C_ve;
        public double[] Q_C_sol;
        public double[] Q_C_sol_trans;
        public double[] Q_C_sol_ntrans;
        public double[] n_C_ls;
        public double[] H_C_tr;
        public double[] H_C_tr_adj;
        public double[] H_C_ve_adj;

        public double[] q_C_ve_sys;
        public double[] q_C_ve_spui;
        public double[] q_C_ve_verbr;
        public double[] q_C_ve_inf;
        /// <summary>
        /// This and the efficiency and factor scalars below are single values for the whole cooling
        /// result and start at 0.
        /// </summary>
        public double b_C_ve;

        public double a_C_red;
        public double n_C_em;
        public double n_C_dis;
        public double n_C_gen_pref;
        public double n_C_gen_npref;
        public double F_C_gen_si_gpref;
        public double B_C_gen;
        public double[] W_C_aux_ngen;
        public double[] W_C_aux_gen_pref;
        public double[] W_C_aux_gen_npref1;
        public double[] W_C_aux_gen_npref2;
        public double[] W_C_aux;
        /// <summary>
        /// E_C and E_SC each have one slot per energy carrier; the twelve-slot W_C_aux arrays above
        /// are a separate monthly dimension.
        /// </summary>
        public double[] E_C;
        public double[] E_SC;

        /// <summary>
        /// Each of these lists receives one entry per energy carrier in the constructor, so it is
        /// never empty after construction.
        /// </summary>
        public List<EPGResultaatMaandWaardes> E_C_mi;
        public List<EPGResultaatMaandWaardes> W_C_aux_mi;
        public List<EPGResultaatMaandWaardes> E_SC_mi;

        public double E_P_C;
        public double E_P_SC;

        public List<EPGResultaatKoelSysteem> Systemen;

        public EPGResultaatKoeling()
        {
            Q_C_nd = new double[12];
            Q_C_tr = new double[12];
            Q_C_ve = new double[12];
            Q_C_sol = new double[12];
            Q_C_sol_trans = new double[12];
            Q_C_sol_ntrans = new double[12];
            n_C_ls = new double[12];
            H_C_tr = new double[12];
            H_C_tr_adj = new double[12];
            W_C_aux_ngen = new double[12];
            W_C_aux_gen_pref = new double[12];
            W_C_aux_gen_npref1 = new double[12];
            W_C_aux_gen_npref2 = new double[12];
            W_C_aux = new double[12];

            H_C_ve_adj = new double[12];
            q_C_ve_sys = new double[12];
            q_C_ve_spui = new double[12];
            q_C_ve_verbr = new double[12];
            q_C_ve_inf = new double[12];

            b_C_ve = 0.0;

            a_C_red = 0.0;
            n_C_em = 0.0;
            n_C_dis = 0.0;
            n_C_gen_pref = 0.0;
            n_C_gen_npref = 0.0;
            F_C_gen_si_gpref = 0.0;
            B_C_gen = 0.0;

            E_C = new double[Enumeratie.Energiedragers().Count];
            E_SC = new double[Enumeratie.Energiedragers().Count];

            E_C_mi = new List<EPGResultaatMaandWaardes>();
            W_C_aux_mi = new List<EPGResultaatMaandWaardes>();
            E_SC_mi = new List<EPGResultaatMaandWaardes>();

            // Builds the three per-carrier lists in the order Energiedragers() yields. Each entry
            // records its own carrier, so an entry can be found by its Energiedrager field as well
            // as by its position.
            foreach (EnergiedragerEnum energiedrager in Enumeratie.Energiedragers())
            {
                E_C_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
                W_C_aux_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
                E_SC_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
            }

            E_P_C = 0.0;
            E_P_SC = 0.0;

            // Systemen starts empty; each cooling system found by the calculation is added as an
            // EPGResultaatKoelSysteem.
            Systemen = new List<EPGResultaatKoelSysteem>();
        }
    }

    public class EPGResultaatKoelingAfgifte
    {
        public String Naam;
        public String Type;
        public double Afgifterendement;
        /// <summary>
        /// Both flags start false, so a new emission entry has no own value and is not marked HT.
        /// </summary>
        public bool EigenWaarde;
        public bool HT;

        public EPGResultaatKoelingAfgifte()
        {
            Naam = String.Empty;
            Type = String.Empty;
            Afgifterendement = 0.0;
            EigenWaarde = false;
            HT = false;
        }
    }

    public class EPGResultaatKoelingDistributie
    {
        public String Naam;
        public String Uitvoering;
        /// <summary>
        /// All four efficiency fields start at 0, so an entry that is never filled reports an
        /// efficiency of 0 rather than a neutral value.
        /// </summary>
        public double Rendement;
        public double RendementIntern;
        public double RendementExtern;
        public double RendementAfstand;

        public EPGResultaatKoelingDistributie()
        {
            Naam = String.Empty;
            Uitvoering = String.Empty;
            Rendement = 0.0;
            RendementIntern = 0.0;
            RendementExtern = 0.0;
            RendementAfstand = 0.0;
        }
    }

    public class EPGResultaatKoelingOpwekker
    {
        public String Naam;
        /// <summary>
        /// SysteemType starts at KoelsysteemEnum.Geen while Energiedrager starts at Onbekend, so a
        /// new generator reads as having no system of an unknown carrier.
        /// </summary>
        public KoelsysteemEnum SysteemType;
        public EnergiedragerEnum Energiedrager;
        public double Vermogen;
        public double Opwekkingsrendement;
        public bool EigenWaarde;
        /// <summary>
        /// These two are nullable and start null, a third state apart from true and false. Reading
        /// them needs a HasValue check or a comparison with true or false.
        /// </summary>
        public bool? GeslotenCircuit;
        public bool? DrogeKoeler;
        public bool AdditioneelToestel;
        public double ElektrVermogenWKK;
        public bool HReLabel;
        public bool BouwjaarWKKNa2006;
        public double eCchpTh;
        public double eCchpEl;
        /// <summary>
        /// Has its own twelve slots per generator, separate from the W_C_aux arrays on
        /// EPGResultaatKoeling.
        /// </summary>
        public double[] W_C_aux_gen;
        public double P_C_aux_ngen_spec;
        public double P_C_aux_gen_spec;
        public double P_C_aux_gen_source;
        public double f_C_gen_ctr;
        public bool Gelijkwaardigheidsverklaring;

        public EPGResultaatKoelingOpwekker()
        {
            Naam = String.Empty;
            SysteemType = KoelsysteemEnum.Geen;
            Energiedrager = EnergiedragerEnum.Onbekend;
            Vermogen = 0.0;
            Opwekkingsrendement = 0.0;
            EigenWaarde = false;
            GeslotenCircuit = null;
            DrogeKoeler = null;
            AdditioneelToestel = false;
            ElektrVermogenWKK = 0.0;
            HReLabel = false;
            BouwjaarWKKNa2006 = false;
            eCchpTh = 0.0;
            eCchpEl = 0.0;
            W_C_aux_gen = new double[12];
            P_C_aux_ngen_spec = 0.0;
            P_C_aux_gen_spec = 0.0;
            P_C_aux_gen_source = 0.0;
            f_C_gen_ctr = 0.0;
            Gelijkwaardigheidsverklaring = false;
        }
    }

    public class EPGResultaatKoelSysteem
    {
        private String mNaam;
        private bool mIndividueel;
        private String mTemperatuur;
        /// <summary>
        /// Energiefractie starts at 1.0 and Individueel at true. mKoudeBehoefte is not set in the
        /// constructor and starts at 0.
        /// </summary>
        private double mEnergiefractie;
        private double mKoudeBehoefte;
        private String mTransport;

        /// <summary>
        /// The generator, distribution and emission lists are created empty and are independent of
        /// each other. Their lengths need not match.
        /// </summary>
        private List<EPGResultaatKoelingOpwekker> mOpwekkers;
        private List<EPGResultaatKoelingDistributie> mDistributiesystemen;
        private List<EPGResultaatKoelingAfgifte> mAfgiftesystemen;

        public EPGResultaatKoelSysteem()
        {
            mNaam = String.Empty;
            mIndividueel = true;
            mTemperatuur = String.Empty;
            mEnergiefractie = 1.0;
            mTransport = String.Empty;

            mOpwekkers = new List<EPGResultaatKoelingOpwekker>();
            mDistributiesystemen = new List<EPGResultaatKoelingDistributie>();
            mAfgiftesystemen = new List<EPGResultaatKoelingAfgifte>();
        }

        public String Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public bool Individueel
        {
            get { return mIndividueel; }
            set { mIndividueel = value; }
        }

        public String Temperatuur
        {
            get { return mTemperatuur; }
            set { mTemperatuur = value; }
        }

        public double Energiefractie
        {
            get { return mEnergiefractie; }
            set { mEnergiefractie = value; }
        }

        public double KoudeBehoefte
        {
            get { return mKoudeBehoefte; }
            set { mKoudeBehoefte = value; }
        }

        public String Transport
        {
            get { return mTransport; }
            set { mTransport = value; }
        }

        public List<EPGResultaatKoelingOpwekker> Opwekkers
        {
            get { return mOpwekkers; }
            set { mOpwekkers = value; }
        }

        public List<EPGResultaatKoelingDistributie> Distributiesystemen
        {
            get { return mDistributiesystemen; }
            set { mDistributiesystemen = value; }
        }

        public List<EPGResultaatKoelingAfgifte> Afgiftesystemen
        {
            get { return mAfgiftesystemen; }
            set { mAfgiftesystemen = value; }
        }
    }

}
