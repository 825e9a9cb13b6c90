using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;

namespace DhInvoegen
{
    /// <summary>
    /// Invoegpunten
    /// </summary>
    public class DhInvoegPunten
    {
        #region constructors

        /// <summary> Initialiseer de member variabelen </summary>
        /// <param name="Model"></param>
        /// <param name="Trans"></param>
        public DhInvoegPunten(DhGeElementen Model, DhGeTransformatie Trans)
        {
            mLokaalStelsel = new DhGeBasisVlakPlat();
            InitialiseerAdministratie();

            // Control points are collected first so that each insertion point can then be matched
            // to one by its untransformed position.
            DhGePunten ControlePunten = new DhGePunten();
            // loop door de control punten in het aansluitdetail
            List<DhGeModelPlaatsing> Plaatsingen = Model.GeefModelPlaatsingenMetWildcard(WildCardCode);

            // eerst de controlepunten
            foreach (DhGeElement elem in Model)
            {
                if (elem is DhGeControlePunt)
                {
                    DhGePunt punt = ((DhGe0DElement)(elem as DhGeControlePunt)).Punt.Copy() as DhGePunt;
                    ControlePunten.Add(punt);
                }
            }

            // daarna de invoegpunten
            foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen)
            {
                InvoegPuntType Type = VanCodeNaarType(Plaatsing.Code);
                // A copy is transformed so the model's own point stays unchanged and can still be
                // compared with the control points.
                DhGePunt punt = (Plaatsing as DhGe0DElement).Punt.Copy() as DhGePunt;
                (Plaatsing.NaarGlobaal * Trans).Transformeer(punt);

                ZetPunt(Type, punt);

                // kijken of het een controlepunt is
                int fIndex = -1;
                // The loop does not stop at the first match, so when several control points are
                // equal the last matching index is kept.
                for (int i = 0; i < ControlePunten.Count; i++)
                {
                    if (ControlePunten[i].Equals((Plaatsing as DhGe0DElement).Punt))
                    {
                        fIndex = i;
                        ZetControlePuntIndex(Type, fIndex);
                    }
                }
            }

        }

        /// <summary> Initialiseer de member variabelen </summary>
        public DhInvoegPunten()
        {
            mLokaalStelsel = new DhGeBasisVlakPlat();
            InitialiseerAdministratie();
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Geef het lokale stelsel 
        /// </summary>
        public DhGeBasisVlakPlat LokaalStelsel
        {
            get { return mLokaalStelsel; }
            set { mLokaalStelsel = value; }
        }

        /// <summary> Geef het punt PuntType geeft het type aan </summary>
        public DhGePunt GeefPunt(InvoegPuntType PuntType)
        {
            // Points are indexed by the enum value, so every enum value must stay within the list
            // size set in InitialiseerAdministratie; a point that is not set is null.
            return mPunten[(int)PuntType];
        }

        /// <summary> zet het punt punttype gelijk aan punt </summary>
        public void ZetPunt(InvoegPuntType PuntType, DhGePunt _Punt)
        {
            mPunten[(int)PuntType] = _Punt;
        }

        /// <summary> Geef de index van het bijbehorende controlepunt, - 1 als een punt ontbreekt</summary>
        public int GeefControlePuntIndex(InvoegPuntType PuntType)
        {
            return mControlePuntIndexen[(int)PuntType];
        }

        /// <summary> Zet de index van het bijbehorende controlepunt</summary>
        public void ZetControlePuntIndex(InvoegPuntType PuntType, int _Index)
        {
            mControlePuntIndexen[(int)PuntType] = _Index;
        }

        /// <summary> kopieer de punten uit de andere punten instantie </summary>
        public void NeemOver(DhInvoegPunten Andere)
        {
            for (int i = 0; i < mPunten.Count; i++)
            {
                // Points that are null in the other set leave the existing point here unchanged
                // instead of clearing it.
                if (Andere.mPunten[i] != null)
                    (mPunten[i]) = Andere.mPunten[i].Copy() as DhGePunt;
            }
        }

        /// <summary> kopieer de punten uit de andere punten instantie </summary>
        public void NeemOver(DhInvoegPunten Andere, DhGeTransformatie Trans)
        {
            for (int i = 0; i < mPunten.Count; i++)
            {
                if (Andere.mPunten[i] != null)
                {
                    (mPunten[i]) = Andere.mPunten[i].Copy() as DhGePunt;
                    Trans.Transformeer(mPunten[i]);
                }
            }
        }

        #endregion properties

        /// <summary> Geef de behorende Code voor de Wildcard</summary>
        public static string WildCardCode
        {
            get
            {
                // Each ? matches one character, covering the two-character suffixes handled in
                // VanCodeNaarType.
                return "ASDINV??";
            }
        }

        /// <summary> Geef het juiste type </summary>
        public static InvoegPuntType VanCodeNaarType(string Code)
        {
            // Matching ignores case; an unknown code throws, so every placement found by the
            // wildcard must have a case here.
            switch (Code.ToLower())
            {
                case "asdinv01": return InvoegPuntType.BuitenkantBuitenblad;
                case "asdinv02": return InvoegPuntType.BinnenkantBuitenblad;
                case "asdinv03": return InvoegPuntType.BuitenkantBinnenblad;
                case "asdinv04": return InvoegPuntType.BinnenkantBinnenblad;
                case "asdinv05": return InvoegPuntType.PlaatsingKozijn;
                case "asdinv06": return InvoegPuntType.AansluitingKozijn;
                // This code ends in A6 rather than a number, yet it still falls under the
                // wildcard.
                case "asdinva6": return InvoegPuntType.ReferentievlakKozijn;
                case "asdinv07": return InvoegPuntType.EindAftimmerlat;
                case "asdinv08": return InvoegPuntType.EindIsolatie;
                case "asdinv09": return InvoegPuntType.BuitenkantBinnenbladAansluitingFolie;
                case "asdinv10": return InvoegPuntType.VoorkantSpouwlat;
                case "asdinv11": return InvoegPuntType.BeginAftimmerlat;
                case "asdinv12": return InvoegPuntType.BeginLood;
                case "asdinv13": return InvoegPuntType.HoekProfiel;
                default:
                    {
                        throw new DhException("Illegaal invoegpunt nummer");
                    }
            } // switch
        }

        /// <summary> Geef het juiste type </summary>
        public static string VanTypeNaarCode(InvoegPuntType Type)
        {
            switch (Type)
            {
                case InvoegPuntType.BuitenkantBuitenblad: return "ASDINV01";
                case InvoegPuntType.BinnenkantBuitenblad: return "ASDINV02";
                case InvoegPuntType.BuitenkantBinnenblad: return "ASDINV03";
                case InvoegPuntType.BinnenkantBinnenblad: return "ASDINV04";
                case InvoegPuntType.PlaatsingKozijn: return "ASDINV05";
                case InvoegPuntType.AansluitingKozijn: return "ASDINV06";
                case InvoegPuntType.ReferentievlakKozijn: return "ASDINVA6";
                case InvoegPuntType.EindAftimmerlat: return "ASDINV07";
                case InvoegPuntType.EindIsolatie: return "ASDINV08";
                case InvoegPuntType.BuitenkantBinnenbladAansluitingFolie: return "ASDINV09";
                case InvoegPuntType.VoorkantSpouwlat: return "ASDINV10";
                case InvoegPuntType.BeginAftimmerlat: return "ASDINV11";
                case InvoegPuntType.BeginLood: return "ASDINV12";
                case InvoegPuntType.HoekProfiel: return "ASDINV13";
                default:
                    {
                        throw new DhException("Als je een invoegpunttype toevoegt moet je ook een modeldefinitiecode toevoegen...");
                    }
            } // switch
        }

        /// <summary> Initialiseer de Administratie van de punten </summary>
        private void InitialiseerAdministratie()
        {
            // One slot per enum value, all points null and all indexes -1, so lookups never go out
            // of range and a missing point is shown by null or -1.
            int Aantal = Enum.GetValues(typeof(InvoegPuntType)).Length;
            mPunten = new List<DhGePunt>(Aantal);
            mControlePuntIndexen = new List<int>(Aantal);

            for (int i = 0; i < Aantal; i++)
            {
                mPunten.Add(null);
                mControlePuntIndexen.Add(-1);
            }
        }

        #region Administratie punten

        /// <summary> Lokaal stelsel voor deze punten </summary>
        private DhGeBasisVlakPlat mLokaalStelsel;
        /// <summary> De invoegpunten </summary>
        private List<DhGePunt> mPunten;
        /// <summary> Controle punt indexen </summary>
        private List<int> mControlePuntIndexen;

        #endregion
    }// class DhInvoegPunten
}// namespace DhInvoegen
