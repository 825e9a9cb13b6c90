/*
 * Checks a building model against fire-safety rules of the Dutch building code and can write the
 * findings into a report. VoldoetBrandveiligheid is the entry point. It needs Gebouwmodel set,
 * resets the shared mResultaat, and then runs four checks in a fixed order: compartments, escape
 * inside sub-compartments, escape from sub-compartments, and fire-hose reels. Each check appends
 * validation items to one RegelgevingValidatie and stores data in mResultaat, and the report
 * tables are built afterwards from that stored data only. The checks walk the model's hierarchy of
 * fire compartments, sub-compartments, protected sub-compartments, function groups and rooms
 * through Gebouwmodel queries, and share helpers that map rooms back to their compartments.
 * GeefTeTonenGeometrie is a separate path that draws walking-distance or hose-reach circles around
 * door and hose-reel positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving;
using Regelgeving.Rapportage;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using Regelgeving.Geometrie;
using Regelgeving.Bouwbesluit;
using CYMELIA.Wizards;
using CYMELIA;

namespace Regelgeving.Brand
{
    /// <summary>
    /// Besides Gebouwmodel, the only state kept between calls is the result of the latest
    /// VoldoetBrandveiligheid run, which the report methods read.
    /// </summary>
    public class Berekening
    {
        private RegelgevingValidatie mOpmerkingen;
        /// <summary>
        /// Collects data for the report while the checks run: compartments keyed by id, door names
        /// and widths keyed by frame id, escape data per sub-compartment, the outward routes, and
        /// reel data per function. The check methods look up earlier entries with ContainsKey, so
        /// the order of checks decides which entries exist when.
        /// </summary>
        private Resultaat mResultaat;

        /// <summary>
        /// Tolerance for treating two areas as equal. It is used when a sub-compartment is compared
        /// with its single protected part, and when the circle-covered floor area is compared with
        /// the lowest floor area in the two circle coverage tests.
        /// </summary>
        private const double cOppervlakteTolerantie = 0.001;
        /// <summary>
        /// Height gap in metres up to which two levels count as the same floor. It is used to match
        /// room floors to door sill heights, and to decide whether two required escape doors lie on
        /// different storeys.
        /// </summary>
        private const double cMinHoogteverschilVerdiepingen = 0.21;

        /// <summary>
        /// Calculation label put into every validation item; it is also the chapter title of the
        /// report.
        /// </summary>
        private const string cBerekeningNaam = "Brandveiligheid";
        /// <summary>
        /// Section labels for validation items. Algemeen marks the overall verdict,
        /// Compartimentering and Vluchtroutes mark the room and route location checks, VanafSubBC
        /// marks the bridging-height check and RedEnBlus marks the hose-reel checks.
        /// </summary>
        private const string cOnderdeelAlgemeen = "Algemeen";
        private const string cOnderdeelCompartiment = "Compartimentering";
        private const string cOnderdeelVluchtroutes = "Vluchtroutes";
        private const string cOnderdeelBinnenSubBC = "Vluchten binnen subbrandcompartiment";
        private const string cOnderdeelVanafSubBC = "Vluchten vanaf subbrandcompartiment";
        private const string cOnderdeelRedEnBlus = "Red- en blusmiddelen";
        private const string cOnderdeelSymbolen = "Symbolen";

        /// <summary>
        /// Building-code article numbers attached to items so each finding names its rule. Several
        /// constants share one number; for example 2.102 serves walking distance, door count and a
        /// room without an escape door.
        /// </summary>
        private const string cArtikelDraairichting = "6.25";
        private const string cArtikelGrootteBC = "2.83";
        private const string cArtikelGrootteSubBC = "2.93";
        private const string cArtikelLoopafstandSubBC = "2.102";
        private const string cArtikelAantalVluchtdeuren = "2.102";
        private const string cArtikelBreedteVluchtdeur = "2.108";
        private const string cArtikelVluchtroute = "2.102";
        private const string cArtikelVluchtrouteBeschermd = "2.103";
        private const string cArtikelVluchtrouteExtraBeschermd = "2.104";
        private const string cArtikelVluchtrouteVeiligheid = "2.105";
        private const string cArtikelBrandslanghaspels = "6.28";
        private const string cArtikelDrogeBlusleiding = "2.69";

        /// <summary>
        /// Gebouwmodel starts null, and VoldoetBrandveiligheid throws until a model is assigned.
        /// </summary>
        public Berekening()
        {
            Gebouwmodel = null;
            mOpmerkingen = new RegelgevingValidatie();
            mResultaat = new Resultaat();
        }

        /// <summary>
        /// Model that every query in this class runs against. It must be set before any check or
        /// geometry call, since the helpers use it without a null test.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Runs all checks and returns true only when no item counted as an error was produced.
        /// Opmerkingen always gets a closing summary item in addition to the individual findings.
        /// With a null Rapport the report step is skipped, but mResultaat is still filled for this
        /// run.
        /// </summary>
        public bool VoldoetBrandveiligheid(RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
        {
            bool retval = true;
            if (Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            // A fresh result object per run, so entries from an earlier run or model cannot leak
            // into the tables or into the ContainsKey lookups made by the door and route checks.
            mResultaat = new Resultaat();
            Opmerkingen = new RegelgevingValidatie();
            ToetsBrandveiligheid(Opmerkingen);
            // Only error items decide the outcome. Notes, informational items and Voldoet items
            // never make the building fail.
            if (Opmerkingen.Fouten.Count > 0)
            {
                string tekst = "Het gebouw voldoet niet aan de Bouwbesluiteisen voor brandveiligheid";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekst, cBerekeningNaam, cOnderdeelAlgemeen, null, " ", " ");
                Opmerkingen.Items.Add(item);
                retval = false;
            }
            else
            {
                string tekst = "Het gebouw voldoet aan de Bouwbesluiteisen voor brandveiligheid";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, tekst, cBerekeningNaam, cOnderdeelAlgemeen, null, " ", " ");
                Opmerkingen.Items.Add(item);
                retval = true;
            }
            if (Rapport != null)
            {
                // Runs after the checks because every table reads only what the checks stored in
                // mResultaat.
                MaakRapportBrandveiligheid(Rapport);
            }
            return retval;
        }

        /// <summary>
        /// Returns drawing geometry for the selected instance, or null when the instance is of no
        /// handled kind or no circle could be made. A fire compartment gives circles for its
        /// sub-compartments. A sub-compartment or protected one gives circles at its escape doors.
        /// A door gives the circles of the sub-compartment behind it. A hose reel gives reach
        /// circles for all reels of its function.
        /// </summary>
        public DhGeGeometrie GeefTeTonenGeometrie(Guid InstantieId)
        {
            DhGeGeometrie Geo = null;
            if (RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, InstantieId))
            {
                DhBasisGuidLijst SubCIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(InstantieId);
                if (SubCIds.Count > 0)
                {
                    // A sub-compartment with a positive walking distance starts a new
                    // DhGeGeometrie in GeefTeTonenGeometrieSubBC, so the returned geometry holds
                    // the circles of the last such sub-compartment in this list.
                    for (int i = 0; i < SubCIds.Count; i++)
                    {
                        if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, SubCIds[i]))
                        {
                            Geo = GeefTeTonenGeometrieSubBC(SubCIds[i], Geo);
                        }
                    }
                }
            }
            else if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, InstantieId) ||
                RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, InstantieId))
            {
                Geo = GeefTeTonenGeometrieSubBC(InstantieId, Geo);
            }
            else if (RegelgevingDataExtractor.IsDeur(Gebouwmodel, InstantieId))
            {
                // Lookup path: door, then the first construction holding it, then the first room
                // bordering that construction, then that room's sub-compartment. An empty list at
                // either of the first two steps leaves Geo as it was.
                DhBasisGuidLijst BouwdeelIds = Gebouwmodel.GeefBouwdeelConstructies(InstantieId);
                if (BouwdeelIds.Count > 0)
                {
                    DhBasisGuidLijst RuimteIds = Gebouwmodel.GeefConstructieRuimtes(BouwdeelIds[0]);
                    if (RuimteIds.Count > 0)
                    {
                        Geo = GeefTeTonenGeometrieSubBC(GeefSubCompartimentBijRuimte(RuimteIds[0]), Geo);
                    }
                }
            }
            else if (RegelgevingDataExtractor.IsBrandslanghaspel(Gebouwmodel, InstantieId))
            {
                Geo = GeefTeTonenGeometrieBrandslanghaspel(InstantieId, Geo);
            }
            return Geo;
        }

        /// <summary>
        /// Draws walking-distance circles at the escape doors of one sub-compartment. The radius is
        /// the allowed walking distance divided by 1.5, in millimetres: a 30 m limit gives 30 / 1.5
        /// * 1000 = 20000. The incoming Geo is returned unchanged when no positive limit was found.
        /// </summary>
        private DhGeGeometrie GeefTeTonenGeometrieSubBC(Guid SubBCId, DhGeGeometrie Geo)
        {
            Guid functieId = System.Guid.Empty;

            Guid loopafstandGebouwdeelId = SubBCId;
            // For a protected sub-compartment the limit is read from its first parent group, while
            // the escape doors are still taken from the protected sub-compartment itself.
            if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, SubBCId))
            {
                loopafstandGebouwdeelId = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(SubBCId)[0];
            }
            double Loopafstand = BepaalLoopafstandSubBC(loopafstandGebouwdeelId, out functieId, null);

            if (Loopafstand > 0)
            {
                Geo = new DhGeGeometrie();
                DhGeRichting n = new DhGeRichting(0.0, 0.0, 1.0);

                // Convert.ToInt32 rounds to the nearest integer, so a 25 m limit gives 16666.67
                // and becomes 16667.
                int CirkAfstand = Convert.ToInt32(Loopafstand / 1.5 * 1000);
                string ModelCode = MaakCirkelModelDefinitie(ref Geo, CirkAfstand);

                DhGeElement Lokatie = Gebouwmodel.GeefInstantieLokatie(SubBCId);

                ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
                DhBasisGuidLijst KozijnIds = model.GeefVluchtdeurenSubBC(SubBCId, "vluchtdeur van subbc");
                DhGe2DModel CirkelTekening = new DhGe2DModel();
                for (int i = 0; i < KozijnIds.Count; i++)
                {
                    DhGeElement Positie = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, KozijnIds[i]);
                    VoegCirkelplaatsingToe(Geo, ModelCode, Positie);
                }
            }
            return Geo;
        }

        /// <summary>
        /// Draws hose-reach circles for every reel of the function that holds the given reel. The
        /// path is reel, first room, first group of that room, and first parent group of that
        /// group, which is then treated as the function. The radius is hose length plus 5 m in
        /// millimetres: a 20 m hose gives (20 + 5) * 1000 = 25000.
        /// </summary>
        private DhGeGeometrie GeefTeTonenGeometrieBrandslanghaspel(Guid HaspelId, DhGeGeometrie Geo)
        {
            DhBasisGuidLijst Ruimtes = Gebouwmodel.GeefOnderdeelRuimtes(HaspelId);
            if (Ruimtes.Count > 0)
            {
                DhBasisGuidLijst RuimteGroepen = Gebouwmodel.GeefRuimteRuimtegroepen(Ruimtes[0]);
                if (RuimteGroepen.Count > 0)
                {
                    DhBasisGuidLijst FunctieRuimtegroepen = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(RuimteGroepen[0]);
                    if (FunctieRuimtegroepen.Count > 0)
                    {
                        List<double> Slanglengtes;
                        DhBasisGuidLijst HaspelIds = GeefGebruiksfunctieHaspels(FunctieRuimtegroepen[0], out Slanglengtes);
                        // GeefGebruiksfunctieHaspels fills both lists in step. This equality keeps
                        // the index pairing of reel id and hose length valid.
                        if (HaspelIds.Count == Slanglengtes.Count)
                        {
                            Geo = new DhGeGeometrie();
                            for (int i = 0; i < HaspelIds.Count; i++)
                            {
                                DhGeRichting n = new DhGeRichting(0.0, 0.0, 1.0);

                                int CirkAfstand = Convert.ToInt32((Slanglengtes[i] + 5.0) * 1000);
                                string ModelCode = MaakCirkelModelDefinitie(ref Geo, CirkAfstand);

                                // An empty code means the circle definition could not be made or
                                // found, so no placement is added for this reel.
                                if (ModelCode != string.Empty)
                                {
                                    DhGeElement Lokatie = RegelgevingDataExtractor.GeefInstantiePositie(Gebouwmodel, HaspelIds[i]);
                                    VoegCirkelplaatsingToe(Geo, ModelCode, Lokatie);
                                }
                            }
                        }
                    }
                }
            }
            return Geo;
        }

        /// <summary>
        /// Adds one circle placement to the first section of Geo, centred on the midpoint of a door
        /// or reel line. Nothing happens without a line element, without a section in Geo, or
        /// without a model code.
        /// </summary>
        private void VoegCirkelplaatsingToe(DhGeGeometrie Geo, string ModelCode, DhGeElement Lokatie)
        {
            DhGe1DElement Pline = Lokatie as DhGe1DElement;
            if (Pline != null && Geo != null && Geo.Snedes.Count > 0 && !string.IsNullOrEmpty(ModelCode))
            {
                DhGePunt p1 = Pline.Polylijn.GeefStartPunt();
                DhGePunt p2 = Pline.Polylijn.GeefEindPunt();
                // The midpoint is shifted in x and y only, and z comes from the start point.
                // Example: start (0,0,3000) and end (1000,0,3000) give a placement point of
                // (500,0,3000).
                DhGePunt Oorsprong = p2 - p1;
                DhGePunt PlaatsPnt = p1 + new DhGePunt(Oorsprong.x / 2, Oorsprong.y / 2, 0);
                DhGeTransformatie Tranfo = new DhGeTransformatie();
                Tranfo.Verplaats(PlaatsPnt);
                DhGe2DVormvastePlaatsing Cirkel = new DhGe2DVormvastePlaatsing(ModelCode, Tranfo);
                Cirkel.SchaalSet = new DhGeSchaalSet(true);
                Geo.Snedes[0].Add(Cirkel);
            }
        }

        /// <summary>
        /// Creates a temporary "loopcirkel" instance with the radius as feature value, exports its
        /// geometry, deletes the instance, and registers the circle's model definition in Geo.
        /// Returns the model code used for placements, or an empty string when the instance could
        /// not be created or no code was found.
        /// </summary>
        private string MaakCirkelModelDefinitie(ref DhGeGeometrie Geo, int Afstand)
        {
            string retval = string.Empty;
            WizardViewData ViewData = new WizardViewData("Loopcirkel", null);
            string pad = "Sfeer/Fenomeen";
            List<string> tekenPijlnamen = new List<string>() { "Soort", "Kenmerk" };
            List<string> tekenPijlwaarden = new List<string>() { "loopcirkel", Afstand.ToString() };
            if (ViewData.WizardMaakInstantie(pad, tekenPijlnamen, tekenPijlwaarden, false, false) != null)
            {
                DhInstantie CirkelTekening = ViewData.Instantie;
                DhGeGeometrie g = DataExtractor.MaakExportGeometrie(DataExtractor.BepaalGeometrie(CirkelTekening), CirkelTekening, GebruikerSmaakType.Technisch);
                // The instance exists only to produce the drawing. It is removed right after
                // export so it does not remain in the model.
                InstantieManager.WisInstantie(ViewData.Instantie.ObjectId);
                DhGeGeometrie gCirkel = g;
                // For the first circle Geo has no definitions yet and is replaced by the exported
                // geometry itself, which is why Geo is passed by ref. Later circles only add their
                // definition to that same Geo.
                if (Geo.ModelDefinities.Count <= 0)
                {
                    Geo = g;
                }
                // The first section is either the definition itself or a placement that refers to
                // a definition by code. In the second case the definition is looked up under that
                // code, and the code becomes the return value.
                DhGe2DVormvasteDefinitie Model = gCirkel.Snedes[0] as DhGe2DVormvasteDefinitie;
                if (Model == null)
                {
                    DhGeModelPlaatsing p = gCirkel.Snedes[0].First() as DhGeModelPlaatsing;
                    if (p != null)
                    {
                        retval = p.Code;
                        Model = gCirkel.ModelDefinities[retval] as DhGe2DVormvasteDefinitie;
                    }
                }
                if (Model != null)
                {
                    // Runs backwards so RemoveAt does not shift elements still to be visited.
                    // Dimension and text elements are removed, which leaves the circle shape. A
                    // nested placement inside the definition supplies the returned code.
                    for (int j = Model.Count - 1; j >= 0; j--)
                    {
                        if (Model[j] is DhGeMaatElement || Model[j] is DhGeTekstElement)
                        {
                            Model.RemoveAt(j);
                        }
                        else if (Model[j] is DhGeModelPlaatsing)
                        {
                            retval = (Model[j] as DhGeModelPlaatsing).Code;
                        }
                    }
                    // A definition is added only if none with the same code exists, so repeated
                    // circles with the same code share one definition.
                    if (Geo.ModelDefinities[Model.Code] == null)
                    {
                        Geo.ModelDefinities.Add(Model);
                    }
                }
                // Emptying the exported section drops the placement that came with the export.
                // When Geo is that same geometry, its first section then holds only the placements
                // added afterwards by VoegCirkelplaatsingToe.
                gCirkel.Snedes[0].Clear();
            }
            return retval;
        }

        /// <summary>
        /// The order matters. ToetsCompartimentering stores compartment entries for the compartment
        /// and WBDBO tables. ToetsVluchtenBinnenCompartiment creates the door and sub-compartment
        /// entries that ToetsVluchtdeuren updates and the report reads. ToetsRedEnBlus fills the
        /// hose data.
        /// </summary>
        private void ToetsBrandveiligheid(RegelgevingValidatie Opmerkingen)
        {
            ToetsCompartimentering(Opmerkingen);
            ToetsVluchtenBinnenCompartiment(Opmerkingen);
            ToetsVluchtenVanafCompartiment(Opmerkingen);
            ToetsRedEnBlus(Opmerkingen);
        }

        /// <summary>
        /// For every fire compartment this method checks the allowed mix of functions and the
        /// maximum floor area. It also checks each sub-compartment and protected sub-compartment,
        /// the occupant totals and room placement, and stores a CompartimentInfo in mResultaat.
        /// </summary>
        private void ToetsCompartimentering(RegelgevingValidatie Opmerkingen)
        {
            DhBasisGuidLijst Constructies = new DhBasisGuidLijst();
            Constructies.Add(DeelObjectIds.Brand);
            DhBasisGuidLijst BrandCompartimentIds = Gebouwmodel.GeefAlleInstanties(Constructies);

            for (int c = 0; c < BrandCompartimentIds.Count; c++)
            {
                CompartimentInfo Compartiment = new CompartimentInfo();
                string BCNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, BrandCompartimentIds[c]);
                int aantalPersonenBC = -1;
                // The sums for ordinary and for protected sub-compartments are kept apart, because
                // the final occupant comparison treats them differently.
                int aantalPersonenSubBC = 0;
                int aantalPersonenBeschermdSubBC = 0;

                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BrandCompartimentIds[c], "aantal personen", out aantalPersonenBC, Opmerkingen);
                double oppervlakte = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BrandCompartimentIds[c], "gebruiksoppervlakte", out oppervlakte, Opmerkingen);
                string hoofdfunctieSoort = string.Empty;
                string BijeenkomstKinderopvangMetBedInbedOver = string.Empty;
                // Holds the strictest (smallest) maximum area among the functions. It stays at -1
                // when no limit is found, and then no area item is written for this compartment.
                double oppervlakteEis = -1;
                bool ObjectInOneindigheid = false;
                bool ObjectInOneindigheidExtens = false;

                List<GebruiksfunctieEnum> BCFunctieSoorten = GeefGebruiksfunctiesCompartiment(BrandCompartimentIds[c]);
                // A compartment that contains BijeenkomstOverig may count as one assembly function
                // with secondary functions. BepaalBrandcompartimentGebruiksfunctieOppervlaktes
                // splits its area into three parts: the main function, the listed secondary
                // functions that are flagged nevenfunctie, and everything else.
                if (BCFunctieSoorten.Contains(GebruiksfunctieEnum.BijeenkomstOverig))
                {
                    GebruiksfunctieEnum HoofdfunctieEnum = GebruiksfunctieEnum.BijeenkomstOverig;
                    List<GebruiksfunctieEnum> NevenfunctieEnums = new List<GebruiksfunctieEnum>();
                    NevenfunctieEnums.Add(GebruiksfunctieEnum.Kantoorfunctie);
                    NevenfunctieEnums.Add(GebruiksfunctieEnum.BijeenkomstVoorKinderopvang);
                    NevenfunctieEnums.Add(GebruiksfunctieEnum.SportfunctieMatigVerwarmd);
                    NevenfunctieEnums.Add(GebruiksfunctieEnum.Celfunctie);
                    NevenfunctieEnums.Add(GebruiksfunctieEnum.OverigeGebruiksfunctie);
                    NevenfunctieEnums.Add(GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw);
                    double HoofdfunctieGO = 0;
                    double NevenfunctieGO = 0;
                    double AndereGO = 0;
                    if (BepaalBrandcompartimentGebruiksfunctieOppervlaktes(BrandCompartimentIds[c], 
                        HoofdfunctieEnum, NevenfunctieEnums, out HoofdfunctieGO, 
                        out NevenfunctieGO, out AndereGO))
                    {
                        // This mode applies only when there is secondary area and no other area.
                        // The limit then comes from the main function alone, and the
                        // sub-compartment checks below are skipped. Example: 800 m² assembly plus
                        // a 60 m² office flagged as secondary passes; with a 120 m² office an
                        // error shows 100 against 120.
                        if (NevenfunctieGO > 0 && AndereGO <= 0)
                        {
                            ObjectInOneindigheid = true;
                            oppervlakteEis = Tabel2_81.MaxGO(HoofdfunctieEnum);
                            hoofdfunctieSoort = HoofdfunctieEnum.ToStringNL();
                            Compartiment.Functies.AddRange(BCFunctieSoorten);
                            // FunctiesNeven runs parallel to Functies. The compartment table marks
                            // secondary functions from it, but only when both lists have the same
                            // length.
                            foreach (GebruiksfunctieEnum g in Compartiment.Functies)
                            {
                                Compartiment.FunctiesNeven.Add((g != HoofdfunctieEnum));
                            }
                            double MaximaalNevenfunctieGO = 100;
                            if (NevenfunctieGO > MaximaalNevenfunctieGO)
                            {
                                string tekst1 = "Het G.O. van de nevenfunctie is te groot";
                                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                                Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst1, cBerekeningNaam, BCNaam, BrandCompartimentIds[c], MaximaalNevenfunctieGO.ToStringOpp(), NevenfunctieGO.ToStringOpp(), hoofdfunctieSoort));
                            }
                        }
                    }
                }
                if (!ObjectInOneindigheid)
                {
                    // Counts the function groups directly under the compartment, the dwelling and
                    // industry functions among them, and those flagged secondary. It also lowers
                    // the area limit to the smallest Tabel2_81 value found.
                    int totaalAantalGF = 0;
                    int totaalAantalVR = 0;
                    int totaalaantalNevenV = 0;

                    DhBasisGuidLijst Subkameren = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BrandCompartimentIds[c]);
                    for (int k = 0; k < Subkameren.Count; k++)
                    {
                        if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, Subkameren[k]))
                        {
                            totaalAantalGF++;
                            GebruiksfunctieEnum GbrsFnktie = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, Subkameren[k]);
                            if (GbrsFnktie == GebruiksfunctieEnum.Woonfunctie ||
                                GbrsFnktie == GebruiksfunctieEnum.Industriefunctie)
                            {
                                totaalAantalVR++;
                            }
                            bool Nevenfunctie = false;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Subkameren[k], "nevenfunctie", out Nevenfunctie, null);
                            if (Nevenfunctie)
                            {
                                totaalaantalNevenV++;
                            }
                            double gemaxGO = Tabel2_81.MaxGO(GbrsFnktie);
                            if (gemaxGO < oppervlakteEis || oppervlakteEis <= 0)
                            {
                                oppervlakteEis = gemaxGO;
                                hoofdfunctieSoort = GbrsFnktie.ToStringNL();
                            }
                            Compartiment.Functies.Add(GbrsFnktie);
                        }
                    }
                    // Fails when a dwelling or industry function is present and other functions
                    // are not all flagged secondary. Example: one dwelling, one flagged secondary
                    // and one shop give 3 > 1 + 1, which is an error.
                    if (totaalAantalVR > 0 && totaalAantalGF > (totaalAantalVR + totaalaantalNevenV))
                    {
                        string tekst = "Behalve een woonfunctie mogen er alleen nevenfuncties in het brandcompartiment gelegen zijn";
                        ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                        Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, BCNaam, BrandCompartimentIds[c]));
                    }

                    // GeefSubCompartimenten lists each sub-compartment followed directly by its
                    // protected sub-compartments, so both kinds pass through this loop.
                    DhBasisGuidLijst SubBrandCompartimentIds = GeefSubCompartimenten(BrandCompartimentIds[c]);
                    if (SubBrandCompartimentIds.Count > 0)
                    {
                        for (int sc = 0; sc < SubBrandCompartimentIds.Count; sc++)
                        {
                            CompartimentInfo SubCompartiment = new CompartimentInfo();

                            double oppervlakteEisBSC = -1;
                            double oppervlakteBeschermdSubBC = 0;
                            int aantalGFSubBC = 0;
                            int aantalNevenBeschermdSubBC = 0;
                            int aantalVRBeschermdSubBC = 0;

                            // deelC marks an ordinary sub-compartment and deelE a protected one.
                            // Items that are neither still have their functions counted but get
                            // none of the checks below.
                            bool deelC = RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, SubBrandCompartimentIds[sc]);
                            bool deelE = RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, SubBrandCompartimentIds[sc]);

                            if (deelC || deelE)
                            {
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBrandCompartimentIds[sc], "gebruiksoppervlakte", out oppervlakteBeschermdSubBC, Opmerkingen);
                            }

                            DhBasisGuidLijst FuncRuimtegroepen = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(SubBrandCompartimentIds[sc]);
                            for (int f = 0; f < FuncRuimtegroepen.Count; f++)
                            {
                                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, FuncRuimtegroepen[f]))
                                {
                                    aantalGFSubBC++;
                                    GebruiksfunctieEnum GbrsFnktie = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FuncRuimtegroepen[f]);

                                    if (deelC || deelE)
                                    {
                                        bool Nevenfunctie = false;
                                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, FuncRuimtegroepen[f], "nevenfunctie", out Nevenfunctie, null);
                                        if (Nevenfunctie) { aantalNevenBeschermdSubBC++; }

                                        // Overwritten for each function, so with several functions
                                        // the value of the last one visited reaches Tabel2_91.
                                        ObjectInOneindigheidExtens = RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, FuncRuimtegroepen[f]);
                                            
                                        bool BedIsAanwezig = false;
                                        // Only a childcare assembly function can set the bed flag,
                                        // and only when the sub-compartment has a bed room. This
                                        // count drives the two bed-related checks further down.
                                        if (GbrsFnktie == GebruiksfunctieEnum.BijeenkomstVoorKinderopvang)
                                        {
                                            BedIsAanwezig = RegelgevingDataExtractor.HeeftVerblijfsruimteBedruimte(Gebouwmodel, SubBrandCompartimentIds[sc]);
                                        }
                                        if (BedIsAanwezig) { aantalVRBeschermdSubBC++; }

                                        // Tabel2_91 limits apply only to protected
                                        // sub-compartments. The smallest limit across functions
                                        // wins, the same way as for the compartment limit.
                                        if (deelE)
                                        {
                                            double maxGO = Tabel2_91.MaxGO(GbrsFnktie, oppervlakteBeschermdSubBC, ObjectInOneindigheidExtens, BedIsAanwezig);
                                            if (maxGO < oppervlakteEisBSC || oppervlakteEisBSC <= 0)
                                            {
                                                oppervlakteEisBSC = maxGO;
                                            }
                                        }
                                        
                                        // Overwritten for each function, so the label on the items
                                        // below names the last function seen.
                                        BijeenkomstKinderopvangMetBedInbedOver = GbrsFnktie.ToStringNL();
                                        SubCompartiment.Functies.Add(GbrsFnktie);
                                    }

                                }
                            }
                            
                            if ((deelC || deelE) && Opmerkingen != null)
                            {
                                int aantalPersonenSBC = -1;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBrandCompartimentIds[sc], "aantal personen", out aantalPersonenSBC, Opmerkingen);
                                if (deelE) { aantalPersonenBeschermdSubBC += aantalPersonenSBC; }
                                else { aantalPersonenSubBC += aantalPersonenSBC; }

                                string SubBCNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SubBrandCompartimentIds[sc]);
                                
                                int aantalBCsOpAndereDKR = 0;
                                DhBasisGuidLijst ssr = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(SubBrandCompartimentIds[sc]);
                                // The loop stops once a second fire compartment is found, since
                                // that alone is enough to report the error.
                                for (int ssr1 = 0; ssr1 < ssr.Count && aantalBCsOpAndereDKR <= 1; ssr1++)
                                {
                                    if (RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, ssr[ssr1]))
                                    {
                                        aantalBCsOpAndereDKR++;
                                    }
                                }
                                if (aantalBCsOpAndereDKR > 1)
                                {
                                    string tekst4 = "Een (beschermd) subbrancompartiment is gelegen in precies één brandcompartiment";
                                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekst4, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[sc], "1", aantalBCsOpAndereDKR.ToString("#"), BijeenkomstKinderopvangMetBedInbedOver);
                                    Opmerkingen.Items.Add(item);
                                }
                                
                                if (oppervlakteBeschermdSubBC > oppervlakte)
                                {
                                    string tekst2 = "Een (beschermd) subbrandcompartiment mag niet groter zijn dan het bijbehorende brandcompartiment";
                                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekst2, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[sc], oppervlakte.ToStringOpp(), oppervlakteBeschermdSubBC.ToStringOpp(), BijeenkomstKinderopvangMetBedInbedOver);
                                    Opmerkingen.Items.Add(item);
                                }
                                
                                if (oppervlakteEisBSC > 0)
                                {
                                    string tekstOpp = "Maximaal GO beschermd subbrandcompartiment in " + BijeenkomstKinderopvangMetBedInbedOver;
                                    ValidatieResultaatEnum opTijdGemaakt = ValidatieResultaatEnum.Voldoet;
                                    if (oppervlakteBeschermdSubBC > oppervlakteEisBSC)
                                    {
                                        opTijdGemaakt = ValidatieResultaatEnum.Fout;
                                    }
                                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(opTijdGemaakt, tekstOpp, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[sc], oppervlakteEisBSC.ToStringOpp(), oppervlakteBeschermdSubBC.ToStringOpp(), BijeenkomstKinderopvangMetBedInbedOver, cArtikelGrootteSubBC);
                                    Opmerkingen.Items.Add(item);
                                }

                                // Each sub-compartment is compared with the whole compartment
                                // here; the summed totals are compared after all sub-compartments
                                // are done.
                                if (aantalPersonenSBC > aantalPersonenBC)
                                {
                                    string tekst = "Het aantal personen van het subbrandcompartiment is groter dan het aantal personen van het bandcompartiment";
                                    ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                                    Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[sc], aantalPersonenBC.ToString(), aantalPersonenSBC.ToString()));
                                }
                                
                                // In a protected sub-compartment with a childcare bed function,
                                // every other function must be flagged secondary. Example: three
                                // functions, one with beds and one flagged secondary give 1 < 3 -
                                // 1, which is an error.
                                if (deelE && aantalVRBeschermdSubBC > 0)
                                {
                                    if (aantalNevenBeschermdSubBC < (aantalGFSubBC - aantalVRBeschermdSubBC))
                                    {
                                        string oms2 = "Behalve een bijeenkomstfunctie met bedgebied mogen er alleen nevenfuncties in het beschermd subbrandcompartiment gelegen zijn";
                                        ValidatieResultaatEnum Resultaat2 = ValidatieResultaatEnum.Fout;
                                        Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat2, oms2, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[sc], " ", " ", BijeenkomstKinderopvangMetBedInbedOver));
                                    }
                                }
                                
                                // In an ordinary sub-compartment with a childcare bed function,
                                // its protected part must coincide with it. That means exactly one
                                // protected child, whose area equals the sub-compartment area
                                // within cOppervlakteTolerantie. The area of the last protected
                                // child found is compared; when none is found 0 is compared, which
                                // fails for any positive area.
                                if (deelC && aantalVRBeschermdSubBC > 0)
                                {
                                    int aantalBeschermdeSubBCs = 0;
                                    double oppervlakteBeschermdSubBC1 = 0;
                                    for (int i = 0; i < FuncRuimtegroepen.Count; i++)
                                    {
                                        if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, FuncRuimtegroepen[i]))
                                        {
                                            aantalBeschermdeSubBCs++;
                                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, FuncRuimtegroepen[i], "gebruiksoppervlakte", out oppervlakteBeschermdSubBC1, Opmerkingen);
                                        }
                                    }
                                    if (aantalBeschermdeSubBCs > 1 || Math.Abs(oppervlakteBeschermdSubBC - oppervlakteBeschermdSubBC1) > cOppervlakteTolerantie)
                                    {
                                        string oms3 = "Bij bijeenkomstfunctie met bedgebied is het beschermd subbrandcompartiment gelijk aan het subbrandcompartiment";
                                        ValidatieResultaatEnum Resultaat3 = ValidatieResultaatEnum.Fout;
                                        Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat3, oms3, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[sc], " ", " ", BijeenkomstKinderopvangMetBedInbedOver));
                                    }
                                }
                                
                                // Sub-compartment data is stored for the report even when checks
                                // above failed.
                                SubCompartiment.CompartimentId = SubBrandCompartimentIds[sc];
                                SubCompartiment.Naam = SubBCNaam;
                                SubCompartiment.IsBeschermd = deelE;
                                SubCompartiment.Oppervlakte = oppervlakteBeschermdSubBC;
                                SubCompartiment.OppervlakteEis = oppervlakteEisBSC;
                                SubCompartiment.AantalPersonen = aantalPersonenSBC;
                                Compartiment.SubCompartimenten.Add(SubCompartiment);
                            }
                        }
                    }
                    else
                    {
                        // A compartment without sub-compartments is an error. Its sub-compartment
                        // totals stay 0, so a positive compartment occupant count also triggers
                        // the totals error below.
                        string tioms = BCNaam + " is nog niet onderverdeeld in subbrandcompartimenten";
                        ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                        Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tioms, cBerekeningNaam, BCNaam, BrandCompartimentIds[c]));
                    }
                }

                // Runs for every compartment, including those handled in the
                // assembly-with-secondary mode.
                ToetsRuimtesBrandcompartiment(BrandCompartimentIds[c], Opmerkingen);

                // Area verdict: Voldoet when the compartment's gebruiksoppervlakte is at most the
                // strictest limit found. The extra 77% checks below run only inside this branch,
                // that is, when a limit exists.
                if (oppervlakteEis > 0 && Opmerkingen != null)
                {
                    string tekstOpp = "Maximaal GO brandcompartiment in " + hoofdfunctieSoort;
                    ValidatieResultaatEnum opTijdGemaakt = ValidatieResultaatEnum.Voldoet;
                    if (oppervlakte > oppervlakteEis)
                    {
                        opTijdGemaakt = ValidatieResultaatEnum.Fout;
                    }
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(opTijdGemaakt, tekstOpp, cBerekeningNaam, BCNaam, BrandCompartimentIds[c], oppervlakteEis.ToStringOpp(), oppervlakte.ToStringOpp(), hoofdfunctieSoort, cArtikelGrootteBC);
                    Opmerkingen.Items.Add(item);

                    // For healthcare with beds, the compartment may hold at most 77% of the summed
                    // vloeroppervlakte of the GBO groups above it. Example: an 800 m² compartment
                    // with a 1000 m² total gives 0.8 > 0.77, an error with 770 as the limit. A
                    // total of 0 skips the check.
                    if (BCFunctieSoorten.Contains(GebruiksfunctieEnum.GezondheidszorgMetBedgebied))
                    {
                        double gbo = 0;
                        DhBasisGuidLijst Ids = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(BrandCompartimentIds[c]);
                        for (int i = 0; i < Ids.Count; i++)
                        {
                            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, Ids[i]))
                            {
                                double vloeroppervlakte = 0;
                                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Ids[i], "vloeroppervlakte", out vloeroppervlakte))
                                {
                                    gbo += vloeroppervlakte;
                                }
                            }
                        }
                        if (gbo > 0 && oppervlakte / gbo > 0.77)
                        {
                            tekstOpp = "Maximaal 77% van het totale GO mag in 1 brandcompartiment vallen";
                            string TotEis = Extensions.ToStringOpp(0.77 * gbo);
                            string TotGebr = oppervlakte.ToStringOpp();
                            ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                            Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekstOpp, cBerekeningNaam, BCNaam, BrandCompartimentIds[c], TotEis, TotGebr, GebruiksfunctieEnum.GezondheidszorgMetBedgebied.ToStringNL()));
                        }
                    }
                    // The same 77% ratio applies for education. Here a passing ratio still adds a
                    // note with the rule text.
                    if (BCFunctieSoorten.Contains(GebruiksfunctieEnum.Onderwijsfunctie))
                    {
                        double gbo = 0;
                        DhBasisGuidLijst Ids = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(BrandCompartimentIds[c]);
                        for (int i = 0; i < Ids.Count; i++)
                        {
                            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, Ids[i]))
                            {
                                double vloeroppervlakte = 0;
                                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Ids[i], "vloeroppervlakte", out vloeroppervlakte))
                                {
                                    gbo += vloeroppervlakte;
                                }
                            }
                        }
                        if (gbo > 0)
                        {
                            tekstOpp = "Maximaal 77% van het GO van 1 bouwlaag mag in 1 brandcompartiment vallen";
                            if (oppervlakte / gbo > 0.77)
                            {
                                string TotEis = Extensions.ToStringOpp(0.77 * gbo);
                                string TotGebr = oppervlakte.ToStringOpp();
                                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                                Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekstOpp, cBerekeningNaam, BCNaam, BrandCompartimentIds[c], TotEis, TotGebr, GebruiksfunctieEnum.Onderwijsfunctie.ToStringNL()));
                            }
                            else
                            {
                                Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Opmerking, tekstOpp, cBerekeningNaam, BCNaam, BrandCompartimentIds[c], " ", " ", GebruiksfunctieEnum.Onderwijsfunctie.ToStringNL()));
                            }
                        }
                    }
                }
                
                // A known compartment count larger than the sum over ordinary sub-compartments is
                // an error; for example 100 against 60 + 30 = 90. Otherwise a sum of ordinary or
                // of protected sub-compartments above the compartment count only gives a note.
                if (aantalPersonenBC > 0 && aantalPersonenSubBC < aantalPersonenBC)
                {
                    string tekst1 = "Het totaal aantal personen van de subbrandcompartimenten moet minimaal even groot zijn als het aantal personen van het brandcompartiment";
                    ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                    Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst1, cBerekeningNaam, BCNaam, BrandCompartimentIds[c], aantalPersonenBC.ToString(), aantalPersonenSubBC.ToString()));
                }
                else if (aantalPersonenSubBC > aantalPersonenBC || aantalPersonenBeschermdSubBC > aantalPersonenBC)
                {
                    string tekst2 = "Het totaal aantal personen van de subbrandcompartimenten is groter dan het aantal personen van het brandcompartiment";
                    ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Opmerking;
                    Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst2, cBerekeningNaam, BCNaam, BrandCompartimentIds[c], aantalPersonenBC.ToString(), aantalPersonenSubBC.ToString()));
                }
                // Stored whether or not the checks passed, so every compartment appears in the
                // report tables.
                Compartiment.CompartimentId = BrandCompartimentIds[c];
                Compartiment.Naam = BCNaam;
                Compartiment.Oppervlakte = oppervlakte;
                Compartiment.OppervlakteEis = oppervlakteEis;
                Compartiment.AantalPersonen = aantalPersonenBC;
                mResultaat.Compartimenten.Add(BrandCompartimentIds[c], Compartiment);
            }
        }

        /// <summary>
        /// For one fire compartment: adds notes for lodging buildings and checks that living, bed,
        /// cell and lodging rooms of each sub-compartment lie in a protected sub-compartment. It
        /// then runs the route-location checks for each sub-compartment and for the compartment
        /// itself.
        /// </summary>
        private void ToetsRuimtesBrandcompartiment(Guid BCId, RegelgevingValidatie Opmerkingen)
        {
            List<GebruiksfunctieEnum> BrandCompartimentFunctieIds = GeefGebruiksfunctiesCompartiment(BCId);
            if (BrandCompartimentFunctieIds.Contains(GebruiksfunctieEnum.LogiesfunctieLogiesgebouw))
            {
                string tekst = "Een logiesverblijf is zowel een afzonderlijk subbrandcompartiment als een afzonderlijk beschermd subbrandcompartiment";
                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Opmerking;
                Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, cOnderdeelCompartiment, BCId, " ", " ", GebruiksfunctieEnum.LogiesfunctieLogiesgebouw.ToStringNL(), cArtikelGrootteSubBC));
                tekst = "Vanaf de uitgang van het subbrandcompartiment begint een extra beschermde vluchtroute tenzij die uitgang direct aan het aansluitend terrein grenst";
                Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, cOnderdeelCompartiment, BCId, " ", " ", GebruiksfunctieEnum.LogiesfunctieLogiesgebouw.ToStringNL(), cArtikelGrootteSubBC));
                tekst = "Een extra beschermde vluchtroute ligt niet in een brandcompartiment";
                Opmerkingen.Items.Add(new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, cOnderdeelCompartiment, BCId, " ", " ", GebruiksfunctieEnum.LogiesfunctieLogiesgebouw.ToStringNL(), cArtikelGrootteSubBC));
            }
            DhBasisGuidLijst SubBCIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BCId);
            for (int sb = 0; sb < SubBCIds.Count; sb++)
            {
                if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, SubBCIds[sb]))
                {
                    // Collects the rooms of all protected children of this sub-compartment. Only
                    // rooms outside this set are checked for needing protection.
                    DhBasisGuidLijst BSubBcRuimteIds = new DhBasisGuidLijst();
                    DhBasisGuidLijst BSubBCIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(SubBCIds[sb]);
                    for (int bs = 0; bs < BSubBCIds.Count; bs++)
                    {
                        if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, BSubBCIds[bs]))
                        {
                            BSubBcRuimteIds.AddRange(Gebouwmodel.GeefRuimtegroepRuimtes(BSubBCIds[bs]));
                        }
                    }
                    string CompartimentNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SubBCIds[sb]);
                    List<GebruiksfunctieEnum> SubCompartimentFunctieIds = GeefGebruiksfunctiesCompartiment(SubBCIds[sb]);
                    DhBasisGuidLijst Ids = Gebouwmodel.GeefRuimtegroepRuimtes(SubBCIds[sb]);
                    for (int i = 0; i < Ids.Count; i++)
                    {
                        if (!BSubBcRuimteIds.Contains(Ids[i]))
                        {
                            if (SubCompartimentFunctieIds.Contains(GebruiksfunctieEnum.Woonfunctie) &&
                                RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, Ids[i]))
                            {
                                string tekstV = "Een verblijfsruimte moet in een beschermd subbrandcompatiment gelegen zijn";
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekstV, cBerekeningNaam, cOnderdeelCompartiment, Ids[i], " ", " ", GebruiksfunctieEnum.Woonfunctie.ToStringNL(), cArtikelGrootteSubBC);
                                Opmerkingen.Items.Add(item);
                            }

                            string verblijfsruimteId = string.Empty;
                            string beschermdSubBC = string.Empty;
                            // The bed room test comes before the cell and lodging tests, so a room
                            // matching several gets only the first label.
                            if (RegelgevingDataExtractor.IsVerblijfsruimteBedruimte(Gebouwmodel, Ids[i]))
                            {
                                verblijfsruimteId = "bedruimte";
                            }
                            else if (RegelgevingDataExtractor.IsVerblijfsruimteCel(Gebouwmodel, Ids[i]))
                            {
                                verblijfsruimteId = "cel";
                            }
                            else if (RegelgevingDataExtractor.IsVerblijfsruimteLogiesverblijf(Gebouwmodel, Ids[i]))
                            {
                                verblijfsruimteId = "logiesverblijf";
                                beschermdSubBC = "afzonderlijk ";
                            }

                            if (verblijfsruimteId != string.Empty)
                            {
                                string tekstV = "Een " + verblijfsruimteId + " moet in een " + beschermdSubBC + "beschermd subbrandcompatiment gelegen zijn";
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekstV, cBerekeningNaam, cOnderdeelCompartiment, Ids[i], " ", " ", CompartimentNaam, cArtikelGrootteSubBC);
                                Opmerkingen.Items.Add(item);
                            }
                        }
                        else if (RegelgevingDataExtractor.IsVerblijfsruimteLogiesverblijf(Gebouwmodel, Ids[i]))
                        {
                            DhBasisGuidLijst BSCs = Gebouwmodel.GeefRuimteRuimtegroepen(Ids[i]);
                            for (int b = 0; b < BSCs.Count; b++)
                            {
                                if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, BSCs[b]))
                                {
                                    int aantalLogiesV = 0;
                                    int aantalOverigeV = 0;
                                    DhBasisGuidLijst BSRs = Gebouwmodel.GeefRuimtegroepRuimtes(BSCs[b]);
                                    for (int r = 0; r < BSRs.Count; r++)
                                    {
                                        if (RegelgevingDataExtractor.IsVerblijfsruimteLogiesverblijf(Gebouwmodel, BSRs[r]))
                                        {
                                            aantalLogiesV++;
                                        }
                                        else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, BSRs[r]))
                                        {
                                            aantalOverigeV++;
                                        }
                                    }
                                    if (aantalLogiesV > 1 || aantalOverigeV > 0)
                                    {
                                        string tekstV = "Ieder logiesverblijf moet in een afzonderlijk beschermd subbrandcompatiment gelegen zijn";
                                        RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekstV, cBerekeningNaam, cOnderdeelCompartiment, Ids[i], " ", " ", CompartimentNaam, cArtikelGrootteSubBC);
                                        Opmerkingen.Items.Add(item);
                                    }
                                }
                            }
                        }
                    }

                    // IsBeschermdeVluchtroute filters the groups returned here, so only protected
                    // escape-route groups are reported as lying inside a sub-compartment.
                    DhBasisGuidLijst VluchtroutesSubBC = GeefVluchtroutesCompartiment(SubBCIds[sb]);
                    ToetsVluchtroutesSubbrandcompartiment(VluchtroutesSubBC, Opmerkingen);
                }
            }

            DhBasisGuidLijst Vluchtroutes = GeefVluchtroutesCompartiment(BCId);
            ToetsVluchtroutesBrandcompartiment(Vluchtroutes, Opmerkingen);
        }

        /// <summary>
        /// Reports every safety route or extra protected route among the given groups as lying
        /// inside a fire compartment. The safety test comes first, so a group matching both gets
        /// the safety article.
        /// </summary>
        private void ToetsVluchtroutesBrandcompartiment(DhBasisGuidLijst VluchtrouteIds, RegelgevingValidatie Opmerkingen)
        {
            for (int i = 0; i < VluchtrouteIds.Count; i++)
            {
                string Artikel = cArtikelVluchtroute;
                string VRStatus = string.Empty;
                if (IsVeiligheidsvluchtroute(VluchtrouteIds[i]))
                {
                    VRStatus = "veiligheids";
                    Artikel = cArtikelVluchtrouteVeiligheid;
                }
                else if (IsExtraBeschermdeVluchtroute(VluchtrouteIds[i]))
                {
                    VRStatus = "extra beschermde ";
                    Artikel = cArtikelVluchtrouteExtraBeschermd;
                }

                if (VRStatus != string.Empty)
                {
                    string tekst = "Een " + VRStatus + "vluchroute mag niet in een brandcompartiment gelegen zijn";
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekst, cBerekeningNaam, cOnderdeelVluchtroutes, VluchtrouteIds[i], " ", " ", " ", Artikel);
                    Opmerkingen.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Reports each protected escape-route group among the given groups as lying inside a
        /// sub-compartment.
        /// </summary>
        private void ToetsVluchtroutesSubbrandcompartiment(DhBasisGuidLijst VluchtrouteIds, RegelgevingValidatie Opmerkingen)
        {
            for (int i = 0; i < VluchtrouteIds.Count; i++)
            {
                if (IsBeschermdeVluchtroute(VluchtrouteIds[i]))
                {
                    string tekst = "Een verkeersruimte met beschermde vluchroute mag niet in een subbrandcompartiment gelegen zijn";
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, tekst, cBerekeningNaam, cOnderdeelVluchtroutes, VluchtrouteIds[i], " ", " ", " ", cArtikelVluchtrouteBeschermd);
                    Opmerkingen.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// For every sub-compartment: finds the allowed walking distance and registers its escape
        /// doors in mResultaat. It then tests walking distance, door count, door spacing and swing
        /// direction, stores a VluchtenSubBcInfo, and finally checks door widths through
        /// ToetsVluchtdeuren.
        /// </summary>
        private void ToetsVluchtenBinnenCompartiment(RegelgevingValidatie Opmerkingen)
        {
            DhBasisGuidLijst Constructies = new DhBasisGuidLijst();
            Constructies.Add(DeelObjectIds.Brand);
            DhBasisGuidLijst BrandCompartimentIds = Gebouwmodel.GeefAlleInstanties(Constructies);
            for (int i = 0; i < BrandCompartimentIds.Count; i++)
            {
                DhBasisGuidLijst SubBrandCompartimentIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BrandCompartimentIds[i]);
                for (int j = 0; j < SubBrandCompartimentIds.Count; j++)
                {
                    if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, SubBrandCompartimentIds[j]))
                    {
                        Guid FunctieId = Guid.Empty;
                        double Oppervlakte = 0;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBrandCompartimentIds[j], "gebruiksoppervlakte", out Oppervlakte);
                        // FunctieId becomes the function with the strictest walking distance. It
                        // is reused for the table labels, the door requirements and
                        // ToetsVluchtdeuren.
                        double Loopafstand = BepaalLoopafstandSubBC(SubBrandCompartimentIds[j], out FunctieId, Opmerkingen);
                        if (Loopafstand > 0 && Oppervlakte > 0)
                        {
                            GebruiksfunctieEnum functieEnum = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FunctieId);
                            string functie = functieEnum.ToStringNL();
                            string SubBCNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SubBrandCompartimentIds[j]);

                            ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
                            VluchtenSubBcInfo Vluchtroute = new VluchtenSubBcInfo();
                            DhBasisGuidLijst KozijnIds = model.GeefVluchtdeurenSubBC(SubBrandCompartimentIds[j], "vluchtdeur van subbc");
                            for (int kid = 0; kid < KozijnIds.Count; kid++)
                            {
                                // Door entries are shared across sub-compartments. A door serving
                                // two of them is registered once, and ToetsVluchtdeuren later
                                // writes its width into that entry.
                                if (!mResultaat.Kozijnen.ContainsKey(KozijnIds[kid]))
                                {
                                    string kozijn = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, KozijnIds[kid]);
                                    KozijnInfo kozijnInfo = new KozijnInfo();
                                    kozijnInfo.Naam = kozijn;
                                    mResultaat.Kozijnen.Add(KozijnIds[kid], kozijnInfo);
                                }
                                Vluchtroute.Kozijnen.Add(KozijnIds[kid]);
                            }

                            bool? LooplijnVoldoet = null;
                            string LooplijnEisOms = Loopafstand.ToString(0);
                            double AfstandGefundenAchterdeur = 0.0;
                            int AantalPersonen = 0;

                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBrandCompartimentIds[j], "aantal personen", out AantalPersonen);
                            // Walking distance is judged one of two ways. If a group with a
                            // modelled walking line exists, its measured length is compared with
                            // the limit. Otherwise the circle coverage test is used, and that is
                            // possible only when each floor has an escape door.
                            if (BepaalVluchtrouteSubBC(SubBrandCompartimentIds[j], out AfstandGefundenAchterdeur) == Guid.Empty)
                            {
                                if (AlleVerdiepingenEenVluchtdeur(SubBrandCompartimentIds[j]))
                                {
                                    // The circle radius in millimetres is the limit divided by
                                    // 1.5. A 45 m limit gives 30000, and the requirement text then
                                    // reads "45 (30)".
                                    double CirkelStraal = Loopafstand / 1.5 * 1000;
                                    LooplijnEisOms = LooplijnEisOms + " (" + (CirkelStraal / 1000.0).ToString(0) + ")";
                                    LooplijnVoldoet = ToetsVluchtcirkelSubbrandcompartiment(SubBrandCompartimentIds[j], KozijnIds, FunctieId, CirkelStraal);
                                }
                                else
                                {
                                    string tekst10 = "De loopafstand binnen het subbc kan niet getoetst worden omdat niet op iedere verdieping een vluchtdeur van het subbc aanwezig is";
                                    RegelgevingValidatieItem item10 = new RegelgevingValidatieItem(ValidatieResultaatEnum.Opmerking, tekst10, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[j], " ", " ", functie);
                                    Opmerkingen.Items.Add(item10);
                                }
                            }
                            else
                            {
                                // Measured route: for example, a 30 m limit and 28.5 m found pass
                                // the check.
                                LooplijnVoldoet = AfstandGefundenAchterdeur <= Loopafstand;
                            }
                            Vluchtroute.Naam = SubBCNaam;
                            Vluchtroute.Oppervlakte = Oppervlakte;
                            Vluchtroute.AantalPersonen = AantalPersonen;
                            Vluchtroute.LoopafstandEis = Loopafstand;
                            // This text stays when neither method gave an answer. A positive
                            // measured distance replaces the word with the number itself.
                            Vluchtroute.LoopafstandConclusie = "onberekenbaar";
                            if (LooplijnVoldoet == true)
                            {
                                Vluchtroute.LoopafstandConclusie = "voldoet";
                            }
                            else if (LooplijnVoldoet == false)
                            {
                                Vluchtroute.LoopafstandConclusie = "voldoet niet";
                            }
                            if (AfstandGefundenAchterdeur > 0)
                            {
                                Vluchtroute.LoopafstandConclusie = AfstandGefundenAchterdeur.ToString(0);
                            }
                            // Door count and swing direction requirements are set only for
                            // functions other than dwelling and industry.
                            if (functieEnum != GebruiksfunctieEnum.Woonfunctie && functieEnum != GebruiksfunctieEnum.Industriefunctie)
                            {
                                Vluchtroute.DraairichtingEis = BepaalDraairichtingEis(SubBrandCompartimentIds[j], AantalPersonen, Vluchtroute.Kozijnen.Count);
                                Vluchtroute.VluchtdeurEis = BepaalVluchtdeurEis(SubBrandCompartimentIds[j], FunctieId, AantalPersonen);
                            }
                            // Replaces any entry already stored under this id. ToetsVluchtdeuren
                            // later adds the width fields to the entry stored here.
                            if (mResultaat.VluchtroutesSubBC.ContainsKey(SubBrandCompartimentIds[j]))
                            {
                                mResultaat.VluchtroutesSubBC[SubBrandCompartimentIds[j]] = Vluchtroute;
                            }
                            else
                            {
                                mResultaat.VluchtroutesSubBC.Add(SubBrandCompartimentIds[j], Vluchtroute);
                            }
                            if (Opmerkingen != null)
                            {
                                // When a swing requirement exists the item is written as Voldoet
                                // with the rule text. The actual swing of the doors is not
                                // examined here.
                                if (!string.IsNullOrEmpty(Vluchtroute.DraairichtingEis))
                                {
                                    string tekst = "De draairichting van de vluchtdeuren moet met de vluchtrichting mee zijn";
                                    RegelgevingValidatieItem item1 = new RegelgevingValidatieItem(ValidatieResultaatEnum.Voldoet, tekst, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[j], " ", " ", functie, cArtikelDraairichting);
                                    Opmerkingen.Items.Add(item1);
                                }
                                if (Vluchtroute.VluchtdeurEis > 0)
                                {
                                    string tekst2a = "Minimaal aantal verplichte vluchtdeuren";
                                    ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Voldoet;
                                    if (Vluchtroute.Kozijnen.Count < Vluchtroute.VluchtdeurEis)
                                    {
                                        Resultaat = ValidatieResultaatEnum.Fout;
                                    }
                                    RegelgevingValidatieItem item2a = new RegelgevingValidatieItem(Resultaat, tekst2a, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[j], Vluchtroute.VluchtdeurEis.ToString(), Vluchtroute.Kozijnen.Count.ToString(), functie, cArtikelAantalVluchtdeuren);
                                    Opmerkingen.Items.Add(item2a);
                                    // With two or more required doors, the doors must lie on
                                    // different storeys (height gap above 0.21 m) or be at least 5
                                    // m apart in plan. The second item replaces the count item's
                                    // text and result for this spacing rule.
                                    if (Vluchtroute.VluchtdeurEis > 1)
                                    {
                                        double minAfstandTussenDeuren = 5.0;
                                        double afstandtussendeuren = 0;
                                        if (BepaalHoogteverschilTussenDeuren(KozijnIds) > cMinHoogteverschilVerdiepingen)
                                        {
                                            minAfstandTussenDeuren = 0;
                                            tekst2a = "De verplichte vluchtdeuren liggen op verschillende bouwlagen";
                                            Resultaat = ValidatieResultaatEnum.Voldoet;
                                        }
                                        else
                                        {
                                            afstandtussendeuren = BepaalAfstandTussenDeuren(KozijnIds);
                                            // A negative value means no pair of doors could be
                                            // measured. In that case only a note is written and 0
                                            // is reported as the found distance.
                                            if (afstandtussendeuren < 0)
                                            {
                                                afstandtussendeuren = 0;
                                                tekst2a = "De afstand tussen de verplichte vluchtdeuren kan niet bepaald worden";
                                                Resultaat = ValidatieResultaatEnum.Opmerking;
                                            }
                                            else if (afstandtussendeuren < minAfstandTussenDeuren)
                                            {
                                                tekst2a = "De afstand tussen 2 verplichte vluchtdeuren moet minimaal 5m zijn";
                                                Resultaat = ValidatieResultaatEnum.Fout;
                                            }
                                            else
                                            {
                                                tekst2a = "De afstand tussen 2 verplichte vluchtdeuren is minimaal 5m";
                                                Resultaat = ValidatieResultaatEnum.Voldoet;
                                            }
                                        }
                                        item2a = new RegelgevingValidatieItem(Resultaat, tekst2a, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[j], minAfstandTussenDeuren, afstandtussendeuren, functie, cArtikelAantalVluchtdeuren);
                                        Opmerkingen.Items.Add(item2a);
                                    }
                                }
                                // Item for the walking distance itself. It stays an error with the
                                // "cannot be determined" text when LooplijnVoldoet is null.
                                ValidatieResultaatEnum Resultaat2 = ValidatieResultaatEnum.Fout;
                                string tekst2 = "De loopafstand binnen het subbrandcompartiment kan niet bepaald worden";
                                if (LooplijnVoldoet == true)
                                {
                                    Resultaat2 = ValidatieResultaatEnum.Voldoet;
                                    tekst2 = "De loopafstand binnen het subbrandcompartiment voldoet aan de eisen in het bouwbesluit";
                                }
                                else if (LooplijnVoldoet == false)
                                {
                                    Resultaat2 = ValidatieResultaatEnum.Fout;
                                    tekst2 = "De loopafstand binnen het subbrandcompartiment voldoet niet aan de eisen in het bouwbesluit";
                                }
                                string AfstandGevonden = " ";
                                if (AfstandGefundenAchterdeur > 0)
                                {
                                    AfstandGevonden = AfstandGefundenAchterdeur.ToString(0);
                                }
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat2, tekst2, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[j], LooplijnEisOms, AfstandGevonden, functie, cArtikelLoopafstandSubBC);
                                Opmerkingen.Items.Add(item);
                            }
                        }
                        // Also runs when no walking distance was found. ToetsVluchtdeuren returns
                        // at once when no function was identified.
                        ToetsVluchtdeuren(SubBrandCompartimentIds[j], FunctieId, Opmerkingen);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest of the pairwise minimum distances between doors, in metres, or -1
        /// when fewer than two doors are given. Example: A–B 6 m, A–C 3 m and B–C 4 m give 6.
        /// </summary>
        private double BepaalAfstandTussenDeuren(DhBasisGuidLijst SubBCDeurIds)
        {
            double AfstandTussenDeuren = -1;
            for (int i = 0; i < SubBCDeurIds.Count; i++)
            {
                for (int j = (i + 1); j < SubBCDeurIds.Count; j++)
                {
                    AfstandTussenDeuren = Math.Max(AfstandTussenDeuren, BepaalMinimaleAfstandTussenDeuren(SubBCDeurIds[i], SubBCDeurIds[j]));
                }
            }
            return AfstandTussenDeuren;
        }

        /// <summary>
        /// Shortest distance between any end of one door line and any end of the other, converted
        /// from millimetres to metres. Without line geometry for either door the result is -1 /
        /// 1000 = -0.001, which is still negative for the caller.
        /// </summary>
        private double BepaalMinimaleAfstandTussenDeuren(Guid DeurId1, Guid DeurId2)
        {
            double Afstand = -1;

            DhGe1DElement DeurPos1 = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, DeurId1) as DhGe1DElement;
            DhGe1DElement DeurPos2 = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, DeurId2) as DhGe1DElement;
            if (DeurPos1 != null && DeurPos2 != null)
            {
                DhGePunt p11 = DeurPos1.Polylijn.GeefStartPunt();
                DhGePunt p12 = DeurPos1.Polylijn.GeefEindPunt();
                DhGePunt p21 = DeurPos2.Polylijn.GeefStartPunt();
                DhGePunt p22 = DeurPos2.Polylijn.GeefEindPunt();
                // Setting z to 0 measures distance in plan only, so doors above each other count
                // as close together.
                p11.z = 0;
                p12.z = 0;
                p21.z = 0;
                p22.z = 0;
                Afstand = DhGePunt.Afstand(p11, p21);
                Afstand = Math.Min(Afstand, DhGePunt.Afstand(p11, p22));
                Afstand = Math.Min(Afstand, DhGePunt.Afstand(p12, p21));
                Afstand = Math.Min(Afstand, DhGePunt.Afstand(p12, p22));
            }
            return Afstand / 1000;
        }

        /// <summary>
        /// Largest height difference in metres between the start points of any two doors. It starts
        /// at 0, so pairs without geometry (-0.001) never raise it, and fewer than two doors give
        /// 0.
        /// </summary>
        private double BepaalHoogteverschilTussenDeuren(DhBasisGuidLijst SubBCDeurIds)
        {
            double AfstandTussenDeuren = 0;
            for (int i = 0; i < SubBCDeurIds.Count; i++)
            {
                for (int j = (i + 1); j < SubBCDeurIds.Count; j++)
                {
                    AfstandTussenDeuren = Math.Max(AfstandTussenDeuren, BepaalHoogteverschilTussenDeuren(SubBCDeurIds[i], SubBCDeurIds[j]));
                }
            }
            return AfstandTussenDeuren;
        }

        private double BepaalHoogteverschilTussenDeuren(Guid DeurId1, Guid DeurId2)
        {
            double AfstandhoogteverschilTussenDeuren = -1;

            DhGe1DElement DeurPos1 = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, DeurId1) as DhGe1DElement;
            DhGe1DElement DeurPos2 = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, DeurId2) as DhGe1DElement;
            if (DeurPos1 != null && DeurPos2 != null)
            {
                DhGePunt p1 = DeurPos1.Polylijn.GeefStartPunt();
                DhGePunt p2 = DeurPos2.Polylijn.GeefStartPunt();
                AfstandhoogteverschilTussenDeuren = Math.Abs(p1.z - p2.z);
            }
            return AfstandhoogteverschilTussenDeuren / 1000;
        }

        /// <summary>
        /// True when every room of the sub-compartment, including its protected parts, has its
        /// floor within 0.21 m of some escape-door sill height. Example: sills at 0.0 and 3.0 with
        /// floors at 0.0, 3.1 and 6.0 give false, since 6.0 is 3.0 from the nearest sill. With no
        /// doors, every room keeps the start value of 100 and the result is false, unless there are
        /// no rooms at all.
        /// </summary>
        private bool AlleVerdiepingenEenVluchtdeur(Guid SubBCId)
        {
            bool retval = true;
            ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
            List<double> drempelhoogten = new List<double>();
            DhBasisGuidLijst vluchtroutedeuren = model.GeefVluchtdeurenSubBC(SubBCId, out drempelhoogten, "vluchtdeur van subbc");

            DhBasisGuidLijst RuimteIds = GeefSubbrandcompartimentRuimtes(SubBCId);
            for (int i = 0; i < RuimteIds.Count; i++)
            {
                double Afstand = 100;
                double VRHoogte = 0;
                RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteIds[i], "vloerhoogte t.o.v. meetniveau", out VRHoogte);
                foreach (double h in drempelhoogten)
                {
                    double AbsHoogte = Math.Abs(h - VRHoogte);
                    if (AbsHoogte < Afstand)
                    {
                        Afstand = AbsHoogte;
                    }
                }
                if (Afstand > cMinHoogteverschilVerdiepingen)
                {
                    retval = false;
                }
            }
            return retval;
        }

        /// <summary>
        /// Finds the longest walking distance among the sub-compartment's child groups and returns
        /// that group, or Guid.Empty when none is positive. A walking-line group combines its
        /// corrected and plain values as corrected × 1.5 + plain: 4 m and 10 m give 16 m. Other
        /// groups give their corrected or actual distance directly.
        /// </summary>
        private Guid BepaalVluchtrouteSubBC(Guid SubBCId, out double Loopafstand)
        {
            Guid retval = Guid.Empty;
            Loopafstand = 0;
            DhBasisGuidLijst RuimteIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(SubBCId);
            for (int i = 0; i < RuimteIds.Count; i++)
            {
                double afstand = 0.0;
                if (RegelgevingDataExtractor.IsVluchtrouteSubBrandcompartiment(Gebouwmodel, RuimteIds[i]))
                {
                    double afstand1 = 0.0;
                    double afstand2 = 0.0;
                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteIds[i], "gecorr. loopafstand", out afstand2);
                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteIds[i], "loopafstand", out afstand1);
                    afstand = (afstand2 * 1.5 + afstand1);
                }
                else if (RegelgevingDataExtractor.IsLoopafstandGecorrigeerd(Gebouwmodel, RuimteIds[i]))
                {
                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteIds[i], "afstand gecorrigeerd", out afstand);
                }
                else if (RegelgevingDataExtractor.IsLoopafstandWerkelijk(Gebouwmodel, RuimteIds[i]))
                {
                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteIds[i], "afstand", out afstand);
                }
                if (afstand > Loopafstand)
                {
                    Loopafstand = afstand;
                    retval = RuimteIds[i];
                }
            }
            return retval;
        }

        /// <summary>
        /// Coverage test: a circle of CirkelStraal around each door midpoint, all circles united.
        /// The part of the union lying on the compartment's horizontal faces is summed and compared
        /// with the area of its lowest horizontal polygons. Returns true on a match within
        /// tolerance, false when faces exist but the areas differ, and null when the union is
        /// empty.
        /// </summary>
        private bool? ToetsVluchtcirkelSubbrandcompartiment(Guid SubBCId, DhBasisGuidLijst SubBCDeurIds, Guid FunctieId, double CirkelStraal)
        {
            bool? retval = null;
            DhGeRichting Normaal = new DhGeRichting(0, 0, 1);
            DhGeElement SubBC = Gebouwmodel.GeefInstantieLokatie(SubBCId);
            DhGeOppervlakken Cirkels = new DhGeOppervlakken();
            for (int i = 0; i < SubBCDeurIds.Count; i++)
            {
                DhGe1DElement DeurPos = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, SubBCDeurIds[i]) as DhGe1DElement;
                if (DeurPos != null)
                {
                    DhGePunt p1 = DeurPos.Polylijn.GeefStartPunt();
                    DhGePunt Oorsprong = DeurPos.Polylijn.GeefEindPunt() - p1;
                    DhGeOppervlak Opp = new DhGeOppervlak(new DhGePolygoon(p1 + new DhGePunt(Oorsprong.x / 2, Oorsprong.y / 2, 0), CirkelStraal, Normaal));
                    Cirkels.Add(Opp);
                }
            }
            DhGeOppervlakken Alles = DhGeOppervlak.BepaalVereniging(Cirkels);
            if (Alles.Count > 0)
            {
                DhGe3DElement ruimt = SubBC as DhGe3DElement;
                if (ruimt.Buitenkant.Oppervlakken.Count > 0)
                {
                    retval = false;
                }
                DhGeOppervlakken DoorsnedenHorzOpps = RegelgevingGeometrie.BepaalDoorsnedeOppervlakkenHorizontaleVlakken(Alles, ruimt.Buitenkant.Oppervlakken);
                double dhopp = 0;
                for (int i = 0; i < DoorsnedenHorzOpps.Count; i++)
                {
                    dhopp += DoorsnedenHorzOpps[i].Buitenkant.Oppervlakte();
                }
                double rlopp = 0;
                List<DhGePolygoon> DekvlakPolys = RegelgevingGeometrie.GeefLaagsteHorizontalePolygonen(ruimt.Buitenkant.Oppervlakken);

                foreach (DhGePolygoon p in DekvlakPolys)
                {
                    DhGeOppervlak Vlak = new DhGeOppervlak(p);
                    rlopp += Vlak.Buitenkant.Oppervlakte();
                }
                if (Math.Abs(dhopp - rlopp) < cOppervlakteTolerantie)
                {
                    retval = true;
                }
            }
            return retval;
        }

        /// <summary>
        /// Same coverage test for hose reels, with one radius per item: hose length plus 5 m, in
        /// millimetres. Ids and lengths pair by index, so a count mismatch returns null before any
        /// geometry work. Positions come from GeefKozijnPositieGeometrie, and items without line
        /// geometry add no circle.
        /// </summary>
        private bool? ToetsCirkelsCompartiment(Guid CompartimentId, DhBasisGuidLijst BouwdeelIds, List<double> Stralen)
        {
            bool? retval = null;
            if (BouwdeelIds.Count != Stralen.Count)
            {
                return retval;
            }
            DhGeRichting Normaal = new DhGeRichting(0, 0, 1);
            DhGeElement SubBC = Gebouwmodel.GeefInstantieLokatie(CompartimentId);
            DhGeOppervlakken Cirkels = new DhGeOppervlakken();
            for (int i = 0; i < BouwdeelIds.Count; i++)
            {
                DhGe1DElement DeurPos = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, BouwdeelIds[i]) as DhGe1DElement;
                if (DeurPos != null)
                {
                    double Ster = (Stralen[i] + 5.0) * 1000;
                    DhGePunt p1 = DeurPos.Polylijn.GeefStartPunt();
                    DhGePunt Oorsprong = DeurPos.Polylijn.GeefEindPunt() - p1;
                    DhGeOppervlak Opp = new DhGeOppervlak(new DhGePolygoon(p1 + new DhGePunt(Oorsprong.x / 2, Oorsprong.y / 2, 0), Ster, Normaal));
                    Cirkels.Add(Opp);
                }
            }
            DhGeOppervlakken Alles = DhGeOppervlak.BepaalVereniging(Cirkels);
            if (Alles.Count > 0)
            {
                DhGe3DElement ruimt = SubBC as DhGe3DElement;
                if (ruimt.Buitenkant.Oppervlakken.Count > 0)
                {
                    retval = false;
                }
                DhGeOppervlakken DoorsnedenHorzOpps = RegelgevingGeometrie.BepaalDoorsnedeOppervlakkenHorizontaleVlakken(Alles, ruimt.Buitenkant.Oppervlakken);
                double dhopp = 0;
                for (int i = 0; i < DoorsnedenHorzOpps.Count; i++)
                {
                    dhopp += DoorsnedenHorzOpps[i].Buitenkant.Oppervlakte();
                }
                double rlopp = 0;
                List<DhGePolygoon> DekvlakPolys = RegelgevingGeometrie.GeefLaagsteHorizontalePolygonen(ruimt.Buitenkant.Oppervlakken);
                foreach (DhGePolygoon p in DekvlakPolys)
                {
                    DhGeOppervlak Vlak = new DhGeOppervlak(p);
                    rlopp += Vlak.Buitenkant.Oppervlakte();
                }
                if (Math.Abs(dhopp - rlopp) < cOppervlakteTolerantie)
                {
                    retval = true;
                }
            }
            return retval;
        }

        /// <summary>
        /// Required number of escape doors: 0 for childcare with beds or healthcare with beds,
        /// otherwise 1, and 2 above 150 occupants. For example, 150 occupants give 1 and 151 give
        /// 2.
        /// </summary>
        private int BepaalVluchtdeurEis(Guid SubBCId, Guid FunctieId, int AantalPersonen)
        {
            int retval = 0;
            if (!RegelgevingDataExtractor.IsBijeenkomstfunctieKinderopvangMetBed(Gebouwmodel, FunctieId) &&
                !RegelgevingDataExtractor.IsGezondheidszorgfunctieMetBedgebied(Gebouwmodel, FunctieId))
            {
                retval = 1;
                if (AantalPersonen > 150)
                {
                    retval = 2;
                }
            }
            return retval;
        }

        /// <summary>
        /// Uses integer division. 75 occupants over 2 doors give 37, so no requirement; 76 over 2
        /// give 38, so the swing requirement applies. Zero doors always give an empty string.
        /// </summary>
        private string BepaalDraairichtingEis(Guid SubBCId, int AantalPersonen, int AantalDeuren)
        {
            string retval = string.Empty;
            if (AantalDeuren > 0)
            {
                if (AantalPersonen / AantalDeuren > 37)
                {
                    retval = "met de vluchtrichting mee";
                }
            }
            return retval;
        }

        /// <summary>
        /// Checks escape-door widths for a sub-compartment in three steps: each door against the
        /// fixed minimum, the sum against occupants / 90, and each room's own doors through
        /// ToetsVluchtdeurenRuimte. The widths are written into the door and sub-compartment
        /// entries created by ToetsVluchtenBinnenCompartiment.
        /// </summary>
        private void ToetsVluchtdeuren(Guid SubBCId, Guid FunctieId, RegelgevingValidatie Opmerkingen)
        {
            if (FunctieId == Guid.Empty)
            {
                return;
            }
            int AantalPersonen = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBCId, "aantal personen", out AantalPersonen);
            GebruiksfunctieEnum functieEnum = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FunctieId);
            string functieOms = functieEnum.ToStringNL();
            string SubBCNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SubBCId);
            double TotaleNettobreedte = 0.0;

            ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
            DhBasisGuidLijst KozijnIds = model.GeefVluchtdeurenSubBC(SubBCId, "vluchtdeur van subbc");
            // 90 occupants per metre of width: 180 occupants need 2.0 m. Results below
            // Constanten.MinVrijeBreedte are raised to that minimum.
            double MinimaleVrijeBreedte = AantalPersonen / 90.0;
            if (MinimaleVrijeBreedte < Constanten.MinVrijeBreedte)
            {
                MinimaleVrijeBreedte = Constanten.MinVrijeBreedte;
            }
            for (int k = 0; k < KozijnIds.Count; k++)
            {
                // No per-door items are written for overige, dwelling and industry functions, and
                // their widths are not summed, so for those the total stays 0.
                if (functieEnum != GebruiksfunctieEnum.OverigeGebruiksfunctie && functieEnum != GebruiksfunctieEnum.Woonfunctie && functieEnum != GebruiksfunctieEnum.Industriefunctie)
                {
                    double VDb = BepaalVrijeBreedte(KozijnIds[k]);
                    double vrEis = Constanten.MinVrijeBreedte;
                    ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                    if (VDb >= vrEis) { Resultaat = ValidatieResultaatEnum.Voldoet; }
                    string tekst = "De minimale vrije breedte van een verplichte vluchtdeur van een subbrandcompartiment";
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, SubBCNaam, KozijnIds[k], vrEis, VDb, functieOms, cArtikelBreedteVluchtdeur);
                    Opmerkingen.Items.Add(item);
                    TotaleNettobreedte += VDb;
                    if (mResultaat.Kozijnen.ContainsKey(KozijnIds[k]))
                    {
                        mResultaat.Kozijnen[KozijnIds[k]].Vluchtbreedte = VDb;
                        mResultaat.Kozijnen[KozijnIds[k]].VluchtbreedteEis = vrEis;
                    }
                }
            }
            if (mResultaat.VluchtroutesSubBC.ContainsKey(SubBCId))
            {
                mResultaat.VluchtroutesSubBC[SubBCId].Vluchtbreedte = TotaleNettobreedte;
                mResultaat.VluchtroutesSubBC[SubBCId].VluchtbreedteEis = MinimaleVrijeBreedte;
            }

            // The total-width item is written only when the occupant-based width is strictly above
            // the fixed minimum, which after the raise above means it came from the occupant
            // count.
            if (MinimaleVrijeBreedte > Constanten.MinVrijeBreedte)
            {
                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                if (TotaleNettobreedte >= MinimaleVrijeBreedte) { Resultaat = ValidatieResultaatEnum.Voldoet; }
                string tekst = "De totale vrije breedte van de verplichte vluchtdeuren van een subbrandcompartiment";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, SubBCNaam, SubBCId, MinimaleVrijeBreedte, TotaleNettobreedte, functieOms, cArtikelBreedteVluchtdeur);
                Opmerkingen.Items.Add(item);
            }

            // The per-room checks skip the same three function kinds.
            if (functieEnum != GebruiksfunctieEnum.OverigeGebruiksfunctie && functieEnum != GebruiksfunctieEnum.Woonfunctie && functieEnum != GebruiksfunctieEnum.Industriefunctie)
            {
                DhBasisGuidLijst RuimteIds = Gebouwmodel.GeefRuimtegroepRuimtes(SubBCId);
                for (int i = 0; i < RuimteIds.Count; i++)
                {
                    ToetsVluchtdeurenRuimte(FunctieId, RuimteIds[i], Opmerkingen);
                }
            }
        }

        /// <summary>
        /// Room-level width check. A living room without an escape door is an error. Each door is
        /// then tested against the fixed minimum, and the sum against occupants / 90 when that
        /// exceeds the minimum; for example 135 occupants need 1.5 m in total.
        /// </summary>
        private void ToetsVluchtdeurenRuimte(Guid FunctieId, Guid RuimteId, RegelgevingValidatie Opmerkingen)
        {
            int AantalPersonen = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "aantal personen", out AantalPersonen);
            string ruimteNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, RuimteId);
            string functieOms = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FunctieId).ToStringNL();
            double TotaleNettobreedte = 0.0;

            ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
            DhBasisGuidLijst KozijnIds = model.GeefVluchtdeurenRuimte(RuimteId);
            if (KozijnIds.Count <= 0 && RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, RuimteId))
            {
                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                string tekstV = "Verblijfsruimte " + ruimteNaam + " heeft geen vluchtdeur";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekstV, cBerekeningNaam, ruimteNaam, RuimteId, "1", "0", functieOms, cArtikelVluchtroute);
                Opmerkingen.Items.Add(item);
            }
            for (int k = 0; k < KozijnIds.Count; k++)
            {
                double VDb = BepaalVrijeBreedte(KozijnIds[k]);
                double vrEis = Constanten.MinVrijeBreedte;
                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                if (VDb >= vrEis) { Resultaat = ValidatieResultaatEnum.Voldoet; }
                string tekst = "De minimale vrije breedte van een verplichte vluchtdeur van een ruimte";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, ruimteNaam, KozijnIds[k], vrEis, VDb, functieOms, cArtikelBreedteVluchtdeur);
                Opmerkingen.Items.Add(item);
                TotaleNettobreedte += VDb;
            }

            // Unlike the sub-compartment check, no raise to the minimum is applied here, because
            // the item is written only when the value exceeds it.
            double MinimaleVrijeBreedte  = AantalPersonen / 90.0;
            if (MinimaleVrijeBreedte > Constanten.MinVrijeBreedte)
            {
                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                if (TotaleNettobreedte >= MinimaleVrijeBreedte) { Resultaat = ValidatieResultaatEnum.Voldoet; }
                string tekst = "De totale vrije breedte van de verplichte vluchtdeuren van een ruimte";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, ruimteNaam, RuimteId, MinimaleVrijeBreedte, TotaleNettobreedte, functieOms, cArtikelBreedteVluchtdeur);
                Opmerkingen.Items.Add(item);
            }
        }

        /// <summary>
        /// Clear width in metres: the summed dagmaatbreedte of all door leaves in the frame, or the
        /// frame's own dagmaatbreedte when it has no door relation. For example, leaves of 0.9 and
        /// 0.4 give 1.3. Values that cannot be read are not added.
        /// </summary>
        private double BepaalVrijeBreedte(Guid KozijnId)
        {
            double NettobreedteVrijeDoorgang = 0.0;
            if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, KozijnId, "deur"))
            {
                DhBasisGuidLijst DeurIds = Gebouwmodel.GeefBouwdeelOnderdelen(KozijnId, "deur");
                for (int d = 0; d < DeurIds.Count; d++)
                {
                    double breedt = 0.0;
                    if (RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, DeurIds[d], "dagmaatbreedte", out breedt))
                    {
                        NettobreedteVrijeDoorgang = NettobreedteVrijeDoorgang + breedt;
                    }
                }
            }
            else
            {
                double breedt = 0;
                if (RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, KozijnId, "dagmaatbreedte", out breedt))
                {
                    NettobreedteVrijeDoorgang = breedt;
                }
            }
            return NettobreedteVrijeDoorgang;
        }

        /// <summary>
        /// For every sub-compartment: traces a route outward from each escape door, keeps only
        /// independent routes, stores them in mResultaat, and judges whether their number and
        /// protection level are enough. It then checks the stairwells used by those routes and the
        /// bridging height of living rooms.
        /// </summary>
        private void ToetsVluchtenVanafCompartiment(RegelgevingValidatie Opmerkingen)
        {
            DhBasisGuidLijst Constructies = new DhBasisGuidLijst();
            Constructies.Add(DeelObjectIds.Brand);
            DhBasisGuidLijst BrandCompartimentIds = Gebouwmodel.GeefAlleInstanties(Constructies);
            for (int i = 0; i < BrandCompartimentIds.Count; i++)
            {
                DhBasisGuidLijst SubBrandCompartimentIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BrandCompartimentIds[i]);
                for (int j = 0; j < SubBrandCompartimentIds.Count; j++)
                {
                    if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, SubBrandCompartimentIds[j]))
                    {
                        List<VluchtrouteInfo> SubBCVluchtroutes = new List<VluchtrouteInfo>();
                        List<GebruiksfunctieEnum> SubBCGebruiksfuncties = GeefGebruiksfunctiesCompartiment(SubBrandCompartimentIds[j]);
                        string SubBCNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SubBrandCompartimentIds[j]);
                        // For healthcare with beds a route must end in another fire compartment;
                        // for all other functions it must end at the adjoining terrain.
                        bool LoopFunctieInt = SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.GezondheidszorgMetBedgebied);
                        
                        ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
                        List<double> Drempelhoogten = new List<double>();
                        DhBasisGuidLijst Kozijnen = model.GeefVluchtdeurenSubBC(SubBrandCompartimentIds[j], out Drempelhoogten, "vluchtdeur van subbc");
                        for (int k = 0; k < Kozijnen.Count; k++)
                        {
                            string KozijnNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Kozijnen[k]);
                            VluchtrouteInfo pad = new VluchtrouteInfo();
                            List<VluchtrouteDeelInfo> Route = new List<VluchtrouteDeelInfo>();
                            // A new avoid-list per door, so each start door is traced
                            // independently of the others.
                            DhBasisGuidLijst TeMijden = new DhBasisGuidLijst();
                            if (BepaalStukjeVluchtroute(SubBrandCompartimentIds[j], Kozijnen[k], LoopFunctieInt, TeMijden, Route))
                            {
                                if (Route.Count > 0)
                                {
                                    pad.CompartimentId = SubBrandCompartimentIds[j];
                                    pad.Omschrijving = SubBCNaam + " - " + KozijnNaam;
                                    pad.VluchtrouteDelen = Route;
                                    // The status follows the first part of the route, checked from
                                    // the highest protection level downwards.
                                    if (BevatVeiligheidsvluchtroute(pad))
                                    {
                                        pad.Status = "veiligheidsvluchtroute";
                                    }
                                    else if (BevatExtraBeschermdeVluchtroute(pad))
                                    {
                                        pad.Status = "extra beschermd";
                                    }
                                    else if (BevatBeschermdeVluchtroute(pad))
                                    {
                                        pad.Status = "beschermd";
                                    }
                                    else
                                    {
                                        pad.Status = "geen";
                                    }
                                    SubBCVluchtroutes.Add(pad);
                                }
                            }
                            else
                            {
                                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                                string tekst = "Bij " + SubBCNaam + " - " + KozijnNaam + " start een vluchtroute die niet eindigt ";
                                if (LoopFunctieInt)
                                {
                                    tekst += "in een ander brandcompartiment";
                                }
                                else
                                {
                                    tekst += "bij aansluitend terrein";
                                }
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekst, cBerekeningNaam, SubBCNaam, Kozijnen[k], " ", " ");
                                Opmerkingen.Items.Add(item);
                                pad.Opmerking = tekst;
                            }
                        }

                        // After this only mutually independent routes remain. With one or zero
                        // left, the single route must reach a protection level that depends on
                        // occupants and functions.
                        VerwijderAfhankelijkeVluchtroutes(SubBCVluchtroutes);
                        mResultaat.Vluchtroutes.AddRange(SubBCVluchtroutes);
                        if (SubBCVluchtroutes.Count <= 1)
                        {
                            int AantalPersonen = 0;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBrandCompartimentIds[j], "aantal personen", out AantalPersonen);
                            ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Opmerking;
                            string tekstOnderdeel = "Geen vluchtroute gevonden";
                            bool directOpAangrenzendTerrein = false;
                            if (SubBCVluchtroutes.Count > 0 && SubBCVluchtroutes[0].VluchtrouteDelen.Count > 0)
                            {
                                // Occupants are then taken from the last part of the route, which
                                // carries the accumulated count.
                                AantalPersonen = SubBCVluchtroutes[0].VluchtrouteDelen[SubBCVluchtroutes[0].VluchtrouteDelen.Count - 1].AantalVluchters;
                                // A first part that leads straight to the adjoining terrain passes
                                // without further conditions.
                                if (SubBCVluchtroutes[0].VluchtrouteDelen[0].NaarRuimteId != System.Guid.Empty &&
                                    RegelgevingDataExtractor.IsAansluitendTerrein(Gebouwmodel, SubBCVluchtroutes[0].VluchtrouteDelen[0].NaarRuimteId))
                                {
                                    directOpAangrenzendTerrein = true;
                                }
                            }
                            if (directOpAangrenzendTerrein)
                            {
                                Resultaat = ValidatieResultaatEnum.Voldoet;
                                tekstOnderdeel = "1 vluchtroute gevonden direct naar aangrenzend terrein";
                                Guid GevondenDeurId = SubBCVluchtroutes[0].VluchtrouteDelen[0].VanDeurId;
                                string KozijnNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, GevondenDeurId);
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekstOnderdeel, cBerekeningNaam, KozijnNaam, SubBrandCompartimentIds[j], " ", " ");
                                Opmerkingen.Items.Add(item);
                                SubBCVluchtroutes[0].StatusOpmerking = "voldoet";
                            }
                            else
                            {
                                DhBasisGuidLijst FunctieRuimtegroepen = GeefGebruiksfunctieIdsCompartiment(SubBrandCompartimentIds[j]);
                                bool bijZorgfunctieMetBedgebied = false;
                                for (int k = 0; k < FunctieRuimtegroepen.Count; k++)
                                {
                                    if (RegelgevingDataExtractor.IsBijeenkomstfunctieKinderopvangMetBed(Gebouwmodel, FunctieRuimtegroepen[k]))
                                    {
                                        bijZorgfunctieMetBedgebied = true;
                                    }
                                }
                                // Required level for a single route. With at most 37 occupants and
                                // none of the listed functions, a protected route is enough; up to
                                // 150 occupants an extra protected route; above 150 a safety
                                // route. Example: an office with 120 occupants needs an extra
                                // protected route.
                                if (AantalPersonen <= 37 && !bijZorgfunctieMetBedgebied &&
                                    !SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Onderwijsfunctie) &&
                                    !SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.GezondheidszorgMetBedgebied) &&
                                    !SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.LogiesfunctieLogiesgebouw) &&
                                    !SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw) &&
                                    !SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Woonfunctie) &&
                                    !SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Industriefunctie))
                                {
                                    Resultaat = ValidatieResultaatEnum.Fout;
                                    tekstOnderdeel = "Geen vluchtroute gevonden; 1 beschermde vluchtroute is voldoende";
                                    // Without any route the result stays an error with the "geen
                                    // vluchtroute gevonden" text.
                                    if (SubBCVluchtroutes.Count > 0)
                                    {
                                        if (BevatBeschermdeVluchtroute(SubBCVluchtroutes[0]))
                                        {
                                            Resultaat = ValidatieResultaatEnum.Voldoet;
                                            tekstOnderdeel = "1 beschermde vluchtroute gevonden";
                                            SubBCVluchtroutes[0].StatusOpmerking = "voldoet";
                                        }
                                        else
                                        {
                                            tekstOnderdeel = "Verander de status van de vluchtroute naar beschermd of voeg een vluchtroute toe";
                                            SubBCVluchtroutes[0].StatusOpmerking = "voldoet niet\n2 onafhankelijke vluchtroutes of 1 beschermde vluchtroute wordt vereist";
                                        }
                                    }
                                }
                                else if (AantalPersonen <= 150)
                                {
                                    Resultaat = ValidatieResultaatEnum.Fout;
                                    tekstOnderdeel = "Geen vluchtroute gevonden; 1 extra beschermde vluchtroute is voldoende";
                                    if (SubBCVluchtroutes.Count > 0)
                                    {
                                        if (BevatExtraBeschermdeVluchtroute(SubBCVluchtroutes[0]))
                                        {
                                            Resultaat = ValidatieResultaatEnum.Voldoet;
                                            tekstOnderdeel = "1 extra beschermde vluchtroute gevonden";
                                            SubBCVluchtroutes[0].StatusOpmerking = "voldoet";
                                        }
                                        else
                                        {
                                            tekstOnderdeel = "Verander de status van de vluchtroute naar extra beschermd of voeg een vluchtroute toe";
                                            SubBCVluchtroutes[0].StatusOpmerking = "voldoet niet\n2 onafhankelijke vluchtroutes of 1 extra beschermde vluchtroute wordt vereist";
                                        }
                                    }
                                }
                                else
                                {
                                    Resultaat = ValidatieResultaatEnum.Fout;
                                    tekstOnderdeel = "Geen vluchtroute gevonden; 1 veiligheidsvluchtroute is voldoende";
                                    if (SubBCVluchtroutes.Count > 0)
                                    {
                                        if (BevatVeiligheidsvluchtroute(SubBCVluchtroutes[0]))
                                        {
                                            Resultaat = ValidatieResultaatEnum.Voldoet;
                                            tekstOnderdeel = "1 veiligheidsvluchtroute gevonden";
                                            SubBCVluchtroutes[0].StatusOpmerking = "voldoet";
                                        }
                                        else
                                        {
                                            tekstOnderdeel = "Verander de status van de vluchtroute naar veiligheidsvluchtroute of voeg een vluchtroute toe";
                                            SubBCVluchtroutes[0].StatusOpmerking = "voldoet niet\n2 onafhankelijke vluchtroutes of 1 veiligheidsvluchtroute wordt vereist";
                                        }
                                    }
                                }
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekstOnderdeel, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[j], " ", " ");
                                Opmerkingen.Items.Add(item);
                            }
                        }
                        else
                        {
                            ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Voldoet;
                            string tekstOnderdeel = "2 of meer (onafhankelijke) vluchtroutes gevonden";
                            RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekstOnderdeel, cBerekeningNaam, SubBCNaam, SubBrandCompartimentIds[j], " ", " ");
                            Opmerkingen.Items.Add(item);
                            foreach (VluchtrouteInfo sbcvr in SubBCVluchtroutes)
                            {
                                sbcvr.StatusOpmerking = "voldoet";
                            }
                        }

                        // Unique stairwells reached by any part of the stored routes.
                        DhBasisGuidLijst TrappenhuisIds = new DhBasisGuidLijst();
                        foreach (VluchtrouteInfo vr in SubBCVluchtroutes)
                        {
                            foreach (VluchtrouteDeelInfo vrd in vr.VluchtrouteDelen)
                            {
                                if (vrd.NaarRuimteId != Guid.Empty && RegelgevingDataExtractor.IsTrappenhuis(Gebouwmodel, vrd.NaarRuimteId))
                                {
                                    if (!TrappenhuisIds.Contains(vrd.NaarRuimteId))
                                    {
                                        TrappenhuisIds.Add(vrd.NaarRuimteId);
                                    }
                                }
                            }
                        }
                        for (int i1 = 0; i1 < TrappenhuisIds.Count; i1++)
                        {
                            string naamTrappenhuis = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, TrappenhuisIds[i1]);
                            double hoogteVerschil = 0;
                            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, TrappenhuisIds[i1], "hoogteverschil", out hoogteVerschil, Opmerkingen);
                            // A height of 0 or less is reported as not filled in. The notes below
                            // still run with that value.
                            if (hoogteVerschil <= 0)
                            {
                                ValidatieResultaatEnum Resultaat = ValidatieResultaatEnum.Fout;
                                string tekstOnderdeel = "Hoogteverschil trappenhuis is niet ingevuld";
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(Resultaat, tekstOnderdeel, cBerekeningNaam, naamTrappenhuis, TrappenhuisIds[i1], " ", " ");
                                Opmerkingen.Items.Add(item);
                            }

                            ValidatieResultaatEnum OpgemEis = ValidatieResultaatEnum.Opmerking;
                            string oms = "Trappenhuis moet een extra beschermde vluchtroute zijn";
                            // Lodging functions always get the note, and it says safety route when
                            // the height is over 12.5 m and the stairwell is enclosed. Other
                            // functions get the extra protected note only above 8 m. Example: 14 m
                            // enclosed with lodging gives the safety-route note; 10 m for an
                            // office gives the extra protected note.
                            if (SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.LogiesfunctieLogiesgebouw) || 
                                SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw))
                            {
                                if (hoogteVerschil > 12.5 && RegelgevingDataExtractor.IsBeslotenVerkeersruimte(Gebouwmodel, TrappenhuisIds[i1]))
                                {
                                    oms = "Trappenhuis moet een veiligheidsvluchtroute zijn";
                                }
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(OpgemEis, oms, cBerekeningNaam, naamTrappenhuis, TrappenhuisIds[i1], " ", hoogteVerschil.ToString(1));
                                Opmerkingen.Items.Add(item);
                            }
                            else if (hoogteVerschil > 8)
                            {
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(OpgemEis, oms, cBerekeningNaam, naamTrappenhuis, TrappenhuisIds[i1], " ", hoogteVerschil.ToString(1));
                                Opmerkingen.Items.Add(item);
                            }
                        }

                        if (SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Kantoorfunctie) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.BijeenkomstVoorKinderopvang) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.GezondheidszorgMetBedgebied) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Winkelfunctie) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Onderwijsfunctie) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.SportfunctieMatigVerwarmd) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.LogiesfunctieLogiesgebouw) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Celfunctie) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.Industriefunctie) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied) ||
                            SubBCGebruiksfuncties.Contains(GebruiksfunctieEnum.OverigeGebruiksfunctie))
                        {
                            // For each living room, the gap to the nearest door sill is found, and
                            // the largest gap across all rooms becomes the bridging height. 1000
                            // means nothing was found. Above 4 m this is an error; for example,
                            // sills at 0 and rooms at 0 and 6 give 6 > 4.
                            double grensOverbruggHoogte = 4.0;
                            double overbruggHoogte = 1000;
                            DhBasisGuidLijst Ruimtes = GeefSubbrandcompartimentRuimtes(SubBrandCompartimentIds[j]);
                            for (int r = 0; r < Ruimtes.Count; r++)
                            {
                                if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, Ruimtes[r]))
                                {
                                    double VRHoogte = 0;
                                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, Ruimtes[r], "vloerhoogte t.o.v. meetniveau", out VRHoogte);
                                    double ruimteHoogte = 1000;
                                    foreach (double h in Drempelhoogten)
                                    {
                                        double AbsHoogte = Math.Abs(h - VRHoogte);
                                        if (AbsHoogte < ruimteHoogte)
                                        {
                                            ruimteHoogte = AbsHoogte;
                                        }
                                    }
                                    if (ruimteHoogte < 1000 && (overbruggHoogte >= 1000 || ruimteHoogte > overbruggHoogte))
                                    {
                                        overbruggHoogte = ruimteHoogte;
                                    }
                                }
                            }
                            if (overbruggHoogte < 1000 && overbruggHoogte > grensOverbruggHoogte)
                            {
                                ValidatieResultaatEnum OpgemEis = ValidatieResultaatEnum.Fout;
                                string oms = SubBCNaam + ": de overbruggingshoogte is te groot";
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(OpgemEis, oms, cBerekeningNaam, cOnderdeelVanafSubBC, SubBrandCompartimentIds[j], grensOverbruggHoogte.ToString(1), overbruggHoogte.ToString(1));
                                Opmerkingen.Items.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the last route down to the second, dropping any route that shares a
        /// non-terrain room with an earlier one. The first route is always kept. Going backwards
        /// keeps the indexes of earlier routes valid after RemoveAt.
        /// </summary>
        private void VerwijderAfhankelijkeVluchtroutes(List<VluchtrouteInfo> SubBCVluchtroutes)
        {
            int index = SubBCVluchtroutes.Count;
            while (index > 1)
            {
                index--;
                List<VluchtrouteInfo> AndereRoutes = SubBCVluchtroutes.GetRange(0, index);
                if (!IsOnafhankelijkeVluchtroute(SubBCVluchtroutes[index], AndereRoutes))
                {
                    SubBCVluchtroutes.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Status text of a room. Empty or non-room ids give an empty string. The route tests on
        /// the room id itself match only groups (RUG), so for a room the status comes from the
        /// group found by GeefSubCompartimentBijRuimte, and is "geen" when that group is not a
        /// route.
        /// </summary>
        private string BepaalVluchtrouteStatus(Guid RuimteId)
        {
            string retval = string.Empty;
            if (RuimteId != Guid.Empty && Gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                retval = "geen";
                if (IsBeschermdeVluchtroute(RuimteId))
                {
                    retval = "beschermd";
                }
                else if (IsExtraBeschermdeVluchtroute(RuimteId))
                {
                    retval = "extra beschermd";
                }
                else if (IsVeiligheidsvluchtroute(RuimteId))
                {
                    retval = "veiligheidsvluchtroute";
                }
                else
                {
                    Guid subCompId = GeefSubCompartimentBijRuimte(RuimteId);
                    if (subCompId != Guid.Empty)
                    {
                        if (IsBeschermdeVluchtroute(subCompId))
                        {
                            retval = "beschermd";
                        }
                        else if (IsExtraBeschermdeVluchtroute(subCompId))
                        {
                            retval = "extra beschermd";
                        }
                        else if (IsVeiligheidsvluchtroute(subCompId))
                        {
                            retval = "veiligheidsvluchtroute";
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// True when the first part of the route leads to a room or group protected at any level,
        /// either directly or through the group holding that room. Only the first part is examined.
        /// </summary>
        private bool BevatBeschermdeVluchtroute(VluchtrouteInfo Vluchtroute)
        {
            bool retval = false;
            if (Vluchtroute.VluchtrouteDelen.Count > 0)
            {
                VluchtrouteDeelInfo vrd = Vluchtroute.VluchtrouteDelen[0];
                if (vrd.NaarRuimteId != Guid.Empty)
                {
                    if (IsBeschermdeVluchtroute(vrd.NaarRuimteId) || IsExtraBeschermdeVluchtroute(vrd.NaarRuimteId) || IsVeiligheidsvluchtroute(vrd.NaarRuimteId))
                    {
                        retval = true;
                    }
                    else
                    {
                        Guid subCompId = GeefSubCompartimentBijRuimte(vrd.NaarRuimteId);
                        if (subCompId != Guid.Empty)
                        {
                            if (IsBeschermdeVluchtroute(subCompId) || IsExtraBeschermdeVluchtroute(subCompId) || IsVeiligheidsvluchtroute(subCompId))
                            {
                                retval = true;
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Same idea for the extra protected or safety level. For a stairwell, any of its
        /// sub-compartment, protected or route groups at that level counts.
        /// </summary>
        private bool BevatExtraBeschermdeVluchtroute(VluchtrouteInfo Vluchtroute)
        {
            bool retval = false;
            if (Vluchtroute.VluchtrouteDelen.Count > 0)
            {
                VluchtrouteDeelInfo vrd = Vluchtroute.VluchtrouteDelen[0];
                if (vrd.NaarRuimteId != Guid.Empty)
                {
                    if (RegelgevingDataExtractor.IsTrappenhuis(Gebouwmodel, vrd.NaarRuimteId))
                    {
                        DhBasisGuidLijst SubCIds = GeefSubCompartimentenBijTrappenhuis(vrd.NaarRuimteId);
                        for (int sc = 0; sc < SubCIds.Count; sc++)
                        {
                            if (IsExtraBeschermdeVluchtroute(SubCIds[sc]) || IsVeiligheidsvluchtroute(SubCIds[sc]))
                            {
                                retval = true;
                                break;
                            }
                        }
                    }
                    else if (IsExtraBeschermdeVluchtroute(vrd.NaarRuimteId) || IsVeiligheidsvluchtroute(vrd.NaarRuimteId))
                    {
                        retval = true;
                    }
                    else
                    {
                        Guid subCompId = GeefSubCompartimentBijRuimte(vrd.NaarRuimteId);
                        if (subCompId != Guid.Empty)
                        {
                            if (IsExtraBeschermdeVluchtroute(subCompId) || IsVeiligheidsvluchtroute(subCompId))
                            {
                                retval = true;
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Accepts only the safety level, tested on the first part's destination or its group.
        /// </summary>
        private bool BevatVeiligheidsvluchtroute(VluchtrouteInfo Vluchtroute)
        {
            bool retval = false;
            if (Vluchtroute.VluchtrouteDelen.Count > 0)
            {
                VluchtrouteDeelInfo vrd = Vluchtroute.VluchtrouteDelen[0];
                if (vrd.NaarRuimteId != Guid.Empty)
                {
                    if (IsVeiligheidsvluchtroute(vrd.NaarRuimteId))
                    {
                        retval = true;
                    }
                    else
                    {
                        Guid subCompId = GeefSubCompartimentBijRuimte(vrd.NaarRuimteId);
                        if (subCompId != Guid.Empty && IsVeiligheidsvluchtroute(subCompId))
                        {
                            retval = true;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// A route is independent when no room it reaches, other than adjoining terrain, is reached
        /// by any of the other routes. With no other routes it is always independent. Example:
        /// routes A and B both passing corridor X make B dependent.
        /// </summary>
        private bool IsOnafhankelijkeVluchtroute(VluchtrouteInfo Vluchtroute, List<VluchtrouteInfo> AndereRoutes)
        {
            bool retval = true;
            if (AndereRoutes.Count > 0)
            {
                DhBasisGuidLijst RuimteIds = new DhBasisGuidLijst();
                foreach (VluchtrouteDeelInfo vrd in Vluchtroute.VluchtrouteDelen)
                {
                    if (!RegelgevingDataExtractor.IsAansluitendTerrein(Gebouwmodel, vrd.NaarRuimteId))
                    {
                        RuimteIds.Add(vrd.NaarRuimteId);
                    }
                }
                for (int i = 0; i < AndereRoutes.Count && retval; i++)
                {
                    for (int j = 0; j < AndereRoutes[i].VluchtrouteDelen.Count && retval; j++)
                    {
                        if (!RegelgevingDataExtractor.IsAansluitendTerrein(Gebouwmodel, AndereRoutes[i].VluchtrouteDelen[j].NaarRuimteId) && RuimteIds.Contains(AndereRoutes[i].VluchtrouteDelen[j].NaarRuimteId))
                        {
                            retval = false;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Traces one route recursively from a door. BepaalBegrenzingSubBC finds what lies behind
        /// the door. An accepted end (terrain, or another fire compartment in healthcare mode) adds
        /// a final part and returns true. A traffic room, outdoor room or sub-compartment not yet
        /// visited adds a part for each of its other escape doors and recurses from there. Parts
        /// are appended to Vluchtroute in visiting order.
        /// </summary>
        private bool BepaalStukjeVluchtroute(Guid SubBCId, Guid VluchtdeurId, bool EindeInBrandcompartiment, DhBasisGuidLijst TeMijdenCompartimentIds, List<VluchtrouteDeelInfo> Vluchtroute)
        {
            bool retval = false;
            DhBasisGuidLijst KozijnsLinks = new DhBasisGuidLijst();
            Guid NaarId = BepaalBegrenzingSubBC(SubBCId, VluchtdeurId);
            if (NaarId != Guid.Empty)
            {
                int AantalPersonen = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBCId, "aantal personen", out AantalPersonen);
                ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
                if (EindeInBrandcompartiment == false && RegelgevingDataExtractor.IsAansluitendTerrein(Gebouwmodel, NaarId))
                {
                    retval = true;
                }
                else if (EindeInBrandcompartiment)
                {
                    Guid BeginBCId = GeefBrandcompartimentBijSubcompartiment(SubBCId);
                    Guid EindBCId = Guid.Empty;
                    if (RegelgevingDataExtractor.IsRuimte(Gebouwmodel, NaarId))
                    {
                        EindBCId = GeefBrandcompartimentBijRuimte(NaarId);
                    }
                    else if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, NaarId) || RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, NaarId))
                    {
                        EindBCId = GeefBrandcompartimentBijSubcompartiment(NaarId);
                    }
                    // Both compartments must be known and different; the start and end
                    // compartments are resolved through the sub-compartment or room hierarchy.
                    if (EindBCId != Guid.Empty && BeginBCId != Guid.Empty && EindBCId != BeginBCId)
                    {
                        retval = true;
                    }
                }
                if (retval)
                {
                    VluchtrouteDeelInfo vrd = new VluchtrouteDeelInfo();
                    vrd.VanDeurId = VluchtdeurId;
                    vrd.VanRuimteId = SubBCId;
                    vrd.Status = "";
                    vrd.Lengte = 0;
                    vrd.NaarDeurId = Guid.Empty;
                    vrd.NaarRuimteId = NaarId;
                    // The end part carries the previous part's count, or the start occupants when
                    // it is the first part.
                    if (Vluchtroute.Count <= 0)
                    {
                        vrd.AantalVluchters = AantalPersonen;
                    }
                    else
                    {
                        vrd.AantalVluchters = Vluchtroute[Vluchtroute.Count - 1].AantalVluchters;
                    }
                    Vluchtroute.Add(vrd);
                }
                else if (RegelgevingDataExtractor.IsVerkeersruimte(Gebouwmodel, NaarId) || RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, NaarId) || RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, NaarId))
                {
                    // The current area is added to the avoid-list before moving on, so a route
                    // that returns to it stops instead of looping.
                    if (!TeMijdenCompartimentIds.Contains(NaarId))
                    {
                        TeMijdenCompartimentIds.Add(SubBCId);
                        if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, NaarId))
                        {
                            KozijnsLinks = model.GeefVluchtdeurenSubBC(NaarId, "vluchtdeur van subbc");
                        }
                        else if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, NaarId))
                        {
                            KozijnsLinks = model.GeefVluchtdeurenBSubBC(NaarId);
                        }
                        else
                        {
                            KozijnsLinks = model.GeefVluchtdeurenRuimte(NaarId);
                        }
                        for (int kl = 0; kl < KozijnsLinks.Count; kl++)
                        {
                            if (KozijnsLinks[kl] != VluchtdeurId)
                            {
                                int AantalK = 0;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, NaarId, "aantal personen", out AantalK);
                                VluchtrouteDeelInfo vrd = new VluchtrouteDeelInfo();
                                vrd.VanDeurId = VluchtdeurId;
                                vrd.VanRuimteId = SubBCId;
                                vrd.Status = "";
                                vrd.Lengte = 0;
                                vrd.NaarDeurId = KozijnsLinks[kl];
                                vrd.NaarRuimteId = NaarId;
                                // Occupants accumulate: the next area's count is added to the
                                // previous part's count. Example: start 40, then a corridor with
                                // 20, gives 60 on the second part. A first part uses the start
                                // count alone.
                                vrd.AantalVluchters = AantalK;
                                if (Vluchtroute.Count == 0)
                                {
                                    vrd.AantalVluchters = AantalPersonen;
                                }
                                else if (Vluchtroute.Count > 0)
                                {
                                    vrd.AantalVluchters = vrd.AantalVluchters + Vluchtroute[Vluchtroute.Count - 1].AantalVluchters;
                                }
                                Vluchtroute.Add(vrd);
                                // retval takes the value of the latest recursive call, so the
                                // result reflects the last door tried. Parts from every tried
                                // branch stay in the list.
                                retval = BepaalStukjeVluchtroute(NaarId, KozijnsLinks[kl], EindeInBrandcompartiment, TeMijdenCompartimentIds, Vluchtroute);
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// For every building and each of its GBO groups: decides per function whether a hose reel
        /// is required, counts the reels, runs the coverage test, and stores function and reel data
        /// in mResultaat.
        /// </summary>
        private void ToetsRedEnBlus(RegelgevingValidatie Opmerkingen)
        {
            DhBasisGuidLijst Constructies = new DhBasisGuidLijst();
            Constructies.Add(DeelObjectIds.GebouwType);
            DhBasisGuidLijst GebouwIds = Gebouwmodel.GeefAlleInstanties(Constructies);
            for (int i = 0; i < GebouwIds.Count; i++)
            {
                DhBasisGuidLijst SubRuimtegroepen = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(GebouwIds[i]);
                for (int p = 0; p < SubRuimtegroepen.Count; p++)
                {
                    if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, SubRuimtegroepen[p]))
                    {
                        DhBasisGuidLijst FunctieRuimtesgroepen = GeefGebruiksfunctieIdsCompartiment(SubRuimtegroepen[p]);
                        List<double> andereSlanglengtes = new List<double>();
                        DhBasisGuidLijst AndereHaspelIds = new DhBasisGuidLijst();
                        // Reels of an overige function in the same group are collected once per
                        // group. When several such functions exist, the reels of the last one
                        // found are kept.
                        for (int f1 = 0; f1 < FunctieRuimtesgroepen.Count; f1++)
                        {
                            if (RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FunctieRuimtesgroepen[f1]) == GebruiksfunctieEnum.OverigeGebruiksfunctie)
                            {
                                AndereHaspelIds = GeefGebruiksfunctieHaspels(FunctieRuimtesgroepen[f1], out andereSlanglengtes);
                            }
                        }
                        for (int f = 0; f < FunctieRuimtesgroepen.Count; f++)
                        {
                            bool isBEV = false;
                            double oppervlakte = 0;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, FunctieRuimtesgroepen[f], "gebruiksoppervlakte", out oppervlakte);
                            GebruiksfunctieEnum functieEnum = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FunctieRuimtesgroepen[f]);
                            // A reel is required regardless of area for childcare assembly,
                            // healthcare with beds, education, lodging buildings and cell
                            // functions. Care dwellings and the functions listed next need one
                            // above 500 m², and other assembly above 1000 m². Example: an office
                            // of 600 m² needs a reel; one of 400 m² does not.
                            if ((RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, FunctieRuimtesgroepen[f]) && oppervlakte > 500) ||
                                functieEnum == GebruiksfunctieEnum.BijeenkomstVoorKinderopvang ||
                                functieEnum == GebruiksfunctieEnum.GezondheidszorgMetBedgebied ||
                                functieEnum == GebruiksfunctieEnum.Onderwijsfunctie ||
                                functieEnum == GebruiksfunctieEnum.LogiesfunctieLogiesgebouw ||
                                functieEnum == GebruiksfunctieEnum.Celfunctie)
                            {
                                isBEV = true;
                            }
                            else if ((functieEnum == GebruiksfunctieEnum.Kantoorfunctie ||
                                functieEnum == GebruiksfunctieEnum.Winkelfunctie ||
                                functieEnum == GebruiksfunctieEnum.SportfunctieMatigVerwarmd ||
                                functieEnum == GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw ||
                                functieEnum == GebruiksfunctieEnum.Industriefunctie ||
                                functieEnum == GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd ||
                                functieEnum == GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied ||
                                functieEnum == GebruiksfunctieEnum.OverigeGebruiksfunctie) && oppervlakte > 500)
                            {
                                isBEV = true;
                            }
                            else if (functieEnum == GebruiksfunctieEnum.BijeenkomstOverig && oppervlakte > 1000)
                            {
                                isBEV = true;
                            }
                            if (isBEV)
                            {
                                List<double> Slanglengtes;
                                DhBasisGuidLijst HaspelIds = GeefGebruiksfunctieHaspels(FunctieRuimtesgroepen[f], out Slanglengtes);
                                //neem haspels van parkeerg. bij bijv. verzamelgebouw/winkelzalen mee
                                if (AndereHaspelIds.Count > 0 && AndereHaspelIds.Count == andereSlanglengtes.Count)
                                {
                                    HaspelIds.AddRange(AndereHaspelIds);
                                    Slanglengtes.AddRange(andereSlanglengtes);
                                }

                                // One reel is the minimum, and the count includes the reels added
                                // from the overige function.
                                int minAantalHaspels = 1;
                                int aantalHaspels = HaspelIds.Count;
                                ValidatieResultaatEnum resultaat = ValidatieResultaatEnum.Voldoet;
                                if (aantalHaspels < minAantalHaspels) { resultaat = ValidatieResultaatEnum.Fout; }
                                string tekst = "Er wordt een brandslanghaspel vereist";
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(resultaat, tekst, cBerekeningNaam, cOnderdeelRedEnBlus, FunctieRuimtesgroepen[f], minAantalHaspels.ToString(), aantalHaspels.ToString(), functieEnum.ToStringNL(), cArtikelBrandslanghaspels);
                                Opmerkingen.Items.Add(item);

                                // A null result (no circles, or mismatched lists) writes no
                                // coverage item at all.
                                bool? CirkelResultaat = ToetsCirkelsCompartiment(FunctieRuimtesgroepen[f], HaspelIds, Slanglengtes);
                                if (CirkelResultaat == false)
                                {
                                    resultaat = ValidatieResultaatEnum.Fout;
                                    tekst = "De brandslanghaspels voldoen niet aan de cirkeltoets; voeg haspels toe of kies haspels met een grotere slanglengte";
                                    item = new RegelgevingValidatieItem(resultaat, tekst, cBerekeningNaam, cOnderdeelRedEnBlus, FunctieRuimtesgroepen[f], " ", " ", functieEnum.ToStringNL(), cArtikelBrandslanghaspels);
                                    Opmerkingen.Items.Add(item);
                                }
                                else if (CirkelResultaat == true)
                                {
                                    resultaat = ValidatieResultaatEnum.Voldoet;
                                    tekst = "De brandslanghaspels voldoen aan de cirkeltoets";
                                    item = new RegelgevingValidatieItem(resultaat, tekst, cBerekeningNaam, cOnderdeelRedEnBlus, FunctieRuimtesgroepen[f], " ", " ", functieEnum.ToStringNL(), cArtikelBrandslanghaspels);
                                    Opmerkingen.Items.Add(item);
                                }
                                
                                if (!mResultaat.Gebruiksfuncties.ContainsKey(FunctieRuimtesgroepen[f]))
                                {
                                    GebruiksfunctieInfo gf = new GebruiksfunctieInfo();
                                    gf.FunctieId = FunctieRuimtesgroepen[f];
                                    gf.Naam = functieEnum.ToStringNL();
                                    gf.Oppervlakte = oppervlakte;
                                    mResultaat.Gebruiksfuncties.Add(FunctieRuimtesgroepen[f], gf);
                                }
                                mResultaat.Gebruiksfuncties[FunctieRuimtesgroepen[f]].HaspelVereist = isBEV;
                                for (int hids = 0; hids < HaspelIds.Count; hids++)
                                {
                                    HaspelInfo hsp = new HaspelInfo();
                                    hsp.Omschrijving = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, HaspelIds[hids]);
                                    // Reach is stored as hose length plus 5 m, the same value used
                                    // as circle radius.
                                    hsp.Afstand = (Slanglengtes[hids] + 5);
                                    mResultaat.Gebruiksfuncties[FunctieRuimtesgroepen[f]].Haspels.Add(hsp);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the unique hose reels found in the rooms of the function's child groups, with
        /// each reel's hose length in metres at the same index. A reel found through several rooms
        /// is added once.
        /// </summary>
        private DhBasisGuidLijst GeefGebruiksfunctieHaspels(Guid FunctieId, out List<double> Slanglengtes)
        {
            DhBasisGuidLijst HaspelIds = new DhBasisGuidLijst();
            Slanglengtes = new List<double>();
            DhBasisGuidLijst SubRuimtegroepen = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(FunctieId);
            for (int srgr = 0; srgr < SubRuimtegroepen.Count; srgr++)
            {
                DhBasisGuidLijst Ruimtes = Gebouwmodel.GeefRuimtegroepRuimtes(SubRuimtegroepen[srgr]);
                for (int ruim = 0; ruim < Ruimtes.Count; ruim++)
                {
                    DhBasisGuidLijst OnderdeelIds = Gebouwmodel.GeefRuimteOnderdelen(Ruimtes[ruim]);
                    for (int o = 0; o < OnderdeelIds.Count; o++)
                    {
                        if (RegelgevingDataExtractor.IsBrandslanghaspel(Gebouwmodel, OnderdeelIds[o]) && !HaspelIds.Contains(OnderdeelIds[o]))
                        {
                            HaspelIds.Add(OnderdeelIds[o]);
                            double afstand = 0;
                            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, OnderdeelIds[o], "slanglengte", out afstand);
                            Slanglengtes.Add(afstand);
                        }
                    }
                }
            }
            return HaspelIds;
        }

        /// <summary>
        /// Splits the area of the function groups directly under the compartment into main
        /// function, listed secondary functions flagged nevenfunctie, and the rest. A main-function
        /// group always counts as main, even if flagged secondary. Returns true when at least one
        /// function group was found.
        /// </summary>
        private bool BepaalBrandcompartimentGebruiksfunctieOppervlaktes(Guid BCId, GebruiksfunctieEnum Hoofdfunctie, List<GebruiksfunctieEnum> Nevenfuncties, out double HoofdfunctieGO, out double NevenfunctieGO, out double OverigGO)
        {
            bool retval = false;
            HoofdfunctieGO = 0;
            NevenfunctieGO = 0;
            OverigGO = 0;

            DhBasisGuidLijst Ruimtes = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BCId);
            for (int r = 0; r < Ruimtes.Count; r++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, Ruimtes[r]))
                {
                    bool nevenfunctie = false;
                    double oppervlakte = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Ruimtes[r], "nevenfunctie", out nevenfunctie);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Ruimtes[r], "gebruiksoppervlakte", out oppervlakte);
                    GebruiksfunctieEnum gfE = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, Ruimtes[r]);
                    if (Hoofdfunctie == gfE)
                    {
                        HoofdfunctieGO = HoofdfunctieGO + oppervlakte;
                    }
                    else if (nevenfunctie && Nevenfuncties.Contains(gfE))
                    {
                        NevenfunctieGO = NevenfunctieGO + oppervlakte;
                    }
                    else
                    {
                        OverigGO = OverigGO + oppervlakte;
                    }
                    retval = true;
                }
            }
            return retval;
        }

        /// <summary>
        /// Collects function groups two levels below the compartment, that is, the functions inside
        /// its direct child groups.
        /// </summary>
        private DhBasisGuidLijst GeefGebruiksfunctiesBrandcompartiment(Guid BCId)
        {
            DhBasisGuidLijst Ids = new DhBasisGuidLijst();
            DhBasisGuidLijst Ruimtes = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BCId);
            for (int r = 0; r < Ruimtes.Count; r++)
            {
                DhBasisGuidLijst AlleIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(Ruimtes[r]);
                for (int i = 0; i < AlleIds.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, AlleIds[i]))
                    {
                        Ids.Add(AlleIds[i]);
                    }
                }
            }
            return Ids;
        }

        /// <summary>
        /// Distinct function kinds among the direct child groups; a kind that occurs several times
        /// is listed once, in first-seen order.
        /// </summary>
        private List<GebruiksfunctieEnum> GeefGebruiksfunctiesCompartiment(Guid CId)
        {
            List<GebruiksfunctieEnum> Ids = new List<GebruiksfunctieEnum>();
            DhBasisGuidLijst SubKameren = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(CId);
            for (int r = 0; r < SubKameren.Count; r++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, SubKameren[r]))
                {
                    GebruiksfunctieEnum GbrsFnktie = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, SubKameren[r]);
                    if (!Ids.Contains(GbrsFnktie))
                    {
                        Ids.Add(GbrsFnktie);
                    }
                }
            }
            return Ids;
        }

        /// <summary>
        /// Ids of all direct child function groups, with no removal of repeated kinds.
        /// </summary>
        private DhBasisGuidLijst GeefGebruiksfunctieIdsCompartiment(Guid CId)
        {
            DhBasisGuidLijst Ids = new DhBasisGuidLijst();
            DhBasisGuidLijst SubKameren = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(CId);
            for (int r = 0; r < SubKameren.Count; r++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, SubKameren[r]))
                {
                    Ids.Add(SubKameren[r]);
                }
            }
            return Ids;
        }

        private DhBasisGuidLijst GeefVluchtroutesCompartiment(Guid CId)
        {
            DhBasisGuidLijst Ids = new DhBasisGuidLijst();
            DhBasisGuidLijst SubKameren = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(CId);
            for (int r = 0; r < SubKameren.Count; r++)
            {
                if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, SubKameren[r]))
                {
                    Ids.Add(SubKameren[r]);
                }
            }
            return SubKameren;
        }

        /// <summary>
        /// Strictest walking distance from Tabel2_101 among the sub-compartment's functions, based
        /// on its area and occupant count. FunctieId names the function that gave it. Returns 0 and
        /// Guid.Empty when either property cannot be read or no function group exists.
        /// </summary>
        private double BepaalLoopafstandSubBC(Guid SubBCId, out Guid FunctieId, RegelgevingValidatie Opmerkingen)
        {
            double Loopafstand = 0.0;
            FunctieId = Guid.Empty;
            double Oppervlakte = 0.0;
            int AantalPersonen = 0;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBCId, "gebruiksoppervlakte", out Oppervlakte) &&
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SubBCId, "aantal personen", out AantalPersonen))
            {
                DhBasisGuidLijst Ruimtes = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(SubBCId);
                for (int i = 0; i < Ruimtes.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, Ruimtes[i]))
                    {
                        double Loopafstand1 = Tabel2_101.MaxVluchtroute(RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, Ruimtes[i]), Oppervlakte, AantalPersonen);
                        if (Loopafstand <= 0 || Loopafstand > Loopafstand1)
                        {
                            Loopafstand = Loopafstand1;
                            FunctieId = Ruimtes[i];
                        }
                    }
                }
            }
            return Loopafstand;
        }

        /// <summary>
        /// Finds what lies behind a door by looking at every room on the door's constructions; the
        /// last match wins. Matches are: a stairwell shared by more than one group; a room outside
        /// any sub-compartment that is terrain, traffic or outdoor; or a room in another
        /// sub-compartment, giving the room itself when it is a traffic room and that
        /// sub-compartment otherwise.
        /// </summary>
        private Guid BepaalBegrenzingSubBC(Guid SubBCId, Guid DeurId)
        {
            Guid retval = Guid.Empty;
            DhBasisGuidLijst Constructies = Gebouwmodel.GeefBouwdeelConstructies(DeurId);
            for (int c = 0; c < Constructies.Count; c++)
            {
                DhBasisGuidLijst Ruimtes = Gebouwmodel.GeefConstructieRuimtes(Constructies[c]);
                for (int i = 0; i < Ruimtes.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsTrappenhuis(Gebouwmodel, Ruimtes[i]) && GeefSubCompartimentenBijTrappenhuis(Ruimtes[i]).Count > 1)
                    {
                        retval = Ruimtes[i];
                    }
                    else
                    {
                        Guid subCompId = GeefSubCompartimentBijRuimte(Ruimtes[i]);
                        if (subCompId == Guid.Empty)
                        {
                            if (RegelgevingDataExtractor.IsAansluitendTerrein(Gebouwmodel, Ruimtes[i]) || RegelgevingDataExtractor.IsVerkeersruimte(Gebouwmodel, Ruimtes[i]) || RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, Ruimtes[i]))
                            {
                                retval = Ruimtes[i];
                            }
                        }
                        else if (subCompId != SubBCId && SubBCId != Ruimtes[i])
                        {
                            if (RegelgevingDataExtractor.IsVerkeersruimte(Gebouwmodel, Ruimtes[i]))
                            {
                                retval = Ruimtes[i];
                            }
                            else
                            {
                                retval = subCompId;
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Each sub-compartment is followed directly by its protected children, so callers see both
        /// kinds in hierarchy order.
        /// </summary>
        private DhBasisGuidLijst GeefSubCompartimenten(Guid BrandcompartimentId)
        {
            DhBasisGuidLijst Ids = new DhBasisGuidLijst();
            DhBasisGuidLijst Ruimtes = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BrandcompartimentId);
            for (int r = 0; r < Ruimtes.Count; r++)
            {
                if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, Ruimtes[r]))
                {
                    Ids.Add(Ruimtes[r]);
                    DhBasisGuidLijst BRuimtes = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(Ruimtes[r]);
                    for (int b = 0; b < BRuimtes.Count; b++)
                    {
                        if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, BRuimtes[b]))
                        {
                            Ids.Add(BRuimtes[b]);
                        }
                    }
                }
            }
            return Ids;
        }

        /// <summary>
        /// Groups holding the stairwell that are a sub-compartment, a protected sub-compartment or
        /// an escape route. More than one means the stairwell is shared.
        /// </summary>
        private DhBasisGuidLijst GeefSubCompartimentenBijTrappenhuis(Guid TrappenhuisId)
        {
            DhBasisGuidLijst compartimenten = new DhBasisGuidLijst();
            DhBasisGuidLijst ruimtegroepIds = Gebouwmodel.GeefRuimteRuimtegroepen(TrappenhuisId);
            for (int rgr = 0; rgr < ruimtegroepIds.Count; rgr++)
            {
                if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, ruimtegroepIds[rgr]) || 
                    RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, ruimtegroepIds[rgr]) ||
                    RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, ruimtegroepIds[rgr]))
                {
                    compartimenten.Add(ruimtegroepIds[rgr]);
                }
            }
            return compartimenten;
        }

        /// <summary>
        /// Sub-compartment of a room. The first sub-compartment or route group wins; a protected
        /// sub-compartment is kept only when no such group follows. Ids that are not rooms give
        /// Guid.Empty.
        /// </summary>
        private Guid GeefSubCompartimentBijRuimte(Guid RuimteId)
        {
            Guid retval = Guid.Empty;
            if (RegelgevingDataExtractor.IsRuimte(Gebouwmodel, RuimteId))
            {
                DhBasisGuidLijst Ids = Gebouwmodel.GeefRuimteRuimtegroepen(RuimteId);
                for (int i = 0; i < Ids.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, Ids[i]) || RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, Ids[i]))
                    {
                        retval = Ids[i];
                        break;
                    }
                    else if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, Ids[i]))
                    {
                        retval = Ids[i];
                    }
                }
            }
            return retval;
        }

        private Guid GeefBrandcompartimentBijRuimte(Guid RuimteId)
        {
            Guid SubBCId = GeefSubCompartimentBijRuimte(RuimteId);
            return GeefBrandcompartimentBijSubcompartiment(SubBCId);
        }

        /// <summary>
        /// A protected sub-compartment is first lifted to its first parent sub-compartment or route
        /// group, and that group is then mapped to its first parent fire compartment. Empty input,
        /// or no parent found, gives Guid.Empty.
        /// </summary>
        private Guid GeefBrandcompartimentBijSubcompartiment(Guid SubId)
        {
            Guid BC = Guid.Empty;
            Guid SubC = SubId;
            if (SubC != Guid.Empty && RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, SubC))
            {
                DhBasisGuidLijst Ids = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(SubC);
                SubC = Guid.Empty;
                for (int i = 0; i < Ids.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, Ids[i]) || RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, Ids[i]))
                    {
                        SubC = Ids[i];
                        break;
                    }
                }
            }
            if (SubC != Guid.Empty)
            {
                DhBasisGuidLijst Ids = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(SubC);
                for (int i = 0; i < Ids.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, Ids[i]))
                    {
                        BC = Ids[i];
                        break;
                    }
                }
            }
            return BC;
        }

        private DhBasisGuidLijst GeefRuimtesBijCompartiment(Guid CompartimentId)
        {
            return new DhBasisGuidLijst();
        }

        /// <summary>
        /// Names of lift-shaft rooms that adjoin the compartment from another fire compartment.
        /// </summary>
        private List<string> GeefAangrenzendeLiftschachten(Guid BCId)
        {
            List<string> Ids = new List<string>();
            DhBasisGuidLijst AangrRuimtes = GeefAangrenzendeRuimtesBC(BCId);
            for (int i = 0; i < AangrRuimtes.Count; i++)
            {
                if (IsLiftschacht(AangrRuimtes[i]))
                {
                    Ids.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, AangrRuimtes[i]));
                }
            }
            return Ids;
        }

        /// <summary>
        /// Names of safety-route groups that hold rooms adjoining the compartment; a name repeats
        /// when several adjoining rooms share the group.
        /// </summary>
        private List<string> GeefAangrenzendeVeiligheidsroutes(Guid BCId)
        {
            List<string> Ids = new List<string>();
            DhBasisGuidLijst AangrRuimtes = GeefAangrenzendeRuimtesBC(BCId);
            for (int i = 0; i < AangrRuimtes.Count; i++)
            {
                DhBasisGuidLijst Trappenhuis = Gebouwmodel.GeefRuimteRuimtegroepen(AangrRuimtes[i]);
                for (int j = 0; j < Trappenhuis.Count; j++)
                {
                    if (IsVeiligheidsvluchtroute(Trappenhuis[j]))
                    {
                        Ids.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Trappenhuis[j]));
                    }
                }
            }
            return Ids;
        }

        /// <summary>
        /// Names of adjoining items that pass the extra protected route test.
        /// </summary>
        private List<string> GeefAangrenzendeExtraBeschermdeVluchtroutes(Guid BCId)
        {
            List<string> Ids = new List<string>();
            DhBasisGuidLijst AangrRuimtes = GeefAangrenzendeRuimtesBC(BCId);
            for (int i = 0; i < AangrRuimtes.Count; i++)
            {
                if (IsExtraBeschermdeVluchtroute(AangrRuimtes[i]))
                {
                    Ids.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, AangrRuimtes[i]));
                }
            }
            return Ids;
        }

        /// <summary>
        /// Distinct names of other fire compartments adjoining this one. Entries are compared by
        /// name, so compartments sharing a name appear once.
        /// </summary>
        private List<string> GeefAangrenzendeBrandcompartimenten(Guid BCId)
        {
            List<string> Comprs = new List<string>();
            DhBasisGuidLijst AangrRuimtes = GeefAangrenzendeRuimtesBC(BCId);
            for (int i = 0; i < AangrRuimtes.Count; i++)
            {
                Guid CId = GeefBrandcompartimentBijRuimte(AangrRuimtes[i]);
                if (CId != Guid.Empty)
                {
                    string CNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, CId);
                    if (!Comprs.Contains(CNaam))
                    {
                        Comprs.Add(CNaam);
                    }
                }
            }
            return Comprs;
        }

        /// <summary>
        /// Rooms next to the compartment's sub-compartment rooms that belong to another fire
        /// compartment, excluding terrain and outdoor rooms. A room bordering several rooms of the
        /// compartment can appear more than once.
        /// </summary>
        private DhBasisGuidLijst GeefAangrenzendeRuimtesBC(Guid BCId)
        {
            DhBasisGuidLijst Ruimtes = new DhBasisGuidLijst();
            DhBasisGuidLijst SubCRuimtes = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(BCId);
            for (int i = 0; i < SubCRuimtes.Count; i++)
            {
                if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, SubCRuimtes[i]))
                {
                    DhBasisGuidLijst SubBCRuimtes = GeefSubbrandcompartimentRuimtes(SubCRuimtes[i]);
                    for (int j = 0; j < SubBCRuimtes.Count; j++)
                    {
                        DhBasisGuidLijst Aangr = GeefAangrenzendeRuimtes(SubBCRuimtes[j]);
                        for (int k = 0; k < Aangr.Count; k++)
                        {
                            if (!RegelgevingDataExtractor.IsAansluitendTerrein(Gebouwmodel, Aangr[k]) && !RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, Aangr[k]))
                            {
                                Guid AangrBC = GeefBrandcompartimentBijRuimte(Aangr[k]);
                                if (AangrBC != Guid.Empty && AangrBC != BCId)
                                {
                                    Ruimtes.Add(Aangr[k]);
                                }
                            }
                        }
                    }
                }
            }
            return Ruimtes;
        }

        /// <summary>
        /// Same search for one sub-compartment. The neighbour must also lie in a sub-compartment
        /// other than this one, and in a fire compartment other than BCId.
        /// </summary>
        private DhBasisGuidLijst GeefAangrenzendeRuimtesSubBC(Guid BCId, Guid SubBCId)
        {
            DhBasisGuidLijst Ruimtes = new DhBasisGuidLijst();
            DhBasisGuidLijst SubBCRuimtes = GeefSubbrandcompartimentRuimtes(SubBCId);
            for (int j = 0; j < SubBCRuimtes.Count; j++)
            {
                DhBasisGuidLijst Aangr = GeefAangrenzendeRuimtes(SubBCRuimtes[j]);
                for (int k = 0; k < Aangr.Count; k++)
                {
                    if (!RegelgevingDataExtractor.IsAansluitendTerrein(Gebouwmodel, Aangr[k]) && !RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, Aangr[k]))
                    {
                        Guid AangrBC = GeefBrandcompartimentBijRuimte(Aangr[k]);
                        Guid AangrSubC = GeefSubCompartimentBijRuimte(Aangr[k]);
                        if (AangrSubC != Guid.Empty && AangrSubC != SubBCId && AangrBC != Guid.Empty && AangrBC != BCId)
                        {
                            Ruimtes.Add(Aangr[k]);
                        }
                    }
                }
            }
            return Ruimtes;
        }

        private List<string> GeefAangrenzendeRuimteNamenSubBC(Guid BCId, Guid SubBCId)
        {
            List<string> Ruimtes = new List<string>();
            DhBasisGuidLijst rIds = GeefAangrenzendeRuimtesSubBC(BCId, SubBCId);
            for (int i = 0; i < rIds.Count; i++)
            {
                Ruimtes.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, rIds[i]));
            }
            return Ruimtes;
        }

        /// <summary>
        /// Rooms sharing a construction with the given room, each listed once, without the room
        /// itself.
        /// </summary>
        private DhBasisGuidLijst GeefAangrenzendeRuimtes(Guid RuimteId)
        {
            DhBasisGuidLijst Ruimtes = new DhBasisGuidLijst();
            DhBasisGuidLijst Constructies = Gebouwmodel.GeefRuimteConstructies(RuimteId);
            for (int c = 0; c < Constructies.Count; c++)
            {
                DhBasisGuidLijst R = Gebouwmodel.GeefConstructieRuimtes(Constructies[c]);
                for (int r = 0; r < R.Count; r++)
                {
                    if (R[r] != RuimteId && !Ruimtes.Contains(R[r]))
                    {
                        Ruimtes.Add(R[r]);
                    }
                }
            }
            return Ruimtes;
        }

        /// <summary>
        /// Rooms of the sub-compartment plus those of its protected children; a room held by both
        /// can appear twice.
        /// </summary>
        private DhBasisGuidLijst GeefSubbrandcompartimentRuimtes(Guid SubBCId)
        {
            DhBasisGuidLijst Ruimtes = new DhBasisGuidLijst();

            ModelOpbouw model = new ModelOpbouw(Gebouwmodel);
            Ruimtes.AddRange(model.GeefCompartimentRuimtes(SubBCId));

            DhBasisGuidLijst SubSubC = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(SubBCId);
            for (int i = 0; i < SubSubC.Count; i++)
            {
                if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, SubSubC[i]))
                {
                    Ruimtes.AddRange(model.GeefCompartimentRuimtes(SubSubC[i]));
                }
            }

            return Ruimtes;
        }

        /// <summary>
        /// A lift shaft is a room whose group is "technische ruimte" and whose object contains
        /// "liftschacht". These comparisons are case-sensitive, unlike the route tests below.
        /// </summary>
        private bool IsLiftschacht(Guid RuimteId)
        {
            if (Gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string Groep = "";
                string Obj = "";
                string Objkt = "";
                string Kenm = "";
                Gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out Groep, out Obj, out Objkt, out Kenm);
                return (Groep == "technische ruimte" && Obj.Contains("liftschacht"));
            }
            return false;
        }

        /// <summary>
        /// The three route tests read the group's classification and compare it case-insensitively.
        /// Only groups (RUG) can match; any other instance type gives false.
        /// </summary>
        private bool IsVeiligheidsvluchtroute(Guid RuimtegroepId)
        {
            if (Gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Groep = "";
                string Obj = "";
                string Objkt = "";
                string Kenm = "";
                Gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Groep, out Obj, out Objkt, out Kenm);
                return (Groep.ToLower() == "vluchtroute" && Obj.ToLower() == "veiligheids");
            }
            return false;
        }

        private bool IsExtraBeschermdeVluchtroute(Guid RuimtegroepId)
        {
            if (Gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Groep = "";
                string Obj = "";
                string Objkt = "";
                string Kenm = "";
                Gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Groep, out Obj, out Objkt, out Kenm);
                return (Groep.ToLower() == "vluchtroute" && Obj.ToLower() == "extra beschermde");
            }
            return false;
        }

        private bool IsBeschermdeVluchtroute(Guid RuimtegroepId)
        {
            if (Gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string Groep = "";
                string Obj = "";
                string Objkt = "";
                string Kenm = "";
                Gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Groep, out Obj, out Objkt, out Kenm);
                return (Groep.ToLower() == "vluchtroute" && Obj.ToLower() == "beschermde");
            }
            return false;
        }
            
        /// <summary>
        /// One chapter, with the tables separated by blank lines. Each table method writes nothing
        /// when its data in mResultaat is empty.
        /// </summary>
        private void MaakRapportBrandveiligheid(RegelgevingRapport Rapport)
        {
            Rapport.NieuwHoofdstuk(cBerekeningNaam);
            Rapport.LegeRegel();
            MaakTabelBrandcompartimenten(Rapport);
            Rapport.LegeRegel();
            MaakTabelSubbrandcompartimenten(Rapport);
            Rapport.LegeRegel();
            MaakTabelVluchtroutesSubBC(Rapport);
            Rapport.LegeRegel();
            MaakTabelVluchtroutes(Rapport);
            Rapport.LegeRegel();
            MaakTabelWBDBO(Rapport);
            Rapport.LegeRegel();
            MaakTabelBrandslanghaspels(Rapport);
        }

        /// <summary>
        /// The hose-reel table appears only when some function requires or has a reel. Each
        /// function gets one row, followed by one row per reel with its name and reach.
        /// </summary>
        private void MaakTabelBrandslanghaspels(RegelgevingRapport Rapport)
        {
            if (mResultaat.Gebruiksfuncties.Count > 0)
            {
                bool IsEenBrandslangHaspel = false;
                foreach (GebruiksfunctieInfo gf in mResultaat.Gebruiksfuncties.Values)
                {
                    if (gf.HaspelVereist || gf.Haspels.Count > 0)
                    {
                        IsEenBrandslangHaspel = true;
                    }
                }
                if (IsEenBrandslangHaspel)
                {
                    List<string> Kolommen = new List<string>();
                    Kolommen.Add("gebruiksfunctie\n ");
                    Kolommen.Add("G.O.\n[m²]");
                    Kolommen.Add("vereist\n ");
                    Kolommen.Add("type\n ");
                    Kolommen.Add("afstand\n[m]");
                    Rapport.NieuweTabel("Brandslanghaspels", Kolommen);

                    foreach (GebruiksfunctieInfo gf in mResultaat.Gebruiksfuncties.Values)
                    {
                        List<string> Vals = new List<string>();
                        Vals.Add(gf.Naam);
                        Vals.Add(gf.Oppervlakte.ToStringOpp());
                        Vals.Add(gf.HaspelVereist.ToStringNL());
                        Vals.Add(" ");
                        Vals.Add(" ");
                        Rapport.NieuweTabelRij(Vals);
                        foreach (HaspelInfo hsp in gf.Haspels)
                        {
                            List<string> Vals2 = new List<string>();
                            Vals2.Add(" ");
                            Vals2.Add(" ");
                            Vals2.Add(" ");
                            Vals2.Add(hsp.Omschrijving);
                            Vals2.Add(hsp.Afstand.ToString(0));
                            Rapport.NieuweTabelRij(Vals2);
                        }
                    }
                    Rapport.SluitTabel();
                }
            }
        }

        /// <summary>
        /// WBDBO table rows pair each compartment with neighbouring compartments, extra protected
        /// routes, safety routes and lift shafts, and each sub-compartment with its neighbours. The
        /// values depend only on the neighbour type and the function kinds present. The table is
        /// opened whenever compartments exist, but closed only when at least one row was written.
        /// </summary>
        private void MaakTabelWBDBO(RegelgevingRapport Rapport)
        {
            bool TabelIsGemaakt = false;
            if (mResultaat.Compartimenten.Count > 0)
            {
                List<string> Kolommen = new List<string>();
                Kolommen.Add("\nscheiding\n ");
                Kolommen.Add("\nWBDBO-eis\n[min]");
                Kolommen.Add("WBDBO-eis\nmet reductie\n[min]");
                Kolommen.Add("\nrichting\n ");

                Rapport.NieuweTabel("Overzicht van de WBDBO-eisen", Kolommen);
                foreach (CompartimentInfo c in mResultaat.Compartimenten.Values.ToList().OrderBy(x => x.Naam))
                {
                    List<string> AangrenzendeCompartimenten = GeefAangrenzendeBrandcompartimenten(c.CompartimentId);
                    foreach (string j in AangrenzendeCompartimenten)
                    {
                        string Naam1 = "60";
                        string Naam2 = "30, onder voorwaarden";
                        string Naam3 = "2";
                        // The reduced requirement becomes "geen" when healthcare with beds or
                        // education is present in the compartment.
                        if (c.Functies.Contains(GebruiksfunctieEnum.GezondheidszorgMetBedgebied) || c.Functies.Contains(GebruiksfunctieEnum.Onderwijsfunctie))
                        {
                            Naam2 = "geen";
                        }
                        List<string> Vals = new List<string>();
                        Vals.Add(c.Naam + " - " + j);
                        Vals.Add(Naam1);
                        Vals.Add(Naam2);
                        Vals.Add(Naam3);
                        Rapport.NieuweTabelRij(Vals);
                        TabelIsGemaakt = true;
                    }
                    List<string> AangrenzendeExtraBeschermdeVluchtroutes = GeefAangrenzendeExtraBeschermdeVluchtroutes(c.CompartimentId);
                    foreach (string j in AangrenzendeExtraBeschermdeVluchtroutes)
                    {
                        string Naam1 = "60";
                        string Naam2 = "30, onder voorwaarden";
                        // Dwellings get 30 with no reduction, checked before the healthcare and
                        // education case.
                        if (c.Functies.Contains(GebruiksfunctieEnum.Woonfunctie))
                        {
                            Naam1 = "30";
                            Naam2 = " ";
                        }
                        else if (c.Functies.Contains(GebruiksfunctieEnum.GezondheidszorgMetBedgebied) || c.Functies.Contains(GebruiksfunctieEnum.Onderwijsfunctie))
                        {
                            Naam2 = "geen";
                        }
                        string Naam3 = "1 vanuit BC";
                        List<string> Vals = new List<string>();
                        Vals.Add(c.Naam + " - " + j);
                        Vals.Add(Naam1);
                        Vals.Add(Naam2);
                        Vals.Add(Naam3);
                        Rapport.NieuweTabelRij(Vals);
                        TabelIsGemaakt = true;
                    }
                    List<string> AangrenzendeVeiligheidsroutes = GeefAangrenzendeVeiligheidsroutes(c.CompartimentId);
                    foreach (string j in AangrenzendeVeiligheidsroutes)
                    {
                        string Naam1 = "60";
                        string Naam2 = "geen";
                        string Naam3 = "1 vanuit BC";
                        List<string> Vals = new List<string>();
                        Vals.Add(c.Naam + " - " + j);
                        Vals.Add(Naam1);
                        Vals.Add(Naam2);
                        Vals.Add(Naam3);
                        Rapport.NieuweTabelRij(Vals);
                        TabelIsGemaakt = true;
                    }
                    List<string> Liftschachten = GeefAangrenzendeLiftschachten(c.CompartimentId);
                    foreach (string j in Liftschachten)
                    {
                        string Naam1 = "60";
                        string Naam2 = "30, onder voorwaarden";
                        string Naam3 = "1 vanuit BC";
                        if (c.Functies.Contains(GebruiksfunctieEnum.Woonfunctie) || c.Functies.Contains(GebruiksfunctieEnum.GezondheidszorgMetBedgebied) || c.Functies.Contains(GebruiksfunctieEnum.Onderwijsfunctie))
                        {
                            Naam2 = "geen";
                        }
                        List<string> Vals = new List<string>();
                        Vals.Add(c.Naam + " - " + j);
                        Vals.Add(Naam1);
                        Vals.Add(Naam2);
                        Vals.Add(Naam3);
                        Rapport.NieuweTabelRij(Vals);
                        TabelIsGemaakt = true;
                    }
                    foreach (CompartimentInfo subc in c.SubCompartimenten)
                    {
                        List<string> AangrenzendeRuimtes = GeefAangrenzendeRuimteNamenSubBC(c.CompartimentId, subc.CompartimentId);
                        foreach (string j in AangrenzendeRuimtes)
                        {
                            string Naam1 = "branddoorslag = 20";
                            string Naam3 = "2";
                            // A protected sub-compartment gets 30 and its own direction text; an
                            // ordinary one keeps the fire-spread value.
                            if (subc.IsBeschermd)
                            {
                                Naam1 = "30";
                                Naam3 = "1 vanuit B. SubBC";
                            }
                            List<string> Vals = new List<string>();
                            Vals.Add("  " + subc.Naam + " - " + j);
                            Vals.Add(Naam1);
                            Vals.Add("  ");
                            Vals.Add(Naam3);
                            Rapport.NieuweTabelRij(Vals);
                            TabelIsGemaakt = true;
                        }
                    }
                }
                if (TabelIsGemaakt)
                {
                    Rapport.SluitTabel();
                }
            }
        }

        /// <summary>
        /// Routes table sorted by description. Each route gets a heading row with status and
        /// conclusion, then one row per part. A part without a next door is shown as leading to the
        /// adjoining terrain. Collected route notes are printed as text after the table.
        /// </summary>
        private void MaakTabelVluchtroutes(RegelgevingRapport Rapport)
        {
            if (mResultaat.Vluchtroutes.Count > 0)
            {
                string Opmerkingen = string.Empty;
                List<string> Kolommen = new List<string>();
                Kolommen.Add("naam\n ");
                Kolommen.Add("van\n ");
                Kolommen.Add("naar\n ");
                Kolommen.Add("aantal\nvluchters");
                Kolommen.Add("status\n ");
                Kolommen.Add("conclusie\n ");
                Rapport.NieuweTabel("Vluchten vanaf subbrandcompartimenten", Kolommen);
                foreach (VluchtrouteInfo r in mResultaat.Vluchtroutes.OrderBy(x => x.Omschrijving))
                {
                    List<string> Vals = new List<string>();
                    Vals.Add(r.Omschrijving);
                    Vals.Add("");
                    Vals.Add("");
                    Vals.Add("");
                    Vals.Add(r.Status);
                    Vals.Add(r.StatusOpmerking);
                    Rapport.NieuweTabelRij(Vals);
                    foreach (VluchtrouteDeelInfo vrd in r.VluchtrouteDelen)
                    {
                        string KozijnNaam1 = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, vrd.VanDeurId);
                        string RuimteNaam1 = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, vrd.VanRuimteId);
                        string KozijnNaam2 = string.Empty;
                        string RuimteNaam2 = string.Empty;
                        if (vrd.NaarDeurId != Guid.Empty)
                        {
                            KozijnNaam2 = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, vrd.NaarDeurId);
                            RuimteNaam2 = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, vrd.NaarRuimteId);
                        }
                        Vals = new List<string>();
                        Vals.Add("");
                        Vals.Add(RuimteNaam1 + " - " + KozijnNaam1);
                        if (KozijnNaam2 != string.Empty)
                        {
                            Vals.Add(RuimteNaam2 + " - " + KozijnNaam2);
                        }
                        else
                        {
                            Vals.Add("aangrenzend terrein");
                        }
                        Vals.Add(vrd.AantalVluchters.ToString());
                        Vals.Add("");
                        Vals.Add("");
                        Rapport.NieuweTabelRij(Vals);
                    }
                    if (r.Opmerking != string.Empty)
                    {
                        if (Opmerkingen != string.Empty)
                        {
                            Opmerkingen += "\n";
                        }
                        Opmerkingen += r.Opmerking;
                    }
                }
                Rapport.SluitTabel();
                if (Opmerkingen != string.Empty)
                {
                    Rapport.TekstRegel(Opmerkingen);
                }
            }
        }

        /// <summary>
        /// Internal escape table sorted by name. Each sub-compartment gets a heading row with
        /// counts and widths as "found (required)", then one row per escape door with its width.
        /// Door names come from mResultaat.Kozijnen, which holds every door listed in a route's
        /// Kozijnen.
        /// </summary>
        private void MaakTabelVluchtroutesSubBC(RegelgevingRapport Rapport)
        {
            if (mResultaat.VluchtroutesSubBC.Count > 0)
            {
                List<string> Kolommen = new List<string>();
                Kolommen.Add("naam\n ");
                Kolommen.Add("G.O.\n[m²]");
                Kolommen.Add("aantal personen\n ");
                Kolommen.Add("vluchtdeuren\n ");
                Kolommen.Add("aantal\n(eis)");
                Kolommen.Add("vrije doorgang\n(eis) [m]");
                Kolommen.Add("looplijn\n(eis) [m]");
                Kolommen.Add("draairichting\n ");
                Rapport.NieuweTabel("Vluchten binnen subbrandcompartimenten", Kolommen);
                foreach (VluchtenSubBcInfo r in mResultaat.VluchtroutesSubBC.Values.ToList().OrderBy(x => x.Naam))
                {
                    List<string> Vals = new List<string>();
                    Vals.Add(r.Naam);
                    Vals.Add(r.Oppervlakte.ToStringOpp());
                    Vals.Add(r.AantalPersonen.ToString());
                    Vals.Add("");
                    // The door count column stays empty when no door requirement was set, as for
                    // dwelling and industry functions.
                    if (r.VluchtdeurEis > 0)
                    {
                        Vals.Add(r.Kozijnen.Count.ToString() + " (" + r.VluchtdeurEis.ToString() + ")");
                    }
                    else { Vals.Add(""); }
                    Vals.Add(r.Vluchtbreedte.ToString(2) + " (" + r.VluchtbreedteEis.ToString(2) + ")");
                    Vals.Add(r.LoopafstandConclusie + " (" + r.LoopafstandEis.ToString(0) + ")");
                    Vals.Add(r.DraairichtingEis);
                    Rapport.NieuweTabelRij(Vals);
                    foreach (Guid k in r.Kozijnen)
                    {
                        List<string> Vals1 = new List<string>();
                        Vals1.Add("");
                        Vals1.Add("");
                        Vals1.Add("");
                        Vals1.Add(mResultaat.Kozijnen[k].Naam);
                        Vals1.Add("");
                        Vals1.Add(mResultaat.Kozijnen[k].Vluchtbreedte.ToString(2) + " (" + mResultaat.Kozijnen[k].VluchtbreedteEis.ToString(2) + ")");
                        Vals1.Add("");
                        Vals1.Add("");
                        Rapport.NieuweTabelRij(Vals1);
                    }
                }
                Rapport.SluitTabel();
            }
        }

        /// <summary>
        /// Sub-compartment table grouped under compartment name rows. The conclusion is voldoet
        /// when no limit exists (negative value) or the area is within the limit. Each
        /// sub-compartment's functions follow as indented rows.
        /// </summary>
        private void MaakTabelSubbrandcompartimenten(RegelgevingRapport Rapport)
        {
            if (mResultaat.Compartimenten.Count > 0)
            {
                List<string> Kolommen = new List<string>();
                Kolommen.Add("naam\n ");
                Kolommen.Add("G.O.\n[m²]");
                Kolommen.Add("aantal personen\n ");
                Kolommen.Add("G.O. eis\n[m²]");
                Kolommen.Add("conclusie\n ");
                Rapport.NieuweTabel("Overzicht van de subbrandcompartimenten", Kolommen);
                foreach (CompartimentInfo c in mResultaat.Compartimenten.Values.ToList().OrderBy(x => x.Naam))
                {
                    Rapport.NieuweTabelRij(c.Naam);
                    foreach (CompartimentInfo s in c.SubCompartimenten.OrderBy(x => x.Naam))
                    {
                        List<string> Vals = new List<string>();
                        Vals.Add("  " + s.Naam);
                        Vals.Add(s.Oppervlakte.ToStringOpp());
                        Vals.Add(s.AantalPersonen.ToString());
                        if (s.OppervlakteEis > 0)
                        {
                            Vals.Add(s.OppervlakteEis.ToStringOpp());
                        }
                        else { Vals.Add("-"); }
                        if (s.OppervlakteEis < 0 || s.Oppervlakte <= s.OppervlakteEis)
                        {
                            Vals.Add("voldoet");
                        }
                        else { Vals.Add("voldoet niet"); }
                        Rapport.NieuweTabelRij(Vals);
                        foreach (GebruiksfunctieEnum f in s.Functies)
                        {
                            Rapport.NieuweTabelRij("    " + f.ToStringNL());
                        }
                    }
                }
                Rapport.SluitTabel();
            }
        }

        /// <summary>
        /// Same layout one level deeper, reading the SubCompartimenten of each sub-compartment
        /// entry. The table is closed only when at least one such entry was written.
        /// </summary>
        private void MaakTabelBeschermdeSubbrandcompartimenten(RegelgevingRapport Rapport)
        {
            if (mResultaat.Compartimenten.Count > 0)
            {
                bool IsSubBC = false;
                List<string> Kolommen = new List<string>();
                Kolommen.Add("naam\n ");
                Kolommen.Add("G.O.\n[m²]");
                Kolommen.Add("aantal personen\n ");
                Kolommen.Add("G.O. eis\n[m²]");
                Kolommen.Add("conclusie\n ");
                Rapport.NieuweTabel("Overzicht van de beschermde subbrandcompartimenten", Kolommen);
                foreach (CompartimentInfo c in mResultaat.Compartimenten.Values.ToList().OrderBy(x => x.Naam))
                {
                    Rapport.NieuweTabelRij(c.Naam);
                    foreach (CompartimentInfo sc in c.SubCompartimenten.OrderBy(x => x.Naam))
                    {
                        Rapport.NieuweTabelRij(sc.Naam);
                        foreach (CompartimentInfo s in sc.SubCompartimenten.OrderBy(x => x.Naam))
                        {
                            IsSubBC = true;
                            List<string> Vals = new List<string>();
                            Vals.Add("  " + s.Naam);
                            Vals.Add(s.Oppervlakte.ToStringOpp());
                            Vals.Add(s.AantalPersonen.ToString());
                            if (s.OppervlakteEis > 0)
                            {
                                Vals.Add(s.OppervlakteEis.ToStringOpp());
                            }
                            else { Vals.Add("-"); }
                            if (s.OppervlakteEis < 0 || s.Oppervlakte <= s.OppervlakteEis)
                            {
                                Vals.Add("voldoet");
                            }
                            else { Vals.Add("voldoet niet"); }
                            Rapport.NieuweTabelRij(Vals);
                            foreach (GebruiksfunctieEnum f in s.Functies)
                            {
                                Rapport.NieuweTabelRij("    " + f.ToStringNL());
                            }
                        }
                    }
                }
                if (IsSubBC)
                {
                    Rapport.SluitTabel();
                }
            }
        }

        /// <summary>
        /// Compartment table sorted by name. After each compartment row its functions follow,
        /// marked as nevenfunctie only when FunctiesNeven has the same length as Functies.
        /// </summary>
        private void MaakTabelBrandcompartimenten(RegelgevingRapport Rapport)
        {
            if (mResultaat.Compartimenten.Count > 0)
            {
                List<string> Kolommen = new List<string>();
                Kolommen.Add("naam\n ");
                Kolommen.Add("G.O.\n[m²]");
                Kolommen.Add("aantal personen\n ");
                Kolommen.Add("G.O. eis\n[m²]");
                Kolommen.Add("conclusie\n ");
                Rapport.NieuweTabel("Overzicht van de brandcompartimenten", Kolommen);
                foreach (CompartimentInfo c in mResultaat.Compartimenten.Values.ToList().OrderBy(x => x.Naam))
                {
                    List<string> Vals = new List<string>();
                    Vals.Add(c.Naam);
                    Vals.Add(c.Oppervlakte.ToStringOpp());
                    Vals.Add(c.AantalPersonen.ToString());
                    if (c.OppervlakteEis > 0)
                    {
                        Vals.Add(c.OppervlakteEis.ToStringOpp());
                    }
                    else { Vals.Add("-"); }
                    if (c.OppervlakteEis < 0 || c.Oppervlakte <= c.OppervlakteEis)
                    {
                        Vals.Add("voldoet");
                    }
                    else { Vals.Add("voldoet niet"); }
                    Rapport.NieuweTabelRij(Vals);
                    for (int f = 0; f < c.Functies.Count; f++)
                    {
                        if (c.FunctiesNeven.Count == c.Functies.Count && c.FunctiesNeven[f])
                        {
                            Rapport.NieuweTabelRij("  " + c.Functies[f].ToStringNL() + " (nevenfunctie)");
                        }
                        else
                        {
                            Rapport.NieuweTabelRij("  " + c.Functies[f].ToStringNL());
                        }
                    }
                }
                Rapport.SluitTabel();
            }
        }
    }
}
