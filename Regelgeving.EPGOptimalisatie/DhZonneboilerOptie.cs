/*
 * Describes a solar hot-water system taken from the building model: whether it is present, its
 * collector geometry, orientation, shading factor and thermal coefficients, its storage volumes,
 * its afterheating and its pump power. Initialiseer must run first; it reads the system, the
 * boiler, the chosen collector, a storage vessel and an accessory through their ids, and keeps the
 * model for later use. VerwerkRekenZones can then replace slope and orientation with an optimum
 * taken from the calculation zones, but only for an integrated, non-PVT collector. Most values are
 * exposed through getters only; IsAanwezig, VoorVerwarmingEnTapwater and CollectorOppervlakte can
 * also be set.
 */
using System;
using Regelgeving.NEN7120Data;
using DhGebouwModel;
using DorviNo;
using System.Collections.Generic;
using LorsaLin;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhZonneboilerOptie : SelvaToOptie
    {
        private const string cRelatiePaneel = "paneel";
        private const string cRelatieZonneEnergieSysteem = "zonne-energiesysteem";
        private const string cRelatieOpslagvat = "opslagvat";
        private const double cTolerantie = 1E-07;
        private double mCollectorOppervlakte;
        private double mQ_sav;
        private double mQ_dis_an;
        private double mF_sh_ob_an;
        private double mHelling;
        private OrientatieEnum mOrientatie;
        private bool mNaverwarming;
        private bool mNaverwarmingGas;
        private double mVolume;
        private bool mZonnekeur;
        private Guid mCollectorId;
        /// <summary>
        /// Stored only when Initialiseer gets a non-empty boiler id; VerwerkRekenZones reads
        /// properties through it.
        /// </summary>
        private DhGebouwModel.DhGebouwModel mGebouwModel;
        private bool mIsAanwezig;
        private bool mVoorVerwarmingEnTapwater;
        private bool mIsPVTSysteem;
        private bool mIsPVTOnafgedekt;
        private bool mIsNachtStroom;
        private double mHoekAfhankelijkheidsCoefficient;
        private bool mSpectraalSelectief;
        private double mWarmteVerliesCoefficient;
        private double mWarmteVerliesCoefficientTemperatuurAfhankelijk;
        private bool mIsVlakkePlaat;
        private bool mHeeftAfdekking;
        private bool mIsGeisoleerd;
        private double mVloeistofInhoud;
        private double mPompVermogen;
        private bool mVorstBeveiliging;
        private double mVermogenVorstBeveiliging;


        public DhZonneboilerOptie()
        {
            mQ_sav = 0;
            mQ_dis_an = 0;
            // The shading factor starts at 1 and stays there when no collector is processed, while
            // all the other numbers start at 0.
            mF_sh_ob_an = 1;

            mCollectorOppervlakte = 0;
            mHelling = 0;
            mOrientatie = OrientatieEnum.Onbekend;
            mNaverwarming = false;
            mNaverwarmingGas = false;
            mVolume = 0;
            mZonnekeur = false;
            mCollectorId = Guid.Empty;
            mGebouwModel = null;
            mIsAanwezig = false;

            mVoorVerwarmingEnTapwater = false;
            mIsPVTSysteem = false;
            mIsPVTOnafgedekt = false;
            mIsNachtStroom = false;
            mHoekAfhankelijkheidsCoefficient = 0.0;
            mSpectraalSelectief = false;
            mWarmteVerliesCoefficient = 0.0;
            mWarmteVerliesCoefficientTemperatuurAfhankelijk = 0.0;

            mIsVlakkePlaat = false;
            mHeeftAfdekking = false;
            mIsGeisoleerd = false;
            mVloeistofInhoud = 0.0;
            mPompVermogen = 0.0;
            mVorstBeveiliging = false;
            mVermogenVorstBeveiliging = 0.0;

        }

        public bool IsAanwezig
        {
            get { return mIsAanwezig; }
            set { mIsAanwezig = value; }
        }

        public bool VoorVerwarmingEnTapwater
        {
            get { return mVoorVerwarmingEnTapwater; }
            set { mVoorVerwarmingEnTapwater = value; }
        }

        public double CollectorOppervlakte
        {
            get { return this.mCollectorOppervlakte; }
            set { this.mCollectorOppervlakte = value; }
        }
        public double Q_sav
        {
            get { return mQ_sav; }
        }
        public double Q_dis_an
        {
            get { return mQ_dis_an; }
        }
        public double F_sh_ob_an
        {
            get { return mF_sh_ob_an; }
        }
        public double Helling
        {
            get { return this.mHelling; }
        }
        public OrientatieEnum Orientatie
        {
            get { return this.mOrientatie; }
        }
        public Boolean Naverwarming
        {
            get { return this.mNaverwarming; }
        }
        public Boolean NaverwarmingGas
        {
            get { return this.mNaverwarmingGas; }
        }
        public double Volume
        {
            get { return this.mVolume; }
        }
        public Boolean Zonnekeur
        {
            get { return this.mZonnekeur; }
        }
        public Boolean IsPVTSysteem
        {
            get
            {
                return this.mIsPVTSysteem;
            }
        }
        public Boolean IsPVTOnafgedekt
        {
            get
            {
                return this.mIsPVTOnafgedekt;
            }
        }
        public Boolean IsNachtStroom
        {
            get
            {
                return this.mIsNachtStroom;
            }
        }
        public double HoekAfhankelijkheidsCoefficient
        {
            get
            {
                return this.mHoekAfhankelijkheidsCoefficient;
            }
        }
        public Boolean SpectraalSelectief
        {
            get
            {
                return this.mSpectraalSelectief;
            }
        }
        public double WarmteVerliesCoefficient
        {
            get
            {
                return this.mWarmteVerliesCoefficient;
            }
        }
        public double WarmteVerliesCoefficientTemperatuurAfhankelijk
        {
            get
            {
                return this.mWarmteVerliesCoefficientTemperatuurAfhankelijk;
            }
        }
        public Boolean IsVlakkePlaat
        {
            get
            {
                return this.mIsVlakkePlaat;
            }
        }
        public Boolean HeeftAfdekking
        {
            get
            {
                return this.mHeeftAfdekking;
            }
        }
        public Boolean IsGeisoleerd
        {
            get
            {
                return this.mIsGeisoleerd;
            }
        }
        public double VloeistofInhoud
        {
            get
            {
                return this.mVloeistofInhoud;
            }
        }
        public double PompVermogen
        {
            get
            {
                return this.mPompVermogen;
            }
        }
        public Boolean VorstBeveiliging
        {
            get
            {
                return this.mVorstBeveiliging;
            }
        }
        public double VermogenVorstBeveiliging
        {
            get
            {
                return this.mVermogenVorstBeveiliging;
            }
        }
        public Guid CollectorId
        {
            get
            {
                return this.mCollectorId;
            }
        }
        public DhGebouwModel.DhGebouwModel GebouwModel
        {
            get
            {
                return this.mGebouwModel;
            }
        }

        /// <summary>
        /// An id equal to Guid.Empty means that part is absent. The boiler id decides whether
        /// anything beyond Naam and VoorVerwarmingEnTapwater is read, and the collector id decides
        /// whether collector data is read.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, Guid ZonneboilerId, Guid NaverwarmerId, Guid _CollectorId, Guid CircuitId,
        Guid OpslagvatId, Guid ToebehorenId)
        {
            // Only presence, area, orientation and the two PVT flags are reset here. Other fields,
            // such as collector id, slope, volume or pump power, keep what an earlier call or the
            // constructor put in them.
            this.mIsAanwezig = false;
            this.mCollectorOppervlakte = 0;
            this.mOrientatie = OrientatieEnum.Onbekend;
            this.mIsPVTSysteem = false;
            this.mIsPVTOnafgedekt = false;
            base.Naam = GebouwModel.GeefInstantieNaam(SysteemId);

            // Read from the system id before the boiler check, so it is set even when no boiler is
            // given.
            this.mVoorVerwarmingEnTapwater = RegelgevingDataExtractor.HeeftZonneEnergieSysteemVoorVerwarmenEnTapwater(GebouwModel, SysteemId);
            if (ZonneboilerId != Guid.Empty)
            {
                this.mGebouwModel = GebouwModel;
                if (RegelgevingDataExtractor.IsPVTsysteem(GebouwModel, ZonneboilerId))
                {
                    mIsPVTSysteem = true;
                }

                // Afterheating is first taken from the "uitvoering" text; when that text is empty,
                // the deel-object names are searched instead.
                string strUitvoering = string.Empty;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, ZonneboilerId, "uitvoering", out strUitvoering);
                if (strUitvoering != string.Empty)
                {
                    // String.Contains is ordinal and case-sensitive, so "Geïntegreerde" with a
                    // capital would not match. NaverwarmingGas is assigned only when afterheating
                    // is integrated; otherwise it keeps its earlier value.
                    this.mNaverwarming = strUitvoering.Contains("geïntegreerde");
                    if (this.mNaverwarming)
                    {
                        this.mNaverwarmingGas = strUitvoering.Contains("gas");
                    }
                }
                else
                {
                    string deelobject1 = "";
                    string deelobject2 = "";
                    string deelobject3 = "";
                    string alleMaterialen = "";
                    string bekledingen = "";
                    // Of the five out strings, only the third deel-object and the coverings are
                    // inspected, and in this path gas is recognised by "gasgestookt" instead of
                    // "gas".
                    GebouwModel.GeefOnderdeelDeelObjecten(ZonneboilerId, out deelobject1, out deelobject2, out deelobject3, out alleMaterialen, out bekledingen);
                    this.mNaverwarming = deelobject3.Contains("geïntegreerde");
                    if (this.mNaverwarming)
                    {
                        this.mNaverwarmingGas = bekledingen.Contains("gasgestookt");
                    }
                }

                // The value is written straight into the field through an out argument, so
                // IsNachtStroom is replaced on every call that has a boiler.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, ZonneboilerId, "nachtstroom", out mIsNachtStroom);

                if (_CollectorId != Guid.Empty)
                {
                    mCollectorId = _CollectorId;

                    // The PVT flag from the boiler decides whether the collector's covering is
                    // checked. IsPVTOnafgedekt is the inverse of IsCollectorAfgedekt and stays
                    // false for other systems.
                    if (mIsPVTSysteem)
                    {
                        Regelgeving.NEN7120.ModelOpbouw lModelOpbouw = new Regelgeving.NEN7120.ModelOpbouw(GebouwModel);
                        mIsPVTOnafgedekt = !lModelOpbouw.IsCollectorAfgedekt(mCollectorId);
                    }
                    string scharnierpuntVorm = string.Empty;

                    // Slope and orientation must be read before the shading steps below, because
                    // those steps use mHelling and, through the Helling and Orientatie properties,
                    // the mapped orientation.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "apertuuroppervlakte", out this.mCollectorOppervlakte);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "hellingshoek", out this.mHelling);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "oriëntatie", out scharnierpuntVorm);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "zonnekeur certificaat", out this.mZonnekeur);
                    this.mOrientatie = Enumeratie.VanStringNaarOrientatie(scharnierpuntVorm);

                    // Shading is built in three steps. First come the situation kind and the
                    // relative obstruction, overhang and distance for this collector and slope.
                    // These are combined into one relative value, and finally the solar shading
                    // factor is derived from situation, slope and orientation, replacing the
                    // default of 1.
                    BeschaduwingSituatieEnum beschaduwing = SelvaToAlgemeen.GeefBeschaduwingSituatie(GebouwModel, CollectorId);
                    double belemmering = 0;
                    double overstek = 0;
                    double afstand = 0;
                    SelvaToAlgemeen.BepaalRelatieveWaardesBeschaduwing(GebouwModel, CollectorId, mHelling, out belemmering,
                         out overstek, out afstand);
                    double _F_sh_ob = SelvaToAlgemeen.BepaalRelatieveWaardeBeschaduwing(beschaduwing, belemmering, overstek, afstand);

                    this.mF_sh_ob_an = SelvaToAlgemeen.Bepaal_F_sh_ob_zon(beschaduwing, this.Helling, this.Orientatie, _F_sh_ob);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "hoekafhankelijkheidscoëfficiënt", out this.mHoekAfhankelijkheidsCoefficient);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "spectraal selectief", out mSpectraalSelectief);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "warmteverliescoëfficiënt", out this.mWarmteVerliesCoefficient);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "warmteverliescoëfficiënt temperatuurafhankelijk", out this.mWarmteVerliesCoefficientTemperatuurAfhankelijk);

                    // The collector type comes from the lower-cased deel-object name: "vlakke
                    // plaat" sets IsVlakkePlaat and "met afdekking" sets HeeftAfdekking, and both
                    // can be true at once.
                    string collectorNaam = GebouwModel.GeefInstantieDeelObjectNaam(mCollectorId, DorviNo.DhDbKlasseEnum.ZonneboilerCollector);
                    mIsVlakkePlaat = collectorNaam.ToLower().Contains("vlakke plaat");
                    mHeeftAfdekking = collectorNaam.ToLower().Contains("met afdekking");
                }

                // Volume comes from the separate storage vessel id, while VloeistofInhoud below
                // comes from the first storage vessel linked to the system; both read the same
                // "vloeistof inhoud" property.
                if (OpslagvatId != Guid.Empty)
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OpslagvatId, "vloeistof inhoud", out mVolume);
                }

                if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieOpslagvat))
                {
                    DhBasisGuidLijst tmpLijstOpslagvaten = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
                    if (tmpLijstOpslagvaten.Count > 0)
                    {
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, tmpLijstOpslagvaten[0], "vloeistof inhoud", out mVloeistofInhoud);
                    }
                }

                // Thanks to && short-circuiting, the power lookup runs only for a non-empty
                // accessory id. When the lookup returns false the power is set to -1, while a
                // missing accessory leaves the earlier value, which is 0 after construction.
                if ((ToebehorenId != Guid.Empty) && (false == RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, ToebehorenId, "vermogen", out mPompVermogen)))
                {
                    mPompVermogen = -1;
                }

                // The system counts as present only with a positive area, a known orientation and
                // a slope of at most 180. For example, area 3.5, a known orientation and slope 45
                // give true, while a missing collector id leaves area 0 and gives false.
                this.mIsAanwezig = this.mCollectorOppervlakte > 0 && this.mOrientatie != OrientatieEnum.Onbekend && this.mHelling <= 180;
            }
        }


        /// <summary>
        /// Call after Initialiseer, since this needs the collector id and model stored there. For a
        /// collector whose "geïntegreerd" property is true and which is not part of a PVT system,
        /// slope and orientation are replaced through ref by the optimum that SelvaToAlgemeen
        /// derives from the zones and the collector area. IsAanwezig and F_sh_ob_an are not
        /// recomputed, so they still reflect the values from Initialiseer.
        /// </summary>
        public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones)
        {
            // mCollectorId is set only in the same branch that stores mGebouwModel, so passing
            // this check means GebouwModel is not null.
            if (mCollectorId != Guid.Empty)
            {
                bool geintegreerd = false;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mCollectorId, "geïntegreerd", out geintegreerd);

                // A PVT system never takes the optimisation, whatever its geïntegreerd property
                // says.
                if (mIsPVTSysteem)
                {
                    geintegreerd = false;
                }

                if (geintegreerd)
                {
                    SelvaToAlgemeen.BepaalOptimaleHellingEnOrientatie(RekenZones, this.mCollectorOppervlakte, ref this.mHelling, ref this.mOrientatie);
                }

            }
        }

    }
}
