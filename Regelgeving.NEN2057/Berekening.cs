/*
 * Checks a building model against the daylight requirements for habitable areas
 * (verblijfsgebieden) and rooms using the NEN 2057:2011 equivalent daylight area method, and can
 * write the results into a report. VoldoetDaglicht is the entry point. It walks use functions,
 * then their habitable areas, then rooms, then outer window frames, and at the bottom multiplies
 * each opening's daylight passage by the factors Cb, Cu and Clta. Each level adds the results of
 * the level below, adds validation items to the shared RegelgevingValidatie, and appends a
 * GebiedInfo, RuimteInfo or KozijnInfo record to mResultaat, which the report methods later sort
 * and print. When area errors remain and KrijtStrepenMag is set, a second check with the
 * krijtstreep (chalk-line) method can still let the building pass. Gebouwmodel must be set before
 * VoldoetDaglicht is called, and GeefAeq only returns values once a run has filled the mAeq cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;
using DhGebouwModel;

using Regelgeving.Bouwbesluit;
using Regelgeving.Rapportage;

namespace Regelgeving.NEN2057
{
    /// <summary>
    /// An instance keeps state between calls: mResultaat is replaced on every VoldoetDaglicht call,
    /// while mAgWoon and mAeq are created once in the constructor and afterwards are only added to
    /// or overwritten.
    /// </summary>
    public class Berekening
    {
        #region Constanten

        /// <summary>
        /// Article number put on new-build validation items; BerekenRuimte swaps it for 3.77 when
        /// the existing-building flag is set.
        /// </summary>
        private const string cArtikelNr = "3.74";
        private const string cBerekeningNaam = "NEN 2057:2011";
        private const string cOnderdeelAlgemeen = "Algemeen";
        /// <summary>
        /// VoldoetDaglicht finds area errors by a lower-case substring match on "verblijfsgebied"
        /// in Onderdeel, so this label must keep containing that word.
        /// </summary>
        private const string cOnderdeelGebied = "Verblijfsgebied";
        private const string cOnderdeelRuimte = "Verblijfsruimte";
        /// <summary>
        /// Onderdeel label of the Informatie item that BepaalAlfaEnBeta adds for each frame.
        /// </summary>
        private const string cOnderdeelKozijn = "Daglichtopening";
        /// <summary>
        /// Onderdeel label of the OK item that VoldoetDaglicht adds when the krijtstreep check
        /// makes the building pass.
        /// </summary>
        private const string cOnderdeelKrijtStreep = "Krijtstreep";
        #endregion Constanten

        #region Membervariabelen

        /// <summary>
        /// Cached building id; Guid.Empty means it is not yet resolved, see the GebouwId getter.
        /// </summary>
        private Guid mGebouwId;
        /// <summary>
        /// Decides both whether VoldoetDaglicht may try the krijtstreep check and whether the
        /// report prints the krijtstreep footnote and tables.
        /// </summary>
        private Boolean mKrijtStrepenMag;
        /// <summary>
        /// Running total of gebruiksoppervlakte over all residential functions seen by
        /// BerekenDaglicht; the report only tests whether it is above zero.
        /// </summary>
        private Double mAgWoon;

        /// <summary>
        /// Area, room and frame records of the latest run; null until VoldoetDaglicht has been
        /// called, so every private calculation and report method depends on that call coming
        /// first.
        /// </summary>
        private Resultaat mResultaat;

        /// <summary>
        /// Equivalent daylight area per room id or area id, written by BewaarAeq and read by
        /// GeefAeq; room and area ids share this one dictionary.
        /// </summary>
        private Dictionary<Guid, Double> mAeq;

        #endregion Membervariabelen

        #region Public methodes

        /// <summary>
        /// mResultaat is deliberately left null here; it is created at the start of each
        /// VoldoetDaglicht call.
        /// </summary>
        public Berekening()
        {
            Gebouwmodel = null;
            mGebouwId = Guid.Empty;
            mKrijtStrepenMag = false;
            mAgWoon = 0;
            mAeq = new Dictionary<Guid, double>();
        }

        /// <summary>
        /// Stelt het gebouwmodel in ten behoeve van de berekening
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Stelt het id van het gebouw in ten behoeve van de berekening. 
        /// OPMERKING: Als er geen Id gegeven wordt, dan zoekt het systeem het eerste gebouw op in het gebouwmodel
        /// </summary>
        public Guid GebouwId
        {
            get
            {
                // Lazy lookup that runs only when no id has been set and a model is present. With
                // exactly one building instance that id is cached. With none or several,
                // Guid.Empty is returned and the lookup runs again on the next read.
                if (mGebouwId == Guid.Empty && Gebouwmodel != null)
                {
                    DhBasisGuidLijst TypeIds = new DhBasisGuidLijst();
                    TypeIds.Add(DeelObjectIds.GebouwType);
                    DhBasisGuidLijst GebouwIds = Gebouwmodel.GeefAlleInstanties(TypeIds);
                    if (GebouwIds.Count == 1)
                    {
                        mGebouwId = GebouwIds[0];
                    }
                }
                return mGebouwId;
            }
            set
            {
                // Setting Guid.Empty turns the automatic lookup in the getter back on.
                mGebouwId = value;
            }
        }

        /// <summary>
        /// Geeft aan of bij overschrijding de krijtstreep-methode toegepast mag worden
        /// </summary>
        public Boolean KrijtStrepenMag
        {
            get
            {
                return mKrijtStrepenMag;
            }
            set
            {
                mKrijtStrepenMag = value;
            }
        }

        /// <summary>
        /// Voert berekeningen uit aan de ruimtes van het gebouw. Indien een rapport wordt opgegeven wordt het rapport automatisch opgebouwd.
        /// <p class="definition"><b>param</b> de validatieobjecten. Dit is een lijst waarin invulbare variabelen in staan</p>
        /// </summary>
        public Boolean VoldoetDaglicht(RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
        {
            // Starts as passing and is only set to false when errors remain after the optional
            // krijtstreep check.
            Boolean lResultaat = true;
            if (Gebouwmodel == null) throw new LorsaLin.DhException("Er is nog geen gebouwmodel geopend");

            // Both are created anew per call, so validation items and report records from an
            // earlier run are dropped.
            Opmerkingen = new RegelgevingValidatie();
            mResultaat = new Resultaat();

            //NEN2057 functies
            BerekenDaglicht(Opmerkingen);

            // With an empty Fouten collection the result stays true and no summary item is added.
            if (Opmerkingen.Fouten.Count > 0)
            {
                Boolean lKrijtStreepSuccess = false;

                // Area errors from BerekenGebied carry cOnderdeelGebied and match this filter;
                // room errors carry cOnderdeelRuimte and do not.
                IEnumerable<RegelgevingValidatieItem> lGebiedFouten = from x in Opmerkingen.Fouten where x.Onderdeel.ToLower().Contains("verblijfsgebied") select x;
                
                // The krijtstreep check is only tried when it is allowed and at least one area
                // error exists.
                if (mKrijtStrepenMag && lGebiedFouten.Count() > 0 )
                {
                    lKrijtStreepSuccess = VoldoetNaKrijtstreep(Opmerkingen);
                }
                // Fails when the krijtstreep check was skipped or failed, or when errors other
                // than area errors exist. For example, 2 area errors plus 1 room error (2 < 3)
                // fail even after a successful krijtstreep check.
                if (!lKrijtStreepSuccess || lGebiedFouten.Count() < Opmerkingen.Fouten.Count)
                {
                    String lTekst = "Het gebouw voldoet niet aan de Bouwbesluiteisen voor daglicht";
                    RegelgevingValidatieItem lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, lTekst, cBerekeningNaam, cOnderdeelAlgemeen, null);
                    lResultaat = false;
                }
                else
                {
                    // Reached only when every error was an area error and the krijtstreep check
                    // succeeded; an OK item is added and the result stays true.
                    String lTekst = "Na toepassen van de krijtstreep-methode voldoet het gebouw aan de Bouwbesluiteisen voor daglicht";
                    RegelgevingValidatieItem lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, lTekst, cBerekeningNaam, cOnderdeelKrijtStreep, null,"","");                    
                    Opmerkingen.Items.Add(lMessage);
                }
            }

            // The report is built from mResultaat after all calculations, whether or not the
            // building passes.
            if (Rapport != null)
            {
                MaakRapportDaglicht(Rapport);
            }
            return lResultaat;
        }

        /// <summary>
        /// Voert de krijtstreep-berekening uit
        /// </summary>
        private Boolean VoldoetNaKrijtstreep(RegelgevingValidatie Opmerkingen)
        {
            bool lResultaat = true;

            // Sorting on the joined function name and area name places all areas of one function
            // next to each other, so the loop can treat each run of equal function names as one
            // group.
            IOrderedEnumerable<GebiedInfo> lGebieden = from x in mResultaat.Gebieden orderby x.FunctieNaam + x.Naam select x;
            // With no area records the check succeeds.
            if(lGebieden.Count() > 0){
                Double lSomPerFunctie = 0;
                    
                String lFunctie = lGebieden.First().FunctieNaam;
                // FunctieOppervlakte is the usage area passed in by BerekenDaglicht, which stays 0
                // for non-residential functions. Dividing by 0 then gives infinity or NaN, and
                // neither is below 0.55, so such a function can only fail through the 0.5 minimum
                // on Ae.
                Double lFunctieOppervlakte = lGebieden.First().FunctieOppervlakte;

                foreach (GebiedInfo lInfo in lGebieden)
                {
                    // Function names are compared case-insensitively here, while the sort above
                    // uses the default string order.
                    if (!lInfo.FunctieNaam.Equals(lFunctie, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // When a new function starts, the sum built so far belongs to the previous
                        // function and is divided by that function's FunctieOppervlakte.
                        // For example, a sum of 60 over a usage area of 100 gives 0.60,
                        // which passes.
                        if (lSomPerFunctie / lFunctieOppervlakte < .55)
                        {
                            lResultaat = false;
                        }
                        lSomPerFunctie = 0;
                        lFunctie = lInfo.FunctieNaam;
                        lFunctieOppervlakte = lInfo.FunctieOppervlakte;
                    }
                    // OppervlakteKrijtstreep is the area that still counts: the full area for a
                    // passing area and a reduced one for a failing area (see BerekenGebied). Zero
                    // or negative values add nothing to the sum.
                    if (lInfo.OppervlakteKrijtstreep > 0)
                    {
                        lSomPerFunctie += lInfo.OppervlakteKrijtstreep;
                    }

                    //minimum: 0.5 (en er wordt niet verder gekeken naar krijtstrepen)
                    if (lInfo.Ae < .5) lResultaat = false;
                }
                //laatste moet wel gecheckt worden
                if (lSomPerFunctie / lGebieden.Last().FunctieOppervlakte < .55) lResultaat = false;

            }
            // True only if each function group reaches 55% of its usage area and each area's Ae is
            // at least 0.5; every area is checked, with no early exit.
            return lResultaat;
        }

        /// <summary>
        /// Geeft de berekende equivalente daglichtoppervlakte van een instantie
        /// </summary>
        public Boolean GeefAeq(Guid InstantieId, out Double Aeq)
        {
            // Returns false with Aeq 0 for any id not computed yet, which includes every id before
            // the first VoldoetDaglicht call.
            Aeq = 0;
            if (mAeq.ContainsKey(InstantieId))
            {
                Aeq = mAeq[InstantieId];
                return true;
            }
            return false;
        }

        #endregion Public methodes

        #region Private NEN methodes

        /// <summary>
        /// Walks the use functions of the building and passes the qualifying habitable areas to
        /// BerekenGebied. Functions of unknown type are skipped without any item; functions without
        /// a requirement get an OK item.
        /// </summary>
        private void BerekenDaglicht(RegelgevingValidatie Opmerkingen)
        {
            // Goes through the GebouwId getter, so when no id was set, the single building in the
            // model is looked up here.
            DhBasisGuidLijst lFuncties = RegelgevingDataExtractor.GeefGebruiksfuncties(Gebouwmodel, GebouwId);

            foreach (Guid lFunctieId in lFuncties)
            {
                GebruiksfunctieEnum lGebruiksfunctie = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, lFunctieId);
                if (lGebruiksfunctie != GebruiksfunctieEnum.Onbekend)
                {
                    // Stays 0 for non-residential functions; it is passed to BerekenGebied as the
                    // function area and stored on every GebiedInfo of this function.
                    Double lGebruiksoppervlakte = 0;
                    //eis 90% voor woningbouw
                    Boolean lWoonfunctievoorcondominium = false;
                    // Residential usage area is also added to mAgWoon across all functions; the
                    // report uses that total to decide whether krijtstreep output applies.
                    if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, lFunctieId))
                    {
                        // This flag travels on as BestaandeBouw. It switches off the area
                        // percentage check, raises alpha angles below 25° to 25°, skips frames of
                        // rooms over 150 m² and labels room items with article 3.77.
                        if (RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, lFunctieId)) lWoonfunctievoorcondominium = true;

                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lFunctieId, "gebruiksoppervlakte", out lGebruiksoppervlakte, null);
                        mAgWoon += lGebruiksoppervlakte;
                    }
                    String lGebruiksfunctieNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, lFunctieId);

                    Double lAreqPerc = 0;
                    // With the flag set, the table percentage is not looked up, so lAreqPerc stays
                    // 0 and the flag alone lets the function through the test below.
                    if (!lWoonfunctievoorcondominium)
                    {
                        lAreqPerc = Tabel3_74.A_e_req_vg_perc(lGebruiksfunctie);
                    }
                    // Example: a function whose table percentage is 0 and that lacks the flag gets
                    // only the "no requirements" OK item below.
                    if (lAreqPerc > 0 || lWoonfunctievoorcondominium)
                    {
                        //Per functie de verblijfsgebieden uitzoeken
                        DhBasisGuidLijst lVerblijfsgebieden = RegelgevingDataExtractor.GeefVerblijfsgebieden(Gebouwmodel, lFunctieId);
                        foreach (Guid lGebiedId in lVerblijfsgebieden)
                        {
                            Boolean lDoorgaan = true;
                            //opties uitsluiten voor verblijfsgebieden
                            if (lGebruiksfunctie == GebruiksfunctieEnum.Utiliteitsbouw)
                            {
                                // An area without rooms keeps this true and is therefore skipped
                                // for utiliteitsbouw, just like an area holding only bedrooms.
                                Boolean lAllemaalBedruimtes = true;
                                DhBasisGuidLijst lRuimtes = RegelgevingDataExtractor.GeefVerblijfsruimtes(Gebouwmodel, lGebiedId);
                                foreach (Guid lRuimteId in lRuimtes)
                                {
                                    if (!RegelgevingDataExtractor.IsVerblijfsruimteBedruimte(Gebouwmodel, lRuimteId)) lAllemaalBedruimtes = false;
                                }
                                lDoorgaan = !lAllemaalBedruimtes;//doorgaan als niet allemaal bedruimtes zijn
                                        
                            }
                            else if (lGebruiksfunctie == GebruiksfunctieEnum.Woonfunctie)
                            {
                                if (!RegelgevingDataExtractor.IsBedgebied(Gebouwmodel, lGebiedId)) lDoorgaan = false;//alleen bedgebieden verwerken
                            }

                            // Areas that fail these filters produce no items, no GebiedInfo and no
                            // cached Aeq.
                            if (lDoorgaan)
                            {
                                BerekenGebied(lGebiedId, lGebruiksfunctie, lGebruiksfunctieNaam, lGebruiksoppervlakte, lWoonfunctievoorcondominium, Opmerkingen);
                            }
                        }
                    }
                    else
                    {
                        // The text and Onderdeel use the Dutch name of the function type, not the
                        // instance name.
                        String lTekst = "Er zijn geen bouwbesluiteisen voor daglicht voor " + lGebruiksfunctie.ToStringNL();
                        {
                            RegelgevingValidatieItem lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, lTekst, cBerekeningNaam, lGebruiksfunctie.ToStringNL(), lFunctieId, "", "", lGebruiksfunctie.ToStringNL(), cArtikelNr);
                            Opmerkingen.Items.Add(lMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds up the Ae of the selected rooms in one area and, for new builds, checks the total
        /// against the table percentage of the area's bouwbesluit area. It then records a
        /// GebiedInfo and caches the area total.
        /// </summary>
        private void BerekenGebied(Guid GebiedId, GebruiksfunctieEnum Gebruiksfunctie, String GebruiksfunctieNaam, Double GO, Boolean BestaandeBouw, RegelgevingValidatie Opmerkingen)
        {
            Double lAe = 0;
            String lGebiedNaam = "";
            //Per gebruiksgebied worden de verblijfsruimtes uitgezocht en berekend
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebiedId, "naam", out lGebiedNaam, null);

            // Takes every room of the area group straight from the model; the room type and
            // bedroom tests below decide which rooms count.
            DhBasisGuidLijst lRuimtes = Gebouwmodel.GeefRuimtegroepRuimtes(GebiedId);
            foreach (Guid lRuimteId in lRuimtes)
            {
                // Onbenoemde rooms are counted too: BerekenRuimte still returns their Ae but
                // writes no room item or record for them.
                if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, lRuimteId) || RegelgevingDataExtractor.IsOnbenoemdeRuimte(Gebouwmodel, lRuimteId))
                {
                    // && binds tighter than ||, so this reads as three alternatives: any other
                    // function takes every room, woonfunctie only bedrooms, utiliteitsbouw only
                    // rooms that are not bedrooms.
                    if (Gebruiksfunctie != GebruiksfunctieEnum.Woonfunctie &&
                            Gebruiksfunctie != GebruiksfunctieEnum.Utiliteitsbouw ||
                            //alleen bedruimtes verwerken voor woonfunctie
                            Gebruiksfunctie == GebruiksfunctieEnum.Woonfunctie && RegelgevingDataExtractor.IsVerblijfsruimteBedruimte(Gebouwmodel, lRuimteId) ||
                            //alleen ruimtes die geen bedruimte zijn verwerken voor utiliteitsbouw
                            Gebruiksfunctie == GebruiksfunctieEnum.Utiliteitsbouw && !RegelgevingDataExtractor.IsVerblijfsruimteBedruimte(Gebouwmodel, lRuimteId)
                        )
                    {
                        Double lAeRuimte = BerekenRuimte(lRuimteId, lGebiedNaam, Gebruiksfunctie, GebruiksfunctieNaam, BestaandeBouw, Opmerkingen);
                        // Each room's unrounded Ae is cached before it is added to the area total.
                        BewaarAeq(lRuimteId, lAeRuimte);
                        lAe += lAeRuimte;
                    }
                }
            }
            //resultaat
            Double lOppervlakteBouwbesluit = 0;
            // The bouwbesluit area is both the basis of the requirement and the area shown in the
            // report tables.
            RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, GebiedId, out lOppervlakteBouwbesluit, Opmerkingen);

            // For existing buildings both stay 0, so no requirement is checked and no items are
            // added. The report then shows the area as passing, with an Ae that was not passed
            // through Afronden.
            Double lPercentage = 0;
            Double lEis = 0;
            if (!BestaandeBouw)
            {
                //Berekening Eis
                lPercentage = Tabel3_74.A_e_req_vg_perc(Gebruiksfunctie);
                // Example: 10% of a bouwbesluit area of 24.5 m² gives 2.45 m²; an Ae of 2.30 is
                // below it, so an Error item follows the OK item.
                lEis = (lPercentage / 100) * lOppervlakteBouwbesluit;
                //afronden
                lEis = Extensions.Afronden(lEis, 2);
                // Both sides go through Afronden with 2 decimals before the comparison, and the
                // rounded Ae is the one stored in GebiedInfo and cached.
                lAe = Extensions.Afronden(lAe, 2);

                if (Opmerkingen != null)
                {
                    // The OK item always records requirement and achieved value; the Error item
                    // below is added only when the area fails.
                    String lUitleg = "De equivalente daglichtoppervlakte van " + lGebiedNaam + " moet minimaal " + lPercentage.ToString("##.#") +
                        "% van het bouwbesluit oppervlakte van dat verblijfsgebied zijn";
                    RegelgevingValidatieItem lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, lUitleg, cBerekeningNaam, cOnderdeelGebied, GebiedId,
                        Extensions.ToString(lEis, 2), Extensions.ToString(lAe, 2), Extensions.ToStringNL(Gebruiksfunctie), cArtikelNr);
                    lMessage.Eis = lEis;
                    lMessage.Gehaald = lAe;
                    Opmerkingen.Items.Add(lMessage);

                    if (lAe < lEis)
                    {
                        lUitleg = lGebiedNaam + " voldoet niet aan de " + lPercentage.ToString("##.#") + "%-eis uit het Bouwbesluit";
                        lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, lUitleg, cBerekeningNaam, cOnderdeelGebied, GebiedId,
                            Extensions.ToString(lEis, 2), Extensions.ToString(lAe, 2), Extensions.ToStringNL(Gebruiksfunctie), cArtikelNr);
                        lMessage.Eis = lEis;
                        lMessage.Gehaald = lAe;
                        Opmerkingen.Items.Add(lMessage);
                    }
                }
            }

            #region Info voor rapport
            GebiedInfo lGebiedInfo = new GebiedInfo();
            lGebiedInfo.Functie = Gebruiksfunctie;
            lGebiedInfo.FunctieNaam = GebruiksfunctieNaam;
            lGebiedInfo.FunctieOppervlakte = GO;
            lGebiedInfo.Naam = lGebiedNaam;
            lGebiedInfo.Oppervlakte = lOppervlakteBouwbesluit;
            // The counted area for the krijtstreep check starts as the full bouwbesluit area. For
            // a failing area it becomes Ae times the percentage, e.g. Ae 2.3 at 10% gives 23 m²
            // out of 24.5 m².
            lGebiedInfo.OppervlakteKrijtstreep = lOppervlakteBouwbesluit;
            if (lAe < lEis) lGebiedInfo.OppervlakteKrijtstreep = lAe * lPercentage;
            lGebiedInfo.Eis = lEis;
            lGebiedInfo.PercEis = lPercentage;
            lGebiedInfo.Ae = lAe;
            mResultaat.Gebieden.Add(lGebiedInfo);
            #endregion Info voor rapport

            // The area total is cached under the area id, in the same dictionary as the room
            // values cached above.
            BewaarAeq(GebiedId, lAe);
        }


        /// <summary>
        /// Adds up the Ae of every outer window frame of one room and reports it against the room
        /// minimum from Tabel3_74. It returns the unrounded total to BerekenGebied.
        /// </summary>
        private Double BerekenRuimte(Guid RuimteId, String GebiedNaam, GebruiksfunctieEnum Gebruiksfunctie, String GebruiksfunctieNaam, Boolean BestaandeBouw, RegelgevingValidatie Opmerkingen)
        {
            Double lAe = 0;
            Double lRuimteMinimum = 0;
            String lRuimteNaam = "";
            Double lOppervlakte = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "naam", out lRuimteNaam, null);
            RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, RuimteId, out lOppervlakte, Opmerkingen);

            // Frames are calculated for new builds, and for existing buildings only when the room
            // area is not above 150 m². For example, an existing room of 160 m² keeps Ae and
            // minimum at 0 and so passes.
            if (!BestaandeBouw ||!(lOppervlakte > 150))
            { 
                lRuimteMinimum = Tabel3_74.A_e_req_vr(Gebruiksfunctie);

                DhBasisGuidLijst lAdjacenteBelemmeringen;
                DhBasisGuidLijst lAdjacenteOverstekken;
                //Eerst alle belemmeringen en overstekken bij elkaar in lijsten voegen
                RegelgevingDataExtractor.GeefBelemmeringenEnOverstekken(Gebouwmodel, RuimteId, out lAdjacenteBelemmeringen, out lAdjacenteOverstekken);

                // Each outer frame adds the sum over its openings from BerekenAe; a room without
                // outer frames keeps Ae 0.
                DhBasisGuidLijst lKozijnIds = RegelgevingDataExtractor.GeefBuitenKozijnen(Gebouwmodel, RuimteId);
                for (Int32 iIndex = 0; iIndex < lKozijnIds.Count; iIndex++)
                {
                    //Nu eventueel overschrijven met kozijn specifieke belemmeringen en overstekken ingesteld m.b.v. vergunde vullingen
                    DhBasisGuidLijst lKozijnBelemmeringen = new DhBasisGuidLijst();
                    DhBasisGuidLijst lKozijnOverstekken = new DhBasisGuidLijst();
                    // A true return means the frame has its own set of obstructions and overhangs;
                    // false falls back to the room-wide set collected above.
                    if (RegelgevingDataExtractor.GeefBelemmeringenEnOverstekken(Gebouwmodel, lKozijnIds[iIndex], out lKozijnBelemmeringen, out lKozijnOverstekken))
                    {
                        lAe += BerekenAe(lKozijnIds[iIndex], RuimteId, lKozijnBelemmeringen, lKozijnOverstekken, Gebruiksfunctie, GebruiksfunctieNaam, GebiedNaam, BestaandeBouw, Opmerkingen);
                    }
                    else
                    {
                        lAe += BerekenAe(lKozijnIds[iIndex], RuimteId, lAdjacenteBelemmeringen, lAdjacenteOverstekken, Gebruiksfunctie, GebruiksfunctieNaam, GebiedNaam, BestaandeBouw, Opmerkingen);
                    }
                }
            }

            //Resultaat

            //Het volgende 'ruimte' is niet (helemaal) omsloten door kozijnen en komt daarom niet voor in lKozijnIds:
            if (!RegelgevingDataExtractor.IsOnbenoemdeRuimte(Gebouwmodel, RuimteId))
            {
                #region Info voor rapport
                RuimteInfo Ruimte;


                // Items are only added when Opmerkingen is given; the RuimteInfo record below is
                // added either way.
                if (Opmerkingen != null)
                {
                    // Rooms of existing buildings are reported under article 3.77 instead of 3.74.
                    String artikelNummer = cArtikelNr;
                    if (BestaandeBouw) artikelNummer = "3.77";
                    String lUitleg = "De minimale equivalente daglichtoppervlakte van " + lRuimteNaam;

                    RegelgevingValidatieItem lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK, lUitleg, cBerekeningNaam, cOnderdeelRuimte, RuimteId,
                        Extensions.ToString(lRuimteMinimum, 2), Extensions.ToString(lAe, 2), Extensions.ToStringNL(Gebruiksfunctie), artikelNummer);
                    Opmerkingen.Items.Add(lMessage);

                    // The comparison uses values passed through Afronden with 2 decimals, matching
                    // the Eis and Ae stored in RuimteInfo, while the returned lAe stays unrounded.
                    if (Extensions.Afronden(lAe, 2) < Extensions.Afronden(lRuimteMinimum, 2))
                    {
                        lUitleg = lRuimteNaam + " voldoet niet aan de minimum-eis uit het Bouwbesluit";
                        lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, lUitleg, cBerekeningNaam, cOnderdeelRuimte, RuimteId,
                            Extensions.ToString(lRuimteMinimum, 2), Extensions.ToString(lAe, 2), Extensions.ToStringNL(Gebruiksfunctie), artikelNummer);
                        Opmerkingen.Items.Add(lMessage);
                    }
                }
                Ruimte = new RuimteInfo();
                Ruimte.Functie = Gebruiksfunctie;
                Ruimte.FunctieNaam = GebruiksfunctieNaam;
                Ruimte.GebiedNaam = GebiedNaam;
                Ruimte.RuimteNaam = lRuimteNaam;
                Ruimte.Oppervlakte = lOppervlakte;
                Ruimte.Eis = Extensions.Afronden(lRuimteMinimum, 2);
                Ruimte.Ae = Extensions.Afronden(lAe, 2);
                mResultaat.Ruimtes.Add(Ruimte);
                #endregion Info voor rapport 
            }

            // Onbenoemde rooms also return their Ae, so they count in the area total without a row
            // of their own.
            return lAe;
        }


        /// <summary>
        /// Computes Ae for one frame as the sum over its openings of Ad × Cb × Cu × Clta, and
        /// records a KozijnInfo with the per-opening values for the report.
        /// </summary>
        private Double BerekenAe(Guid KozijnId, Guid RuimteId, DhBasisGuidLijst BelemmeringIds, DhBasisGuidLijst OverstekIds, GebruiksfunctieEnum Functie, String FunctieNaam, String GebiedNaam, Boolean BestaandeBouw, RegelgevingValidatie Opmerkingen)
        {
            Double lTotaalAe = 0;
            Double lHellingshoek = 90;
            Double lVloerhoogte = 0;
            List<Double> lAlfas = new List<Double>();
            List<Double> lBetas = new List<Double>();
            List<Double> lAeList = new List<Double>();
            List<Double> lAds = new List<Double>();
            List<Double> lCbs = new List<Double>();
            KozijnInfo lKozijn = new KozijnInfo();

            // A frame without a readable tilt angle is treated as vertical, at 90°.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KozijnId, "hellingshoek", out lHellingshoek, Opmerkingen))
            {
                lHellingshoek = 90;
            }
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "vloerhoogte t.o.v. peil", out lVloerhoogte, null);

            // Fills three parallel lists with one entry per opening: alpha, beta and passage Ad.
            // The loop below relies on them having equal length.
            BepaalAlfaEnBeta(KozijnId, lHellingshoek, lVloerhoogte, BelemmeringIds, OverstekIds, out lAlfas, out lBetas, out lAds, ref lKozijn, Opmerkingen);

            // Cu and Clta are determined once per frame and applied equally to every opening.
            Double lCu = BepaalCu(KozijnId, Opmerkingen);
            Double lClta = BepaalClta(KozijnId, Opmerkingen);
            for (Int32 iIndex = 0; iIndex < lAds.Count; iIndex++)
            {
                // For existing buildings alpha is raised to at least 25° inside the list itself,
                // so the report shows the raised angle.
                if (BestaandeBouw && lAlfas[iIndex] < 25)
                {
                    lAlfas[iIndex] = 25;
                }

                Double lAe = 0;
                Double lCb = 0;
                // Frames tilted 75° or steeper use Tabel1 with alpha and beta; flatter ones use
                // Tabel2 with alpha and the tilt angle, and beta is not used.
                if (lHellingshoek >= 75)
                {
                    lCb = Tabel1.Cb(lAlfas[iIndex], lBetas[iIndex]);
                }
                else
                {
                    lCb = Tabel2.Cb(lAlfas[iIndex], lHellingshoek);
                }
                // Example: Ad 2.0 m², Cb 0.6, Cu 1 and Clta 0.9 give 1.08 m².
                lAe = lAds[iIndex] * lCb * lCu * lClta;

                // lAeList receives the Cb values and lCbs the Ae values; the assignments below
                // cross them back, so KozijnInfo.Cbs holds Cb and KozijnInfo.Aes holds Ae.
                lAeList.Add(lCb);
                lCbs.Add(lAe);
                lTotaalAe += lAe;
            }

            #region Info voor rapport
            //Invullen van de kozijninfo voor het rapport
            String lKozijnNaam = "";
            // The frame's own naam property is preferred; the model's instance name is the
            // fallback.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KozijnId, "naam", out lKozijnNaam, null))
            {
                lKozijnNaam = Gebouwmodel.GeefInstantieNaam(KozijnId);
            }

            String lRuimteNaam = "";
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "naam", out lRuimteNaam, null);

            lKozijn.Functie = Functie;
            lKozijn.FunctieNaam = FunctieNaam;
            lKozijn.GebiedNaam = GebiedNaam;
            lKozijn.RuimteNaam = lRuimteNaam;
            lKozijn.KozijnNaam = lKozijnNaam;
            lKozijn.Hellingshoek = lHellingshoek;
            lKozijn.Ads = lAds;
            lKozijn.Alfas = lAlfas;
            lKozijn.Betas = lBetas;
            lKozijn.Cbs = lAeList;
            lKozijn.Cu = lCu;
            lKozijn.Clta = lClta;
            lKozijn.Aes = lCbs;
            mResultaat.Kozijnen.Add(lKozijn);
            #endregion Info voor rapport

            // Returned unrounded; BerekenRuimte adds it to the room total.
            return lTotaalAe;
        }

        /// <summary>
        /// Produces the alpha, beta and passage lists for one frame, either from an automatic
        /// obstruction calculation or from values entered on the frame. It always adds one
        /// Informatie item stating which path was taken.
        /// </summary>
        private void BepaalAlfaEnBeta(Guid KozijnId, Double Hellingshoek, Double Vloerhoogte, DhBasisGuidLijst BelemmeringIds, DhBasisGuidLijst OverstekIds, out List<Double> Alfas, out List<Double> Betas, out List<Double> Doorlaten, ref KozijnInfo Kozijn, RegelgevingValidatie Opmerkingen)
        {
            //m.b.v. de geselecteerde belemmeringen en overstekken moeten de juiste alfa- en betahoek bepaald worden

            Alfas = new List<Double>();
            Betas = new List<Double>();
            Doorlaten = new List<Double>();
            String lMelding = String.Empty;

            // RegelgevingBerekeningen gets the chosen obstruction and overhang ids; whether its
            // calculation succeeds decides between the automatic and the manual path.
            RegelgevingBerekeningen lAlfaBeta = new RegelgevingBerekeningen(Gebouwmodel, KozijnId, BelemmeringIds, OverstekIds);
            if (lAlfaBeta.BerekenBelemmeringenEnOverstekken())
            {
                Alfas = lAlfaBeta.Alfas;
                Betas = lAlfaBeta.Betas;
                Doorlaten = lAlfaBeta.Doorlaten;

                // Names are appended to lists created on demand on the KozijnInfo passed by ref,
                // so the record BerekenAe stores shows which obstructions and overhangs were used.
                if (Kozijn.BelemmeringNamen == null) Kozijn.BelemmeringNamen = new List<String>();
                Kozijn.BelemmeringNamen.AddRange(lAlfaBeta.BelemmeringNamen);
                if (Kozijn.OverstekNamen == null) Kozijn.OverstekNamen = new List<string>();
                Kozijn.OverstekNamen.AddRange(lAlfaBeta.OverstekNamen);

                lMelding = "De alfa- en betahoek(en) van kozijn " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, KozijnId) + " zijn automatisch berekend";
            }
            else
            {
                Double ldoorlaat = 0;
                Double lAlfa = 0;
                Double lBeta = 0;
                // Manual path: the frame is treated as a single opening built from properties
                // entered on it.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KozijnId, "daglichtdoorlaat", out ldoorlaat, null);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KozijnId, "daglicht alfa-hoek", out lAlfa, null);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KozijnId, "daglicht beta-hoek", out lBeta, null);
                // A passage of zero or less is replaced by the daylight area summed over the
                // frame's infills or glass surfaces by BepaalDoorlaat.
                if (ldoorlaat <= 0)
                {
                    ldoorlaat = BepaalDoorlaat(KozijnId);
                }
                // Alpha has a floor of 20°, e.g. an entered 12° becomes 20°.
                lAlfa = Math.Max(20, lAlfa);
                Doorlaten.Add(ldoorlaat);
                Alfas.Add(lAlfa);
                Betas.Add(lBeta);

                lMelding = "Kozijn " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, KozijnId) + " kan niet automatisch doorgerekend worden";
            }

            // Both branches set lMelding, so this item is added on every call; Opmerkingen must
            // therefore not be null here.
            if (lMelding != String.Empty)
            {
                // Angles are only shown when there is exactly one opening; with several openings,
                // or none, the item shows "-".
                String lAlfaTekst = Alfas.Count == 1 ? Extensions.ToString(Alfas[0], 0) : "-";
                String lBetaTekst = Betas.Count == 1 ? Extensions.ToString(Betas[0], 0) : "-";
                
                String lInvulling = String.Format("α={0}°, β={1}°", lAlfaTekst, lBetaTekst);
                RegelgevingValidatieItem lMessage = new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, lMelding, cBerekeningNaam, cOnderdeelKozijn, KozijnId, " ", lInvulling);
                Opmerkingen.Items.Add(lMessage);
            }
        }

        /// <summary>
        /// Arithmetic mean of the angles, with 0 for an empty list. Example: 20, 30 and 40 give 30.
        /// </summary>
        private Double BerekenGemiddeldeHoek(List<Double> Hoeken)
        {
            Double lGemiddeldeHoek = 0;
            if (Hoeken.Count > 0)
            {
                Double lSomHoeken = 0;
                foreach (Double hoek in Hoeken)
                {
                    lSomHoeken += hoek;
                }
                lGemiddeldeHoek = lSomHoeken / Hoeken.Count;
            }
            return lGemiddeldeHoek;
        }

        /// <summary>
        /// Reads the external reduction factor from the frame; if it cannot be read, Cu is 1, so Ae
        /// is not reduced.
        /// </summary>
        private Double BepaalCu(Guid KozijnId, RegelgevingValidatie Opmerkingen)
        {
            Double lCu = 0;
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KozijnId, "uitwendige reductiefactor", out lCu, null))
            {
                lCu = 1;
            }
            return lCu;
        }

        /// <summary>
        /// Clta is LTA/0.6 below an LTA of 0.6 and 1 otherwise, so a higher transmittance gives no
        /// bonus. Example: LTA 0.45 gives 0.75. A frame with no LTA found gets LTA 0, so Clta and
        /// its Ae become 0.
        /// </summary>
        private Double BepaalClta(Guid KozijnId, RegelgevingValidatie Opmerkingen)
        {
            Double lClta = 1;
            Double lLTA = BepaalLTA(KozijnId, Opmerkingen);
            //alleen de min bepalen, want lage waarden zijn niet toegestaan
            if (lLTA < .6)
            {
                lClta = lLTA / .6;
            }
            return lClta;
        }
        /// <summary>
        /// Bepaalt de hoogste lichttoetredingsmaat (LTA) van de betreffende KozijnId 
        /// </summary>
        private Double BepaalLTA(Guid KozijnId, RegelgevingValidatie Opmerkingen)
        {
            Double lLTA = 0;

            // For BCB frames each infill is followed down through its first nested infill until
            // there is no further "vullingen" relation, and the LTA of that innermost part counts.
            if (CYMELIA.GebouwModelDataExtractor.IsBCBKozijn(Gebouwmodel, KozijnId))
            {
                DhBasisGuidLijst lVullingen = Gebouwmodel.GeefBouwdeelOnderdelen(KozijnId, "vullingen");
                foreach (Guid lVullingId in lVullingen)
                {
                    Double lDaglichtOpp = 0;
                    Double lOpp = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lVullingId, "daglichtoppervlakte", out lDaglichtOpp, null);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lVullingId, "oppervlakte", out lOpp, null);

                    Guid lSubId = lVullingId;
                    Boolean lVerdergaan = RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, lSubId, "vullingen");
                    while (lVerdergaan)
                    {
                        DhBasisGuidLijst lSubs = Gebouwmodel.GeefOnderdeelSubOnderdelen(lSubId, "vullingen");
                        // The chain stops at an empty list or an empty first id; the last valid id
                        // is kept in that case.
                        if (lSubs.Count > 0 && lSubs[0] != Guid.Empty)
                        {
                            lSubId = lSubs[0];
                            lVerdergaan = RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, lSubId, "vullingen");
                        }
                        else
                        {
                            lVerdergaan = false;
                        }
                    }
                    // lSubId starts as the infill itself and is only replaced by non-empty ids, so
                    // this test only excludes an empty infill id.
                    if (lSubId != Guid.Empty)
                    {
                        Double lSubLTA = 0;
                        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lSubId, "LTA waarde", out lSubLTA, Opmerkingen))
                        {
                            // Only the highest value across all infills is kept. Because the
                            // maximum starts at 0, negative values never lower it, and values that
                            // cannot be read are skipped.
                            if (lSubLTA > lLTA)
                            {
                                lLTA = lSubLTA;
                            }
                        }
                    }
                }


            }
            else
            {
                // Other frames take the highest LTA among their glass surfaces.
                DhBasisGuidLijst lGlasVlakken = RegelgevingDataExtractor.GeefGlasvlakken(Gebouwmodel, KozijnId);
                foreach (Guid lGlasVlakId in lGlasVlakken)
                {
                    Double lGLA = 0;
                    if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lGlasVlakId, "LTA waarde", out lGLA, Opmerkingen))
                    {
                        if (lGLA > lLTA)
                        {
                            lLTA = lGLA;
                        }
                    }
                }
            }
            return lLTA;
        }
        /// <summary>
        /// Bepaalt de totale doorlaat van alle vullingen in het kozijn
        /// </summary>
        private Double BepaalDoorlaat(Guid KozijnId)
        {
            Double lDoorlaat = 0;
            if (CYMELIA.GebouwModelDataExtractor.IsBCBKozijn(Gebouwmodel, KozijnId))
            {
                DhBasisGuidLijst lVullingen = Gebouwmodel.GeefBouwdeelOnderdelen(KozijnId, "vullingen");
                foreach (Guid lVullingId in lVullingen)
                {
                    Double lDaglichtOpp = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lVullingId, "daglichtoppervlakte", out lDaglichtOpp, null);
                    // Only when the infill itself has no positive daylight area is its nested
                    // chain followed, and the value of the innermost part used instead.
                    if (lDaglichtOpp <= 0)
                    {
                        Guid lSubId = lVullingId;
                        Boolean lVerdergaan = RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, lSubId, "vullingen");
                        while (lVerdergaan)
                        {
                            DhBasisGuidLijst lSubs = Gebouwmodel.GeefOnderdeelSubOnderdelen(lSubId, "vullingen");
                            if (lSubs.Count > 0 && lSubs[0] != Guid.Empty)
                            {
                                lSubId = lSubs[0];
                                lVerdergaan = RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, lSubId, "vullingen");
                            }
                            else
                            {
                                lVerdergaan = false;
                            }
                        }
                        if (lSubId != Guid.Empty)
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lSubId, "daglichtoppervlakte", out lDaglichtOpp, null);
                        }
                    }
                    // Sum over all infills; e.g. infills of 0.8 and 1.1 m² give a passage of 1.9
                    // m².
                    lDoorlaat += lDaglichtOpp;
                }
            }
            else
            {
                DhBasisGuidLijst lGlasVlakken = RegelgevingDataExtractor.GeefGlasvlakken(Gebouwmodel, KozijnId);
                for (Int32 iGlasVlak = 0; iGlasVlak < lGlasVlakken.Count; iGlasVlak++)
                {
                    Double lDaglichtOpp = 0;
                    // Glass surfaces without a readable daylight area add nothing.
                    if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lGlasVlakken[iGlasVlak], "daglichtoppervlakte", out lDaglichtOpp, null))
                    {
                        lDoorlaat += lDaglichtOpp; 
                    }
                }
            }
            return lDoorlaat;
        }
        #endregion Private NEN methodes

        #region Rapport methodes

        /// <summary>
        /// Writes up to four kinds of tables from mResultaat: rooms, areas, the optional
        /// krijtstreep tables, and frames. Each table is skipped when it has no records.
        /// </summary>
        private void MaakRapportDaglicht(RegelgevingRapport Rapport)
        {
            Rapport.NieuwHoofdstuk("Daglichtberekening volgens NEN 2057:2011");
            Rapport.LegeRegel();

            if (mResultaat.Ruimtes.Count > 0)
            {
                List<string> lKopKolommen = new List<string>();
                lKopKolommen.Add("naam\n ");
                lKopKolommen.Add("oppervlakte\n[m²]");
                lKopKolommen.Add("vereiste Ae\n[m²]");
                lKopKolommen.Add("aanwezige Ae\n[m²]");
                lKopKolommen.Add("conclusie\n ");
                Rapport.NieuweTabel("Equivalente daglichtoppervlakte van verblijfsruimten", lKopKolommen);

                String lFunctie = String.Empty;
                String lGebied = String.Empty;
                // Sorting on the joined names groups the rows. A bold function row and an indented
                // area row are inserted whenever that name differs from the previous row's.
                foreach (RuimteInfo lInfo in (from x in mResultaat.Ruimtes orderby x.FunctieNaam + x.GebiedNaam + x.RuimteNaam select x))
                {
                    if (lFunctie == String.Empty || lFunctie != lInfo.FunctieNaam)
                    {
                        lFunctie = lInfo.FunctieNaam;
                        Rapport.NieuweTabelRij(lFunctie);
                        Rapport.MaakCelBold(0);
                    }
                    if (lGebied == String.Empty || lGebied != lInfo.GebiedNaam)
                    {
                        lGebied = lInfo.GebiedNaam;
                        Rapport.NieuweTabelRij("  " + lGebied);
                    }
                    List<string> lCellen = new List<string>();
                    lCellen.Add("    " + lInfo.RuimteNaam);
                    lCellen.Add(Extensions.ToString(lInfo.Oppervlakte, 2));
                    lCellen.Add(Extensions.ToString(lInfo.Eis, 2));
                    lCellen.Add(Extensions.ToString(lInfo.Ae, 2));
                    // Compares the values already rounded in BerekenRuimte, so the conclusion
                    // matches the validation items.
                    if (lInfo.Ae >= lInfo.Eis)
                    {
                        lCellen.Add("voldoet");
                    }
                    else
                    {
                        lCellen.Add("voldoet niet");
                    }
                    Rapport.NieuweTabelRij(lCellen, 0);
                }
                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }

            // Any failing area sets this to false. Together with KrijtStrepenMag and a positive
            // residential usage area, it decides whether the footnote and the krijtstreep tables
            // are printed.
            Boolean lVoldoet = true;
            if (mResultaat.Gebieden.Count > 0)
            {
                List<string> lKopKolommen = new List<string>();
                lKopKolommen.Add("naam\n ");
                lKopKolommen.Add("oppervlakte\n[m²]");
                lKopKolommen.Add("vereiste Ae\n[m²]");
                lKopKolommen.Add("aanwezige Ae\n[m²]");
                lKopKolommen.Add("conclusie\n ");
                Rapport.NieuweTabel("Equivalente daglichtoppervlakte van verblijfsgebieden", lKopKolommen);

                String lFunctie = String.Empty;
                foreach (GebiedInfo lInfo in (from x in mResultaat.Gebieden orderby x.FunctieNaam + x.Naam select x))
                {
                    if (lFunctie == String.Empty || lFunctie != lInfo.FunctieNaam)
                    {
                        lFunctie = lInfo.FunctieNaam;
                        Rapport.NieuweTabelRij(lFunctie);
                        Rapport.MaakCelBold(0);
                    }
                    List<string> lCellen = new List<string>();
                    lCellen.Add("  " + lInfo.Naam);
                    lCellen.Add(Extensions.ToString(lInfo.Oppervlakte, 2));
                    // For existing buildings PercEis is 0, which the "#.#" format turns into an
                    // empty string, so the brackets show "(%)".
                    lCellen.Add(Extensions.ToString(lInfo.Eis, 2) + " (" + lInfo.PercEis.ToString("#.#") + "%)");
                    lCellen.Add(Extensions.ToString(lInfo.Ae, 2));
                    if (lInfo.Ae >= lInfo.Eis)
                    {
                        lCellen.Add("voldoet");
                    }
                    else
                    {
                        lVoldoet = false;
                        // The asterisk points to the footnote and krijtstreep tables; it appears
                        // only under the same condition that prints them.
                        if (mKrijtStrepenMag && mAgWoon > 0)
                        {
                            lCellen.Add("voldoet niet*");
                        }
                        else
                        {
                            lCellen.Add("voldoet niet");
                        }
                    }
                    Rapport.NieuweTabelRij(lCellen, 0);
                }
                Rapport.SluitTabel();
                if (!lVoldoet && mKrijtStrepenMag && mAgWoon > 0)
                {
                    Rapport.TekstRegel("*Onderstaande tabellen geven aan of bij toepassing van de krijtstreep-methode aan de eisen wordt voldaan");
                }
                Rapport.LegeRegel();
            }

            if (!lVoldoet && mKrijtStrepenMag && mAgWoon > 0)
            {
                //Krijtstreep-tabellen
                MaakTabellenKrijtstreep(Rapport);
            }

            if (mResultaat.Kozijnen.Count > 0)
            {
                List<string> lKopKolommen = new List<string>();
                lKopKolommen.Add("naam");
                lKopKolommen.Add("helling\n[gr]");
                lKopKolommen.Add("Ad\n[m²]");
                lKopKolommen.Add("alfa\n[gr]");
                lKopKolommen.Add("beta\n[gr]");
                lKopKolommen.Add("Cb\n ");
                lKopKolommen.Add("Cu\n ");
                lKopKolommen.Add("Clta\n ");
                lKopKolommen.Add("Ae [m²]\nAd*Cb*Cu*Clta");
                Rapport.NieuweTabel("Equivalente daglichtoppervlakte per kozijn", lKopKolommen);

                String lFunctie = String.Empty;
                String lGebied = String.Empty;
                String lRuimte = String.Empty;
                // Frames are grouped by function, area and room, and each level gets its own
                // header row when its name changes.
                foreach (KozijnInfo lInfo in (from x in mResultaat.Kozijnen orderby x.FunctieNaam + x.GebiedNaam + x.RuimteNaam + x.KozijnNaam select x))
                {
                    if (lFunctie == String.Empty || lFunctie != lInfo.FunctieNaam)
                    {
                        lFunctie = lInfo.FunctieNaam;
                        Rapport.NieuweTabelRij(lFunctie);
                        Rapport.MaakCelBold(0);
                    }
                    if (lGebied == String.Empty || lGebied != lInfo.GebiedNaam)
                    {
                        lGebied = lInfo.GebiedNaam;
                        Rapport.NieuweTabelRij("  " + lGebied);
                    }
                    if (lRuimte == String.Empty || lRuimte != lInfo.RuimteNaam)
                    {
                        lRuimte = lInfo.RuimteNaam;
                        Rapport.NieuweTabelRij("    " + lRuimte);
                    }
                    List<string> lCellen = new List<string>();
                    lCellen.Add("      " + lInfo.KozijnNaam);
                    lCellen.Add(Extensions.ToString(lInfo.Hellingshoek, 0));
                    // The Ad and Ae columns on the frame row are sums over all of its openings.
                    lCellen.Add(Extensions.ToString(lInfo.Ads.Sum(), 2));
                    // With one opening the angle and factor columns are filled in on the frame
                    // row. With several they stay blank, and one "- doorlaat" row per opening
                    // follows.
                    if (lInfo.Ads.Count == 1)
                    {
                        lCellen.Add(Extensions.ToString(lInfo.Alfas[0], 0));
                        lCellen.Add(Extensions.ToString(lInfo.Betas[0], 0));
                        lCellen.Add(Extensions.ToString(lInfo.Cbs[0], 2));
                        lCellen.Add(Extensions.ToString(lInfo.Cu, 2));
                        lCellen.Add(Extensions.ToString(lInfo.Clta, 2));
                    }
                    else
                    {
                        lCellen.Add("");
                        lCellen.Add("");
                        lCellen.Add("");
                        lCellen.Add("");
                        lCellen.Add("");
                    }
                    lCellen.Add(Extensions.ToString(lInfo.Aes.Sum(), 2));
                    Rapport.NieuweTabelRij(lCellen, 0);

                    if (lInfo.Ads.Count > 1)
                    {
                        for (Int32 iDoorlaat = 0; iDoorlaat < lInfo.Ads.Count; iDoorlaat++)
                        {
                            List<String> lDoorlaatCellen = new List<string>();
                            lDoorlaatCellen.Add("      - doorlaat");
                            lDoorlaatCellen.Add("");
                            lDoorlaatCellen.Add(Extensions.ToString(lInfo.Ads[iDoorlaat], 2));
                            lDoorlaatCellen.Add(Extensions.ToString(lInfo.Alfas[iDoorlaat], 0));
                            lDoorlaatCellen.Add(Extensions.ToString(lInfo.Betas[iDoorlaat], 0));
                            lDoorlaatCellen.Add(Extensions.ToString(lInfo.Cbs[iDoorlaat], 2));
                            lDoorlaatCellen.Add(Extensions.ToString(lInfo.Cu, 2));
                            lDoorlaatCellen.Add(Extensions.ToString(lInfo.Clta, 2));
                            lDoorlaatCellen.Add(Extensions.ToString(lInfo.Aes[iDoorlaat], 2));
                            Rapport.NieuweTabelRij(lDoorlaatCellen, 0);
                        }
                    }

                    // Obstruction and overhang names are only filled for frames calculated
                    // automatically in BepaalAlfaEnBeta; null lists print nothing.
                    if (lInfo.BelemmeringNamen != null)
                    {
                        foreach (String belemmering in lInfo.BelemmeringNamen)
                        {
                            Rapport.NieuweTabelRij("      + belemmering: " + belemmering);
                        }
                    }
                    if (lInfo.OverstekNamen != null)
                    {
                        foreach (String overstek in lInfo.OverstekNamen)
                        {
                            Rapport.NieuweTabelRij("      + overstek: " + overstek);
                        }
                    }

                }
                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }
        }

        /// <summary>
        /// Maakt de tabellen op die het krijtstreep-resultaat inzichtelijk maken
        /// </summary>
        private void MaakTabellenKrijtstreep(RegelgevingRapport Rapport)
        {
            if (mResultaat.Gebieden.Count > 0)
            {
                List<string> lKopKolommen = new List<string>();
                lKopKolommen.Add("\nnaam\n ");
                lKopKolommen.Add("\noppervlakte\n[m²]");
                lKopKolommen.Add("\nkrijtstrepen\n[m²]");
                lKopKolommen.Add("oppervlakte\nna krijtstrepen\n[m²]");
                lKopKolommen.Add("\nvereiste Ae\n[m²]");
                lKopKolommen.Add("\naanwezige Ae\n[m²]");
                lKopKolommen.Add("\nconclusie\n ");
                Rapport.NieuweTabel("Krijtstreep methode: Equivalente daglichtoppervlakte van verblijfsgebieden", lKopKolommen);

                String lFunctie = String.Empty;
                // The query is reused for the second table; LINQ evaluates it again each time it
                // is enumerated.
                IOrderedEnumerable<GebiedInfo> lIOrderedEnumerable = (from x in mResultaat.Gebieden orderby x.FunctieNaam + x.Naam select x);
                foreach (GebiedInfo lInfo in lIOrderedEnumerable)
                {
                    if (lFunctie == String.Empty || lFunctie != lInfo.FunctieNaam)
                    {
                        lFunctie = lInfo.FunctieNaam;
                        Rapport.NieuweTabelRij(lFunctie);
                        Rapport.MaakCelBold(0);
                    }
                    Double lOppKrijtstreep = 0;
                    Double lEisKrijtstreep = lInfo.Eis;
                    // For a failing area, the chalked-off part is the full area minus the counted
                    // area, and the requirement becomes the achieved Ae with a floor of 0.5, so
                    // the row fails only when Ae is below 0.5. Example: area 24.5, Ae 2.3 at 10%
                    // gives counted 23, chalked 1.5 and requirement 2.3, which passes.
                    if (lInfo.Ae < lInfo.Eis)
                    {
                        lOppKrijtstreep = lInfo.Oppervlakte - lInfo.OppervlakteKrijtstreep;
                        lEisKrijtstreep = lInfo.Ae;
                        if (lEisKrijtstreep < .5)
                        {
                            lEisKrijtstreep = .5;//minimum
                        }
                    }
                    List<string> lCellen = new List<string>();
                    lCellen.Add("  " + lInfo.Naam);
                    lCellen.Add(Extensions.ToString(lInfo.Oppervlakte, 2));
                    lCellen.Add(Extensions.ToString(lOppKrijtstreep, 2));
                    lCellen.Add(Extensions.ToString(lInfo.OppervlakteKrijtstreep, 2));
                    lCellen.Add(Extensions.ToString(lEisKrijtstreep, 2) + " (" + lInfo.PercEis.ToString("#.#") + "%)");
                    lCellen.Add(Extensions.ToString(lInfo.Ae, 2));
                    if (lInfo.Ae >= lEisKrijtstreep)
                    {
                        lCellen.Add("voldoet");
                    }
                    else
                    {
                        lCellen.Add("voldoet niet");
                    }
                    Rapport.NieuweTabelRij(lCellen, 0);
                }
                Rapport.SluitTabel();
                Rapport.LegeRegel();

                //Tweede tabel
                lKopKolommen = new List<string>();
                lKopKolommen.Add("\nnaam\n ");
                lKopKolommen.Add("gebruiks-\noppervlakte\n[m²]");
                lKopKolommen.Add("verblijfsgebied-\noppervlakte\n[m²]");
                lKopKolommen.Add("\nkrijtstrepen\n[m²]");
                lKopKolommen.Add("oppervlakte\nna krijtstrepen\n[m²]");
                lKopKolommen.Add("vereiste\noppervlakte\n[m²]");
                lKopKolommen.Add("\nconclusie\n ");
                Rapport.NieuweTabel("Krijtstreep methode: 55%-eis", lKopKolommen);

                // One row per distinct function name, comparing the summed counted area of its
                // areas with 55% of the function's usage area.
                foreach (String Functie in (from x in lIOrderedEnumerable select x.FunctieNaam).Distinct())
                {
                    Rapport.NieuweTabelRij(Functie);
                    Rapport.MaakCelBold(0);
                    IEnumerable<GebiedInfo> lFunctieGebieden = (from x in lIOrderedEnumerable where x.FunctieNaam == Functie select x);

                    Double lOpp = 0;
                    Double lOppKrijtstreep = 0;
                    Double lGO = 0;
                    foreach (GebiedInfo lGebiedInfo in lFunctieGebieden)
                    {
                        // Areas from one function instance all carry that instance's usage area;
                        // the value of the last area in the group is the one used.
                        lGO = lGebiedInfo.FunctieOppervlakte;
                        lOpp += lGebiedInfo.Oppervlakte;
                        lOppKrijtstreep += lGebiedInfo.OppervlakteKrijtstreep;
                    }
                    //Let op: hier 55%, en niet 90 of 70
                    Double lEisKrijtstreep = lGO * .55;
                    List<string> lCellen = new List<string>();
                    lCellen.Add("");
                    lCellen.Add(Extensions.ToString(lGO, 2));
                    lCellen.Add(Extensions.ToString(lOpp, 2));
                    // The column headed krijtstrepen receives the total area minus the counted
                    // area, and the next column the counted area itself.
                    lCellen.Add(Extensions.ToString(lOpp - lOppKrijtstreep, 2));
                    lCellen.Add(Extensions.ToString(lOppKrijtstreep, 2));
                    // Non-residential functions have usage area 0 and therefore a requirement of
                    // 0, which any non-negative counted area meets.
                    lCellen.Add(Extensions.ToStringOpp(lEisKrijtstreep));
                    if (lOppKrijtstreep >= lEisKrijtstreep)
                    {
                        lCellen.Add("voldoet");
                    }
                    else
                    {
                        lCellen.Add("voldoet niet");
                    }
                    Rapport.NieuweTabelRij(lCellen, 0);
                }
                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }
        }
        #endregion Rapport methodes

        /// <summary>
        /// Inserts a new value or overwrites the old one, so an id stored more than once keeps only
        /// its latest Ae.
        /// </summary>
        private void BewaarAeq(Guid Id, Double Aeq)
        {
            if (mAeq.ContainsKey(Id))
            {
                mAeq[Id] = Aeq;
            }
            else
            {
                mAeq.Add(Id, Aeq);
            }
        }
    }
}
