namespace CYMELIA.Gebouw {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows.Forms;
    using System.IO;

    using LorsaLin;
    using DhBerichtenService;
    using TorleVel;
    using DhDocument;
    using DorviNo;
    using DhGebouwModel;
    using DhGeometrie;
    using DhObject;
    using DhCufDef;

    using CYMELIA.Diversen;
    using CYMELIA.Gebouwmodel.Controller;
    using CYMELIA.RegelgevingDienst;
    using CYMELIA.Gebouwmodel;

    /// <summary>
    /// Bevat de functies die nodig en benodigd zijn op het dhgebouwmodel model.
    /// </summary>
    public partial class DhGebouwController {

        #region OfflineFunctionaliteit

        /// <summary>
        /// Verwerk de gemeten data voor opname in de database.
        /// </summary>
        /// <param name="gemetenInstantie">De gemeten instantie, waarvan de data is binnengehaald.</param>
        /// <param name="gemetenWaarden">De waarden die gemeten zijn, voor deze instantie.</param>
        /// <param name="totaal">De totaal waarde die set gemeten is bij deze instantie.</param>
        /// <returns>Of er een meetwaarde verwerkt is.</returns>
        public bool VerwerkMeetWaarde(DhInstantie gemetenInstantie, List<OptelItem> gemetenWaarden, double totaal, out DhBasisGuidLijst gewijzigdeInstantieIds) {
            gewijzigdeInstantieIds = new DhBasisGuidLijst();

            List<string> overeenkomstigeEigenschappen = new List<string>() {"gebruiksoppervlakte", "bouwbesluit oppervlakte", "oppervlakte", "vloeroppervlakte", "netto vloeroppervlakte", "hoogte", "inhoud", "netto inhoud", "bruto inhoud" };

            if (gemetenWaarden == null || gemetenWaarden.Count == 0) {
                // Het element is niet gemeten, waardoor niets meer toe te kennen valt.
                if (!MetingenControlerenActief) {
                    // Measurement data is only cleared while measurement checking is off.
                    GebouwModel.WijzigInstantieLokatieMeetData(gemetenInstantie.ObjectId, "");
                }

                // Wis de huidige lokatie van het element, waarna er suspect elementen met
                // diezelfde id verwijderd worden.
                GebouwModel.WijzigInstantieLokatie(gemetenInstantie.ObjectId, new DhGe0DElement());

                try {
                    // Wis de waarden van de oppervlakten van dit element, want deze zullen namelijk
                    // door oude gemeten waarden foutief blijven onthouden worden.
                    foreach (string teWijzigenEigenschap in overeenkomstigeEigenschappen) {
                        // The property is only cleared when none of the properties with this name
                        // has measurement data; if one does, it is left alone.
                        if (gemetenInstantie.Items.OfType<DhItemEigenschap>().Where((DhItemEigenschap eigenschap) => {
                            return eigenschap.Naam == teWijzigenEigenschap
                                && !String.IsNullOrEmpty(eigenschap.MeetFlexData);
                        }).ToList().Count == 0) {
                            // Het object bevat niet de eigenschap die moet worden aangepast of deze eigenschap
                            // bevat geen meetdata die moet worden verwijderd,
                            // dus de gemeten waarde blijft bestaan.
                            GebouwModel.WijzigInstantieEigenschapWaarde(gemetenInstantie.ObjectId, teWijzigenEigenschap, null);
                        }
                    }
                }
                catch {
                }

                return true;
            }

            // The measured area comes in mm2; dividing by 1e6 gives m2, e.g. 12,500,000 mm2
            // becomes 12.5 m2.
            double totaalOmgezet = MeetUtils.TotaalWaarde(gemetenWaarden, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhOppervlakte) / 1e6; // Gemeten waarde is in mm2, gewenst oppervlak is in m2.
            // De via DimX geplaatste 3D-elementen worden naar een beheersbaar systeem omgezet in HDH.
            DhGe3DElement element3D;
            VerwerkGemetenGeometrie(gemetenInstantie, gemetenWaarden, out element3D);

            bool result = false;

            // We werken alleen dingen bij als we een geldige 2d plint hebben, omdat
            // plint-loze elementen waarschijnlijk 1D lasten hebben.
            if (element3D.Buitenkant.Oppervlakken.Count > 0) {
                DhGeGeometrie geometrie = new DhGeGeometrie();
                geometrie.Model2D5.Add(element3D);

                try {
                    GebouwModel.WijzigInstantieLokatie(gemetenInstantie.ObjectId, element3D);
                    result = true;
                }
                catch (DhException) {
                    //Ignoreren.
                }

                // A measured area of exactly zero is treated as not measured, and the area is
                // computed from the geometry instead.
                if (totaalOmgezet == 0) {
                    // Berken zelf het oppervlak als het niet op direct gemeten is.
                    totaalOmgezet = BepaalOppervlakte(geometrie);
                }

                Nullable<double> okHoogteVanHetPeil = null;
                // Bepaal de laagste gemeten hoogte ten opzichte van het peil.
                if (gemetenWaarden.Any((OptelItem waarde) => {
                    return waarde.Items.Count == 2;
                })) {
                    okHoogteVanHetPeil = GeefAfgerondeWaarde(gemetenWaarden.Where((OptelItem waarde) => {
                            return waarde.Items.Count == 2;
                        }).Select((OptelItem waarde) => {
                            return waarde.Items[1].GemetenWaardeAlsDouble;
                        }).Min(), 2);
                }
                if (okHoogteVanHetPeil != null && GebouwModel.WijzigInstantieEigenschapWaarde(gemetenInstantie.ObjectId, "o.k. hoogte t.o.v. peil", okHoogteVanHetPeil.Value)) {
                    result = true;
                }

                totaalOmgezet = GeefAfgerondeWaarde(totaalOmgezet, 2);
                totaal = GeefAfgerondeWaarde(totaal, 2);

                // Als het item gemeten is dan is het waarschijnlijk dat de oppervlaktes van dit globale instantie gewijzigd zijn,
                // deze wijzigingen moeten dus doorgevoerd moeten worden.
                var gemetenEigenschap = string.Empty;
                // Only the first measured value decides which property was measured; if it is not
                // a known area or volume name, all properties in the list are written.
                if (overeenkomstigeEigenschappen.Contains(gemetenWaarden[0].Eigenschap)) {
                    gemetenEigenschap = gemetenWaarden[0].Eigenschap;
                }
                foreach (string teWijzigenEigenschap in overeenkomstigeEigenschappen) {
                    if (string.IsNullOrEmpty(gemetenEigenschap) || gemetenEigenschap == teWijzigenEigenschap) {
                        double nieuwEigenschapsWaarde = totaalOmgezet;
                        // Volume properties get the passed-in total, all others get the area in
                        // m2.
                        if (teWijzigenEigenschap.Contains("inhoud")) {
                            nieuwEigenschapsWaarde = totaal;
                        }
                        if (GebouwModel.WijzigInstantieEigenschapWaarde(gemetenInstantie.ObjectId, teWijzigenEigenschap, nieuwEigenschapsWaarde)) {
                            result = true;
                        }
                    }
                }

                if (BepaalElementHoogte(gemetenInstantie)) {
                    result = true;
                }

                // Is het een GBO?
                if (RegelgevingDienst.IsGBO(GebouwModel, gemetenInstantie.ObjectId)) {
                    if (VerwerkGboOppervlakte(gemetenInstantie, element3D, gewijzigdeInstantieIds)) {
                        result = true;
                    }
                }
                // Is het een gebruiksfunctie?
                else if (GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, gemetenInstantie.ObjectId)) {
                    if (VerwerkGebruiksfunctiesOppervlakte(gemetenInstantie, element3D)) {
                        result = true;
                    }
                    // Voor GfProcessen is het van belang de gemeenschappelijke functie te bepalen, aangezien deze gekoppeld moeten zijn.
                    Guid gemeenschappelijkeFunctieGuid = Guid.Empty;
                    if (RegelgevingDienst.IsGemeenschappelijkeFunctie(GebouwModel, gemetenInstantie.ObjectId)) {
                        gemeenschappelijkeFunctieGuid = gemetenInstantie.ObjectId;
                    } else {
                        DhBasisGuidLijst aatGfProcessen = GeefGboObjecten(gemetenInstantie.ObjectId);
                        // Takes the first GBO object; without one there is no shared function.
                        if (aatGfProcessen.Count > 0)
                            gemeenschappelijkeFunctieGuid = GeefGemeenschappelijkFunctie(aatGfProcessen[0]);
                    }
                    if (gemeenschappelijkeFunctieGuid != Guid.Empty && VerwerkGemeenschappelijkeFunctie(gemeenschappelijkeFunctieGuid)) {
                        result = true;
                    }
                }
                // Is het een energieprestatiegroep?
                else if (RegelgevingDienst.IsRekenzone(GebouwModel, gemetenInstantie.ObjectId)) {
                    if (VerwerkEnergiePrestatieGroepOppervlakte(gemetenInstantie, element3D)) {
                        result = true;
                    }
                }
                // Is het een brandcompartiment?
                else if (GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, gemetenInstantie.ObjectId) ||
                    GebouwModelDataExtractor.IsSubBrandcompartiment(GebouwModel, gemetenInstantie.ObjectId) ||
                    GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(GebouwModel, gemetenInstantie.ObjectId)) {
                    if (VerwerkBrandcompartimentOppervlakte(gemetenInstantie, element3D)) {
                        result = true;
                    }
                }
                // Is het een verblijfsgebied of een GO gebied?
                else if (GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, gemetenInstantie.ObjectId) ||
                    RegelgevingDienst.IsFunctiegebied(GebouwModel, gemetenInstantie.ObjectId) ||
                    GebouwModelDataExtractor.IsRestgebied(GebouwModel, gemetenInstantie.ObjectId) ||
                    GebouwModelDataExtractor.IsRuimte(GebouwModel, gemetenInstantie.ObjectId)) {

                    // Is het een verblijfsgebied?
                    if (GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, gemetenInstantie.ObjectId) && VerwerkGOGebiedenOppervlakte(gemetenInstantie, element3D)) {
                        result = true;
                    }
                    VerwerkGebied(gemetenInstantie.ObjectId);

                    // Resetten van de vloerhoogtes.
                    if (!GebouwModelDataExtractor.IsRestgebied(GebouwModel, gemetenInstantie.ObjectId) && UpdateVloerhoogteMeetniveauEnPeil(gemetenInstantie, element3D)) {
                        result = true;
                    }

                    // Is het een ruimte?
                    if (GebouwModelDataExtractor.IsRuimte(GebouwModel, gemetenInstantie.ObjectId)) {
                        if (VerwerkRuimte(gemetenInstantie.ObjectId)) {
                            result = true;
                        }
                    }
                }
                // Is het een vluchtroute?
                else if (RegelgevingDienst.IsVluchtroute(GebouwModel, gemetenInstantie.ObjectId)) {
                    if (VerwerkVluchtroute(gemetenInstantie, element3D)) {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maakt een nieuw projectmodel aan. Dit project wordt rtijdelijk bijgehouden, tot het
        /// daadwerkelijk wordt opgeslagen.
        /// </summary>
        public bool ProjectModelNieuw()
        {
            return ProjectModelNieuw(false, true, string.Empty, false);
        }

        /// <summary>
        /// Maakt een nieuw projectmodel aan. Dit project wordt rtijdelijk bijgehouden, tot het
        /// daadwerkelijk wordt opgeslagen.
        /// </summary>
        /// <param name="initieelGebouwMakenViaWizard">Geeft aan of er automatisch een wizard geopend moet worden waarin gebouwen gerealiseerd kunnen worden.</param>
        public bool ProjectModelNieuw(bool initieelGebouwMakenViaWizard)
        {
            return this.ProjectModelNieuw(initieelGebouwMakenViaWizard, true, string.Empty, false);
        }

        /// <summary>
        /// Maakt een nieuw projectmodel aan. Dit project wordt rtijdelijk bijgehouden, tot het
        /// daadwerkelijk wordt opgeslagen.
        /// </summary>
        /// <param name="initieelGebouwMakenViaWizard">Geeft aan of er automatisch een wizard geopend moet worden waarin gebouwen gerealiseerd kunnen worden.</param>
        /// <param name="maakDirectDatabaseAan">Geeft aan of er direct een database aan moet worden gemaakt. Indien het aangegeven project al bestaat, dan wordt hier geen nieuw project van gemaakt.</param>
        public bool ProjectModelNieuw(bool initieelGebouwMakenViaWizard, bool maakDirectDatabaseAan, string padLokatie, bool isAchtergrond)
        {
            string padOfTijdelijkPad = string.IsNullOrEmpty(padLokatie) ? GeefTijdelijkProjectPad() : padLokatie;

            bool result = false;
            bool maakNieuweDatabase = false;
            // A new model info is made when there is none, or when no database is to be made at
            // once; unsaved changes to the open project are saved and closed first.
            if (this.GebouwModelInfo == null || maakDirectDatabaseAan == false) {
                if (this.GebouwModelInfo != null && this.GebouwModelInfo.WijzigStatus != eWijzigStatus.DhOnbepaald) {
                    this.GeopendProjectOpslaan();
                    this.GebouwModelInfo.Sluiten();
                }
                if (maakDirectDatabaseAan) {
                    this.GebouwModelInfo = new DhGebouwModelInfo(padOfTijdelijkPad, Zoektocht.DBProjectID);
                    maakNieuweDatabase = true;
                } else {
                    this.GebouwModelInfo = new DhGebouwModelInfo(Zoektocht.Model);
                }
            }
            else {
                // A temporary project that is already open is not given a new database; its main
                // instances are deleted instead, so the open model is reused empty.
                if (maakDirectDatabaseAan == true && !(IsTijdelijkProject(this.GebouwModelInfo.ProjectPad) && this.GebouwModel != null && this.GebouwModel.HeeftModelGeopend)) {
                    maakNieuweDatabase = true;
                    this.GebouwModelInfo.BronMagazijnId = Zoektocht.DBProjectID;
                }
                else {
                    // Verwijder alle hoofdinstanties met hun subinstanties.
                    DhBasisGuidLijst hoofdInstanties = GeefHoofdInstanties();

                    SuspendUpdate = true;
                    SuspendSelection = false;
                    foreach (Guid itm in hoofdInstanties) {
                        VerwijderInstantieDiep(itm, true);
                    }
                    SuspendSelection = false;
                    SuspendUpdate = false;
                }
            }

            if (maakNieuweDatabase) {
                if (this.NieuwGebouwModelInfoBegonnen != null) {
                    this.NieuwGebouwModelInfoBegonnen();
                }
                result = this.GebouwModelInfo.Nieuw(Zoektocht.Model, padOfTijdelijkPad).Resultaat;
                if (this.NieuwGebouwModelInfoVoltooid != null) {
                    this.NieuwGebouwModelInfoVoltooid();
                }
            }
            // Cancelling the wizard still counts as success, and the model is marked unchanged so
            // no save prompt follows.
            if (initieelGebouwMakenViaWizard && ToonGebouwModelWizardDialog(this.GebouwModelInfo) != DialogResult.OK) {
                result = true;
                this.GebouwModel.ZetModelWijzigStatus(eWijzigStatus.DhOnbepaald);
                this.GebouwModelInfo.GebouwType = default(DhGebouwModelInfo.GebouwTypeEnum);
            }

            this.OnProjectVeranderd();
            // Testen opnieuw toepassen.
            this.HerstelAlleBouwbesluitToetsen();

            this.IsAchtergrondProject = isAchtergrond;

            return result;
        }

        /// <summary>
        /// Geeft een pad voor een tijdelijk project.
        /// </summary>
        /// <returns>De pad van het tijdelijke project.</returns>
        private string GeefTijdelijkProjectPad()
        {
            // Builds a path like <temp>\<random>\<random>.hdh; the extension of each random name
            // is removed so it can be used as a folder name and a base name.
            string pathID = Path.GetTempPath();
            string projectID = Path.GetRandomFileName();

            int i = projectID.LastIndexOf('.');
            if (i >= 0)
            {
                projectID = Path.Combine(pathID, projectID.Substring(0, i));
            }
            else
            {
                projectID = Path.Combine(pathID, projectID);
            }          

            // Sets the global current project to the new temp folder as a side effect.
            LorsaLin.DhConfiguratie.HuidigProject = projectID;
            
             
            string DBName = Path.GetRandomFileName();
            int j = DBName.LastIndexOf('.');

            if (j >= 0)
            {
                DBName = (DBName.Substring(0, j));
            }

            DBName = DBName + ".hdh";

            string padOfTijdelijkPad = projectID + "\\" + DBName;

            return padOfTijdelijkPad;
        }

        /// <summary>
        /// Opslaan bestaand, indien er nog geen opgeslagen bestand bestaat wordt het opslaan als-dialoog geopend.
        /// </summary>
        public void ProjectModelOpslaan()
        {
            if (this.GebouwModelInfo == null) {
                return;
            }

            string nieuwePad = string.Empty;
            // A temporary project has no real location yet, so saving asks for one; otherwise a
            // copy of the current file is first put in the backup folder next to it.
            if (IsTijdelijkProject(this.GebouwModelInfo.ProjectPad)) {
                nieuwePad = ToonOpslaanDialoog(false);
            }
            else {
                if (String.IsNullOrEmpty(this.GebouwModelInfo.ProjectModelPad)) {
                    return;
                }

                // Maak een backup van het HDH bestand.
                FileInfo fileInfo = new FileInfo(this.GebouwModelInfo.ProjectPad);
                string mapLokatie = string.Format("{0}\\{1}", fileInfo.DirectoryName, cNaamHdhBackupMap);
                
                if (!Directory.Exists(mapLokatie)) {
                    // De backup map bestaat nog niet, dus deze aanmaken.
                    Directory.CreateDirectory(mapLokatie);
                }

                // Assumes the file name has an extension; without a dot Substring gets -1 and
                // throws.
                string naamBestand = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf('.'));
                string backupBestand = string.Format("{0}_{1}{2}", naamBestand, cNaamHdhProjectVorigeVersie, fileInfo.Extension);

                // Characters that are not valid in file names are replaced by '-' so the backup
                // name can be written.
                if (backupBestand.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {
                    foreach (char teVervangenKarakter in Path.GetInvalidFileNameChars()) {
                        backupBestand = backupBestand.Replace(teVervangenKarakter, '-');
                    }
                }

                string doelLokatie = string.Format("{0}\\{1}", mapLokatie, backupBestand);
                this.GebouwModelInfo.MaakKopieProjectModel(doelLokatie);
            }

            // Als String.Empty is terug gegeven dan is er geen ander pad dan het originele pad.
            if (!String.IsNullOrEmpty(nieuwePad) && nieuwePad.Length > 0) {
                string oudePad = this.GebouwModelInfo.ProjectPad;
                this.GebouwModelInfo.ProjectPad = nieuwePad;
                // Saves to the old database before closing it, because the folder is then copied
                // over to the new location.
                this.GebouwModelInfoOpslaan(); // Opslaan in de oude database.
                mLaatsteGebouwModelInfo = nieuwePad;
                this.GebouwModelInfo.Sluiten(); // De oude locatie moet weg, dus moet de database geheel gesloten worden,
                StartToonEigenschappenVerzoek(Guid.Empty);
                FileInfo oudBestand = new FileInfo(oudePad);
                FileInfo nieuwBestand = new FileInfo(nieuwePad);
                string oudeDbPath = oudBestand.FullName.Substring(0, oudBestand.FullName.LastIndexOf('.'));
                string nieuweDbPath = nieuwBestand.FullName.Substring(0, nieuwBestand.FullName.LastIndexOf('.'));

                // An existing folder at the target is deleted first, so the copy does not mix with
                // old files.
                if (Directory.Exists(nieuweDbPath)) {
                    Directory.Delete(nieuweDbPath, true);
                }
                DhGebouwModelInfo.KopieerProjectMap(oudeDbPath, nieuweDbPath);
                this.GebouwModelInfo.ProjectPad = nieuwePad;
                this.GebouwModelInfoOpenen(); // Openen van de nieuwe database locatie.
                this.GebouwModelInfo.WijzigStatus = eWijzigStatus.DhOnbepaald;
            }
            else if (!IsTijdelijkProject(this.GebouwModelInfo.ProjectPad)) {
                this.GebouwModelInfoOpslaan();
            }

            this.OnProjectVeranderd();
        }

        /// <summary>
        /// Opent het dialoogscherm voor opslaan als.
        /// </summary>
        /// <param name="opslaanAls">Als false, dan gebruiken als titel "opslaan" en "Hoe hebt u uw project ... opgeslagen?";
        ///                                              bij true titel opslaanAls en "Geef locatie waar het HDH bestand opgeslagen moet worden"</param>
        /// <returns>De gekozen pad waar het project opgeslagen kan worden.</returns>
        private string ToonOpslaanDialoog(bool opslaanAls)
        {
            return ToonProjectOpslaanDialoog(opslaanAls, string.Empty);
        }

        /// <summary>
        /// Geeft aan of het huidige geopende project een project projectmodel is.
        /// </summary>
        /// <returns>True indien het projectmodel een tijdelijk project is, anders false.</returns>
        public static bool IsTijdelijkProject(string projectPad)
        {
            // A project counts as temporary when its path contains the system temp path anywhere,
            // not only at the start.
            if (projectPad.IndexOf(Path.GetTempPath()) >= 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Geeft AL het ongebruikte elementen in een gebouw terug.
        /// </summary>
        /// <returns>Een lijst met de interne id's van de ongebruikte elementen.</returns>
        public DhBasisGuidLijst GeefAlleOngebruikteElementen(BouwbesluitTypeEnum BouwbesluitBerekeningType) {
            DhBasisGuidLijst alleInstantiesBuitenhuidIds = GebouwModel.GeefAlleInstanties();

            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();

            if (regelgevingDienst != null) {
                DhBasisGuidLijst alleBouwbesluitInstantiesIds = regelgevingDienst.GeefDeelObjectIds(BouwbesluitBerekeningType.ToString());
                DhBasisGuidLijst alleBouwbesluitInstantiesBuitenhuidIds = GebouwModel.GeefAlleInstanties(alleBouwbesluitInstantiesIds);

                // The list is changed in place and returned, so its content depends on whether a
                // regulation service is present.
                BepaalOngebruikteInstanties(alleInstantiesBuitenhuidIds, alleBouwbesluitInstantiesBuitenhuidIds);
            }

            return alleInstantiesBuitenhuidIds;

        }

        /// <summary>
        /// Selecteert een instantie in het gebouwmodel.
        /// </summary>
        /// <param name="toonInstantie">De te selecteren instanties.</param>
        public void SelecteerInstantie(DhInstantie toonInstantie) {
            if (this.InstantieSelecteren != null) {
                this.InstantieSelecteren(toonInstantie);
            }
        }

        public void SelecteerInstantie(Guid instantieId) {
            if (instantieId != Guid.Empty && this.HeeftModelGeopend) {
                DhInstantie instantie = GebouwModel.GeefInstantie(instantieId);
                this.SelecteerInstantie(instantie);
            }
        }

        public void ProjectModelOpslaanAls(string nieuweProjectPad, bool opruimenAlleMeetingen = false) {
            if (string.IsNullOrEmpty(nieuweProjectPad)) {
                return;
            }

            // Saving to the current path takes the normal save route, including the backup.
            if (nieuweProjectPad == this.GebouwModelInfo.ProjectPad) {
                this.ProjectModelOpslaan();
            } else {

                if (opruimenAlleMeetingen) {
                    OpruimenAlleMetingen();
                }

                this.GebouwModelInfoOpslaan(nieuweProjectPad);
                mLaatsteGebouwModelInfo = nieuweProjectPad;
            }
        }

        /// <summary>
        /// Zoekt en vervangt een gewijzigde opbouw.
        /// </summary>
        /// <param name="EigItm"></param>
        /// <param name="oudeInstantie"></param>
        /// <param name="nieuweInstantie"></param>
        public void VoorAlleWijzigOpbouw(DhItemOpbouw EigItm, DhInstantie oudeInstantie, DhInstantie nieuweInstantie) {
            if (GebouwModelUIFactory == null) {
                return;
            }

            ZoekEnVervang(EigItm, oudeInstantie, nieuweInstantie);
        }

        /// <summary>
        /// Zoekt en vervangt een gewijzigde itemwaarde.
        /// </summary>
        /// <param name="EigItm"></param>
        /// <param name="OudeItemWaarde"></param>
        /// <param name="NieuweItemwaarde"></param>
        public void VoorAlleWijzigItemWaarde(DhItemEigenschap EigItm, object OudeItemWaarde, object NieuweItemwaarde) {
            if (GebouwModelUIFactory == null) {
                return;
            }
            ZoekEnVervang(EigItm, OudeItemWaarde, NieuweItemwaarde);

            DhModel mod = EigItm.Model;
            DhModel BasisMod = Zoektocht.Model;
        }

        /// <summary>
        /// Geeft de ruimtescheider van een instantie terug.
        /// </summary>
        /// <param name="instantieId">De id van een BGT functie.</param>
        /// <returns>De waarde van de ruimtescheider.</returns>
        public int GeefRuimteScheiderEigenschapsWaarde(Guid instantieId) {
            return GebouwModel.GeefInstantieEigenschapWaarde<int>(instantieId, "ruimtescheider", 0);
        }

        /// <summary>
        /// Controleert of opgegeven Verblijfsruimte een gsVerblijfsruimte is in het model
        /// </summary>
        /// <param name="verblijfsruimteId">De ID van de verblijfsruimte</param>
        /// <returns>Of het om een gsVerblijfsruimte gaat</returns>
        public bool IsVerblijfsruimte(Guid verblijfsruimteId) {
            return GebouwModelDataExtractor.IsVerblijfsruimte(GebouwModel, verblijfsruimteId);
        }

        /// <summary>
        /// Controleert of opgegeven Verblijfsgebied een gsVerblijfsgebied is in het model
        /// </summary>
        /// <param name="verblijfsgebiedId">De ID van het verblijfsgebied</param>
        /// <returns>Of het om een gsVerblijfsgebied gaat</returns>
        public bool IsVerblijfsgebied(Guid verblijfsgebiedId) {
            return GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, verblijfsgebiedId);
        }

        /// <summary>
        /// Geeft aan of de opgegeven gebruiksfuncties woonfuncties zijn.
        /// </summary>
        /// <param name="gebruiksfunctieId">De id van het te controleren instantie.</param>
        /// <returns></returns>
        public bool IsWoonfunctie(Guid gebruiksfunctieId) {
            return GebouwModelDataExtractor.IsWoonfunctie(GebouwModel, gebruiksfunctieId);
        }

        /// <summary>
        /// Bepaalt of de opgegeven gebruiksfunctie een bijeenkomstfunctie is.
        /// </summary>
        /// <param name="gebruiksfunctieId">De te vergelijken instantie id van een gsGebruiksfunctie.</param>
        /// <returns>True ingeval de gebruiksfunctie een bijeenkomfunctie is, alle overige gevallen false.</returns>
        public bool IsBijeenkomstfunctie(Guid gebruiksfunctieId) {
            return GebouwModelDataExtractor.IsBijeenkomstfunctie(GebouwModel, gebruiksfunctieId);
        }

        /// <summary>
        /// Geeft aan of de opgegeven gebruiksfunctie een bijeenkomstfunctie is voor kinderopvang.
        /// </summary>
        /// <param name="gebruiksfunctieId">De te vergelijken instantie id van een gsGebruiksfunctie.</param>
        /// <returns>True ingeval de gebruiksfunctie een kinderopvang is, alle overige gevallen false.</returns>
        public bool IsBijeenkomstfunctieVoorKinderopvang(Guid gebruiksfunctieId) {
            return GebouwModelDataExtractor.IsBijeenkomstfunctieKinderopvang(GebouwModel, gebruiksfunctieId);
        }

        /// <summary>
        /// De oppervlakten van enegrie prestatie groep en de ruimtegroepen en zones erin.
        /// </summary>
        /// <param name="instantie">De gemeten instantie.</param>
        /// <param name="element3D">De gemeten element.</param>
        /// <returns>True ingeval deze succesvol bepaald kon worden by de EpGroep en ZONE-KLASSE, false in alle overige gevallen.</returns>
        public bool VerwerkEnergiePrestatieGroepOppervlakte(DhInstantie instantie, DhGe3DElement element3D) {
            bool isVerwerkt = false;

            DhBasisGuidLijst epGebieden = GeefGboObjecten(instantie.ObjectId);
            // Only the first GBO object is used; an empty list means nothing is processed.
            if (epGebieden.Count > 0 && GebouwModel.BestaatInstantie(epGebieden[0])) {
                isVerwerkt = VerwerkDoorsnedeGORuimtegroepen(instantie, element3D, epGebieden[0]);

                // Koppel de gebruiksfuncties van het bijbehorende GBO automatisch.
                DhBasisGuidLijst gebruiksfuncties = GeefGebruiksfunctieIds(epGebieden[0]);
                int totaalAantalPersonen = 0;
                if (AutomatischKoppelenGebruiksfuncties(instantie, element3D, gebruiksfuncties, out totaalAantalPersonen)) {
                    isVerwerkt = true;
                }
            }
            return isVerwerkt;
        }


        /// <summary>
        /// De oppervlakten van brandcompartiment en de ruimtegroepen en ruimtes erin.
        /// </summary>
        /// <param name="instantie">De gemeten instantie.</param>
        /// <param name="element3D">De gemeten element.</param>
        /// <returns>True ingeval deze succesvol bepaald kon worden by het Brandcompartiment, false in alle overige gevallen.</returns>
        public bool VerwerkBrandcompartimentOppervlakte(DhInstantie instantie, DhGe3DElement element3D) {
            bool isVerwerkt = false;

            DhBasisGuidLijst brandComps = GeefGboObjecten(instantie.ObjectId);
            if (brandComps.Count > 0 && GebouwModel.BestaatInstantie(brandComps[0])) {
                isVerwerkt = VerwerkDoorsnedeGORuimtegroepen(instantie, element3D, brandComps[0]);

                // Het aantal personen van het brandcompartiment volgt uit de automatisch gekoppelde gebruiksfuncties.
                DhBasisGuidLijst gebruiksfuncties = GeefGebruiksfunctieIds(brandComps[0]);
                int totaalAantalPersonen = 0;
                if (AutomatischKoppelenGebruiksfuncties(instantie, element3D, gebruiksfuncties, out totaalAantalPersonen)) {
                    // On success the result comes only from writing the people count, so a failed
                    // write turns the earlier true back to false.
                    isVerwerkt = WijzigAantalPersonen(instantie.ObjectId, totaalAantalPersonen);
                }

                // Ook van alle ruimtes aan te passen.
                DhBasisGuidLijst component = new DhBasisGuidLijst();
                component.Add(instantie.ObjectId);
                

                foreach (Guid ruimte in GebouwModel.GeefAlleRuimtes()) {
                    if (SnuffelRuimteOfRuimtegroep(ruimte, component, true, false)) {
                        isVerwerkt = true;
                    }
                }

                DhBasisGuidLijst brandcompartimentenLijst;
                DhBasisGuidLijst subBrandcompartimentenLijst;
                DhBasisGuidLijst beschermdeSubBrandcompartimentenLijst;
                GebouwModelDataExtractor.GeefAlleBrandcompartimenten(GebouwModel, false, out brandcompartimentenLijst, out subBrandcompartimentenLijst, out beschermdeSubBrandcompartimentenLijst);

                if (GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, instantie.ObjectId)) {
                    // Van alle sub brandcompartimenten.
                    foreach (Guid subBrandcompartiment in subBrandcompartimentenLijst) {
                        if (SnuffelRuimteOfRuimtegroep(subBrandcompartiment, component, true, true)) {
                            isVerwerkt = true;
                        }
                    }

                    // Ook van alle vluchtroutes aan te passen.
                    foreach (Guid vluchtroute in GeefVluchtRoutes(instantie.ObjectId)) {
                        if (SnuffelRuimteOfRuimtegroep(vluchtroute, component, true, true)) {
                            isVerwerkt = true;
                        }
                    }
                }

                if (GebouwModelDataExtractor.IsSubBrandcompartiment(GebouwModel, instantie.ObjectId)) {
                    // Van alle brandcompartimenten.
                    foreach (Guid brandcompartiment in brandcompartimentenLijst) {
                        DhBasisGuidLijst brandCompartimentIds = new DhBasisGuidLijst();
                        brandCompartimentIds.Add(brandcompartiment);
                        // Here the measured instance itself is checked against each fire
                        // compartment, the reverse of the calls above that use component.
                        if (SnuffelRuimteOfRuimtegroep(instantie.ObjectId, brandCompartimentIds, true, true)) {
                            isVerwerkt = true;
                        }
                    }

                    // Van alle Beschermde sub brandcompartimenten.
                    foreach (Guid beschermdBrandcompartiment in beschermdeSubBrandcompartimentenLijst) {
                        if (SnuffelRuimteOfRuimtegroep(beschermdBrandcompartiment, component, true, true)) {
                            isVerwerkt = true;
                        }
                    }
                }

                if (GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(GebouwModel, instantie.ObjectId)) {
                    // Van alle sub brandcompartimenten.
                    foreach (Guid subBrandcompartiment in subBrandcompartimentenLijst) {
                        DhBasisGuidLijst brandCompartimentIds = new DhBasisGuidLijst();
                        brandCompartimentIds.Add(subBrandcompartiment);
                        if (SnuffelRuimteOfRuimtegroep(instantie.ObjectId, brandCompartimentIds, true, true)) {
                            isVerwerkt = true;
                        }
                    }
                }
            }
            return isVerwerkt;
        }

        /// <summary>
        /// Koppelt het gebied automatisch aan de brandcompartimenten van het bijbehorende GBO.
        /// </summary>
        /// <param name="gebiedId"></param>
        /// <param name="element3DGebied"></param>
        /// <param name="isExtrusieElement"></param>
        /// <returns></returns>
        public bool VerwerkGebied(Guid gebiedId, DhGe3DElement element3DGebied, bool isExtrusieElement) {
            bool isVerwerkt = false;

            DhBasisGuidLijst gboVerblijfsGebieden = GeefGboObjecten(gebiedId);
            if (gboVerblijfsGebieden.Count > 0 && GebouwModel.BestaatInstantie(gboVerblijfsGebieden[0])) {
                DhBasisGuidLijst brandCompartimentInstantieIds = GeefBrandCompartimenten(gboVerblijfsGebieden[0]);
                isVerwerkt = AutomatischKoppelenGebiedAanBC(gebiedId, element3DGebied, isExtrusieElement, brandCompartimentInstantieIds);
            }

            return isVerwerkt;
        }

        public bool VerwerkGebied(Guid gebiedId) {
            // Only stay areas and function areas get a people count; other areas return false.
            if (!GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, gebiedId) && !RegelgevingDienst.IsFunctiegebied(GebouwModel, gebiedId)) {
                return false;
            }

            bool isVerwerkt = false;
            // Als het gebied tot een gebruiksfunctie behoort, dan mogen we het bijbehorende aantal personen wijzigen.
            foreach (Guid gebruiksfunctieId in GebouwModel.GeefSubInstantieInstanties(gebiedId, DhDbKlasseEnum.Gebied)) {
                if (GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, gebruiksfunctieId)) {
                    // Only the result of the last use function is kept; earlier ones are
                    // overwritten.
                    isVerwerkt = BerekenAantalPersonenGebieden(gebruiksfunctieId);
                }
            }
            return isVerwerkt;
        }

        
        /// <summary>
        /// Bepaalt het gebruik van de aantal personen in gebieden.
        /// </summary>
        /// <param name="gebruiksfunctieId">De gebruiksfunctie die gewijzigd gaat worden, met zijn aantal personen eigenschap.</param>
        public bool BerekenAantalPersonenGebieden(Guid gebruiksfunctieId) {
            int? aantalPersonenNullable = GebouwModel.GeefInstantieEigenschapWaarde<int?>(gebruiksfunctieId, "aantal personen");
            // Without a people count on the use function there is nothing to share out.
            if (!aantalPersonenNullable.HasValue) {
                return false;
            }

            int aantalPersonen = 0;
            aantalPersonen = aantalPersonenNullable.Value;

            bool isVerwerkt = false;
            // The total area is computed once up front, so every area gets its share of the same
            // total.
            double somBouwbesluitOpp = BerekenSomBouwbesluitOppervlakteGebieden(gebruiksfunctieId);


            int totaalPersonen = 0;
            Guid gebiedIdMaxOp = Guid.Empty;
            int gebiedOp = 0;

            
            // gebiedOp and gebiedIdMaxOp keep the value of the last area with a people count, not
            // the largest; the correction below works on that area.
            foreach (Guid subGebied in GebouwModel.GeefInstantieSubInstanties(gebruiksfunctieId, DhDbKlasseEnum.Gebied))
            {
                if (GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, subGebied) || RegelgevingDienst.IsFunctiegebied(GebouwModel, subGebied)) {
                    if (BerekenAantalPersonenGebied(gebruiksfunctieId, somBouwbesluitOpp, subGebied))
                        isVerwerkt = true;

                    Nullable<int> aantalPersonenGebied = GebouwModel.GeefInstantieEigenschapWaarde<int?>(subGebied, "aantal personen");
                    if (aantalPersonenGebied.HasValue) {
                        gebiedOp = aantalPersonenGebied.Value;
                        totaalPersonen += gebiedOp;
                        gebiedIdMaxOp = subGebied;
                    }
                }
            }

            // Corrigeren van het daadwerkelijke aantal berekende personen.
            if (gebiedIdMaxOp != Guid.Empty && totaalPersonen != aantalPersonen) {
                // Puts the rounding difference on the last sub-area that had a value, so the area
                // numbers add up to the use function's total. Example: total 10 over three equal
                // areas gives 3+3+3=9, so the last area becomes 3-(9-10)=4.
                WijzigAantalPersonen(gebiedIdMaxOp, (gebiedOp - (totaalPersonen - aantalPersonen)));
            }


            return isVerwerkt;
        }


        /// <summary>
        /// Berekent het aantal personen per GebruiksFunctie
        /// </summary>
        /// <param name="gebiedId"></param>
        /// <returns></returns>
        public bool BerekenAantalPersonenGebied(Guid gebruiksfunctieId, double somBouwbesluitOpp, Guid gebiedId) {
            bool isVerwerkt = false;


            // Het toegewezen aantal personen bij de gebruiksfunctie.
            Nullable<int> aantalPersonenNullable = GebouwModel.GeefInstantieEigenschapWaarde<int?>(gebruiksfunctieId, "aantal personen");
            if (!aantalPersonenNullable.HasValue) {
                return false;
            }

            // Het bouwbesluit oppervlakte van het gebied
            Nullable<double> somBouwbesluitOpEenGebied = GebouwModel.GeefInstantieEigenschapWaarde<double?>(gebiedId, "bouwbesluit oppervlakte");
            if (!somBouwbesluitOpEenGebied.HasValue) {
                return false;
            }
            
            // A total area of zero or less leaves the area unchanged, so there is no division by
            // zero.
            if (somBouwbesluitOpp > 0) {
                // Share of the use function's people in proportion to this area's floor area,
                // rounded to a whole number. Example: 25 of 100 m2 with 10 people gives 2.5, which
                // Math.Round turns into 2 (to even); this is why the caller corrects the total
                // afterwards.
                int berekendaantalPersonen = Convert.ToInt32(Math.Round(somBouwbesluitOpEenGebied.Value / Convert.ToDouble(somBouwbesluitOpp) * aantalPersonenNullable.Value));
                if (WijzigAantalPersonen(gebiedId, berekendaantalPersonen)) {
                    isVerwerkt = true;
                }
            }

            return isVerwerkt;
        }

        private bool WijzigAantalPersonen(Guid instantieId, int aantalPersonen) {
            bool isVerwerkt = false;

            Nullable<int> bestaandeAantalPersonenCorrectie = GebouwModel.GeefInstantieEigenschapWaarde<int?>(instantieId, "aantal personen");
            // An existing value is only overwritten while measurement checking is off; a missing
            // value is always written.
            if (!bestaandeAantalPersonenCorrectie.HasValue || MetingenControlerenActief == false) {
                isVerwerkt = GebouwModel.WijzigInstantieEigenschapWaarde(instantieId, "aantal personen", aantalPersonen);
            }

            return isVerwerkt;
        }

        /// <summary>
        /// Geeft de bouwbesluitoppervlakte van de gekoppelde instanties.
        /// </summary>
        /// <param name="gebruiksfunctieId">De id van de te controleren gebruiksfunctie.</param>
        /// <returns>De totaal gesommde waarde van de bouwbesluit oppervlakte van de </returns>
        public double BerekenSomBouwbesluitOppervlakteGebieden(Guid gebruiksfunctieId) {
            double sommatieWaarde = 0;
            foreach (Guid subGebied in this.GebouwModel.GeefInstantieSubInstanties(gebruiksfunctieId, DhDbKlasseEnum.Gebied)) {
                if (GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, subGebied) || RegelgevingDienst.IsFunctiegebied(GebouwModel, subGebied)) {
                    Nullable<double> bouwbesluitOpperVlakte = GebouwModel.GeefInstantieEigenschapWaarde<Double?>(subGebied, "bouwbesluit oppervlakte");

                    if (bouwbesluitOpperVlakte.HasValue) {
                        sommatieWaarde += bouwbesluitOpperVlakte.Value;
                    }
                }
            }

            return sommatieWaarde;
        }

        public bool VerwerkRuimte(Guid ruimteId) {
            bool isVerwerkt = false;
            DhBasisGuidLijst gbo = GeefGboObjecten(ruimteId);
            if (gbo.Count > 0 && GebouwModel.BestaatInstantie(gbo[0])) {
                DhBasisGuidLijst bcs = GeefBrandCompartimenten(gbo[0]);
                // A room is checked against both the fire compartments and the escape routes of
                // its GBO.
                bcs.AddRange(GeefVluchtRoutes(gbo[0]));
                isVerwerkt = SnuffelRuimteOfRuimtegroep(ruimteId, bcs, true, false);
            }

            return isVerwerkt;
        }

        #endregion OfflineFunctionaliteit
    }
}
