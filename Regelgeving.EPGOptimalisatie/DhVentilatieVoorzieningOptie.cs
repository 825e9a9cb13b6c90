/*
 * Reads one ventilation system from the building model and turns it into the values an
 * optimisation option needs: system type, supply and exhaust control, control factors for housing
 * and utility use, fan powers with their control factors, air handling unit role and heat recovery
 * data. Initialiseer is the public method that fills the fields. It fixes mVoorzieningType first,
 * because Bepaal_f_reg and the control parsing branch on it, and then calls the fan, heat recovery
 * and practical efficiency helpers in turn. Every helper reads the model through
 * RegelgevingDataExtractor or GebouwModel, using the relation names held in the constants. The
 * properties only expose results, so before Initialiseer they return the constructor defaults.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.NEN1068;
using Regelgeving.NEN8088;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// Option for one ventilation system. Initialiseer also sets the inherited Naam from the
    /// instance name of the system in the model.
    /// </summary>
    public class DhVentilatieVoorzieningOptie : SelvaToOptie
    {
        #region constanten        

        /// <summary>
        /// Relation names passed to HeeftOnderdeel, HeeftRelatie and the GeefBouwdeel/GeefOnderdeel
        /// calls. They must match the names used in the building model exactly, or the lookups find
        /// nothing and the system type, fans or heat recovery stay at their defaults.
        /// </summary>
        private const string cRelatieVentilatieNatToe = "natuurlijke luchttoevoer";
        private const string cRelatieVentilatieNatAf = "natuurlijke luchtafvoer";
        private const string cRelatieVentilatieMechToeCent = "mechanische luchttoevoer";
        private const string cRelatieVentilatieMechAfCent = "mechanische luchtafvoer";
        private const string cRelatieVentilatieMechToeDec = "decentrale mechanische luchttoevoer";
        private const string cRelatieVentilatieMechAfDec = "decentrale mechanische luchtafvoer";
        private const string cRelatieWTWDecentraal = "WTW decentraal";
        private const string cRelatieWTWCentraal = "WTW centraal";
        private const string cRelatieWTW = "WTW";
        private const string cRelatieVentilatoren = "ventilatoren";
        private const string cRelatieLeiding = "leiding";
        private const string cRelatieIsolatie = "isolatie";

        /// <summary>
        /// Starting value of mInstallatieJaar, and the year always passed to Tabel18.n_elm when a
        /// motor efficiency has to be looked up.
        /// </summary>
        private const int cInstallatieJaar = 2012;

        #endregion

        #region properties en member variabelen


        /// <summary>
        /// Compared with the deel-object id of the air handling unit part in Initialiseer. The
        /// second id sets both the heating flag and the cooling flag.
        /// </summary>
        private Guid cDOIdLBKVerwarming = new Guid("838187e7-9269-45ca-935d-bb3dd52dfd12");
        private Guid cDOIdLBKVerwarmingEnKoeling = new Guid("63d5bdf7-cdfd-4ee0-ad63-89db2446bfa8");
        private Guid cDOIdLBKKoeling = new Guid("c1eea23d-79b4-420e-8d69-3c2b6116bde0");

        private double mVermogen;

        /// <summary>
        /// Filled in step with mFactorsRegelingVentilator, one entry per fan whose power could be
        /// found, so both lists always have the same length.
        /// </summary>
        private List<double> mNominaleVermogens;

        private List<double> mFactorsRegelingVentilator;

        /// <summary>
        /// True only when every fan found for the system gave a positive power and there is at
        /// least one fan.
        /// </summary>
        private bool mVermogensBekend;

        private VentilatiesysteemEnum mVoorzieningType;

        private VentilatieregelsysteemEnum mRegelingToevoer;

        private VentilatieregelsysteemEnum mRegelingAfvoer;

        private double mDrukVerschil;

        private bool mZonering;

        /// <summary>
        /// True only when the system has at least one fan and none of their type strings contains
        /// "wisselstroom".
        /// </summary>
        private bool mIsGelijkstroom;

        /// <summary>
        /// Read directly from the "recirculatie" property with no range check.
        /// </summary>
        private double mFactorRecirculatie;

        private double mFactorRegelSysteemWoningbouw;

        private double mFactorRegelSysteemUtiliteit;

        private bool mIsLuchtBehandelingsKastVoorKoeling;

        private bool mIsLuchtBehandelingsKastVoorVerwarming;

        private bool mHeeftWarmteTerugwinning;

        private double mBypassAandeel;

        private double mWTWRendement;

        private bool mDissipatieInbegrepen;

        private double mPraktijkRendementFactor;

        private bool mExtraCirculatieRuimten;

        /// <summary>
        /// Holds the earliest positive installation year found on any fan. It only goes down from
        /// cInstallatieJaar and is not reset by Initialiseer.
        /// </summary>
        private int mInstallatieJaar;

        public DhVentilatieVoorzieningOptie() : base()
        {
            mVermogen = 0;
            mVoorzieningType = VentilatiesysteemEnum.WAARDE_ONBEKEND;
            mRegelingToevoer = VentilatieregelsysteemEnum.WAARDE_ONBEKEND;
            mRegelingAfvoer = VentilatieregelsysteemEnum.WAARDE_ONBEKEND;
            mDrukVerschil = 0;
            mZonering = false;
            mIsGelijkstroom = false;
            mFactorRecirculatie = 0;
            mFactorRegelSysteemWoningbouw = 0;
            mFactorRegelSysteemUtiliteit = 0;
            mFactorsRegelingVentilator = new List<double>();
            mNominaleVermogens = new List<double>();
            mVermogensBekend = false;
            mIsLuchtBehandelingsKastVoorKoeling = false;
            mIsLuchtBehandelingsKastVoorVerwarming = false;
            mHeeftWarmteTerugwinning = false;
            mBypassAandeel = 0;
            mWTWRendement = 0;
            // Starts true, and is only changed when a heat recovery object supplies "rendement
            // incl. dissipatie".
            mDissipatieInbegrepen = true;
            mPraktijkRendementFactor = 0;
            mExtraCirculatieRuimten = false;
            // Upper bound for the fan installation years read in BepaalVentilatorVermogens. Only
            // an earlier year replaces it.
            mInstallatieJaar = cInstallatieJaar;
        }

        /// <summary>
        /// Geeft het nominale vermogen terug in Watt.
        /// </summary>
        public double Vermogen
        {
            get { return mVermogen; }
        }               

        public VentilatiesysteemEnum VoorzieningType
        {
            get { return mVoorzieningType; }
        }

        public VentilatieregelsysteemEnum RegelingToevoer
        {
            get { return mRegelingToevoer; }
        }

        public VentilatieregelsysteemEnum RegelingAfvoer
        {
            get { return mRegelingAfvoer; }
        }

        public double DrukVerschil
        {
            get { return mDrukVerschil; }
        }

        public bool Zonering
        {
            get { return mZonering; }
        }

        public bool IsGelijkstroom
        {
            get { return mIsGelijkstroom; }
        }

        public double FactorRecirculatie
        {
            get { return mFactorRecirculatie; }
        }

        public double FactorRegelSysteemWoningbouw
        {
            get { return mFactorRegelSysteemWoningbouw; }
        }

        public double FactorRegelSysteemUtiliteit
        {
            get { return mFactorRegelSysteemUtiliteit; }
        }

        public bool VermogensBekend
        {
            get { return mVermogensBekend; }
        }

        public List<double> NominaleVermogens
        {
            // Returns the live list. BepaalVentilatorVermogens assigns a new instance on each run,
            // so a reference taken before a new Initialiseer keeps the old values.
            get { return mNominaleVermogens; }
        }

        public List<double> FactorsRegelingVentilator
        {
            get { return mFactorsRegelingVentilator; }
        }

        public bool IsLuchtBehandelingsKastVoorKoeling
        {
            get { return mIsLuchtBehandelingsKastVoorKoeling; }
        }

        public bool IsLuchtBehandelingsKastVoorVerwarming
        {
            get { return mIsLuchtBehandelingsKastVoorVerwarming; }
        }

        public bool IsLuchtBehandelingsKast
        {
            // True when the air handling unit part matches any of the three ids, including the one
            // that serves both heating and cooling.
            get { return (mIsLuchtBehandelingsKastVoorKoeling || mIsLuchtBehandelingsKastVoorVerwarming); }
        }

        public bool HeeftWarmteTerugwinning
        {
            get { return mHeeftWarmteTerugwinning; }
        }

        public double BypassAandeel
        {
            get { return mBypassAandeel; }
        }

        public double WTWRendement
        {
            get { return mWTWRendement; }
        }

        public bool DissipatieInbegrepen
        {
            get { return mDissipatieInbegrepen; }
        }

        public double PraktijkRendementFactor
        {
            get { return mPraktijkRendementFactor; }
        }

        /// <summary>
        /// Geeft aan of er extra circulatie (van ruimtelucht) wordt aangebracht in de ruimten.
        /// </summary>
        public bool ExtraCirculatieRuimten
        {
            get { return mExtraCirculatieRuimten; }
        }

        public int InstallatieJaar
        {
            get { return mInstallatieJaar; }
        }

        #endregion
        #region publieke methodes 
        /// <summary>
        /// Initialiseer gegevens van de ventilatievoorziening op basis van GebouwModel.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid VentilatieSysteemId, int Versie8088, bool BestaandeBouw)
        {            
            // Each call starts from an unknown type. If neither the application string nor the
            // relations below decide it, the type stays WAARDE_ONBEKEND, and Bepaal_f_reg then
            // yields 0 for both factors.
            mVoorzieningType = VentilatiesysteemEnum.WAARDE_ONBEKEND;
            Naam = GebouwModel.GeefInstantieNaam(VentilatieSysteemId);
            string lLeverancier = "";
            string lType = "";
            string lToepassing = "";
            string lToonnaam = "";
            string lKenmerk = "";
            GebouwModel.GeefBouwdeelDeelObjecten(VentilatieSysteemId, out lLeverancier, out lType, out lToepassing, out lToonnaam, out lKenmerk);
            // The first choice is an exact, case-insensitive match of the application text of the
            // system. Any other text, including an empty one, falls through to the relation-based
            // detection.
            if (lToepassing.ToLower() == "nat. toevoer, nat. afvoer")
            {
                mVoorzieningType = VentilatiesysteemEnum.NatToevoerNatAfvoer;
            }
            else if (lToepassing.ToLower() == "nat. toevoer, mech. afvoer")
            {
                mVoorzieningType = VentilatiesysteemEnum.NatToevoerMechAfvoer;
            }
            else if (lToepassing.ToLower() == "mech. toevoer, nat. afvoer")
            {
                mVoorzieningType = VentilatiesysteemEnum.MechToevoerNatAfvoer;
            }
            else if (lToepassing.ToLower() == "mech. toevoer, mech. afvoer")
            {
                mVoorzieningType = VentilatiesysteemEnum.MechToevoerMechAfvoer;
            }
            else
            {
                // The fallback works from which parts are present. Checks run in a fixed order and
                // the first match wins. For example, a system with natural supply, mechanical
                // supply and natural exhaust becomes NatToevoerNatAfvoer, because the
                // natural/natural pair is tested first.
                bool lWelNatToe = RegelgevingDataExtractor.HeeftOnderdeel(GebouwModel, VentilatieSysteemId, cRelatieVentilatieNatToe);
                bool lWelMechToe = RegelgevingDataExtractor.HeeftOnderdeel(GebouwModel, VentilatieSysteemId, cRelatieVentilatieMechToeDec)
                || RegelgevingDataExtractor.HeeftOnderdeel(GebouwModel, VentilatieSysteemId, cRelatieVentilatieMechToeCent);
                bool lWelNatAf = RegelgevingDataExtractor.HeeftOnderdeel(GebouwModel, VentilatieSysteemId, cRelatieVentilatieNatAf);
                bool lWelMechAf = RegelgevingDataExtractor.HeeftOnderdeel(GebouwModel, VentilatieSysteemId, cRelatieVentilatieMechAfDec)
                || RegelgevingDataExtractor.HeeftOnderdeel(GebouwModel, VentilatieSysteemId, cRelatieVentilatieMechAfCent);
                bool lWelWTWC = RegelgevingDataExtractor.HeeftOnderdeel(GebouwModel, VentilatieSysteemId, cRelatieWTWCentraal);
                if ((lWelNatToe) && (lWelNatAf))
                {
                    mVoorzieningType = VentilatiesysteemEnum.NatToevoerNatAfvoer;
                }
                else if ((lWelNatToe) && (lWelMechAf))
                {
                    mVoorzieningType = VentilatiesysteemEnum.NatToevoerMechAfvoer;
                }
                else if ((lWelMechToe) && (lWelNatAf))
                {
                    mVoorzieningType = VentilatiesysteemEnum.MechToevoerNatAfvoer;
                }
                else if ((lWelMechToe && lWelMechAf) || (lWelWTWC))
                {
                    mVoorzieningType = VentilatiesysteemEnum.MechToevoerMechAfvoer;
                }
            }
            
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, VentilatieSysteemId, "recirculatie", out mFactorRecirculatie);
            // Must run after mVoorzieningType is set. Bepaal_f_reg reparses "bediening" with that
            // type and looks up the table once for housing (false) and once for utility (true).
            mFactorRegelSysteemWoningbouw = Bepaal_f_reg(GebouwModel, VentilatieSysteemId, false);
            mFactorRegelSysteemUtiliteit = Bepaal_f_reg(GebouwModel, VentilatieSysteemId, true);
            // Fills the fan power and control factor lists, the direct-current flag,
            // VermogensBekend and the earliest installation year.
            BepaalVentilatorVermogens(GebouwModel, VentilatieSysteemId);

            Guid lDeelObjectId;
            // The air handling unit role is derived only from which deel-object is attached. Any
            // id other than the three fields sets both flags to false.
            lDeelObjectId = GebouwModel.GeefInstantieDeelObjectId(VentilatieSysteemId, DhDbKlasseEnum.LuchtBehandelingsKast);
            mIsLuchtBehandelingsKastVoorVerwarming = (lDeelObjectId == cDOIdLBKVerwarming ||
                lDeelObjectId == cDOIdLBKVerwarmingEnKoeling);
            mIsLuchtBehandelingsKastVoorKoeling = (lDeelObjectId == cDOIdLBKKoeling ||
                lDeelObjectId == cDOIdLBKVerwarmingEnKoeling);

            mHeeftWarmteTerugwinning = (SysteemHeefWTW(GebouwModel, VentilatieSysteemId));
            // Bypass share, efficiency, dissipation and practical efficiency factor are only
            // recomputed when heat recovery is present. Otherwise they keep their constructor
            // values, or the values from an earlier Initialiseer on this object.
            if (mHeeftWarmteTerugwinning)
            {
                BepaalEigenschappenWTW(GebouwModel, VentilatieSysteemId, out mBypassAandeel, out mWTWRendement, out mDissipatieInbegrepen);
                mPraktijkRendementFactor =  BepaalPraktijkrendementFactor(GebouwModel, VentilatieSysteemId, Versie8088, BestaandeBouw);
            }
            
            // Defaults used when "bediening" matches none of the texts below. Both directions then
            // count as uncontrolled, with no pressure difference and no zoning.
            mRegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
            mRegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
            mDrukVerschil = 0;
            mZonering = false;
            string lRegelingStr;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, VentilatieSysteemId, "bediening", out lRegelingStr);
            if (lRegelingStr.ToLower() == "geen" || lRegelingStr.ToLower() == "handmatig")
            {
                mRegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
                mRegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
            }
            else if (lRegelingStr.ToLower().Contains("winddruksturing toevoer"))
            {
                mRegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                mRegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
                if (lRegelingStr.Contains("<= 10") || lRegelingStr.Contains("=< 10"))
                {
                    mDrukVerschil = 10.0;
                }
                else if (lRegelingStr.Contains("<= 5") || lRegelingStr.Contains("=< 5"))
                {
                    mDrukVerschil = 5.0;
                }
                else if (lRegelingStr.Contains("<= 1") || lRegelingStr.Contains("=< 1"))
                {
                    mDrukVerschil = 1.0;
                }
            }
            else if (lRegelingStr.ToLower() == "co2-sturing" || lRegelingStr.ToLower() == "c02-sturing")
            {
                if (mVoorzieningType == VentilatiesysteemEnum.MechToevoerMechAfvoer)
                {
                    mRegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
                    mRegelingAfvoer = VentilatieregelsysteemEnum.CO2Sturing;
                }
                else
                {
                    mRegelingToevoer = VentilatieregelsysteemEnum.CO2Sturing;
                    mRegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
                }
            }
            else if (lRegelingStr.ToLower() == "tijdsturing toe- en afvoer")
            {
                mRegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                mRegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
            }
            else if (lRegelingStr.ToLower() == "tijdsturing")
            {

                // Plain time control goes on the mechanical side only. Fully natural, fully
                // mechanical and unknown types get it on both sides.
                if (mVoorzieningType == VentilatiesysteemEnum.MechToevoerNatAfvoer)
                {
                    mRegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                    mRegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
                }
                else if (mVoorzieningType == VentilatiesysteemEnum.NatToevoerMechAfvoer)
                {
                    mRegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
                    mRegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
                }
                else
                {
                    mRegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                    mRegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
                }
            }
            else if (lRegelingStr.ToLower() == "winddruk(toevoer)sturing met tijdsturing afvoer")
            {
                mRegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                mRegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
            }

             else if (lRegelingStr.ToLower() == "winddruk(toevoer)sturing met co2-sturing afvoer per vr")
            {
                mRegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                mRegelingAfvoer = VentilatieregelsysteemEnum.CO2SturingPerVerblijfsruimte;
            }

            else if (lRegelingStr.ToLower() == "winddruk(toevoer)sturing met co2-sturing afvoer")
            {
                mRegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                mRegelingAfvoer = VentilatieregelsysteemEnum.CO2Sturing;
            }
            else if (lRegelingStr.ToLower() == "tijdsturing (2 of meer zones)")
            {
                // The zoned variants set both directions and also mZonering, which is passed on to
                // the table lookup through BepaalSysteemVentilatie.
                mRegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                mRegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
                mZonering = true;
            }
            else if (lRegelingStr.ToLower() == "co2-sturing (2 of meer zones)" || lRegelingStr.ToLower() == "c02-sturing (2 of meer zones)")
            {
                mRegelingToevoer = VentilatieregelsysteemEnum.CO2Sturing;
                mRegelingAfvoer = VentilatieregelsysteemEnum.CO2Sturing;
                mZonering = true;
            }
            
            // Read last and independently of the control text.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, VentilatieSysteemId, "extra luchtcirculatie ruimten", out mExtraCirculatieRuimten);

        }
        
        /// <summary>
        /// Finds the heat recovery object and reads its efficiency, dissipation flag and bypass
        /// share into the out parameters. The out values start at 0, 0 and true, so an empty
        /// SysteemId or a system without heat recovery parts returns those. The list returned is
        /// the set of heat recovery objects used, which Initialiseer does not use.
        /// </summary>
        private DhBasisGuidLijst BepaalEigenschappenWTW(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, out double Bypassaandeel, out double WTWRendement, out bool DissipatieInbegrepen)
        {
            Bypassaandeel = 0;
            WTWRendement = 0;
            DissipatieInbegrepen = true;

            DhBasisGuidLijst lWTWObjecten = new DhBasisGuidLijst();
            DhBasisGuidLijst lWTWCentraalObjecten = new DhBasisGuidLijst();
            DhBasisGuidLijst lWTWDecentraalObjecten = new DhBasisGuidLijst();
            if (SysteemId != Guid.Empty)
            {
                // The decentral relation is handled first and the central one second. When both
                // exist, the central result overwrites lWTWObjecten. Only the first part of each
                // relation is examined.
                if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWDecentraal))
                {
                    lWTWDecentraalObjecten = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWDecentraal);
                    if (lWTWDecentraalObjecten.Count > 0)
                    {
                        if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, lWTWDecentraalObjecten[0], cRelatieWTW))
                        {
                            // WTW met d-nummer
                            lWTWObjecten = GebouwModel.GeefOnderdeelSubOnderdelen(lWTWDecentraalObjecten[0], cRelatieWTW);
                        }
                        else
                        {
                            // WTW zonder d-nummer
                            lWTWObjecten = lWTWDecentraalObjecten;
                        }
                    }
                }
                if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWCentraal))
                {
                    lWTWCentraalObjecten = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal);
                    if (lWTWCentraalObjecten.Count > 0)
                    {
                        if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, lWTWCentraalObjecten[0], cRelatieWTW))
                        {
                            // WTW met d-nummer
                            lWTWObjecten = GebouwModel.GeefOnderdeelSubOnderdelen(lWTWCentraalObjecten[0], cRelatieWTW);
                        }
                        else
                        {
                            // WTW zonder d-nummer
                            lWTWObjecten = lWTWCentraalObjecten;
                        }
                    }
                }
            }


            // Only the first heat recovery object is read. Its efficiency defaults to 0.8 and is
            // replaced only by a positive stored "rendement", so a stored 0 or a missing value
            // leaves 0.8.
            if (lWTWObjecten.Count > 0)
            {
                WTWRendement = 0.8;
                double lRendement = 0;
                RegelgevingDataExtractor.GeefRendement(GebouwModel, lWTWObjecten[0], "rendement", out lRendement);
                if (lRendement > 0)
                {
                    WTWRendement = lRendement;
                }
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lWTWObjecten[0], "rendement incl. dissipatie", out DissipatieInbegrepen, null);
            }
            // The bypass share comes from the central part when there is one. A missing value
            // there leaves 0. A decentral part without the property is treated as a full bypass of
            // 1.0.
            if (lWTWCentraalObjecten.Count > 0)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lWTWCentraalObjecten[0], "bypassaandeel", out Bypassaandeel);
            }
            else if (lWTWDecentraalObjecten.Count > 0)
            {
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lWTWDecentraalObjecten[0], "bypassaandeel", out Bypassaandeel))
                {
                    // Geen bypassaandeel bij decentraal: volledig bypassaandeel
                    Bypassaandeel = 1.0;
                }
            }
            
            return lWTWObjecten;
        }


        /// <summary>
        /// Returns the practical efficiency factor of the heat recovery. Existing buildings always
        /// get 0.8. New buildings use the stored factor of the single heat recovery part when it is
        /// positive. Otherwise they use 0.8 for a Versie8088 below 1, or a value computed from the
        /// supply duct, the heat recovery design and its efficiency. The method can also return 0.0
        /// when the supply duct has no positive length.
        /// </summary>
        private double BepaalPraktijkrendementFactor(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, int Versie8088, bool BestaandeBouw)
        {
            double lf_rend = 0.8;
            if (!BestaandeBouw)
            {
                // Bepaal lf_rend
                DhBasisGuidLijst lWTW = new DhBasisGuidLijst();
                // Central heat recovery takes precedence. The decentral relation is only consulted
                // when the central relation does not exist, even if the central relation yields no
                // parts.
                if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWCentraal))
                {
                    lWTW = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal);
                }
                else if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWDecentraal))
                {
                    lWTW = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWDecentraal);
                }

                // Anything other than exactly one heat recovery part leaves lf_rend at 0.8.
                if (lWTW.Count == 1)
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lWTW[0], "praktijkrendementfactor", out lf_rend);
                    // A stored factor that is zero, negative or missing triggers the fallback
                    // below.
                    if (lf_rend <= 0)
                    {

                        if (Versie8088 < 1)
                        {
                            lf_rend = 0.8;
                        }
                        else
                        {
                            double lf_rend_iso = 0;

                            // Eerst de aanvoerleiding vs de afvoerleiding bepalen
                            Guid lLeidingId = Guid.Empty;
                            Guid lLeidingAanvoerId;
                            DhBasisGuidLijst lLeidingAfvoerIds;

                            // Aanvoerleiding                                                        
                            RegelgevingDataExtractor.BepaalSysteemIdsVentilatie(GebouwModel, SysteemId, out lLeidingAanvoerId, out lLeidingAfvoerIds);
                            // The supply duct counts only when the supply system id is known and
                            // has exactly one "leiding" part. Otherwise lf_rend_iso stays 0 and
                            // only the design and efficiency terms feed Formules.f_rend.
                            if (lLeidingAanvoerId != Guid.Empty)
                            {
                                if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, lLeidingAanvoerId, cRelatieLeiding))
                                {
                                    DhBasisGuidLijst lLeidingen = GebouwModel.GeefOnderdeelSubOnderdelen(lLeidingAanvoerId, cRelatieLeiding);
                                    if (lLeidingen.Count == 1)
                                    {
                                        lLeidingId = lLeidingen[0];
                                    }
                                }
                            }

                            if (lLeidingId != Guid.Empty)
                            {
                                double larInMeter = 0;
                                double lPsiIso = 0;
                                double lVentilatorenHoogteInMeter = 0;

                                // Insulation thickness and conductivity both stay 0 when not
                                // found. Conductivity is read only when exactly one insulation
                                // material is linked.
                                RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, lLeidingId, "isolatiedikte", out larInMeter);
                                if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, lLeidingId, cRelatieIsolatie))
                                {
                                    DhBasisGuidLijst lIsolatieMaterialen = GebouwModel.GeefOnderdeelMaterialen(lLeidingId, cRelatieIsolatie);
                                    if (lIsolatieMaterialen.Count == 1)
                                    {
                                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lIsolatieMaterialen[0], "warmtegeleidingscoëfficiënt calc", out lPsiIso, null);
                                    }
                                }
                                RegelgevingDataExtractor.GeefLengteInMeter(GebouwModel, lLeidingId, out lVentilatorenHoogteInMeter);                                
                                // A duct without a positive length ends the whole method with 0.0,
                                // skipping the design and efficiency terms.
                                if (lVentilatorenHoogteInMeter <= 0)
                                {
                                    return 0.0;
                                }
                                // Without insulation data the duct term is 0.04 per metre, and
                                // with a thickness but no conductivity it is 0.02 per metre. For
                                // example, a 5 m duct gives 0.2 or 0.1. A positive conductivity
                                // with no thickness still goes to Formules.f_rend_iso.
                                if (larInMeter <= 0 && lPsiIso <= 0)
                                {
                                    lf_rend_iso = 0.04 * lVentilatorenHoogteInMeter;
                                }
                                else if (lPsiIso <= 0)
                                {
                                    lf_rend_iso = 0.02 * lVentilatorenHoogteInMeter;
                                }
                                else
                                {
                                    lf_rend_iso = Formules.f_rend_iso(larInMeter, lPsiIso, lVentilatorenHoogteInMeter);
                                }
                            }

                            // WTW uitvoering en rendement
                            string lUitvoering = "";
                            // The design text is matched case-sensitively. Text with "decentraal"
                            // gives 0.02, text with "constant-volume" gives 0.0, and anything
                            // else, including an empty value, keeps 0.05.
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lWTW[0], "uitvoering", out lUitvoering);
                            double lf_wtw_d = 0.05;
                            if (lUitvoering.Contains("decentraal"))
                            {
                                lf_wtw_d = 0.02;
                            }
                            else if (lUitvoering.Contains("constant-volume"))
                            {
                                lf_wtw_d = 0.0;
                            }

                            double lf_rend_max = 0;
                            // The stored "rendement" of the heat recovery part is converted by
                            // Formules.f_rend_cond. It is then combined with the duct and design
                            // terms in Formules.f_rend, which gives the final factor.
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lWTW[0], "rendement", out lf_rend_max);
                            double lf_wtw = Formules.f_rend_cond(lf_rend_max);
                            lf_rend = Formules.f_rend(lf_rend_iso, lf_wtw_d, lf_wtw);
                        }
                    }
                }
            }
            return lf_rend;
        }


        /// <summary>
        /// Computes f_reg for the current system type and for either utility or housing use. It
        /// reparses the control text through BepaalSysteemVentilatie, then looks up Tabel2.f_reg
        /// with the result. Returns 0 when the system id is empty or the type is unknown.
        /// </summary>
        private double Bepaal_f_reg(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, bool Utiliteit)
        {
            VentilatieregelsysteemEnum lRegelingToevoer, lRegelingAfvoer;
            double lDrukverschil;
            bool lZonering;
            if (BepaalSysteemVentilatie(GebouwModel, SysteemId, mVoorzieningType,
                out lRegelingToevoer, out lRegelingAfvoer, out lDrukverschil, out lZonering))
            {
                double lf_reg = 0;

                double lFRegWoningbouwEnum = 0;
                // An "f_reg" value stored on the system may only lower the table value. For
                // example, with a table value of 0.9, a stored 0.7 gives 0.7, while a stored 1.1
                // or 0 keeps 0.9. The same stored value applies to both the housing and the
                // utility call.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, SysteemId, "f_reg", out lFRegWoningbouwEnum);

                lf_reg = Tabel2.f_reg(mVoorzieningType, lRegelingToevoer, lRegelingAfvoer, Utiliteit, lDrukverschil, lZonering);

                if ((lFRegWoningbouwEnum > 0) && (lFRegWoningbouwEnum <= lf_reg))
                {
                    lf_reg = lFRegWoningbouwEnum;
                }
                return lf_reg;
            }
            return 0;
        }

        /// <summary>
        /// Parses the "bediening" text of the system into supply and exhaust control, pressure
        /// difference and zoning, with the same mapping Initialiseer uses for its fields. All out
        /// values are set before any early return, so callers always get GeenRegeling, 0 and false
        /// when parsing finds nothing.
        /// </summary>
        private bool BepaalSysteemVentilatie(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, VentilatiesysteemEnum Systeem,
            out VentilatieregelsysteemEnum RegelingToevoer, out VentilatieregelsysteemEnum RegelingAfvoer,
            out double Drukverschil, out bool Zonering)
        {
            RegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
            RegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
            Drukverschil = 0;
            Zonering = false;
            if (SysteemId == Guid.Empty)
            {
                return false;
            }

            string lRegelingStr;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, SysteemId, "bediening", out lRegelingStr);
            if (lRegelingStr.ToLower() == "geen" || lRegelingStr.ToLower() == "handmatig")
            {
                RegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
                RegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
            }
            else if (lRegelingStr.ToLower().Contains("winddruksturing toevoer"))
            {
                RegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                RegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
                // "<= 10" must be tested before "<= 1", since a "<= 10" text also contains "<= 1".
                if (lRegelingStr.Contains("<= 10") || lRegelingStr.Contains("=< 10"))
                {
                    Drukverschil = 10.0;
                }
                else if (lRegelingStr.Contains("<= 5") || lRegelingStr.Contains("=< 5"))
                {
                    Drukverschil = 5.0;
                }
                else if (lRegelingStr.Contains("<= 1") || lRegelingStr.Contains("=< 1"))
                {
                    Drukverschil = 1.0;
                }
            }
            else if (lRegelingStr.ToLower() == "co2-sturing" || lRegelingStr.ToLower() == "c02-sturing")
            {
                // The system type passed in decides which side gets the CO2 control, so the result
                // depends on the type being known before the call.
                if (Systeem == VentilatiesysteemEnum.MechToevoerMechAfvoer)
                {
                    RegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
                    RegelingAfvoer = VentilatieregelsysteemEnum.CO2Sturing;
                }
                else
                {
                    RegelingToevoer = VentilatieregelsysteemEnum.CO2Sturing;
                    RegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
                }
            }
            else if (lRegelingStr.ToLower() == "tijdsturing toe- en afvoer")
            {
                RegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                RegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;

            }
            else if (lRegelingStr.ToLower() == "tijdsturing")
            {
                if (Systeem == VentilatiesysteemEnum.MechToevoerNatAfvoer)
                {
                    RegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                    RegelingAfvoer = VentilatieregelsysteemEnum.GeenRegeling;
                }
                else if (Systeem == VentilatiesysteemEnum.NatToevoerMechAfvoer)
                {
                    RegelingToevoer = VentilatieregelsysteemEnum.GeenRegeling;
                    RegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
                }
                else
                {
                    RegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                    RegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
                }
            }
            else if (lRegelingStr.ToLower() == "winddruk(toevoer)sturing met tijdsturing afvoer")
            {
                RegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                RegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
            }


            else if (lRegelingStr.ToLower() == "winddruk(toevoer)sturing met co2-sturing afvoer per vr")
            {
                RegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                RegelingAfvoer = VentilatieregelsysteemEnum.CO2SturingPerVerblijfsruimte;
            }


            else if (lRegelingStr.ToLower() == "winddruk(toevoer)sturing met co2-sturing afvoer")
            {
                RegelingToevoer = VentilatieregelsysteemEnum.WinddrukSturing;
                RegelingAfvoer = VentilatieregelsysteemEnum.CO2Sturing;
            }
            else if (lRegelingStr.ToLower() == "tijdsturing (2 of meer zones)")
            {
                RegelingToevoer = VentilatieregelsysteemEnum.TijdSturing;
                RegelingAfvoer = VentilatieregelsysteemEnum.TijdSturing;
                Zonering = true;
            }
            else if (lRegelingStr.ToLower() == "co2-sturing (2 of meer zones)" || lRegelingStr.ToLower() == "c02-sturing (2 of meer zones)")
            {
                RegelingToevoer = VentilatieregelsysteemEnum.CO2Sturing;
                RegelingAfvoer = VentilatieregelsysteemEnum.CO2Sturing;
                Zonering = true;
            }

            // An unknown type returns false even though the control values have been filled. The
            // final check can only fail if a branch assigns WAARDE_ONBEKEND, and none of the
            // branches shown do.
            if (Systeem == VentilatiesysteemEnum.WAARDE_ONBEKEND)
            {
                return false;
            }
            return ((RegelingToevoer != VentilatieregelsysteemEnum.WAARDE_ONBEKEND)
                && (RegelingAfvoer != VentilatieregelsysteemEnum.WAARDE_ONBEKEND));
        }

        /// <summary>
        /// Gathers every fan of the system and, for each one with a derivable power, adds that
        /// power and a flow control factor to the two parallel lists. It also narrows the
        /// direct-current flag and the earliest installation year across all fans, whether or not
        /// their power is known.
        /// </summary>
        private void BepaalVentilatorVermogens(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId)
        {
            // Indien het vermogen niet bekend is van een ventilatorobject, vervalt de vermelding van het vermogen bij het ventilatiesysteem

            mNominaleVermogens = new List<double>();
            mFactorsRegelingVentilator = new List<double>();
            DhBasisGuidLijst lVentilatorIds = BepaalVentilatorIds(GebouwModel, SysteemId);
            // The direct-current flag starts true only when there are fans. One fan with
            // "wisselstroom" in its type turns it false, and it then stays false for the rest of
            // the loop.
            mIsGelijkstroom = lVentilatorIds.Count > 0;
            for (int i = 0; i < lVentilatorIds.Count; i++)
            {

                double lVermogen = 0;
                double lAsvermogen = 0;
                double lRendement = 0;
                RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, lVentilatorIds[i], "vermogen", out lVermogen);
                // When no positive power is stored, the power is rebuilt from the shaft power. For
                // example, 100 W shaft power with motor efficiency 0.8 gives 125 W. A missing
                // efficiency comes from Tabel18.n_elm with the shaft power and cInstallatieJaar.
                if (lVermogen <= 0 && RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, lVentilatorIds[i], "asvermogen", out lAsvermogen))
                {
                    // Motorrendement op basis van asvermogen gebruiken voor vermogen, indien rendement wordt vermeld.
                    RegelgevingDataExtractor.GeefRendement(GebouwModel, lVentilatorIds[i], "rendement electromotor", out lRendement);
                    if (lRendement <= 0)
                    {
                        // In geval van onbekend motorrendement het rendement bepalen met tabel 18 aan de hand van het asvermogen.
                        lRendement = Tabel18.n_elm(lAsvermogen, cInstallatieJaar);
                    }
                    if (lRendement > 0 && lAsvermogen > 0)
                    {
                        lVermogen = lAsvermogen / lRendement;
                    }
                }
                if (lVermogen > 0)
                {
                    string lBesturing = String.Empty;
                    string lDebietregeling = String.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lVentilatorIds[i], "besturing", out lBesturing);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lVentilatorIds[i], "debietregeling", out lDebietregeling);

                    // The control enum comes from the "besturing" text, while the flow range
                    // factor comes from "debietregeling". An unrecognised or empty range keeps the
                    // factor 1.0.
                    DebietregelingEnum lDebietregelingEnum = Enumeratie.VanStringNaarDebietregeling(lBesturing);
                    double lDebietregelingfactor = 1.0;
                    if (lDebietregeling == "geen" || lDebietregeling == "van 1,0 tot 0,8")
                    {
                        lDebietregelingfactor = 1.0;
                    }
                    else if (lDebietregeling == "van 0,8 tot 0,6")
                    {
                        lDebietregelingfactor = 0.79; // Enigszins naar beneden afgerond i.v.m. floating-point onnauwkeurigheid bij bepaling factor regelsysteem.
                    }
                    else if (lDebietregeling == "van 0,6 tot 0,4")
                    {
                        lDebietregelingfactor = 0.59; // Enigszins naar beneden afgerond i.v.m. floating-point onnauwkeurigheid bij bepaling factor regelsysteem.
                    }
                    else if (lDebietregeling == "kleiner dan 0,4")
                    {
                        lDebietregelingfactor = 0.39; // Enigszins naar beneden afgerond i.v.m. floating-point onnauwkeurigheid bij bepaling factor regelsysteem.
                    }
                    // A power and its control factor are added together, so both lists stay the
                    // same length. A fan without a positive power adds nothing, and list positions
                    // then no longer match positions in the fan id list.
                    mNominaleVermogens.Add(lVermogen);
                    double lFactorRegeling = 1;
                    // An unknown control type keeps the factor at 1. Otherwise Tabel17.f_regfan
                    // gets the control type and the range factor.
                    if (lDebietregelingEnum != DebietregelingEnum.WAARDE_ONBEKEND)
                    {
                        lFactorRegeling = Tabel17.f_regfan(lDebietregelingEnum, lDebietregelingfactor);
                    }
                    mFactorsRegelingVentilator.Add(lFactorRegeling);
                }

                if (mIsGelijkstroom)
                {
                    string lObjectDeelObject = "";
                    string lToepassing = "";
                    string lType = "";
                    string lToonnaam = "";
                    string lKenmerk = "";
                    GebouwModel.GeefOnderdeelDeelObjecten(lVentilatorIds[i], out lObjectDeelObject, out lToepassing, out lType, out lToonnaam, out lKenmerk);

                    mIsGelijkstroom = !(lType.ToLower().Contains("wisselstroom"));
                }

                int lInstallatieJaar;
                // Only a positive year earlier than the current value is taken. A missing or zero
                // year is ignored.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, lVentilatorIds[i], "installatiejaar", out lInstallatieJaar);
                if (lInstallatieJaar > 0 && lInstallatieJaar < mInstallatieJaar)
                {
                    mInstallatieJaar = lInstallatieJaar;
                }
            }
            // A single fan without a usable power makes the power set incomplete. For example, 3
            // fans with 2 powers gives false. With no fans at all it is also false.
            mVermogensBekend = (mNominaleVermogens.Count == lVentilatorIds.Count) && (lVentilatorIds.Count > 0);
        }

        /// <summary>
        /// Collects the fan ids of the system. The mechanical exhaust (central, decentral) and
        /// supply (central, decentral) parts come first, then the "ventilatoren" sub-parts of every
        /// central and decentral heat recovery part. Ids are appended without removing duplicates,
        /// so a fan reachable through two relations is counted twice.
        /// </summary>
        private DhBasisGuidLijst BepaalVentilatorIds(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId)
        {
         
            DhBasisGuidLijst lVentilatorIds = new DhBasisGuidLijst();

            // Ventilatoren toe- en afvoer
            DhBasisGuidLijst lAfVenIds = new DhBasisGuidLijst();
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechAfCent))
            {
                lAfVenIds = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechAfCent);
                // Null results are skipped, so a relation that exists but yields no list adds
                // nothing.
                if (lAfVenIds != null)
                {
                    lVentilatorIds.AddRange(lAfVenIds);
                }
            }
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechAfDec))
            {
                lAfVenIds = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechAfDec);
                if (lAfVenIds != null)
                {
                    lVentilatorIds.AddRange(lAfVenIds);
                }
            }
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechToeCent))
            {
                lAfVenIds = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechToeCent);
                if (lAfVenIds != null)
                {
                    lVentilatorIds.AddRange(lAfVenIds);
                }
            }
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieVentilatieMechToeDec))
            {
                lAfVenIds = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechToeDec);
                if (lAfVenIds != null)
                {
                    lVentilatorIds.AddRange(lAfVenIds);
                }
            }

            // Ventilatoren bij WTW
            var lWTW = new DhBasisGuidLijst();
            
            // Unlike the fan relations above, these results go into AddRange without a null check.
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWCentraal))
            {
                lWTW.AddRange(GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal));
            }

            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWDecentraal))
            {
                lWTW.AddRange(GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWDecentraal));
            }

            if (lWTW.Count > 0)
            {
                // Every heat recovery part is searched, not just the first, and each contributes
                // its own fans.
                foreach(Guid id in lWTW)
                {
                    if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, id, cRelatieVentilatoren))
                    {
                        DhBasisGuidLijst lWTWVenIds = GebouwModel.GeefOnderdeelSubOnderdelen(id, cRelatieVentilatoren);
                        if (lWTWVenIds != null)
                        {
                            lVentilatorIds.AddRange(lWTWVenIds);
                        }
                    }
                }
                
            }

            return lVentilatorIds;
        }

        /// <summary>
        /// True when the system has at least one central heat recovery part, or, failing that, at
        /// least one decentral one. Decentral parts are only looked up when the central lookup
        /// produced none.
        /// </summary>
        private bool SysteemHeefWTW(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId)
        {
            DhBasisGuidLijst lWTWSysteem = new DhBasisGuidLijst();
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWCentraal))
            {
                lWTWSysteem = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal);
            }
            if (lWTWSysteem.Count <= 0)
                if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieWTWDecentraal))
                {
                    lWTWSysteem = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWDecentraal);
                }
            return (lWTWSysteem.Count > 0);
        }
        #endregion
    }
}
