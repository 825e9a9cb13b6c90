/*
 * Defines a top-level result record and the records nested under it: the top level holds
 * twelve-slot arrays, per-carrier arrays and lists, and a list of EPGResultaatTapwaterSysteem
 * records, and each of those owns lists of Opwekker, Distributie, Afgifte and DoucheWTW records
 * made of plain fields. The top-level constructor builds its per-carrier lists from
 * Enumeratie.Energiedragers(), so they line up entry for entry with the per-carrier array E_W.
 * Every constructor here only sets starting values such as empty strings, zero, false, -1 or
 * Onbekend; callers fill in the results afterwards.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// The twelve-slot arrays come in sys1 and sys2 pairs plus shared ones (Q_W_ren, Q_W_sol,
    /// Q_W_rcd_d, Q_W_rcd_u), while E_W, E_W_mi and W_W_aux_mi are all indexed by the sequence from
    /// Enumeratie.Energiedragers().
    /// </summary>
    public class EPGResultaatTapwater
    {
        public double[] Q_W_dis_nren_sys1;
        public double[] Q_W_dis_sys1;
        public double[] Q_W_ren;
        public double[] Q_W_sol;
        public double[] Q_W_em_sys1;
        public double[] Q_W_rcd_d;
        public double[] Q_W_rcd_u;
        public double[] Q_W_nd_sys1;
        public double[] Q_W_dis_nren_sys2;
        public double[] Q_W_dis_sys2;
        public double[] Q_W_em_sys2;
        public double[] Q_W_nd_sys2;
        public double n_W_em_sys1;
        public double n_W_em_sys2;
        public double n_W_em_dis_sys1;
        public double n_W_em_dis_sys2;
        public double n_W_gen_sys1;
        public double n_W_gen_sys2;
        public double C_W_gen_sys1;
        public double C_W_gen_sys2;
        public double n_W_dis;
        public double[] E_W;

        public List<EPGResultaatMaandWaardes> E_W_mi;
        public List<EPGResultaatMaandWaardes> W_W_aux_mi;
        public double E_P_W;

        public List<EPGResultaatTapwaterSysteem> Systemen;

        public EPGResultaatTapwater()
        {
            // Each array is a separate new double[12] with every slot 0.0, so writing into one
            // never changes another.
            Q_W_dis_nren_sys1 = new double[12];
            Q_W_dis_nren_sys2 = new double[12];
            Q_W_dis_sys1 = new double[12];
            Q_W_dis_sys2 = new double[12];
            Q_W_em_sys1 = new double[12];
            Q_W_em_sys2 = new double[12];
            Q_W_nd_sys1 = new double[12];
            Q_W_nd_sys2 = new double[12];
            Q_W_ren = new double[12];
            Q_W_sol = new double[12];
            Q_W_rcd_d = new double[12];
            Q_W_rcd_u = new double[12];
            n_W_em_sys1 = 0.0;
            n_W_em_sys2 = 0.0;
            n_W_em_dis_sys1 = 0.0;
            n_W_em_dis_sys2 = 0.0;
            n_W_gen_sys1 = 0.0;
            n_W_gen_sys2 = 0.0;
            C_W_gen_sys1 = 0.0;
            C_W_gen_sys2 = 0.0;
            n_W_dis = 0.0;
            // E_W gets one slot per entry of Enumeratie.Energiedragers(), so it can be indexed in
            // step with that sequence and with E_W_mi below.
            E_W = new double[Enumeratie.Energiedragers().Count];

            E_W_mi = new List<EPGResultaatMaandWaardes>();
            W_W_aux_mi = new List<EPGResultaatMaandWaardes>();
            // One EPGResultaatMaandWaardes per carrier is appended to each list in enumeration
            // order, so E_W_mi[i] and W_W_aux_mi[i] carry the i-th carrier; for example, with four
            // carriers both lists hold four entries, each with its own zeroed twelve-slot array.
            // This lines up with E_W as long as Enumeratie.Energiedragers() yields the same
            // sequence on both calls.
            foreach (EnergiedragerEnum energiedrager in Enumeratie.Energiedragers())
            {
                // Each list receives its own new instance, so filling an entry of E_W_mi leaves
                // the matching entry of W_W_aux_mi untouched.
                E_W_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
                W_W_aux_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
            }
            E_P_W = 0.0;

            Systemen = new List<EPGResultaatTapwaterSysteem>();
        }
    }

    /// <summary>
    /// Flat record of two lengths, a diameter selection and three Rendement doubles, all starting
    /// at zero or Onbekend.
    /// </summary>
    public class EPGResultaatTapwaterAfgifte
    {
        public string Naam;
        public bool Woning;
        public double LeidingLengteAanrecht;
        public double LeidingLengteBadkamer;
        public LeidingDiameterEnum DiameterAanrecht;
        public double RendementAanrecht;
        public double RendementBadkamer;
        public double Rendement;

        public EPGResultaatTapwaterAfgifte()
        {
            Naam = String.Empty;
            // Woning starts true, so a new record counts as the Woning case until a caller sets it
            // false.
            Woning = true;
            LeidingLengteAanrecht = 0.0;
            LeidingLengteBadkamer = 0.0;
            DiameterAanrecht = LeidingDiameterEnum.Onbekend;
            RendementAanrecht = 0.0;
            RendementBadkamer = 0.0;
            Rendement = 0.0;
        }
    }

    /// <summary>
    /// Flat record of a name, a type string and four Rendement doubles, all starting empty or zero;
    /// the class itself does not combine the Rendement values.
    /// </summary>
    public class EPGResultaatTapwaterDistributie
    {
        public string Naam;
        public string Type;
        public double Rendement;
        public double RendementIntExt;
        public double RendementConversie;
        public double RendementAfstand;

        public EPGResultaatTapwaterDistributie()
        {
            Naam = String.Empty;
            Type = String.Empty;
            RendementIntExt = 0.0;
            RendementConversie = 0.0;
            RendementAfstand = 0.0;
            Rendement = 0.0;
        }
    }

    /// <summary>
    /// Holds a name, an Aansluitwijze string and one Rendement value, starting empty and zero.
    /// </summary>
    public class EPGResultaatTapwaterDoucheWTW
    {
        public string Naam;
        public string Aansluitwijze;
        public double Rendement;

        public EPGResultaatTapwaterDoucheWTW()
        {
            Naam = String.Empty;
            Aansluitwijze = String.Empty;
            Rendement = 0.0;
        }
    }

    /// <summary>
    /// Flat record for one Opwekker entry: strings, a class and carrier selection, a Rendement
    /// value, three flags, a device number, a BioToestelType and two e_chp doubles.
    /// </summary>
    public class EPGResultaatTapwaterOpwekker
    {
        public string Naam;
        public string Type;
        public CWklasseEnum Klasse;
        public EnergiedragerEnum Energiedrager;
        public double Opwekkingsrendement;
        public bool AdditioneelToestel;
        public bool EigenWaarde;
        public bool Gelijkwaardigheidsverklaring;
        public int Toestelnummer;
        public BioToestelTypeEnum BioToestelType;
        public double e_chp_th;
        public double e_chp_el;

        public EPGResultaatTapwaterOpwekker()
        {
            Naam = String.Empty;
            Type = String.Empty;
            Klasse = CWklasseEnum.Onbekend;
            Energiedrager = EnergiedragerEnum.Onbekend;
            Opwekkingsrendement = 0.0;
            AdditioneelToestel = false;
            EigenWaarde = false;
            Gelijkwaardigheidsverklaring = false;
            // Toestelnummer starts at -1 rather than 0, so an unassigned record can be told apart
            // from one given number 0.
            Toestelnummer = -1;
            BioToestelType = BioToestelTypeEnum.Onbekend;
            e_chp_th = 0.0;
            e_chp_el = 0.0;
        }
    }

    /// <summary>
    /// Unlike the other records here, keeps its state in private fields behind get/set properties;
    /// every setter stores the given value as is, with no checks.
    /// </summary>
    public class EPGResultaatTapwaterSysteem
    {
        private int mIndex;
        private string mNaam;
        private bool mIndividueel;
        private string mTemperatuur;
        private double mEnergiefractie;
        private string mTransport;
        private bool mBinnenEPCschil;
        private double mQ_W_dis_nren;

        private List<EPGResultaatTapwaterOpwekker> mOpwekkers;
        private List<EPGResultaatTapwaterDistributie> mDistributiesystemen;
        private List<EPGResultaatTapwaterAfgifte> mAfgiftesystemen;
        private List<EPGResultaatTapwaterDoucheWTW> mDoucheWTWs;

        public EPGResultaatTapwaterSysteem()
        {
            // Index starts at -1 and Individueel at true; Energiefractie starts at 1.0 rather than
            // 0.0, so a lone system record carries a fraction of one until a caller sets another
            // value.
            mIndex = -1;
            mNaam = String.Empty;
            mIndividueel = true;
            mTemperatuur = String.Empty;
            mEnergiefractie = 1.0;
            mTransport = String.Empty;
            mBinnenEPCschil = false;
            mQ_W_dis_nren = 0.0;

            mOpwekkers = new List<EPGResultaatTapwaterOpwekker>();
            mDistributiesystemen = new List<EPGResultaatTapwaterDistributie>();
            mAfgiftesystemen = new List<EPGResultaatTapwaterAfgifte>();
            mDoucheWTWs = new List<EPGResultaatTapwaterDoucheWTW>();
        }

        public int Index
        {
            get { return mIndex; }
            set { mIndex = value; }
        }

        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public bool Individueel
        {
            get { return mIndividueel; }
            set { mIndividueel = value; }
        }

        public string Temperatuur
        {
            get { return mTemperatuur; }
            set { mTemperatuur = value; }
        }

        public double Energiefractie
        {
            get { return mEnergiefractie; }
            set { mEnergiefractie = value; }
        }

        public string Transport
        {
            get { return mTransport; }
            set { mTransport = value; }
        }

        public bool BinnenEPCschil
        {
            get { return mBinnenEPCschil; }
            set { mBinnenEPCschil = value; }
        }

        public double Q_W_dis_nren
        {
            get { return mQ_W_dis_nren; }
            set { mQ_W_dis_nren = value; }
        }

        /// <summary>
        /// The list setters replace the whole list reference, so a caller can install null or a
        /// list shared with another record; later Add calls through either reference then show up
        /// in both.
        /// </summary>
        public List<EPGResultaatTapwaterOpwekker> Opwekkers
        {
            get { return mOpwekkers; }
            set { mOpwekkers = value; }
        }

        public List<EPGResultaatTapwaterDistributie> Distributiesystemen
        {
            get { return mDistributiesystemen; }
            set { mDistributiesystemen = value; }
        }

        public List<EPGResultaatTapwaterAfgifte> Afgiftesystemen
        {
            get { return mAfgiftesystemen; }
            set { mAfgiftesystemen = value; }
        }

        public List<EPGResultaatTapwaterDoucheWTW> DoucheWTWs
        {
            get { return mDoucheWTWs; }
            set { mDoucheWTWs = value; }
        }
    }
}
