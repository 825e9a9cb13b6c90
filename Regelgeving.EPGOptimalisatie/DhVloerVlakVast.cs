using System;
using System.Collections.Generic;
using Regelgeving.NEN1068;
using Regelgeving.NEN8088;
using DhGebouwModel;
using LorsaLin;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// Holds the fixed data of one floor surface: mid-area, Rc, surface resistances, perimeter
    /// edges, crawl-space and ground-wall values. A chosen insulation option, through
    /// OptieTypeIndex, replaces only the Rc; the other values stay as set by Initialiseer.
    /// </summary>
    public class DhVloerVlakVast
    {
        /// <summary>
        /// Tolerance passed to the upward rounding in GeefUWaarde.
        /// </summary>
        private const double cTolerantie = 0.000000100;
        private double mAMidden;						//m2
        private double mUMidden;						//W/m2.K
        private double mARand;							//m2
        private double mRc;								//m2.K/W
        private double mRsi;							//m2.K/W
        private double mRse;							//m2.K/W
        /// <summary>
        /// The three perimeter lists are parallel: entry i of each belongs to the same perimeter
        /// joint line, so they must always be added to together.
        /// </summary>
        private List<double> mPerimeterLengtes;			//m
        private List<double> mPerimeterPsiWaardes;      //W/m.K
        private List<double> mPerimeterPsiWaardesGrond; //W/m.K
        private double mEpsilon;						//m2 voor alle ventilatieopeningen van alle ventilatievoorzieningen samen
        private BegrenzingTypeEnum mBegrenzing;
        private double md_bw;							//m dikte van de dikste wand
        private double md_bw_eq;						//m equivalente dikte van de wand
        private double mHoogteTovMaaiveld;				//m + boven or - onder
        private double mWandGrondA;						//m2
        private double mWandGrondU;						//W/m2.K
        private double mKruipruimteHoogte;				//m hoogte van de kruipruimte
        private double mKruipruimteVloerA;				//m2
        private double mKruipruimteVloerRc;				//m2.K/W
        private double mKruipruimteVloerRsi;			//m2.K/W
        private double mKruipruimteVloerRse;			//m2.K/W
        private double mKruipruimte_z_Vloer;			//m
        private double mKruipruimteWandGrondA;			//m2
        private double mKruipruimteWandGrondRc;			//m2.K/W
        private double mKruipruimteWandLuchtA;			//m2
        private double mKruipruimteWandLuchtRc;			//m2.K/W
        private int mOptieTypeIndex;						//de index van het optietype in de lijst met optietypen

        public DhVloerVlakVast()
        {
            mAMidden = 0.0;
            mUMidden = 0.0;
            mARand = 0.0;
            mRc = 0.0;
            mRsi = 0.0;
            mRse = 0.0;
            mPerimeterLengtes = new List<double>();
            mPerimeterPsiWaardes = new List<double>();
            mPerimeterPsiWaardesGrond = new List<double>();
            mEpsilon = 0.0;
            mBegrenzing = BegrenzingTypeEnum.Vast;
            md_bw = 0.0;
            md_bw_eq = 0.0;
            mHoogteTovMaaiveld = 0.0;
            mWandGrondA = 0.0;
            mWandGrondU = 0.0;
            mKruipruimteHoogte = 0.0;
            mKruipruimteVloerA = 0.0;
            mKruipruimteVloerRc = 0.0;
            mKruipruimte_z_Vloer = 0.0;
            mKruipruimteWandGrondA = 0.0;
            mKruipruimteWandGrondRc = 0.0;
            mKruipruimteWandLuchtA = 0.0;
            mKruipruimteWandLuchtRc = 0.0;
            // -1 means no option chosen; the Give methods then return the floor's own values.
            mOptieTypeIndex = -1;
        }

        public double AMidden { get { return mAMidden; } }
        public double UMidden { get { return mUMidden; } }
        public double ARand { get { return mARand; } }
        public double Rc { get { return mRc; } set { mRc = value; } }
        public double Rsi { get { return mRsi; } }
        public double Rse { get { return mRse; } }
        public List<double> PerimeterLengtes { get { return mPerimeterLengtes; } }
        public List<double> PerimeterPsiWaardes { get { return mPerimeterPsiWaardes; } }
        public List<double> PerimeterPsiWaardesGrond { get { return mPerimeterPsiWaardesGrond; } }
        public double Epsilon { get { return mEpsilon; } }
        public BegrenzingTypeEnum Begrenzing { get { return mBegrenzing; } }
        public double d_bw { get { return md_bw; } }
        public double d_bw_eq { get { return md_bw_eq; } }
        public double HoogteTovMaaiveld { get { return mHoogteTovMaaiveld; } }
        public double WandGrondA { get { return mWandGrondA; } }
        public double WandGrondU { get { return mWandGrondU; } }
        public double KruipruimteHoogte { get { return mKruipruimteHoogte; } }
        public double KruipruimteVloerA { get { return mKruipruimteVloerA; } }
        public double KruipruimteVloerRc { get { return mKruipruimteVloerRc; } }
        public double KruipruimteVloerRsi { get { return mKruipruimteVloerRsi; } }
        public double KruipruimteVloerRse { get { return mKruipruimteVloerRse; } }
        public double Kruipruimte_z_Vloer { get { return mKruipruimte_z_Vloer; } }
        public double KruipruimteWandGrondA { get { return mKruipruimteWandGrondA; } }
        public double KruipruimteWandLuchtA { get { return mKruipruimteWandLuchtA; } }
        public double KruipruimteWandGrondRc { get { return mKruipruimteWandGrondRc; } }
        public double KruipruimteWandLuchtRc { get { return mKruipruimteWandLuchtRc; } }
        public int OptieTypeIndex { get { return mOptieTypeIndex; } set { mOptieTypeIndex = value; } }

        /// <summary>
        /// Fills all fixed values from the building model. Normversie above 0 selects the
        /// NEN7120:2012 route; that flag picks both the surface resistances and the U-value
        /// formula. Only the area and boundary type are stored before any model lookup.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid BouwdeelId, BegrenzingTypeEnum _Begrenzing, double _Oppervlakte, Guid KruipruimteId, int Normversie)
        {
            bool NEN7120_2012 = (Normversie > 0);
            //sla de oppervlakte op
            mAMidden = _Oppervlakte;
            mBegrenzing = _Begrenzing;

            //bereken de warmteovergangsweerstanden en bewaar die in de vloerconstructie
            //op de woningbouw-situatie (helling 0), ongeacht de werkelijke situatie
            double gem_helling = 0.0;
            // Rsi and Rse must be set before BerekenUWaarde and before d_bf_eq below, as both read
            // them.
            SelvaToAlgemeen.BepaalWarmteovergangsweerstanden(GebouwModel, BouwdeelId, Begrenzing, gem_helling, NEN7120_2012, out mRsi, out mRse);

            //neem de Rc-waarde op
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "Rc-waarde", out mRc, null);

            //bereken de U-waarde van de geheel uitgebreide vloer en bewaar die in de vloerconstructie
            mUMidden = BerekenUWaarde(mRc, NEN7120_2012);

            //vul alvast een paar waarden die we gaandeweg nodig hebben
            mEpsilon = 0.0;
            // Reset so that a floor without a crawl space has zero epsilon and height, even after
            // an earlier call.
            mKruipruimteHoogte = 0.0;

            //vul de lijsten met perimeterwaarden
            BepaalPerimeters(GebouwModel, BouwdeelId);

            //neem eventueel de waarden voor kruipruimtes op
            if (KruipruimteId != Guid.Empty)
            {
                //neem de hoogte van de kruipruimte op
                RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, KruipruimteId, "hoogte", out mKruipruimteHoogte, null);
                // The opening area is only asked of the crawl space; if the property is not
                // available, a fixed default is used instead.
                double epsilon;
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KruipruimteId, "oppervlakte ventilatie openingen", out epsilon, null))
                {
                    epsilon = 0.0012;	//een standaard waarde die gebruikt wordt indien niet beschikbaar
                }
                mEpsilon = epsilon;

                //als we een NEN7120:2012-berekening uitvoeren
                if (NEN7120_2012)
                {
                    //neem de zetting van het vloeroppervlak t.o.v. het grondoppervlak op
                    double z_Vloer = 0.0;
                    RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, KruipruimteId, "vloerhoogte t.o.v. meetniveau", out z_Vloer, null);
                    // Only the size of the floor offset matters here, so a negative level gives
                    // the same value as a positive one.
                    mKruipruimte_z_Vloer = Math.Abs(z_Vloer);

                    //bepaal de ruimtecontructies van deze kruipruimte
                    mKruipruimteWandLuchtA = 0.0;
                    // All crawl-space sums restart at zero on every call, so the areas do not grow
                    // when Initialiseer runs again.
                    mKruipruimteWandLuchtRc = 0.0;
                    mKruipruimteWandGrondA = 0.0;
                    mKruipruimteWandGrondRc = 0.0;
                    mKruipruimteVloerA = 0.0;
                    mKruipruimteVloerRc = 0.0;
                    double dikte = 0.0;
                    bool wandLuchtRcGevonden = false;
                    bool wandGrondRcGevonden = false;
                    bool vloerRcGevonden = false;
                    DhBasisGuidLijst ruimteConstructieLijst = GebouwModel.GeefRuimteConstructies(KruipruimteId);
                    foreach (Guid ruimteConstructieId in ruimteConstructieLijst)
                    {
                        // The boundary type belongs to the room construction, so every component
                        // of that construction gets the same type.
                        BegrenzingTypeEnum begrType = RegelgevingDataExtractor.BepaalBegrenzing(GebouwModel, KruipruimteId, ruimteConstructieId);

                        //bepaal of het gaat om buitenwanden of eventueel aan de kruipruimte-zijde uitgebreide binnenwanden
                        //(waarvan gereduceerde oppervlakken voor moeten worden gebruikt)
                        DhBasisGuidLijst gatknooplijnbouwdelen = GebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(ruimteConstructieId);
                        foreach (Guid bouwdeelId in gatknooplijnbouwdelen)
                        {
                            //behandel achtereenvolgens
                            //12: buitenwand aan het luchtgedeelte
                            //13: buitenwand aan het grondgedeelte
                            if (RegelgevingDataExtractor.IsBuitenwand(GebouwModel, bouwdeelId) || RegelgevingDataExtractor.IsWand(GebouwModel, bouwdeelId))
                            {
                                //bepaal de dikte van de wand
                                double wandDikte = 0.0;
                                RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, bouwdeelId, "dikte", out wandDikte, null);
                                // The thickest wall of the crawl space goes into dikte; this value
                                // is not stored in a field.
                                if (wandDikte > dikte)
                                {
                                    dikte = wandDikte;
                                }

                                if (begrType == BegrenzingTypeEnum.Ongeconditioneerd)
                                {
                                    //neem de Rc-waarde en oppervlakte op van een buitenwand aan het luchtgedeelte
                                    double opp = 0.0;
                                    RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(GebouwModel, ruimteConstructieId, out opp, null);
                                    double rc = 0.0;
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, bouwdeelId, "Rc-waarde", out rc, null);
                                    mKruipruimteWandLuchtA = mKruipruimteWandLuchtA + opp;
                                    // The first Rc found is taken; after that the lowest Rc is
                                    // kept.
                                    if (!wandLuchtRcGevonden || rc < mKruipruimteWandLuchtRc)
                                    {
                                        mKruipruimteWandLuchtRc = rc;
                                        wandLuchtRcGevonden = true;
                                    }
                                }
                                else if (begrType == BegrenzingTypeEnum.Grond)
                                {
                                    //neem de Rc-waarde en oppervlakte op van een buitenwand aan het grondgedeelte
                                    double opp = 0.0;
                                    RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(GebouwModel, ruimteConstructieId, out opp, null);
                                    double rc = 0.0;
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, bouwdeelId, "Rc-waarde", out rc, null);
                                    mKruipruimteWandGrondA = mKruipruimteWandGrondA + opp;
                                    if (!wandGrondRcGevonden || rc < mKruipruimteWandGrondRc)
                                    {
                                        mKruipruimteWandGrondRc = rc;
                                        wandGrondRcGevonden = true;
                                    }
                                }
                            }
                            else if (RegelgevingDataExtractor.IsVloer(GebouwModel, bouwdeelId))
                            {
                                //neem de Rc-waarde en oppervlakte op van een buitenvloer
                                if (begrType == BegrenzingTypeEnum.Grond)
                                {
                                    double opp = 0.0;
                                    RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(GebouwModel, ruimteConstructieId, out opp, null);
                                    double rc = 0.0;
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, bouwdeelId, "Rc-waarde", out rc, null);

                                    //bereken de warmteovergangsweerstanden en bewaar die in de vloerconstructie
                                    //op de woningbouw-situatie (helling 0), ongeacht de werkelijke situatie
                                    gem_helling = 0.0;
                                    // Each ground floor found overwrites these resistances, so the
                                    // last one processed wins.
                                    SelvaToAlgemeen.BepaalWarmteovergangsweerstanden(GebouwModel, bouwdeelId, begrType, gem_helling, NEN7120_2012, out mKruipruimteVloerRsi, out mKruipruimteVloerRse);

                                    mKruipruimteVloerA = mKruipruimteVloerA + opp;
                                    if (!vloerRcGevonden || rc < mKruipruimteVloerRc)
                                    {
                                        mKruipruimteVloerRc = rc;
                                        vloerRcGevonden = true;
                                    }
                                }
                            }
                        }
                    }

                    //als de vloer niet uit de kruipruimte bestaat, maar uit decomponenten hierboven
                    //of hiernaast (ruimtecomponenten staan eigenlijk niet toe dat die boven elkaar liggen)
                    //als de oppervlakte van de "vloer" in de kruipruimte 0 m² is, neem dus de vloer die hierboven ligt
                    if (mKruipruimteVloerA <= 0.0)
                    {
                        // With no ground floor found in the crawl space, the area of the floor
                        // above is used, so a zero area never reaches the crawl-space formulas.
                        mKruipruimteVloerA = _Oppervlakte;
                    }
                }
            }

            //doe de berekeningen van d_bw en Rc+Rse e.d. alleen als de oppervlakte>0 is
            if (_Oppervlakte > 0.0)
            {
                //bereken de d_bw-waarde, bepaal de dikte van de dikste wand die aan de ruimte grenst
                //en sla de waarde op in de vloerconstructie
                md_bw_eq = 0.0;
                // Negative means below ground level; the ground-wall U-value further on depends on
                // this sign.
                RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, RuimteId, "vloerhoogte t.o.v. meetniveau", out mHoogteTovMaaiveld, null);
                // Fixed wall slope factor passed to d_bw_eq, d_bf_eq and U_bw.
                double WandHellingAlpha =  2.0;
                double DikkeWdBwEq = 0.0;
                double WandGrondA = 0.0;
                double WandGrondU = 0.0;
                foreach (Guid ruimteConstructieId in GebouwModel.GeefRuimteConstructies(RuimteId))
                {
                    DhBasisGuidLijst knooplijnbouwdelenruimteconstructies = GebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(ruimteConstructieId);
                    foreach (Guid bouwdeelId in knooplijnbouwdelenruimteconstructies)
                    {
                        //behandel alleen buitenwanden
                        if (RegelgevingDataExtractor.IsBuitenwand(GebouwModel, bouwdeelId) || RegelgevingDataExtractor.IsWand(GebouwModel, bouwdeelId))
                        {
                            //neem de dikte van de wand op als die dikker is dan voorgaande wanden, om de dikste wand te vinden
                            double WandDikte = 0.0;
                            RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, bouwdeelId, "dikte", out WandDikte, null);
                            if (WandDikte > DikkeWdBwEq)
                            {
                                DikkeWdBwEq = WandDikte;
                            }

                            // The boundary is fixed per room construction, yet it is computed
                            // again for each wall component in it.
                            BegrenzingTypeEnum begrtype = RegelgevingDataExtractor.BepaalBegrenzing(GebouwModel, RuimteId, ruimteConstructieId);
                            if (begrtype == BegrenzingTypeEnum.Grond)
                            {
                                //bepaal het oppervlak van de wand
                                double opp = 0.0;
                                RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(GebouwModel, ruimteConstructieId, out opp, null);
                                //bepaal de Rc-waarde van de wand
                                double Rc = 0.0;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, bouwdeelId, "Rc-waarde", out Rc, null);
                                //neem de helling van de wand
                                double hellHoek = 0.0;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, bouwdeelId, "hellingshoek", out hellHoek, null);

                                //zoek de U-waarde van de wand
                                //bereken eerst de warmteovergangsweerstanden van de wand
                                double WandGrondRsi = 0.13;
                                double WandGrondRse = 0.04;
                                SelvaToAlgemeen.BepaalWarmteovergangsweerstanden(GebouwModel, bouwdeelId, begrtype, hellHoek, NEN7120_2012, out WandGrondRsi, out WandGrondRse);
                                double WandGrondUh = SelvaToAlgemeen.BepaalUWaardeConstructie(Rc, WandGrondRsi, WandGrondRse, NEN7120_2012);

                                WandGrondA = WandGrondA + opp;
                                //bewaar de hoogste U-waarde en de bijbehorende d_bw_eq-waarde
                                if (WandGrondUh > WandGrondU)
                                {
                                    WandGrondU = WandGrondUh;
                                    md_bw_eq = Regelgeving.NEN1068.Formules2012.d_bw_eq(WandHellingAlpha, WandGrondRsi, Rc, WandGrondRse, null);
                                }
                            }
                        }
                    }
                }
                // d_bw is the thickness of the thickest wall of any type, not just the one with
                // the highest U.
                md_bw = DikkeWdBwEq;

                //bereken de U-waarde van de wand van het grondgedeelte
                //bepaal eerst de d_bf_eq-waarde
                double d_bf_eq = Regelgeving.NEN1068.Formules2012.d_bf_eq(md_bw, WandHellingAlpha, mRsi, mRc, mRse, null);
                //neem deze U-waarde alleen als de vloer onder het maaiveld ligt
                if (mHoogteTovMaaiveld < 0)
                {
                    mWandGrondA = WandGrondA;
                    double aarde = Math.Abs(mHoogteTovMaaiveld);
                    //bepaal de U-waarde van de wand
                    mWandGrondU = Regelgeving.NEN1068.Formules2012.U_bw(WandHellingAlpha, aarde, md_bw_eq, d_bf_eq, null);
                }
            }
        }

        /// <summary>
        /// Returns the Rc of the chosen option, or the floor's own Rc when OptieTypeIndex is
        /// negative. The index must be within VloerOpties.
        /// </summary>
        public double GeefRCWaarde(List<DhVloerIsolatieOptie> VloerOpties)
        {
            double Output = this.Rc;
            if (OptieTypeIndex >= 0)
            {
                Output = VloerOpties[OptieTypeIndex].RCWaarde;
            }
            return (Output);
        }

        /// <summary>
        /// With an option chosen, the U-value is recomputed from its Rc using the floor's stored
        /// Rsi and Rse. Otherwise UMidden is used, which was computed with the norm flag given to
        /// Initialiseer, not NEN1068_2012. Rounding applies only when Versie7120 is 1 or more, for
        /// example 0.2341 becomes 0.24.
        /// </summary>
        public double GeefUWaarde(List<DhVloerIsolatieOptie> VloerOpties,bool NEN1068_2012,int Versie7120)
        {
            double Output = this.UMidden;
            if (OptieTypeIndex >= 0)
            {
                Output = BerekenUWaarde(VloerOpties[OptieTypeIndex].RCWaarde,NEN1068_2012);
            }
            if (Versie7120 >= 1)
            {
                //NEN7120:2023 en hoger: naar boven afronden op 2 decimalen
                Output = Output.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
            }
            return (Output);
        }

        /// <summary>
        /// Rebuilds the three parallel lists from scratch. Returns true when at least one perimeter
        /// edge with positive length was found.
        /// </summary>
        private bool BepaalPerimeters(DhGebouwModel.DhGebouwModel GebouwModel,Guid BouwdeelId)
        {
            //initialiseer de perimeters
            mPerimeterLengtes = new List<double>();
            mPerimeterPsiWaardes = new List<double>();
            mPerimeterPsiWaardesGrond = new List<double>();
            //neem van alle knooplijnbouwdelen van dit constructiebouwdeel de lengte en psi-waardes op,
            //als de knooplijnbouwdelen perimeterknooplijnen zijn.
            DhBasisGuidLijst knooplijnbouwdelenvloer = GebouwModel.GeefBouwdeelOnderdelen(BouwdeelId);
            for (int h = 0; h < knooplijnbouwdelenvloer.Count; h++)
            {
                // A new ModelOpbouw is created for every component checked.
                if (new Regelgeving.NEN7120.ModelOpbouw(GebouwModel).IsPerimeterVloer(knooplijnbouwdelenvloer[h]))
                {
                    //neem van dit knooplijnbouwdeel de lengte
                    double Lengte = 0.0;
                    RegelgevingDataExtractor.GeefLengteInMeter(GebouwModel, knooplijnbouwdelenvloer[h], out Lengte, null);
                    // Edges with zero or negative length are skipped, so no entry with length 0
                    // ever reaches the lists.
                    if (Lengte > 0)
                    {
                        //neem de psi-waarde van dit knooplijnbouwdeel
                        double PsiWaarde = 0.9;
                        double PsiWaardeGrond = -0.1;
                        // Lookup order: the calculation value first, then the entered psi value,
                        // then the general linear coefficient.
                        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, knooplijnbouwdelenvloer[h], "psi-waarde reken", out PsiWaarde, null))
                        {
                            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, knooplijnbouwdelenvloer[h], "psi-waarde", out PsiWaarde, null))
                            {
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, knooplijnbouwdelenvloer[h], "lineaire warmtedoorgangscoëfficiënt", out PsiWaarde, null);
                            }
                        }
                        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, knooplijnbouwdelenvloer[h], "psi-waarde grond reken", out PsiWaardeGrond, null))
                        {
                            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, knooplijnbouwdelenvloer[h], "psi-waarde grond", out PsiWaardeGrond, null))
                            {
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, knooplijnbouwdelenvloer[h], "lineaire warmtedoorgangscoëfficiënt 2", out PsiWaardeGrond, null);
                            }
                        }

                        //sla de lengte en psi-waardes op
                        mPerimeterLengtes.Add(Lengte);
                        mPerimeterPsiWaardes.Add(PsiWaarde);
                        mPerimeterPsiWaardesGrond.Add(PsiWaardeGrond);
                    }
                }
            }
            //geef aan of er perimeters gevonden zijn
            return (mPerimeterLengtes.Count>0);
        }

        /// <summary>
        /// The 2012 route uses U_T with a list holding only this one Rc; the other route uses the
        /// older formula U. Both use the stored Rsi and Rse, so Initialiseer must run first.
        /// </summary>
        private double BerekenUWaarde(double RCWaarde, bool NEN1068_2012)
        {
            double Output = 0.0;
            if (NEN1068_2012)
            {
                List<double> RcWaarden = new List<double>();
                RcWaarden.Add(RCWaarde);
                Output = Regelgeving.NEN1068.Formules2012.U_T(mRsi, RcWaarden, mRse, null);
            }
            else
            {
                Output = Regelgeving.NEN1068.Formules.U(RCWaarde, mRsi, mRse, null);
            }
            return (Output);
        }
    }
}
