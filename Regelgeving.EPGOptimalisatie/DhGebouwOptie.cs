/*
 * Holds building-level data for the optimisation and derives the usable floor areas for
 * residential and non-residential use. Initialiseer reads dimensions, years and a free-text
 * "uitvoering" property from the building model, then maps substrings of that text onto building,
 * storey, facade and roof enum values. VerwerkRekenZones walks the calculation zones and sorts
 * each use function's area into a residential or a non-residential group. It passes both groups to
 * the NEN7120 formulas and stores the summed areas and the dwelling count in fields. Initialiseer
 * should run first, because VerwerkRekenZones reads the residential flag it sets.
 * DhGebouwOptieType is the matching option type, tagged EPGOptimalisatieOptieType.Gebouw.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

using LorsaLin;
using DhGebouwModel;
using Regelgeving.Bouwbesluit;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using RegelgevingData;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// 
    /// Optie EPC eis op gebouwniveau
    /// </summary>
    public class DhGebouwOptie : SelvaToOptie
    {

        #region Privélden

        /// <summary>
        /// Dimensions filled by Initialiseer through GeefAfstandInMeter; they stay zero until then.
        /// </summary>
        double mLengte;
        double mBreedte;
        double mHoogte;
        /// <summary>
        /// Construction and renovation year, also written directly by Initialiseer through out
        /// parameters.
        /// </summary>
        int mBouwjaar;
        int mRenovatiejaar;
        /// <summary>
        /// The four type fields are set only when the uitvoering text contains one of the known
        /// phrases; otherwise they keep GeenOpgegeven from the constructor.
        /// </summary>
        WoningtypeEnum mGebouwType;
        VerdiepingEnum mVerdiepingType;
        GeveltypeEnum mGevelType;
        DaktypeEnum mDakType;
        /// <summary>
        /// Written by VerwerkRekenZones after each zone. A call with an empty zone list leaves the
        /// earlier values in place.
        /// </summary>
        double mGebruiksOppervlakteWoningbouw;
        double mGebruiksOppervlakteUtiliteit;        
        /// <summary>
        /// Set by Initialiseer and read by VerwerkRekenZones to decide how dwelling units are
        /// counted, so a residential building needs Initialiseer to run first.
        /// </summary>
        bool mIsWoonGebouw;
        /// <summary>
        /// Reset to zero and rebuilt from the zones on every VerwerkRekenZones call.
        /// </summary>
        int mAantalWoonEenheden;

        #endregion Privélden

        #region Constructoren

        /// <summary>
        /// Public constructor
        /// </summary>
        public DhGebouwOptie()
            : base()
        {
            // Every field starts at zero, false or GeenOpgegeven, so an option that is never
            // initialised reports no building data.
            this.mLengte = 0;
            this.mBreedte = 0;
            this.mHoogte = 0;
            this.mBouwjaar = 0;
            this.mRenovatiejaar = 0;
            this.mGebouwType = WoningtypeEnum.GeenOpgegeven;
            this.mVerdiepingType = VerdiepingEnum.GeenOpgegeven;
            this.mGevelType = GeveltypeEnum.GeenOpgegeven;
            this.mDakType = DaktypeEnum.GeenOpgegeven;
            this.mGebruiksOppervlakteWoningbouw = 0;
            this.mGebruiksOppervlakteUtiliteit = 0;        
            this.mIsWoonGebouw = false;
            this.mAantalWoonEenheden = 0;
        }

        #endregion Constructoren

        #region Properties

        /// <summary>
        /// 
        /// Lengte van het gebouw
        /// </summary>
        public double Lengte { get { return this.mLengte; } }

        /// <summary>
        /// 
        /// Breedte van het gebouw
        /// </summary>
        public double Breedte { get { return this.mBreedte; } }

        /// <summary>
        /// 
        /// Hoogte van het gebouw
        /// </summary>
        public double Hoogte { get { return this.mHoogte; } }

        /// <summary>
        /// 
        /// Bouwjaar van het gebouw
        /// </summary>
        public int Bouwjaar { get { return this.mBouwjaar; } }

        /// <summary>
        /// 
        /// Renovatiejaar van het gebouw
        /// </summary>
        public int Renovatiejaar { get { return this.mRenovatiejaar; } }

        /// <summary>
        /// 
        /// Gebouwtype van het gebouw
        /// </summary>
        public WoningtypeEnum GebouwType { get { return this.mGebouwType; } }

        /// <summary>
        /// 
        /// Verdiepingtype van het gebouw
        /// </summary>
        public VerdiepingEnum VerdiepingType { get { return this.mVerdiepingType; } }

        /// <summary>
        /// 
        /// Geveltype van het gebouw
        /// </summary>
        public GeveltypeEnum GevelType { get { return this.mGevelType; } }

        /// <summary>
        /// 
        /// Daktype van het gebouw
        /// </summary>
        public DaktypeEnum DakType { get { return this.mDakType; } }

        /// <summary>
        /// 
        /// Totaal gebruiksoppervlakte woningbouw van het gebouw in m2
        /// </summary>
        public double GebruiksOppervlakteWoningbouw { get { return this.mGebruiksOppervlakteWoningbouw; } }

        /// <summary>
        /// 
        /// Totaal gebruiksoppervlakte utiliteit van het gebouw in m2
        /// </summary>
        public double GebruiksOppervlakteUtiliteit { get { return this.mGebruiksOppervlakteUtiliteit; } }

        /// <summary>
        /// Indicatie van het gebouw is een woongebouw
        /// </summary>
        public bool IsWoonGebouw { get { return this.mIsWoonGebouw; } }

        /// <summary>
        /// Aantal woonheden in het gebouw
        /// </summary>
        public int AantalWoonEenheden { get { return this.mAantalWoonEenheden; } }

        #endregion Properties

        #region Eigenschappen en dataextractie

        /// <summary>
        ///  
        /// Initialiseer de gebouweigenschappen
        /// </summary>
        /// <param name="GebouwModel"></param>
        /// <param name="GebouwId"></param>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId)
        {
            // The name comes from the model instance; the distance and value lookups below write
            // straight into the fields through out parameters.
            this.Naam = RegelgevingDataExtractor.GeefInstantieNaam(GebouwModel, GebouwId);
            RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, GebouwId, "lengte", out this.mLengte, null);
            RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, GebouwId, "breedte", out this.mBreedte, null);
            RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, GebouwId, "hoogte", out this.mHoogte, null);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebouwId, "bouwjaar", out this.mBouwjaar, null);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebouwId, "renovatiejaar", out this.mRenovatiejaar, null);
            // One free-text property carries the layout, facade and roof choices together. It is
            // lowercased before each test, so the matching ignores case.
            string Uitvoering = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebouwId, "uitvoering", out Uitvoering, null);
            // The layout tests run in this order and stop at the first hit. Both "hoekligging" and
            // "meerlaags" map to HoekwoningMiddenwoning and differ only in storey type:
            // EenlaagsWoning versus Flat.
            if (Uitvoering.ToLower().Contains("tussenligging"))
            {
                this.mGebouwType = WoningtypeEnum.Tussenwoning;
                this.mVerdiepingType = VerdiepingEnum.EenlaagsWoning;
            }
            else if (Uitvoering.ToLower().Contains("hoekligging"))
            {
                this.mGebouwType = WoningtypeEnum.HoekwoningMiddenwoning;
                this.mVerdiepingType = VerdiepingEnum.EenlaagsWoning;
            }
            else if (Uitvoering.ToLower().Contains("vrijstaand"))
            {
                this.mGebouwType = WoningtypeEnum.Vrijstaand;
                this.mVerdiepingType = VerdiepingEnum.EenlaagsWoning;
            }
            else if (Uitvoering.ToLower().Contains("meerlaags"))
            {
                this.mGebouwType = WoningtypeEnum.HoekwoningMiddenwoning;
                this.mVerdiepingType = VerdiepingEnum.Flat;
            }

            // The facade is tested independently of the layout, so one text can set the layout,
            // facade and roof groups at once.
            if (Uitvoering.ToLower().Contains("standaard gevel"))
            {
                this.mGevelType = GeveltypeEnum.Standaard;
            }
            else if (Uitvoering.ToLower().Contains("dubbele huidgevel doorlopende tussenruimte"))
            {
                this.mGevelType = GeveltypeEnum.DubbeleHuidDoorlopendeTussenruimte;
            }
            else if (Uitvoering.ToLower().Contains("dubbele huidgevel onderbroken tussenruimtes"))
            {
                this.mGevelType = GeveltypeEnum.DubbeleHuidOnderbrokenTussenruimte;
            }
            else if (Uitvoering.ToLower().Contains("volgevel binnengalerij aan één zijde"))
            {
                this.mGevelType = GeveltypeEnum.VolgevelBinnengalerij;
            }

            // "half plat dak" must be tested before "plat dak", because the shorter phrase is
            // contained in the longer one; in the reverse order a half-flat roof would be
            // classified as Plat.
            if (Uitvoering.ToLower().Contains("half plat dak"))
            {
                this.mDakType = DaktypeEnum.HalfPlat;
            }
            else if (Uitvoering.ToLower().Contains("plat dak"))
            {
                this.mDakType = DaktypeEnum.Plat;
            }
            else if (Uitvoering.ToLower().Contains("hellend dak"))
            {
                this.mDakType = DaktypeEnum.Hellend;
            }

            // The residential flag is taken from the model rather than from the uitvoering text.
            this.mIsWoonGebouw = RegelgevingDataExtractor.IsWoongebouw(GebouwModel, GebouwId);
        }

        #endregion Eigenschappen en dataextractie

        #region Methodes       

        /// <summary>
        /// 
        /// Bepaal de EPCeis conform artikel 5.13 van het bouwbesluit
        /// </summary>
        /// <param name="RekenZones"></param>
        /// 
        public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones)
        {
            #region Initialisatie

            // No trace is collected; null is passed to every formula call.
            RegelgevingTrace LTrace = null;

            // These are parallel lists: entry k of the area, C_EPC and EPC requirement lists
            // belong to the same use function. They are declared outside the zone loop, so they
            // keep growing across zones, and each per-zone formula call sees every function
            // processed so far.
            List<double> Lijst_NbWoningbouw_Oppervlaktes = new List<double>();
            List<double> Lijst_NbWoningbouw_C_EPC = new List<double>();
            List<double> Lijst_NbWoningbouw_EPCreq = new List<double>();
            List<double> Lijst_NbUtiliteit_Oppervlaktes = new List<double>();
            List<double> Lijst_NbUtiliteit_C_EPC = new List<double>();
            List<double> Lijst_NbUtiliteit_EPCreq = new List<double>();

            // GO_Ul and GO_Pr sum the loss areas of the non-residential and residential functions.
            // The _EisT values hold the combined requirement returned by CEPC_EPCreq.
            double GO_Ul = 0;
            double GO_Ul_EisT = 0;
            double GO_Pr = 0;
            double GO_Pr_EisT = 0;

            // Running usable-area totals per group, accumulated across all zones.
            double gebouwoppervlakteWB = 0;
            double gebouwoppervlakteUT = 0;

            int AantalEenheden;

            #endregion Initialisatie

            #region Bepalen C_EPC en EPCeisen per rekenzone op basis van gebruiksfunctie.

            // A non-residential building counts as one unit and is never incremented; a
            // residential building starts at zero and adds the zones' dwelling counts below.
            if (mIsWoonGebouw)
            {
                AantalEenheden = 0;
            }
            else
            {
                AantalEenheden = 1;
            }
            this.mAantalWoonEenheden = 0;

            for (int i = 0; i < RekenZones.Count; i++)
            {
                DhRekenZoneVast RekenZone = RekenZones[i];

                #region Opzoeken E_P_adm_nb,wgn
                                
                // This is added once per zone, independent of the zone's use functions.
                this.mAantalWoonEenheden += RekenZone.AantalWoonEenheden;

                for (int j = 0; j < RekenZone.GebruiksFuncties.Count; j++)
                {
                    // GebruiksFunctieOppervlaktes and GebruiksFunctieVerliesOppervlaktes are read
                    // with the same index j, so they must be at least as long as GebruiksFuncties.
                    GebruiksfunctieEnum Gebruikssituatie = RekenZone.GebruiksFuncties[j];

                    // This runs once per entry of the use-function list, before the filter below,
                    // so even excluded functions add the zone's dwelling count.
                    if (mIsWoonGebouw)
                    {
                        AantalEenheden += RekenZone.AantalWoonEenheden;
                    }

                    // Cooling or freezing assembly functions and unspecified functions contribute
                    // neither area nor requirement.
                    if (Gebruikssituatie != GebruiksfunctieEnum.BijeenkomstfunctieKoelenOfVriezen && Gebruikssituatie != GebruiksfunctieEnum.GeenOpgegeven)
                    {
                        double GebruiksTemp = RekenZone.GebruiksFunctieOppervlaktes[j];
                        double LuchtOppervlakteRekenzoneOnderdeel = RekenZone.GebruiksFunctieVerliesOppervlaktes[j];

                        // Berekening.HoortBijWoningbouw chooses the group; every other accepted
                        // function goes to the non-residential lists.
                        if (Berekening.HoortBijWoningbouw(Gebruikssituatie))
                        {
                            gebouwoppervlakteWB += GebruiksTemp;

                            Lijst_NbWoningbouw_Oppervlaktes.Add(GebruiksTemp);
                            Lijst_NbWoningbouw_C_EPC.Add(Tabel5_1.C_EPC(Gebruikssituatie));
                            Lijst_NbWoningbouw_EPCreq.Add(Tabel5_1.EPC_req_nb(Gebruikssituatie));
                            GO_Pr += LuchtOppervlakteRekenzoneOnderdeel;
                        }
                        else
                        {
                            gebouwoppervlakteUT += GebruiksTemp;

                            Lijst_NbUtiliteit_Oppervlaktes.Add(GebruiksTemp);
                            Lijst_NbUtiliteit_C_EPC.Add(Tabel5_1.C_EPC(Gebruikssituatie));
                            Lijst_NbUtiliteit_EPCreq.Add(Tabel5_1.EPC_req_nb(Gebruikssituatie));
                            GO_Ul += LuchtOppervlakteRekenzoneOnderdeel;
                        }
                    }
                }

                // Bepaal de om te rekenen EPC eis
                GO_Ul_EisT = NEN7120.Formules.CEPC_EPCreq(Lijst_NbUtiliteit_Oppervlaktes, Lijst_NbUtiliteit_C_EPC, Lijst_NbUtiliteit_EPCreq, LTrace); // Utiliteit

                // Vg_o is declared inside the loop, so it is back to 310 for the non-residential
                // call in each zone, even after an earlier zone switched it to 160. The
                // non-residential call passes zero for V_E and for the unit count.
                double Vg_o = 310;
                double q_v_spec_g_adm = NEN7120.Formules.E_P_adm_tot_nb(Vg_o, gebouwoppervlakteUT, 85, GO_Ul, 0, 0, GO_Ul_EisT, LTrace);

                // The residential requirement covers all residential functions seen so far.
                GO_Pr_EisT = NEN7120.Formules.CEPC_EPCreq(Lijst_NbWoningbouw_Oppervlaktes, Lijst_NbWoningbouw_C_EPC, Lijst_NbWoningbouw_EPCreq, LTrace); // Woonfunctie

                double V_E = 9000;

                // The AantalEenheden > 0 test guards the division. When the average residential
                // area per unit is below 70, the pair 160 and 19500 replaces 310 and 9000. For
                // example, 600 m2 over 10 units gives 60, so the switch applies, while 800 m2 over
                // 10 units gives 80 and keeps the defaults.
                if ((AantalEenheden > 0) && (gebouwoppervlakteWB / AantalEenheden) < 70)
                {                  
                    Vg_o = 160;
                    V_E = 19500;
                }
                double q_v_spec_u_adm = NEN7120.Formules.E_P_adm_tot_nb(Vg_o, gebouwoppervlakteWB, 85, GO_Pr, V_E, AantalEenheden, GO_Pr_EisT, LTrace);

                #endregion
                #region Vul roosters EPCPE

                // These are overwritten in every iteration with the running totals, so after the
                // loop they hold the sums over all zones.
                this.mGebruiksOppervlakteWoningbouw = gebouwoppervlakteWB;
                this.mGebruiksOppervlakteUtiliteit = gebouwoppervlakteUT;
                #endregion Vul roosters EPCPE
            }

            #endregion
        }        

        #endregion Methodes
    }

    /// <summary>
    /// 
    /// OptieType definitie gebouw
    /// </summary>
    public class DhGebouwOptieType : SelvaToOptieType
    {
        /// <summary>
        /// Registers the building option group under EPGOptimalisatieOptieType.Gebouw with the name
        /// "Gebouw".
        /// </summary>
        public DhGebouwOptieType()
            : base(EPGOptimalisatieOptieType.Gebouw)
        {
            this.Naam = "Gebouw";
        }
    }
}
