using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CYMELIA.RegelgevingDienst;


using DhGebouwModel;
using GalreLin;
using FenteNia;
namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        //Opmerking: het is belangrijk dat deze delegates ook in dhAppDhInfoLos een definitie hebben. Controleer bij het toevoegen/wijzigen van deze delegates
        //ook de andere
        public delegate void StartNieuwGebouwmodelDelegate();
        public delegate void NieuwGebouwmodelGereedDelegate();
        public delegate void ToonProjectDelegate(DhGebouwModelInfo project);
        public delegate void StartOpenenGebouwmodelDelegate(DhGebouwModelInfo project);
        public delegate void OpenenGebouwmodelGereedDelegate(DhGebouwModelInfo project);
        public delegate void StartOpslaanGebouwmodelDelegate(DhGebouwModelInfo project);
        public delegate void OpslaanGebouwmodelGereedDelegate(DhGebouwModelInfo project);
        public delegate void StartUpgradenGebouwmodelDelegate(DhGebouwModelInfo project, string DataVersieTekst);
        public delegate void UpgradenGebouwmodelGereedDelegate(DhGebouwModelInfo project);
        public delegate void SluitProjectDelegate(DhGebouwModelInfo project);
        public delegate void ProjectVeranderdDelegate(DhGebouwModelInfo project);
        public delegate void ToonEigenschappenDelegate(DhObject.DhInstantie instantie);
        public delegate void InstantieVeranderdDelegate(DhObject.DhInstantie instantie);
        public delegate void InstantieEigenschapVeranderdDelegate(ResultaatController resultaatController, DhObject.DhItem item);
        public delegate void InstantieKoppelingDelegate(Guid parentId, Guid childId);
        public delegate void InstantieOntKoppelingDelegate(Guid parentId, Guid childId);
        public delegate bool InstantieToegevoegdDelegate(DhObject.DhInstantie instantie);
        public delegate void InstantieSelecterenDelegate(DhObject.DhInstantie instantie);
        public delegate void InstantieVerwijderenDelegate(System.Guid instantieId);
        public delegate void VerversDelegate();
        public delegate void VoerToetsUitDelegate();

        #region Enums

        /// <summary>
        /// Bouwbesluit toetsen waarvan het gebouwmodel ondersteuning kent.
        /// </summary>
        public enum BouwbesluitTypeEnum
        {
            Gebieden = 0,
            EPG = 1,
            Brand = 2,
            Daglicht = 3,
            Geluid = 4,
            Spui = 5,
            Ventilatie = 6,
            Gebouw = 7,  //Bouwbesluit2012 gebouw is een verzameling van alle toetsen
            Geconfigureerd = 8, //gebouw met geconfigureerde toetsen welke de klant heeft aangegeven in de configuratie voor het gebouw
            EPA = 9,
            EPGBestaand = 10, //epg toets voor bestaande bouw
            ISSO51 = 11, // eenvoudige epg toets (ISSO51)
            NTA8800 = 12, // toets voor energieprestatie NTA8800
            Circulariteit = 13, // Circulariteit
            EBuddy = 14, //toets gebaseerd op de EBuddy besliscriteria
            ImporterenVanuitRevit = 15,
        }

        /// <summary>
        /// I.v.m. conversie zowel omzetting tussen systeemboom en grafische boom (logisch/grafisch/combi)
        /// </summary>
        public enum BoomType
        {
            Volumes = 0,
            Vlakken = 1,
            Lijnen = 2,
            Werkplaats = 3
        }
        #endregion


        /// <summary>
        /// Ondersteunde postadressen
        /// </summary>
        private DhBerichtenService.ePostAdres[] OndersteundePakketten
        {
            get { return mOndersteundePakketten; }
            set { mOndersteundePakketten = value; }
        }


        /// <summary>
        /// De berekening van de doorsnedeoppervlakken gebruik makende van de meetgegevens van het gebruiksoppervlakte
        /// object en een gevonden 3D element.
        /// </summary>
        /// <param name="instantie">De instantie van het gebruiksoppervlakte object.</param>
        /// <param name="element3D">Het 3D element waarmee gesneden gaat worden.</param>
        /// <param name="gebruiksoppervlakteObjectId">Het id van het object waarvan de lokatie gesneden wordt.</param>
        /// <returns>Bepaalt of er een waarde aan het gebruiksoppervlakte object toegekend is.</returns>
        private bool VerwerkDoorsnedeGORuimtegroepen(DhObject.DhInstantie instantie, DhGeometrie.DhGe3DElement element3D, Guid gebruiksoppervlakteObjectId)
        {
            bool lCalculationSucceed = false;

            var doorsnedeElement = GebouwModel.GeefInstantieLokatie(gebruiksoppervlakteObjectId);

            // Only a 3D location can be cut. For any other kind of location the property is left
            // alone and false is returned.
            if (doorsnedeElement != null && doorsnedeElement is DhGeometrie.DhGe3DElement)
            {
                var doorsnedeElementAsGe3D = doorsnedeElement as DhGeometrie.DhGe3DElement;
                if (doorsnedeElementAsGe3D != null)
                {
                    // Without a 3D element the area stays 0, and that 0 is still written to the
                    // property. The result is true as long as the property write succeeds.
                    double gebruiksoppervlakte = 0;
                    if (element3D != null)
                    {
                        // The usable floor area is the overlap of the horizontal faces of the
                        // found 3D element with those of the object's own location.
                        gebruiksoppervlakte = BepaalDoorsnedeHorizontaleVlakken(element3D.Buitenkant.Oppervlakken,
                                                                                doorsnedeElementAsGe3D.Buitenkant.Oppervlakken);
                    }
                    // The area is stored with two decimals, so 12.3456 m² becomes 12.35 m².
                    gebruiksoppervlakte = GeefAfgerondeWaarde(gebruiksoppervlakte, 2);
                    if (GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "gebruiksoppervlakte", gebruiksoppervlakte))
                    {
                        lCalculationSucceed = true;
                    }
                }
            }

            return lCalculationSucceed;
        }

        /// <summary>
        /// Haalt de 3D gemeten oppervlakken op horende bij het instantie-object
        /// </summary>
        /// <param name="instantie">Het instantie-object waarvoor de gemeten oppervlakken gevonden dienen te worden.</param>
        /// <returns>Een DhGeOppervlakken-object met gemeten oppervlakken bij het instantie-object.</returns>
        private DhGeometrie.DhGeOppervlakken GeefGemetenOppervlakken(DhObject.DhInstantie instantie)
        {
            // The return value is never null. Without an instance or a 3D location, an empty
            // collection is returned.
            DhGeometrie.DhGeOppervlakken lGemetenOppervlakken = new DhGeometrie.DhGeOppervlakken();
            if (instantie != null)
            {
                var locatieElement = GebouwModel.GeefInstantieLokatie(instantie.ObjectId);

                if (locatieElement != null)
                {
                    #region Locatie as 3D elements

                    if (locatieElement is DhGeometrie.DhGe3DElement)
                    {
                        lGemetenOppervlakken = (locatieElement as DhGeometrie.DhGe3DElement).Buitenkant.Oppervlakken;
                    }
                    #endregion
                }
            }

            return lGemetenOppervlakken;
        }

        /// <summary>
        /// Haalt de 3D gemeten oppervlakken op uit de meetdata
        /// </summary>
        /// <param name="meetData">De meetdata als XML waaruit de gemeten oppervlakken bepaald dienen te worden.</param>
        /// <returns>Een DhGeOppervlakken-object met gemeten oppervlakken uit de meetdata.</returns>
        private DhGeometrie.DhGeOppervlakken GeefGemetenOppervlakken(string meetData)
        {
            DhGeometrie.DhGeOppervlakken lGemetenOppervlakken = new DhGeometrie.DhGeOppervlakken();
            // Empty or null measurement data gives an empty collection instead of an error.
            if (meetData != null && meetData.Length > 0)
            {
                IEnumerable<OptelItem> lOptelItems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(meetData).Item1.ToList();
                if (lOptelItems.Count() > 0)
                {
                    List<OptelItem> lGemetenOptelItems = lOptelItems.ToList();
                    DhGeometrie.DhGe3DElement nulElement = null;
                    // The measured items are merged into a single 3D element. Its outer faces are
                    // only used when there is at least one face; otherwise the empty collection is
                    // kept.
                    VerwerkGemetenGeometrie(lGemetenOptelItems, out nulElement);
                    if (nulElement.Buitenkant.Oppervlakken.Count > 0)
                    {
                        lGemetenOppervlakken = nulElement.Buitenkant.Oppervlakken;
                    }
                }
            }

            return lGemetenOppervlakken;
        }

        /// <summary>
        ///  Bepaalt de oppervlakte van het deel van de kozijnvlakken dat niet door de kozijnonderdelen wordt bedekt.
        /// </summary>
        /// <param name="vlakkenKozijn">De vlakken van het kozijn</param>
        /// <param name="vlakkenKozijnOnderdelen">De vlakken van de kozijnonderdelen</param>
        /// <returns>De totale oppervlakte van het verschil tussen de kozijnvlakken en de vereniging van de kozijnonderdelen</returns>
        private double BepaalVerschilOppervlakken(DhGeometrie.DhGeOppervlakken vlakkenKozijn, DhGeometrie.DhGeOppervlakken vlakkenKozijnOnderdelen)
        {
            double oppervlakteKozijnOnderdelen = 0;
            DhGeometrie.DhGeOppervlakken vergroting = new DhGeometrie.DhGeOppervlakken();
            // The component faces are joined into one union first. Where components overlap, the
            // shared area is then subtracted only once, and the uncovered part of each frame face
            // is not undercounted.
            DhGeometrie.DhGeOppervlakken verzamelingVlakkenKozijnOnderdelen = DhGeometrie.DhGeOppervlak.BepaalVereniging(vlakkenKozijnOnderdelen);
            for (int i = 0; i < vlakkenKozijn.Count; i++)
            {
                DhGeometrie.DhGeOppervlak lVlakKozijn = vlakkenKozijn[i];
                // Each frame face can split into several separate pieces after the subtraction, so
                // all resulting pieces are collected and added up. Example: a frame face of 2.0 m²
                // with 1.5 m² covered by components leaves 0.5 m².
                vergroting.AddRange(DhGeometrie.DhGeOppervlak.BepaalVerschil(lVlakKozijn, verzamelingVlakkenKozijnOnderdelen));
            }

            if (vergroting.Count > 0)
            {
                for (int i = 0; i < vergroting.Count; i++)
                {
                    oppervlakteKozijnOnderdelen += vergroting[i].Oppervlakte();
                }
            }

            return oppervlakteKozijnOnderdelen;
        }


        /// <summary>
        /// Slaat het gebouwmodel op als het gewijzigd is.
        /// </summary>
        private void GebouwModelInfoOpslaan()
        {
            // Saving is skipped when nothing has changed. In that case no started or finished
            // events are raised either.
            if (GebouwModelInfo.WijzigStatus == LorsaLin.eWijzigStatus.DhOnbepaald)
            {
                return;
            }

            try
            {
                //GebouwmodelController: project opslaan begonnen
                if (OpslaanGebouwModelInfoBegonnen != null)
                {
                    OpslaanGebouwModelInfoBegonnen(GebouwModelInfo);
                }

                // Bepaal de basis naam
                var lPosLaatsteBackslash = GebouwModelInfo.ProjectPad.LastIndexOf('.');
                // The name is the file name without its folder and extension. For a project path
                // of C:\a\b\Model.v2.dgm, cutting at the last '.' gives C:\a\b\Model.v2, and
                // cutting after the last backslash gives Model.v2. Only the final extension is
                // removed.
                var lModelPadNaamZonderExtensie = GebouwModelInfo.ProjectPad.Substring(0, lPosLaatsteBackslash);
                lPosLaatsteBackslash = lModelPadNaamZonderExtensie.LastIndexOf('\\');
                GebouwModelInfo.Naam = lModelPadNaamZonderExtensie.Substring(lPosLaatsteBackslash + 1, lModelPadNaamZonderExtensie.Length - lPosLaatsteBackslash - 1);

                // The description is always overwritten with the file name. A description entered
                // earlier does not survive a save.
                GebouwModelInfo.Omschrijving = GebouwModelInfo.Naam;
                // The settings of the active checks are copied into the model info just before
                // saving, so the saved file reflects the controller state at that moment.
                GebouwModelInfo.EpgUitgebreid = EPGToetsUitgebreid;
                GebouwModelInfo.EpgEzie = EzieToetsActief;
                GebouwModelInfo.NEN1068Versie = NEN1068VersieNummer;
                GebouwModelInfo.Buitenmaten = EPGBestaandBuitenmaten;

                GebouwModelInfo.NTA8800Nieuwbouw = NTA8800Nieuwbouw;
                GebouwModelInfo.NTA8800Versie = NTA8800Versie;
                GebouwModelInfo.NTA8800Maatwerkadvies = NTA8800Maatwerkadvies;

                // With no EPG version set, the current default version from the regulations
                // service is stored. This way a saved model never carries an empty EPG version.
                if (String.IsNullOrWhiteSpace(EPGVersieNummer))
                {
                    // Er is geen versie ingevuld (geprobeerd), pak dan altijd de huidige default EPG versie
                    GebouwModelInfo.EpgVersie = RegelgevingDienst.GeefEpgVersieNummer();
                }
                else
                {
                    GebouwModelInfo.EpgVersie = EPGVersieNummer;
                }
                GebouwModelInfo.ModelOpslaan();
            }
            catch (Exception exception)
            {
                //GebouwmodelController: project opslaan voltooid
                if (OpslaanGebouwModelInfoVoltooid != null)
                {
                    OpslaanGebouwModelInfoVoltooid(GebouwModelInfo);
                }

                ToonCYMELIAExceptionDialog(exception);
            }
            finally
            {
                if (OpslaanGebouwModelInfoVoltooid != null)
                {
                    OpslaanGebouwModelInfoVoltooid(GebouwModelInfo);
                }
            }
        }

        /// <summary>
        /// Slaat het gebouwmodel op onder het opgegeven pad.
        /// </summary>
        private void GebouwModelInfoOpslaan(String ModelPad)
        {
            try
            {
                //GebouwmodelController: project opslaan begonnen
                if (OpslaanGebouwModelInfoBegonnen != null)
                {
                    OpslaanGebouwModelInfoBegonnen(GebouwModelInfo);
                }

                //bepaal de basis naam.
                var lPosLaatsteBackslash = ModelPad.LastIndexOf('.');
                // The name is derived the same way as when saving under the current path, but from
                // the new path. ProjectPad is only replaced afterwards, so the model from then on
                // refers to the path it was saved to.
                var lModelPadNaamZonderExtensie = ModelPad.Substring(0, lPosLaatsteBackslash);
                lPosLaatsteBackslash = lModelPadNaamZonderExtensie.LastIndexOf('\\');
                GebouwModelInfo.Naam = lModelPadNaamZonderExtensie.Substring(lPosLaatsteBackslash + 1, lModelPadNaamZonderExtensie.Length - lPosLaatsteBackslash - 1);
                GebouwModelInfo.Omschrijving = GebouwModelInfo.Naam;
                GebouwModelInfo.ProjectPad = ModelPad;
                GebouwModelInfo.ModelOpslaan(ModelPad);
            }
            catch (Exception exception)
            {
                //GebouwmodelController: project opslaan voltooid
                if (OpslaanGebouwModelInfoVoltooid != null)
                {
                    OpslaanGebouwModelInfoVoltooid(GebouwModelInfo);
                }

                ToonCYMELIAExceptionDialog(exception);
            }
            finally
            {
                if (OpslaanGebouwModelInfoVoltooid != null)
                {
                    OpslaanGebouwModelInfoVoltooid(GebouwModelInfo);
                }
            }
        }

        /// <summary>
        /// Opent het project en past bij succes de filters van het projectmodel toe.
        /// </summary>
        private LorsaLin.DhResultaat GebouwModelInfoOpenen()
        {
            //GebouwmodelController: project openen begonnen
            if (OpenenGebouwModelInfoBegonnen != null)
            {
                OpenenGebouwModelInfoBegonnen(GebouwModelInfo);
            }

            // The project is opened within the model search context.
            LorsaLin.DhResultaat lResultaat = GebouwModelInfo.Open(Zoektocht.Model, false);

            // The filters are only applied when opening succeeded. The finished event is raised in
            // both cases, so listeners must check the result themselves.
            if (lResultaat.Resultaat)
            {
                ProjectModelPlusFiltersToepassen();
            }

            //GebouwmodelController: project openen voltooid
            if (OpenenGebouwModelInfoVoltooid != null)
            {
                OpenenGebouwModelInfoVoltooid(GebouwModelInfo);
            }

            return lResultaat;
        }

        /// <summary>
        /// Kopieert de waarde van een eigenschap van de parent naar een eigenschap van de items onder een opbouwitem.
        /// </summary>
        /// <param name="parent">Het object waarvan de eigenschap gekopieerd wordt</param>
        /// <param name="eigenschap">De naam van de te kopieren eigenschap</param>
        /// <param name="subOpbouwItemNaam">De naam van het opbouwitem</param>
        /// <param name="subOpbouwItemEigenschap">De naam van de eigenschap van de onderliggende items</param>
        private void KopieerEigenschap(DhObject.DhDbObject parent, string eigenschap, string subOpbouwItemNaam, string subOpbouwItemEigenschap)
        {
            // Only the first property with a matching name is copied. If the property does not
            // exist, the sub-items stay untouched.
            DhObject.DhItem lItem = parent.Items.Cast<DhObject.DhItem>().FirstOrDefault(item => item.Naam == eigenschap);
            if (lItem != null)
            {
                UpdateSubOpbouwItem(parent, subOpbouwItemNaam, subOpbouwItemEigenschap, lItem.Waarde);
            }
        }

        private void KopieerEigenschap(DhObject.DhDbObject parent, string subOpbouwItemNaam, string subOpbouwItemEigenschap, object waarde)
        {
            UpdateSubOpbouwItem(parent, subOpbouwItemNaam, subOpbouwItemEigenschap, waarde);
        }

        private void UpdateSubOpbouwItem(DhObject.DhDbObject parent, string subOpbouwItemNaam, string subOpbouwItemEigenschap, object waarde)
        {
            DhObject.DhItemOpbouw lSubOpbouwItem = parent.GeefOpbouwItems().Cast<DhObject.DhItemOpbouw>().FirstOrDefault(opbouwItem => opbouwItem.Naam == subOpbouwItemNaam);

            if (lSubOpbouwItem == null)
            {
                return;
            }

            // The defaults of the build-up item are removed before the values are written to the
            // child objects.
            lSubOpbouwItem.VerwijderDefaults();
            DhObject.DhRelatie lRelatie = lSubOpbouwItem.Relatie;

            if (lRelatie != null)
            {
                // Every object in the relation receives the same value. With an empty or absent
                // relation, nothing is changed and no error occurs.
                for (int j = 0; j < lRelatie.Count; j++)
                {
                    DhObject.DhDbObject lSubItem = parent.Model[lRelatie[j]];
                    GebouwModel.WijzigInstantieEigenschapWaarde(lSubItem.ObjectId, subOpbouwItemEigenschap, waarde);
                }
            }
        }

        /// <summary>
        /// Methode welke alle bouwbesluittoetsen npodig heeft voor het bepalen van mogelijk gewijzigde eigenschappen.
        /// </summary>
        private List<string> GeefAlleRelevanteEigenschappen(Guid instantieId)
        {
            List<BouwbesluitTypeEnum> relevanteBouwbesluitTypes = new List<BouwbesluitTypeEnum>();
            // The Gebouw type stands for the whole collection of checks, so the properties of
            // every active check are gathered. Any other type only looks at its own check.
            if (BouwbesluitType == BouwbesluitTypeEnum.Gebouw)
            {
                relevanteBouwbesluitTypes.AddRange(ActieveBouwbesluitToetsen);
            }
            else
            {
                relevanteBouwbesluitTypes.Add(BouwbesluitType);
            }

            List<string> relevanteEigenschappen = new List<string>();
            for (int j = 0; j < relevanteBouwbesluitTypes.Count; j++)
            {
                foreach (string eigenschap in GeefRelevanteEigenschappen(instantieId, relevanteBouwbesluitTypes[j]))
                {
                    // Several checks can need the same property. Each name is therefore kept once,
                    // in the order it was first found.
                    if (!relevanteEigenschappen.Contains(eigenschap))
                        relevanteEigenschappen.Add(eigenschap);
                }

            }

            return relevanteEigenschappen;
        }

        /// <summary>
        /// Rond een getal af volgens de wiskunde
        /// </summary>
        /// <param name="getal">getal wat wordt afgerond</param>
        /// <param name="aantalDecimalen">aantal decimalen waarop de afronding moet</param>
        /// <returns>geeft het afgeronde getal terug</returns>
        private static double Afronden(double getal, int aantalDecimalen)
        {
            // Math.Round without a MidpointRounding argument rounds halves to the nearest even
            // number. So 2.345 can become 2.34, and 0.125 becomes 0.12.
            return Math.Round(getal, aantalDecimalen);
        }

        private double BepaalHoek(List<OptelItem> positieOptelItems)
        {
            var result = 0.0;
            if (positieOptelItems == null || positieOptelItems.Count == 0)
            {
                return result;
            }
            // Only the first item of the first OptelItem is read. Other positions in the list are
            // ignored. If that item is not a DhMeetwaarde, or it has no content, the result is 0.
            DhBerichtenService.DhMeetwaarde lMeetwaarde = positieOptelItems[0].Items.First() as DhBerichtenService.DhMeetwaarde;
            if (lMeetwaarde != null && lMeetwaarde.Inhoud != null && lMeetwaarde.Inhoud.Container != null)
            {
                DhGeometrie.DhGeGeometrie lGeoMeetwaarde = lMeetwaarde.Inhoud.Container;
                result = BepaalHoek(lGeoMeetwaarde);
            }

            return result;
        }

        /// <summary>
        /// The comparison is inclusive: a difference exactly equal to fuzz still counts as equal.
        /// </summary>
        private bool fequal(double i, double j, double fuzz)
        {
            if ((fuzz >= Math.Abs(i - j)))
                return true;
            else
                return false;
        }

        private double BepaalHoek(DhGeometrie.DhGeGeometrie geoMeetWaarde)
        {
            var result = 0.0;
            //***************Begin: Nieuw gedeelte om de richting te bepalen op basis van polylijn
            if (geoMeetWaarde == null)
                return result;

            // Only the first 2.5D element counts, and only if it is a 1D element. For any other
            // geometry the angle stays 0, which cannot be told apart from a real direction along
            // the X-axis.
            if (geoMeetWaarde.Model2D5.Count > 0)
            {
                DhGeometrie.DhGe1DElement dhGe1DElement = geoMeetWaarde.Model2D5[0] as DhGeometrie.DhGe1DElement;
                if (dhGe1DElement != null && dhGe1DElement.Polylijn.Count > 0)
                {
                    // The direction runs from the start point to the end point of the first
                    // polyline, so reversing the polyline changes the angle by 180 degrees. The
                    // angle is measured from the positive X-axis with y counter-clockwise: (0,1)
                    // gives 90 and (-1,0) gives 180.
                    DhGeometrie.DhGeRichting richting = new DhGeometrie.DhGeRichting(dhGe1DElement.Polylijn.GeefStartPunt(), dhGe1DElement.Polylijn.GeefEindPunt());

                    // bepaal hoek t.o.v. de X-as
                    result = Math.Atan2(richting.y, richting.x) * (180 / Math.PI);
                    // Atan2 returns degrees in (-180, 180]. Negative results are mapped onto the
                    // full circle, so -90 becomes 270 and -0.5 becomes 359.5.
                    if (result < 0.0)
                    {
                        result = 360 - Math.Abs(result);
                    }
                    // Atan2 can give a value a hair below 360 for a direction just under the
                    // positive X-axis, for example 359.995. Anything within 0.01 of 360 is folded
                    // back to 0, so callers get the range [0, 360) without near-duplicate values
                    // for the same direction.
                    if (fequal(result, 360.0, 0.01))
                    {
                        result -= 360;
                    }
                }
            }
            //***************Eind: Nieuw gedeelte om de richting te bepalen op basis van polylijn
            return result;
        }

        /// <summary>
        /// Zet de naam van een bouwbesluittype om naar de enumwaarde; standaard Gebouw.
        /// </summary>
        /// <param name="bouwbesluitType">De naam van het bouwbesluittype (hoofdletterongevoelig)</param>
        /// <returns>Het bouwbesluittype</returns>
        private BouwbesluitTypeEnum GeefBouwbesluitType(string bouwbesluitType)
        {
            BouwbesluitTypeEnum gevondenType = BouwbesluitTypeEnum.Gebouw;
            if (!Enum.TryParse<BouwbesluitTypeEnum>(bouwbesluitType, true, out gevondenType))
            {
                gevondenType = BouwbesluitTypeEnum.Gebouw;
            }
            return gevondenType;
        }


        /// <summary>
        /// Roept het InstantieVeranderd event aan.
        /// </summary>
        private void OnInstantieVeranderd(DhObject.DhInstantie instantie)
        {
            if (InstantieVeranderd != null)
            {
                InstantieVeranderd(instantie);
            }
        }

        /// <summary>
        /// Stuurt de informatie van een DhBasisUitzondering naar de debug console.
        /// </summary>
        /// <param name="exception">De uitzondering waarvan de melding afgedrukt dient te worden.</param>
        /// <param name="melding">Omschrijving van de informatie</param>
        [System.Diagnostics.Conditional("DEBUG_UIT")]
        private static void SchrijfNaarConsole(LorsaLin.DhException exception, string melding)
        {
            // The message is used as a format string with the exception text as {0}. Braces that
            // are meant literally in the message must be doubled.
            System.Console.WriteLine(string.Format(melding, exception.Message));
        }

        /// <summary>
        /// Stuurt een melding naar de debug console.
        /// </summary>
        /// <param name="melding">Omschrijving van de informatie</param>
        [System.Diagnostics.Conditional("DEBUG_UIT")]
        private static void SchrijfNaarConsole(string melding)
        {
            System.Console.WriteLine(string.Format(melding));
        }
    }
}
