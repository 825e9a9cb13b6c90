using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Permissions;

using System.Xml;
using System.Xml.Serialization;

using LorsaLin;
using DhGeometrie;
using DhObject;
using DhAfbeeldstijl;
using DhDocument;
using DorviNo;
using DhDbData;
using DhDbData.Kluis2;

namespace DhGebouwModel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhGebouwModelInfo : DhBasisObject
    {
        private static Dictionary<Guid, Guid> ms_GeefVerlorenKnijpfilterObjectDictionary;

        internal DhGebouwModelInfo(string ProjectPad, string MagazijnPad)
        {
            this.ProjectPad      = ProjectPad;
            this.BronMagazijnPad = MagazijnPad;

            GebouwType                      = GebouwTypeEnum.Onbekend;
            ActieveBouwbesluitToetsen       = new List<string>();
            HuidigeActieveBouwbesluitToets  = string.Empty;
            EpgUitgebreid                   = false;
            EpgEzie                         = false;
            EpgVersie                       = string.Empty;
            NEN1068Versie                   = string.Empty;
            Buitenmaten                     = false;
            NTA8800Nieuwbouw                = false;
            NTA8800Versie                   = 1;
            NTA8800Maatwerkadvies           = false;

            ProjectGegevens = new DhGebouwModelProjectGegevens();
        }

        public DhGebouwModelInfo(DhGebouwModelInfo bron, out Dictionary<Guid, Guid> guidMappings)
        {
            DhGebouwModel GebouwModel       = KopieerGebouwModel(bron, out guidMappings);
            this.GebouwModel                = GebouwModel;

            this.ProjectModelPad            = string.Empty;
            this.ProjectPad                 = string.Empty;
            this.Naam                       = bron.Naam;
            this.Omschrijving               = bron.Omschrijving;

            GebouwType                      = bron.GebouwType;
            ActieveBouwbesluitToetsen       = new List<string>(bron.ActieveBouwbesluitToetsen);
            HuidigeActieveBouwbesluitToets  = bron.HuidigeActieveBouwbesluitToets;
            EpgUitgebreid                   = bron.EpgUitgebreid;
            EpgEzie                         = bron.EpgEzie;
            EpgVersie                       = bron.EpgVersie;
            NEN1068Versie                   = bron.NEN1068Versie;
            Buitenmaten                     = false;
            NTA8800Nieuwbouw                = bron.NTA8800Nieuwbouw;
            NTA8800Versie                   = bron.NTA8800Versie;
            NTA8800Maatwerkadvies           = bron.NTA8800Maatwerkadvies;

            ProjectGegevens                 = new DhGebouwModelProjectGegevens();
        }

        public DhGebouwModelInfo(DhModel MagazijnModel)
        {
            DhModel Model    = new DhModel();
            Model.BronModel  = MagazijnModel;

            DhGebouwModel GebouwModel = new DhGebouwModel();
            GebouwModel.Open(Model, MagazijnModel.DatabaseId, null);

            this.GebouwModel                = GebouwModel;

            this.ProjectModelPad            = string.Empty;
            this.ProjectPad                 = string.Empty;
            this.Naam                       = string.Empty;
            this.Omschrijving               = string.Empty;

            GebouwType                      = GebouwTypeEnum.Onbekend;
            ActieveBouwbesluitToetsen       = new List<string>();
            HuidigeActieveBouwbesluitToets  = string.Empty;
            EpgUitgebreid                   = false;
            EpgEzie                         = false;
            EpgVersie                       = string.Empty;
            NEN1068Versie                   = string.Empty;
            Buitenmaten                     = false;
            NTA8800Nieuwbouw                = false;
            NTA8800Versie                   = 2;
            NTA8800Maatwerkadvies           = false;

            ProjectGegevens                 = new DhGebouwModelProjectGegevens();
        }

        public DhGebouwModelInfo(DhGebouwModel Gebouwmodel)
        {
            this.GebouwModel = Gebouwmodel;
            this.KanGebouwmodelOpgeslagenWorden = false;
            this.ProjectModelPad            = string.Empty;
            this.ProjectPad                 = string.Empty;
            this.Naam                       = string.Empty;
            this.Omschrijving               = string.Empty;

            GebouwType                      = GebouwTypeEnum.Onbekend;
            ActieveBouwbesluitToetsen       = new List<string>();
            HuidigeActieveBouwbesluitToets  = string.Empty;
            EpgUitgebreid                   = false;
            EpgEzie                         = false;
            EpgVersie                       = string.Empty;
            NEN1068Versie                   = string.Empty;
            Buitenmaten                     = false;
            NTA8800Nieuwbouw                = false;
            NTA8800Versie                   = 2;
            NTA8800Maatwerkadvies           = false;

            ProjectGegevens                 = new DhGebouwModelProjectGegevens();
        }

        public DhGebouwModelInfo(string ProjectPad, Guid MagazijnId)
        {
            this.ProjectPad         = ProjectPad;
            this.BronMagazijnPad    = string.Empty;
            this.BronMagazijnId     = MagazijnId;

            GebouwType                      = GebouwTypeEnum.Onbekend;
            ActieveBouwbesluitToetsen       = new List<string>();
            HuidigeActieveBouwbesluitToets  = string.Empty;
            EpgUitgebreid                   = false;
            EpgEzie                         = false;
            EpgVersie                       = string.Empty;
            NEN1068Versie                   = string.Empty;
            Buitenmaten                     = false;
            NTA8800Nieuwbouw                = false;
            NTA8800Versie                   = 2;
            NTA8800Maatwerkadvies           = false;

            ProjectGegevens                 = new DhGebouwModelProjectGegevens();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public enum GebouwTypeEnum
        {
            Onbekend,
            Woning,
            Woongebouw,
            AndereWoonfunctie,
            Utiliteitsgebouw,
            UtiliteitsgebouwMetWonen
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public class GebouwModelProjectXmlData
        {
            public String Naam { get; set; } = string.Empty;
            public String Omschrijving { get; set; } = string.Empty;
            public String ProjectModelPad { get; set; } = string.Empty;
            public String GebouwType { get; set; } = string.Empty;
            public string BCBDataVersieInfo { get; set; }

            public string HuidigeActieveBouwbesluitToets { get; set; }
            public List<string> ActieveBouwbesluitToetsen { get; set; }

            public bool EpgUitgebreid { get; set; }
            public bool EpgEzie { get; set; }

            public string EpgVersie { get; set; } = string.Empty;
            public string NEN1068Versie { get; set; } = string.Empty;

            public bool NaderVoorschriftBuitenmaten { get; set; }
            public bool NTA8800Nieuwbouw { get; set; }
            public int NTA8800Versie { get; set; } = 1;

            public bool NTA8800Maatwerkadvies { get; set; }

            public DhGebouwModelProjectGegevens ProjectGegevens { get; set; } = new DhGebouwModelProjectGegevens();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public class DhGebouwModelProjectGegevens
        {
            public DhGebouwModelProjectGegevens()
            {
                ProjectNaam = string.Empty;
                WoningOmschrijving = string.Empty;
                ProjectNummer = string.Empty;
                Fase = string.Empty;
                WijzigDatum1 = string.Empty;
                WijzigDatum2 = string.Empty;
                OpdrachtgeverNaam = string.Empty;
                OpdrachtgeverAdres = string.Empty;
                OpdrachtgeverPlaats = string.Empty;
                OpdrachtgeverContactpersoon = string.Empty;
                BedrijfNaam = string.Empty;
                BedrijfAdres = string.Empty;
                BedrijfPlaats = string.Empty;
                BedrijfContactpersoon = string.Empty;
                PadFotoProject = string.Empty;
                PadLogoKlein = string.Empty;
                PadLogoGroot = string.Empty;
                Tekeningen = new List<string>();
                Kwaliteitsverklaringen = new List<string>();
            }

            public DhGebouwModelProjectGegevens(DhGebouwModelProjectGegevens Bron)
            {
                ProjectNaam = Bron.ProjectNaam;
                WoningOmschrijving = Bron.WoningOmschrijving;
                ProjectNummer = Bron.ProjectNummer;
                Fase = Bron.Fase;
                WijzigDatum1 = Bron.WijzigDatum1;
                WijzigDatum2 = Bron.WijzigDatum2;
                OpdrachtgeverNaam = Bron.OpdrachtgeverNaam;
                OpdrachtgeverAdres = Bron.OpdrachtgeverAdres;
                OpdrachtgeverPlaats = Bron.OpdrachtgeverPlaats;
                OpdrachtgeverContactpersoon = Bron.OpdrachtgeverContactpersoon;
                BedrijfNaam = Bron.BedrijfNaam;
                BedrijfAdres = Bron.BedrijfAdres;
                BedrijfPlaats = Bron.BedrijfPlaats;
                BedrijfContactpersoon = Bron.BedrijfContactpersoon;
                PadFotoProject = Bron.PadFotoProject;
                PadLogoKlein = Bron.PadLogoKlein;
                PadLogoGroot = Bron.PadLogoGroot;
                Tekeningen = new List<string>(Bron.Tekeningen);
                Kwaliteitsverklaringen = new List<string>(Bron.Kwaliteitsverklaringen);

            }

            /// <summary>
            /// De naam van het project zelf, deze kan, mag afwijken van de naam van het project (="Naam of ProjectGegevens.Naam")
            /// </summary>
            public string ProjectNaam { get; set; }
            public string WoningOmschrijving { get; set; }
            public string ProjectNummer { get; set; }
            public string Fase { get; set; }
            public string WijzigDatum1 { get; set; }
            public string WijzigDatum2 { get; set; }
            public string OpdrachtgeverNaam { get; set; }
            public string OpdrachtgeverAdres { get; set; }
            public string OpdrachtgeverPlaats { get; set; }
            public string OpdrachtgeverContactpersoon { get; set; }
            public string BedrijfNaam { get; set; }
            public string BedrijfAdres { get; set; }
            public string BedrijfPlaats { get; set; }
            public string BedrijfContactpersoon { get; set; }
            public string PadFotoProject { get; set; }
            public string PadLogoKlein { get; set; }
            public string PadLogoGroot { get; set; }
            public List<string> Tekeningen { get; set; }

            public List<string> Kwaliteitsverklaringen { get; set; }
        }

        #region publieke properties

        public string Naam { get; set; }

        public string Omschrijving { get; set; }

        public GebouwTypeEnum GebouwType { get; set; }

        public string ProjectPad
        {
            get { return mProjectPad; }
            set
            {
                if (mProjectPad != value)
                {
                    mProjectPad = value;
                }
                this.ProjectModelPad = GeefDefaultModelPad(mProjectPad);
            }
        }

        internal string BronMagazijnPad { get; set; }

        public Guid BronMagazijnId { get; set; }

        public string ProjectModelPad { get; set; }

        public DhGebouwModel GebouwModel { get; private set; }

        public string BCBDataVersieInfo
        {
            get { return mBCBDataVersieInfo; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    mBCBDataVersieInfo = value;
                    string[] versie = value.Split('.');
                    int iMajor = 0;
                    if (versie.GetLength(0) > 0)
                    {
                        if (Int32.TryParse(versie[0], out iMajor))
                        {
                            this.BCBDataVersieMajor = iMajor;
                        }
                    }
                    else
                    {
                        this.BCBDataVersieMajor = iMajor;
                    }
                    int iMinor = 0;
                    if (versie.GetLength(0) > 1)
                    {
                        if (Int32.TryParse(versie[1], out iMinor))
                        {
                            this.BCBDataVersieMinor = iMinor;
                        }
                    }
                    else
                    {
                        this.BCBDataVersieMinor = iMinor;
                    }
                }
                else
                {
                    mBCBDataVersieInfo = String.Empty;
                    this.BCBDataVersieMajor = 0;
                    this.BCBDataVersieMinor = 0;
                }
            }
        }
        /// <summary>
        /// Het BCB data major nummer van het Gebouwmodel, dit attribuut wordt alleen gevuld bij het openen van een
        /// bestaand project dan wel het aanmaken van een nieuw Gebouwmodel gebaseerd op een projectmodel, indien er
        /// sprake is van een nieuw te starten, nog niet eerder opgeslagen, project dan dient dit attribuut niet gebruikt
        /// te worden.
        /// </summary>
        public int BCBDataVersieMajor { get; private set; }

        /// <summary>
        /// Het BCB data minor nummer van het Gebouwmodel, dit attribuut wordt alleen gevuld bij het openen van een
        /// bestaand project dan wel het aanmaken van een nieuw Gebouwmodel gebaseerd op een projectmodel, indien er
        /// sprake is van een nieuw te starten, nog niet eerder opgeslagen, project dan dient dit attribuut niet gebruikt
        /// te worden.
        /// </summary>
        public int BCBDataVersieMinor { get; private set; }

        public string HuidigeActieveBouwbesluitToets { get; set; }

        public List<string> ActieveBouwbesluitToetsen { get; set; }

        public bool EpgUitgebreid { get; set; }

        public bool EpgEzie { get; set; }

        public string EpgVersie { get; set; }

        public string NEN1068Versie { get; set; }

        public bool Buitenmaten { get; set; }

        public bool NTA8800Nieuwbouw { get; set; }

        public int NTA8800Versie { get; set; }

        public bool NTA8800Maatwerkadvies { get; set; }

        public DhGebouwModelProjectGegevens ProjectGegevens { get; set; }

        public bool KanGebouwmodelOpgeslagenWorden { get { return mKanGebouwmodelOpgeslagenWorden; } set { mKanGebouwmodelOpgeslagenWorden = value; } }
        #endregion

        #region eigen publieke methoden

        public DhResultaat Nieuw(DhModel MagazijnModel, string nieuwProjectPad)
        {
            //Als er een GebouwModel open is, sluit deze
            if (this.GebouwModel != null && this.GebouwModel.HeeftModelGeopend)
            {
                Sluiten();
            }

            this.GebouwModel = new DhGebouwModel();
            #region Bepalen van projectmap en projectnaam
            if (!string.IsNullOrEmpty(nieuwProjectPad))
            {
                string nieuwProjectNaam = Path.GetFileNameWithoutExtension(nieuwProjectPad);
                if (!string.IsNullOrEmpty(nieuwProjectNaam))
                {
                    this.Naam = nieuwProjectNaam;
                }
            }
            Omschrijving = Naam;
            ProjectPad = nieuwProjectPad;
            ProjectModelPad = GeefDefaultModelPad(nieuwProjectPad);
            #endregion
            //Aanmaken database van het GebouwModel
            string modelPad = Path.Combine(ProjectModelPad, DhConfiguratie.ModelDatabaseNaam);
            DhResultaat res = GebouwModel.Open(MagazijnModel, modelPad, true) as DhResultaat;
            if (res.Resultaat)
            {
                this.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
            else
            {
                this.WijzigStatus = eWijzigStatus.DhOnbepaald;
            }
            GebouwModel.BCBDataVersieInfo   = MagazijnModel.BCBDataVersieInfo;
            this.BCBDataVersieInfo          = MagazijnModel.BCBDataVersieInfo;

            this.HuidigeActieveBouwbesluitToets = string.Empty;
            this.ActieveBouwbesluitToetsen.Clear();

            return res;
        }

        public DhResultaat Open(DhModel MagazijnModel, bool ReadOnly = false)
        {
            // Als er al een GebouwModel open is, sluit deze
            if (this.GebouwModel == null)
            {
                this.GebouwModel = new DhGebouwModel();
            }
            else if (this.GebouwModel.HeeftModelGeopend)
            {
                Sluiten();
                this.GebouwModel = new DhGebouwModel();
            }

            if (!File.Exists(ProjectPad))
            {
                return null;
            }

            LezenXml();

            DirectoryInfo di = new DirectoryInfo(ProjectModelPad);
            //Maak de modelpad indien nodig absoluut
            if (!Path.IsPathRooted(ProjectModelPad))
            {
                ProjectModelPad = Directory.GetParent(ProjectPad) + "\\" + ProjectModelPad;
            }

            DhResultaat res = new DhResultaat();
            if (Directory.Exists(ProjectModelPad))
            {
                // Nagaan of hete model database wel aanwezig is in de opgegeven map
                string modelPad = ProjectModelPad + Path.DirectorySeparatorChar + DhConfiguratie.ModelDatabaseNaam;
                if (File.Exists(modelPad))
                {
                    res = GebouwModel.Open(MagazijnModel, modelPad, false, false, ReadOnly) as DhResultaat;
                }
                else
                {
                    res.Resultaat = false;
                    res.Melding = string.Format(@"De project database '{0}' is niet meer aanwezig, het project kan niet geopend worden", modelPad);
                }
                this.WijzigStatus = eWijzigStatus.DhOnbepaald;
            }
            else
            {
                res.Resultaat = false;
                res.Melding = string.Format(@"De project map '{0}' is niet meer aanwezig, het project kan niet geopend worden", ProjectModelPad);
            }
            return res;
        }

        public void SchrijvenProjectInfo()
        {
            SchrijvenXml();
        }

        public void LezenProjectInfo()
        {
            LezenXml();
        }

        public void ModelOpslaan()
        {
            try
            {
                Opslaan();
            }
            catch (DhException ex)
            {
                throw ex;
            }
        }

        public void ModelOpslaan(string ModelPad)
        {
            try
            {
                Opslaan(ModelPad);
            }
            catch (DhException ex)
            {
                throw ex;
            }
        }

        public void Sluiten()
        {
            if (this.GebouwModel != null && this.GebouwModel.HeeftModelGeopend)
            {
                this.SchrijvenProjectInfo();
                this.GebouwModel.Sluit();
            }

            if (this.IsTijdelijkProject())
            {
                this.ProjectModelVerwijderen();
            }

            ProjectModelPad = string.Empty;
            ProjectPad = string.Empty;

            this.Naam = string.Empty;
            this.Omschrijving = string.Empty;

            GebouwType = GebouwTypeEnum.Onbekend;
            ActieveBouwbesluitToetsen.Clear();
            HuidigeActieveBouwbesluitToets = string.Empty;

            this.WijzigStatus = eWijzigStatus.DhOnbepaald;
        }

        /// <summary>
        /// Verwijder het project model, het project model kan niet weer hersteld worden
        /// </summary>
        public void ProjectModelVerwijderen()
        {
            try
            {
                VerwijderProject();
            }
            catch (DhException ex)
            {
                throw ex;
            }
        }

        public void MaakKopieProjectModel(string nieuweProjectPad)
        {
            if (string.IsNullOrEmpty(nieuweProjectPad))
            {
                return;
            }

            if (nieuweProjectPad == this.ProjectPad)
            {
                //Nieuwe project if gelijk aan het huidig Project, doe niets
                return;
            }
            try
            {
                FileInfo newFi = new FileInfo(nieuweProjectPad);
                if (newFi.Exists)
                {
                    newFi.Delete();
                }
                File.Copy(this.ProjectPad, nieuweProjectPad);
                newFi = new FileInfo(nieuweProjectPad);
                if (newFi.Exists)
                {
                    FileInfo oldFi = new FileInfo(this.ProjectPad);
                    string oldFileName = GeefPadZonderFilenaamExtensie(oldFi.Name);
                    string newFileName = GeefPadZonderFilenaamExtensie(newFi.Name);

                    string oldSubfolderPath = oldFi.DirectoryName + Path.DirectorySeparatorChar + oldFileName;
                    string newSubfolderPath = newFi.DirectoryName + Path.DirectorySeparatorChar + newFileName;
                    if (Directory.Exists(newSubfolderPath))
                    {
                        VerwijderProjectMap(newSubfolderPath);
                    }
                    KopieerProjectMap(oldSubfolderPath, newSubfolderPath, false, true);
                    if (Directory.Exists(newSubfolderPath))
                    {
                        //Op basis van het nieuwe project bestand een nieuw info bestand aanmaken
                        DhGebouwModelInfo newGMI = new DhGebouwModelInfo(nieuweProjectPad, this.BronMagazijnId);
                        newGMI.LezenProjectInfo();
                        newGMI.SchrijvenProjectInfo();
                        newGMI.Sluiten();
                        //Zet het huidige project weer terug naar de map van het huidige project
                        DhConfiguratie.HuidigProject = oldSubfolderPath;
                    }
                }
            }
            // The only caller makes this copy as a backup before saving; a failing copy, such as of
            // a project file that was never saved yet, must not stop that save.
            catch
            { }
        }

        public static void KopieerProjectMap(string sourcePath, string destinationPath)
        {
            KopieerProjectMap(sourcePath, destinationPath, true, true);
        }

        public static void KopieerProjectMap(string sourcePath, string destinationPath, bool copySubDirs)
        {
            KopieerProjectMap(sourcePath, destinationPath, false, copySubDirs);
        }

        public static void KopieerProjectMap(string sourcePath, string destinationPath, bool deleteSource, bool copySubDirs)
        {
            try
            {
                DirectoryInfo diSource = new DirectoryInfo(sourcePath);
                DirectoryInfo diTarget = new DirectoryInfo(destinationPath);

                DirectoryCopy(sourcePath, destinationPath, copySubDirs, true);
                if (deleteSource && diTarget.Exists)
                {
                    diSource.Delete(true);
                }
                Console.WriteLine("The directory copy is complete.");
            }
            catch (DirectoryNotFoundException dirNotFound)
            {
                Console.WriteLine(string.Format("DirectoryNotFoundException: {0}", dirNotFound.Message));
            }
            catch (ArgumentNullException)
            {
                Console.WriteLine("Path is a null reference.");
            }
            catch (System.Security.SecurityException)
            {
                Console.WriteLine("The caller does not have the required permission.");
            }
            catch (ArgumentException)
            {
                Console.WriteLine("Path is an empty string, contains only white spaces, or contains invalid characters.");
            }
            catch (IOException)
            {
                Console.WriteLine("An attempt was made to move a directory to a different volume, or destDirName already exists.");
            }
        }

        public static bool OpenProjectVoorOnderhoud(DhModel magazijnModel, string projectModelPad, StreamWriter logBestand)
        {
            return OpenProjectVoorOnderhoudZonderUI(
                           magazijnModel,
                           projectModelPad,
                           logBestand,
                           (s) =>
                           {
                               System.Windows.Forms.MessageBox.Show(
                                              string.Format("Uitzondering: {0}", s),
                                              "Opslaan project na upgraden mislukt",
                                              System.Windows.Forms.MessageBoxButtons.OK);

                           });
        }

        public static bool OpenProjectVoorOnderhoudZonderUI(DhModel magazijnModel, string projectModelPad, StreamWriter logBestand, Action<string> errorCallback)
        {
            bool res                        = false;
            string modelPad                 = Path.GetDirectoryName(projectModelPad);
            bool bReadOnly                  = false;
            bool isDbFileReadOnly           = true;
            bool b_FormuleCacheEnabled      = false;

            bool bAllowUsage                = false;
            bool bDatabaseExists            = false;
            bool bDatabaseGeupgraded        = false;
            bool oldAccepteerDataMetVolgNummer = DhDbDataManager.AccepteerDataMetVolgNummer;
            bool oldMagDefinitieVeldVanInstantiesWijzigen = DhDbDataManager.MagDefinitieVeldVanInstantiesWijzigen;
            try
            {
                DhDbDataManager.AccepteerDataMetVolgNummer = true;
                DhDbDataManager.MagDefinitieVeldVanInstantiesWijzigen = true;
                DhModel projectModel = new DhModel();
                try
                {
                    Guid DatabaseGuid;
                    DatabaseGuid = DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie(
                                        "GebouwModel",
                                        modelPad,
                                        bReadOnly,
                                        isDbFileReadOnly,
                                        b_FormuleCacheEnabled,
                                        bAllowUsage,
                                        DhDbKluis2Manager.DhDbDbPartitieType.Project,
                                        false,
                                        DhDbUpgradeAction.GetUpgradeStatus(modelPad, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.ZachtUpgraden),
                                        -1,
                                        out bDatabaseExists,
                                        out bDatabaseGeupgraded);
                    if (!bDatabaseExists)
                    {
                        DatabaseLock.AccessDirectoryLog(modelPad, "GebouwModel Open", null);
                    }
                    if (!DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(DatabaseGuid, DatabaseGuid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma))
                    {
                        throw new DhException("Geen partitiewriter toegang verleend");
                    }
                    Guid magazijnDatabaseId = magazijnModel.DatabaseId;
                    projectModel.DatabaseId = DatabaseGuid;
                    projectModel.BronModel = magazijnModel;
                    // Lezen model database
                    projectModel.Lezen();
                    SchrijfNaarConsole(string.Format("Datamodel '{0}' geopend.", projectModel.BCBDataVersieInfo));

                    logBestand.WriteLine(string.Format("Het project model wordt geupgraded van dataversie '{0}' naar dataversie '{1}'",
                                        projectModel.BCBDataVersieInfo, magazijnModel.BCBDataVersieInfo));
                    logBestand.WriteLine();

                    UpgradeItemContainers(projectModel, magazijnModel, logBestand);
                    UpgradeDeelObjecten(projectModel, magazijnModel, logBestand);

                    DhDbKluis2Manager.OpenPartitieMutatieReeks(
                        DatabaseGuid,
                        DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma,
                        Guid.Empty);

                    // Update het versienummmer naar die van het magazijn
                    projectModel.BCBDataVersieInfo = magazijnModel.BCBDataVersieInfo;
                    DhResultaat res_Create = projectModel.Opslaan();
                    if (res_Create.Resultaat)
                    {
                        res = true;
                    }
                }
                catch (DhException dhEx)
                {
                    logBestand.WriteLine();
                    logBestand.WriteLine(string.Format("\nUitzondering bij opslaan project na upgraden mislukt: {0}", dhEx.ToString()));
                    errorCallback(dhEx.ToString());
                }
                catch (Exception ex)
                {
                    logBestand.WriteLine();
                    logBestand.WriteLine(string.Format("\nUitzondering bij opslaan project na upgraden mislukt: {0}", ex.ToString()));
                    errorCallback(ex.ToString());
                }
                finally
                {
                    if (projectModel != null && projectModel.DatabaseId != System.Guid.Empty)
                    {
                        DhDbKluis2Manager.ClosePartitieMutatieReeks(
                            projectModel.DatabaseId, 
                            DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma,
                            Guid.Empty);
                    }
                }

                if (projectModel != null && projectModel.DatabaseId != System.Guid.Empty)
                {
                    DhDbKluis2Manager.CloseDatabase(projectModel.DatabaseId);
                }
                projectModel = null;
            }
            finally
            {
                DhDbDataManager.MagDefinitieVeldVanInstantiesWijzigen       = oldMagDefinitieVeldVanInstantiesWijzigen;
                DhDbDataManager.AccepteerDataMetVolgNummer = oldAccepteerDataMetVolgNummer;
            }
            return res;
        }


        #endregion

        #region UpgradeProject

        public static eWijzigStatus UpgradeDeelObjecten(DhModel projectModel, DhModel magazijnModel, StreamWriter logBestand)
        {
            eWijzigStatus wijzigStatusGemerkt = eWijzigStatus.DhOnbepaald;
            Dictionary<Guid, string> gebruikInstanties = new Dictionary<Guid, string>();

            foreach (DhDbObject o in projectModel.Objecten.Cast<DhDbObject>().ToList())
            {
                if (o is DhDeelObject && !o.IsItemContainer)
                {
                    DhDeelObject deelObjectVanMagazijn = magazijnModel[o.ObjectId] as DhDeelObject;
                    if (deelObjectVanMagazijn != null)
                    {
                        if (!o.ContextEquals(deelObjectVanMagazijn))
                        {
                            logBestand.WriteLine(string.Format(@"Deelobjecten, magazijn: '{0}', project: '{1}'",
                                deelObjectVanMagazijn.Naam, o.Naam));
                        }
                        if ((deelObjectVanMagazijn).NaamTaalRegel != (o as DhDeelObject).NaamTaalRegel)
                        {
                            logBestand.WriteLine(string.Format(@"Deelobjecten NaamTaalRegels zijn verschillend, magazijn: '{0}', project: '{1}'",
                                deelObjectVanMagazijn.NaamTaalRegel, (o as DhDeelObject).NaamTaalRegel));
                            (o as DhDeelObject).NaamTaalRegel = deelObjectVanMagazijn.NaamTaalRegel;
                            o.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                        if (deelObjectVanMagazijn.DbVolgNr > (o as DhDeelObject).DbVolgNr)
                        {
                            // bepalen volgnummer nieuwe objecten (hoger dan bij genomen van Magazijn)
                            (o as DhDeelObject).DbVolgNr = deelObjectVanMagazijn.DbVolgNr;
                            o.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                        if (UpgradeDeelObjectProjectModel(o as DhDeelObject, deelObjectVanMagazijn, projectModel, magazijnModel, logBestand) == eWijzigStatus.DhGewijzigd)
                        {
                            o.WijzigStatus = eWijzigStatus.DhGewijzigd;
                            wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    else
                    {
                        logBestand.WriteLine(string.Format(@"Deelobject is niet aanwezig in het hoofdmagazijn: {0} [{1}]",
                            o.Naam, o.ObjectId));
                    }
                }
                else if (o is DhInstantie)
                {
                    DhInstantie instantie = (o as DhInstantie);
                    Guid oudeBronObjectVerwijzing = instantie.BronVerwijzing;
                    DhDbObject bronObject = DhGebouwModelInfo.GeefInstantieBronObject(instantie, magazijnModel);
                    Guid bronObjectId = Guid.Empty;
                    if (bronObject.Equals(instantie))
                    {
                        bronObjectId = DhGebouwModelInfo.GeefVerlorenKnijpfilterObjectId(instantie.BronVerwijzing);
                        logBestand.WriteLine(string.Format(@"Instantie '{0}' [{1}] heeft geen BO [{2}] meer in het hoofdmagazijn",
                            instantie.Naam, instantie.ObjectId, oudeBronObjectVerwijzing));
                    }
                    else
                    {
                        bronObjectId = bronObject.ObjectId;
                        logBestand.WriteLine(string.Format(@"Instantie '{0}' [{1}] heeft BO '{2}' [{3}] in het hoofdmagazijn",
                            instantie.Naam, instantie.ObjectId, bronObject.ObjectId, bronObject.Naam));
                    }
                    if (bronObjectId != Guid.Empty && instantie.BronVerwijzing != bronObjectId)
                    {
                        logBestand.WriteLine(string.Format(@"Bronverwijzing van instantie '{0}' gewijzigd van [{1}] naar [{2}]", instantie.Naam, instantie.BronVerwijzing, bronObjectId));
                        instantie.ZetVerwijzingVanKnijpfilterNaarBouwobject(bronObjectId);
                        instantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    DhDbObjectenLijst deelObjectenVanInstantie = instantie.GeefDeelObjecten();
                    foreach (DhDbObject deelObjectVanInstantie in deelObjectenVanInstantie)
                    {
                        if (gebruikInstanties.ContainsKey(deelObjectVanInstantie.ObjectId))
                        {
                            gebruikInstanties[deelObjectVanInstantie.ObjectId] += string.Format(@", '{0}'", instantie.Naam);
                        }
                        else
                        {
                            gebruikInstanties.Add(deelObjectVanInstantie.ObjectId, string.Format(@"'{0}'", instantie.Naam));
                        }
                    }
                }
            }

            foreach (DhDbObject o in magazijnModel.Objecten)
            {
                if (o is DhDeelObject && !o.IsItemContainer)
                {
                    DhDeelObject deelObject = projectModel[o.ObjectId] as DhDeelObject;
                    if (deelObject == null)
                    {
                        logBestand.WriteLine(string.Format(@"DeelObject is niet aanwezig in het project model: {0} [{1}]",
                            o.Naam, o.ObjectId));
                    }
                }
            }


            logBestand.WriteLine(string.Format(@"Overzicht welke instanties door welke DeelObjecten worden gebruikt:"));
            foreach (KeyValuePair<Guid, string> keyValuePair in gebruikInstanties)
            {
                logBestand.WriteLine(string.Format(@"DeelObject '{0}' [{1}], instanties : [{2}]", projectModel[keyValuePair.Key].Naam, keyValuePair.Key, keyValuePair.Value));
            }
            return wijzigStatusGemerkt;
        }

        private static Guid GeefVerlorenKnijpfilterObjectId(Guid knijpfilterObjectId)
        {
            Guid bronObjectId = Guid.Empty;
            Dictionary<Guid, Guid> knijpFilterDictionary = GeefVerlorenKnijpfilterObjectDictionary();
            if (knijpFilterDictionary.ContainsKey(knijpfilterObjectId))
            {
                bronObjectId = knijpFilterDictionary[knijpfilterObjectId];
            }
            return bronObjectId;
        }

        private static DhBouwObject GeefInstantieBronObject(DhInstantie Instantie, DhModel model)
        {
            DhInstantie bronInstantie = Instantie;
            DhBouwObject bronObject = null;
            while (bronInstantie != null)
            {
                bronObject = bronInstantie;
                Guid bronVerwijzing = bronInstantie.BronVerwijzing;
                if (bronVerwijzing == Guid.Empty)
                {
                    bronInstantie = null;
                    continue;
                }
                DhDbObject o = model[bronVerwijzing];
                if (o is DhInstantie)
                {
                    bronInstantie = o as DhInstantie;
                    continue;
                }
                if (o is DhBouwObject)
                {
                    bronObject = o as DhBouwObject;
                    if (bronObject is DhKnijpFilter)
                    {
                        bronObject = (bronObject as DhKnijpFilter).GeknepenBouwObject;
                    }
                    bronInstantie = null;
                    continue;
                }
                bronInstantie = null;
            }
            return bronObject;
        }

        public static eWijzigStatus UpgradeItemContainers(DhModel projectModel, DhModel magazijnModel, StreamWriter logBestand)
        {
            eWijzigStatus wijzigStatusGemerkt = eWijzigStatus.DhOnbepaald;
            // Vraag alle itemcontainers uit model op
            DhDbObjectenLijst magazijnContainers = magazijnModel.GeefAlleItemContainers();
            DhDbObjectenLijst projectContainers = projectModel.GeefAlleItemContainers();


            for (int i = 0; i < projectContainers.Count; i++)
            {
                DhDbObject ItemContainerProjectModel = projectContainers[i];
                DhDbObject ItemContainerMagazijn = magazijnContainers[i];
                if (ItemContainerProjectModel == null && ItemContainerMagazijn == null)
                {
                    continue;
                }
                if (ItemContainerProjectModel != null && ItemContainerMagazijn != null)
                {
                    if (UpgradeItemContainerProjectModel(ItemContainerProjectModel, ItemContainerMagazijn, projectModel, logBestand) == eWijzigStatus.DhGewijzigd)
                    {
                        ItemContainerProjectModel.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                    }
                }
                else if (ItemContainerProjectModel != null)
                {
                    logBestand.WriteLine(string.Format(@"Itemcontainer is niet aanwezig in het hoofdmagazijn: {0} [{1}]",
                        ItemContainerProjectModel.Naam, ItemContainerProjectModel.ObjectId));
                }
                else
                {
                    logBestand.WriteLine(string.Format(@"Itemcontainer is niet aanwezig in het project model: {0} [{1}]",
                        ItemContainerMagazijn.Naam, ItemContainerMagazijn.ObjectId));
                }
            }
            return wijzigStatusGemerkt;
        }

        private static eWijzigStatus UpgradeItemContainerProjectModel(DhDbObject itemContainerProject, DhDbObject itemContainerMagazijn,
                                                                      DhModel projectModel, StreamWriter logBestand)
        {
            eWijzigStatus wijzigStatusGemerkt = eWijzigStatus.DhOnbepaald;
            List<Guid> verwijderdeItems = new List<Guid>();
            List<DhItem> gewijzigdeItems = new List<DhItem>();

            logBestand.WriteLine();
            logBestand.WriteLine(string.Format(@"Items wijzigen voor itemcontainer '{0}' [{1}]", itemContainerMagazijn.Naam, itemContainerMagazijn.ObjectId));
            logBestand.WriteLine();
            foreach (DhItem ItemProject in itemContainerProject.Items)
            {
                DhItem ItemMagazijn = itemContainerMagazijn.Items[ItemProject.ObjectId];
                if (ItemMagazijn != null)
                {
                    DhItem gewijzigdItemProject = null;
                    if (UpgradeItemProjectModel(ItemProject, ItemMagazijn, out gewijzigdItemProject, logBestand) == eWijzigStatus.DhGewijzigd)
                    {
                        if (gewijzigdItemProject != null)
                        {
                            gewijzigdeItems.Add(gewijzigdItemProject);
                            wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    continue;
                }
                logBestand.WriteLine(string.Format(@"Item is niet aanwezig in het hoofdmagazijn: {0} [{1}]",
                    ItemProject.Naam, ItemProject.ObjectId));
                DhDbObjectType ot = AldeRenDictionary.ObjectType(itemContainerProject.Klasse);
                if (ItemProject is DhItemOpbouw)
                {
                    // opbouw is niet speciaal, kanZijnNodig
                    if (!(ItemProject as DhItemOpbouw).IsSpecialeInstantieRelatie(ot))
                    {
                        verwijderdeItems.Add(ItemProject.ObjectId);
                    }
                }
                else
                {
                    if (!ot.IsGebouwModelEigenschapGuid(ItemProject.ObjectId))
                    {
                        verwijderdeItems.Add(ItemProject.ObjectId);
                    }
                }
                continue;
            }
            VerwerkGewijzigdeItems(itemContainerProject, gewijzigdeItems);
            logBestand.WriteLine();
            logBestand.WriteLine(string.Format(@"Items verwijderen uit itemcontainer '{0}' [{1}]", itemContainerProject.Naam, itemContainerProject.ObjectId));
            logBestand.WriteLine();
            foreach (Guid item in verwijderdeItems)
            {
                DhItem ItemVerwijderd = itemContainerProject.Items[item];
                // breek alle relaties!
                logBestand.WriteLine(string.Format(@"--- Item '{0}' verwijdert uit itemcontainer '{1}'", ItemVerwijderd.Naam, itemContainerProject.Naam));
                VerwijderItemUitInstantiesEnDeelObjecten(ItemVerwijderd, projectModel, logBestand);
                DhDbObject oud = ItemVerwijderd.DbObject;
                if (oud != null)
                {
                    oud.VerwijderItem(ItemVerwijderd);
                    oud.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
            }
            return wijzigStatusGemerkt;
        }
      

        private static eWijzigStatus UpgradeItemProjectModel(DhItem itemProject, DhItem itemMagazijn, out DhItem gewijzigdItemProject, StreamWriter logBestand)
        {
            eWijzigStatus wijzigStatusGemerkt = eWijzigStatus.DhOnbepaald;
            gewijzigdItemProject = null;
            if (!itemProject.Equals(itemMagazijn))
            {
                // Magazijn item is anders
                if (!itemProject.Naam.Equals(itemMagazijn.Naam))
                {
                    logBestand.WriteLine(string.Format(@"*** Item naam is gewijzigd, oud: '{0}', nieuw: '{1}'", itemProject.Naam, itemMagazijn.Naam));
                }
                if (itemProject is DhItemDeelObject && itemMagazijn is DhItemDeelObject)
                {
                    logBestand.WriteLine(string.Format(@"DhItemDeelObject '{0}' [{1}] is gewijzigd", itemProject.Naam, itemProject.ObjectId));
                    gewijzigdItemProject = (itemMagazijn as DhItemDeelObject).Copy() as DhItemDeelObject;
                    gewijzigdItemProject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                }
                else if (itemProject is DhItemEigenschap && itemMagazijn is DhItemEigenschap)
                {
                    logBestand.WriteLine(string.Format(@"DhItemEigenschap '{0}' [{1}] is gewijzigd", itemProject.Naam, itemProject.ObjectId));
                    if ((itemProject as DhItemEigenschap).DefaultWaarde != null && (itemMagazijn as DhItemEigenschap).DefaultWaarde != null)
                    {
                        if (!DhWaarde.Equals((itemProject as DhItemEigenschap).WaardeType,
                                (itemProject as DhItemEigenschap).DefaultWaarde,
                                (itemMagazijn as DhItemEigenschap).DefaultWaarde))
                        {
                            logBestand.WriteLine(string.Format(@"DefaultWaarde ['{2}' --> '{3}'] van DhItemEigenschap '{0}' [{1}] is gewijzigd",
                            itemProject.Naam, itemProject.ObjectId, (itemMagazijn as DhItemEigenschap).DefaultWaarde, (itemProject as DhItemEigenschap).DefaultWaarde));
                        }
                    }
                    gewijzigdItemProject = (itemMagazijn as DhItemEigenschap).Copy() as DhItemEigenschap;
                    gewijzigdItemProject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                }
                else if (itemProject is DhItemOpbouw && itemMagazijn is DhItemOpbouw)
                {
                    bool meerMagBz = (itemMagazijn as DhItemOpbouw).MeerMag;
                    bool meerMagProj = (itemProject as DhItemOpbouw).MeerMag;
                    if (meerMagBz != meerMagProj)
                    {
                        logBestand.WriteLine(string.Format(@"DhItemOpbouw '{0}' meermag is gewijzigd, ['{1}' --> '{2}']", itemProject.Naam, meerMagProj, meerMagBz));
                    }
                    DhItemOpbouw dhItemProj = (itemProject as DhItemOpbouw);
                    DhItemOpbouw dhItemBz = (itemMagazijn as DhItemOpbouw);
                    if (!dhItemBz.DefaultsZijnGelijk(dhItemProj))
                    {
                        DhBasisGuidLijst defaultRelatieIdsZit = new DhBasisGuidLijst(dhItemBz.GeefAantalDefaults());
                        for (int i = 0; i < dhItemBz.GeefAantalDefaults(); i++)
                        {
                            defaultRelatieIdsZit.Add(Guid.Parse(dhItemBz.GeefDefault(i).ToString()));
                        }
                        DhBasisGuidLijst defaultRelatieIdsProj = new DhBasisGuidLijst(dhItemProj.GeefAantalDefaults());
                        for (int i = 0; i < dhItemProj.GeefAantalDefaults(); i++)
                        {
                            defaultRelatieIdsProj.Add(Guid.Parse(dhItemProj.GeefDefault(i).ToString()));
                        }
                        logBestand.WriteLine(string.Format(@"DhItemOpbouw '{0}' defaultRelatieIds zijn gewijzigd, ['{1}' --> '{2}']", itemProject.Naam, defaultRelatieIdsProj, defaultRelatieIdsZit));
                    }
                    gewijzigdItemProject = (itemMagazijn as DhItemOpbouw).Copy() as DhItemOpbouw;
                    ZetRelatieOpbouwItemOpNull(gewijzigdItemProject as DhItemOpbouw);
                    if (!gewijzigdItemProject.ContextEquals(itemProject as DhItemOpbouw))
                    {
                        logBestand.WriteLine(string.Format(@"DhItemOpbouw '{0}' [{1}] is gewijzigd", gewijzigdItemProject.Naam, gewijzigdItemProject.ObjectId));
                        gewijzigdItemProject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                    }
                }
            }
            return wijzigStatusGemerkt;
        }

        private static eWijzigStatus UpgradeDeelObjectProjectModel(DhDeelObject deelObjectProject, DhDeelObject deelObjectMagazijn,
                                                           DhModel projectModel, DhModel magazijnModel, StreamWriter logBestand)
        {
            eWijzigStatus wijzigStatusGemerkt = eWijzigStatus.DhOnbepaald;
            List<Guid> verwijderdeItems = new List<Guid>();
            List<DhItem> gewijzigdeItems = new List<DhItem>();

            logBestand.WriteLine();
            logBestand.WriteLine(string.Format(@"Items wijzigen voor deelobject '{0}' [{1}]", deelObjectMagazijn.Naam, deelObjectMagazijn.ObjectId));
            logBestand.WriteLine();
            foreach (DhItem ItemProject in deelObjectProject.Items)
            {
                DhItem ItemMagazijn = deelObjectMagazijn.Items[ItemProject.ObjectId];
                if (ItemMagazijn != null)
                {
                    DhItem gewijzigdItemProject = null;
                    if (UpgradeItemProjectModel(ItemProject, ItemMagazijn, out gewijzigdItemProject, logBestand) == eWijzigStatus.DhGewijzigd)
                    {
                        if (gewijzigdItemProject != null)
                        {
                            gewijzigdeItems.Add(gewijzigdItemProject);
                            wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    continue;
                }
                logBestand.WriteLine(string.Format(@"Item is niet aanwezig in deelobject '{0}' van het hoofdmagazijn: {1} [{2}]",
                    deelObjectProject.Naam, ItemProject.Naam, ItemProject.ObjectId));
                DhDbObjectType ot = AldeRenDictionary.ObjectType(ItemProject.DbObject.Klasse);
                if (ItemProject is DhItemOpbouw)
                {
                    // opbouw is niet speciaal, kanZijnNodig
                    if (!(ItemProject as DhItemOpbouw).IsSpecialeInstantieRelatie(ot))
                    {
                        verwijderdeItems.Add(ItemProject.ObjectId);
                    }
                }
                else
                {
                    if (!ot.IsGebouwModelEigenschapGuid(ItemProject.ObjectId))
                    {
                        verwijderdeItems.Add(ItemProject.ObjectId);
                    }
                }
                continue;
            }
            VerwerkGewijzigdeItems(deelObjectProject, gewijzigdeItems, projectModel, logBestand);

            // toevoegen van nieuwe items aan deelobject
            logBestand.WriteLine();
            logBestand.WriteLine(string.Format(@"Nieuwe items toevoegen aan deelobject '{0}' [{1}]", deelObjectProject.Naam, deelObjectProject.ObjectId));
            logBestand.WriteLine();
            foreach (DhItem ItemMagazijn in deelObjectMagazijn.Items)
            {
                DhItem ItemProject = deelObjectProject.Items[ItemMagazijn.ObjectId];
                if (ItemProject == null)
                {
                    DhDbObject itemContainerMagazijn = magazijnModel.GeefItemContainer(ItemMagazijn.ObjectId);
                    if (!itemContainerMagazijn.IsItemContainer)
                    {
                        // Advies: hier gebeurt iets niet goed!
                        logBestand.WriteLine(string.Format(@"Voor Item '{0}' [{1}] geem magazijn itemcontainer gevonden", ItemMagazijn.Naam, ItemMagazijn.ObjectId, itemContainerMagazijn.Naam, itemContainerMagazijn.ObjectId));
                    }
                    DhItem itemContainerMZ = itemContainerMagazijn.Items[ItemMagazijn.ObjectId];
                    if (itemContainerMZ == null)
                    {
                        // Advies: hier gebeurt iets niet goed!
                        logBestand.WriteLine(string.Format(@"Item '{0}' [{1}] zit niet in magazijn itemcontainer '{2}' [{3}]", ItemMagazijn.Naam, ItemMagazijn.ObjectId, itemContainerMagazijn.Naam, itemContainerMagazijn.ObjectId));
                        continue;
                    }
                    DhDbObject itemContainerProject = projectModel.GeefItemContainer(itemContainerMagazijn.Klasse);
                    if (!itemContainerProject.IsItemContainer)
                    {
                        logBestand.WriteLine(string.Format(@"Voor Item '{0}' [{1}] geen project itemcontainer gevonden", ItemMagazijn.Naam, ItemMagazijn.ObjectId, itemContainerMagazijn.Naam, itemContainerMagazijn.ObjectId));
                    }
                    DhItem itemPTC = itemContainerProject.Items[ItemMagazijn.ObjectId];
                    if (itemPTC == null)
                    {
                        // item hoort in itemContainer, en is nog niet aanwezig in de itemcontainer dus toevoegen aan projectmodel
                        DhItem itemMZ = itemContainerMZ.Copy() as DhItem;
                        if (itemContainerMZ is DhItemOpbouw)
                        {
                            ZetRelatieOpbouwItemOpNull(itemMZ as DhItemOpbouw);
                        }
                        itemContainerProject.Items.Add(itemMZ);
                        itemMZ.WijzigStatus = eWijzigStatus.DhNieuw;
                        wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                        logBestand.WriteLine(string.Format(@"+++ Item '{0}' [{1}] toegevoegd aan project itemcontainer '{2}' [{3}]", itemMZ.Naam, itemMZ.ObjectId, itemContainerProject.Naam, itemContainerProject.ObjectId));
                    }
                    // item hoort in deelobject, en is nog niet aanwezig in het deelobject.
                    DhItem itemDOProj = ItemMagazijn.Copy() as DhItem;
                    if (ItemMagazijn is DhItemOpbouw)
                    {
                        ZetRelatieOpbouwItemOpNull(itemDOProj as DhItemOpbouw);
                    }
                    deelObjectProject.Items.Add(itemDOProj);
                    itemDOProj.WijzigStatus = eWijzigStatus.DhNieuw;
                    wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
                    logBestand.WriteLine(string.Format(@"+++ Item '{0}' [{1}] toegevoegd aan deelobject '{2}' [{3}]", itemDOProj.Naam, itemDOProj.ObjectId, deelObjectProject.Naam, deelObjectProject.ObjectId));
                }

            }
            logBestand.WriteLine();
            logBestand.WriteLine(string.Format(@"Items verwijderen uit deelobject '{0}' [{1},{2}]", deelObjectProject.Naam, deelObjectProject.ObjectId, deelObjectProject.KlasseAfbeeldNaam));
            logBestand.WriteLine();
            foreach (Guid item in verwijderdeItems)
            {
                DhItem ItemVerwijderd = deelObjectProject.Items[item];
                logBestand.WriteLine(string.Format(@"--- Item '{0}' [{1}] verwijdert uit deelobject '{2}' [{3}]", ItemVerwijderd.Naam, ItemVerwijderd.ObjectId, deelObjectProject.Naam, deelObjectProject.ObjectId));
                if (!deelObjectMagazijn.IsKenmerk)
                {
                    VerwijderItemUitInstanties(deelObjectProject, ItemVerwijderd, projectModel, logBestand);
                }
                DhDbObject oud = ItemVerwijderd.DbObject;
                if (oud != null)
                {
                    oud.VerwijderItem(ItemVerwijderd);
                    oud.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                wijzigStatusGemerkt = eWijzigStatus.DhGewijzigd;
            }
            return wijzigStatusGemerkt;
        }

        private static void VerwerkGewijzigdeItems(DhDeelObject deelObjectProject, List<DhItem> gewijzigdeItems, DhModel GebouwModelMagazijn, StreamWriter logBestand)
        {
            foreach (DhItem gewijzigdItemProject in gewijzigdeItems)
            {
                DhItem itemDOProj = deelObjectProject.Items[gewijzigdItemProject.ObjectId];
                DhMethode methode = null;
                // pas eventuele gewijzigde methodes toe
                if (gewijzigdItemProject.Methode != null)
                {
                    methode = gewijzigdItemProject.Methode;
                }
                if (methode != null)
                {
                    itemDOProj.Methode = methode;
                }
                methode = null;
                if (gewijzigdItemProject.DynamischBereikMethode != null)
                {
                    methode = gewijzigdItemProject.DynamischBereikMethode;
                }
                if (methode != null)
                {
                    itemDOProj.DynamischBereikMethode = methode;
                }
                // pas eventuele gewijzigde items
                ushort volgNummerOud = itemDOProj.DbVolgNr;
                itemDOProj.ContextReplace(gewijzigdItemProject);
                if (gewijzigdItemProject.DbVolgNr < volgNummerOud)
                {
                    itemDOProj.DbVolgNr = volgNummerOud;
                }
                itemDOProj.WijzigStatus = eWijzigStatus.DhGewijzigd;
                deelObjectProject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                if (gewijzigdItemProject is DhItemOpbouw)
                {
                    VerwerkGewijzigdeOpbouwItem(deelObjectProject, gewijzigdItemProject as DhItemOpbouw, GebouwModelMagazijn, logBestand);
                }
            }
        }

        private static void VerwerkGewijzigdeOpbouwItem(DhDeelObject deelObjectProject, DhItemOpbouw gewijzigdItem, DhModel GebouwModelMagazijn, StreamWriter logBestand)
        {
            foreach (DhDbObject o in GebouwModelMagazijn.Objecten)
            {
                if (o is DhInstantie)
                {
                    DhInstantie instantie = o as DhInstantie;
                    bool heeftDOInLijst = false;
                    foreach (DhDbObject deelObject in instantie.GeefDeelObjecten())
                    {
                        if (deelObject.ObjectId == deelObjectProject.ObjectId)
                        {
                            heeftDOInLijst = true;
                            break;
                        }
                    }
                    if (!heeftDOInLijst)
                    {
                        continue;
                    }
                    try
                    {
                        DhItemOpbouw item = instantie.ItemsIncompleet[gewijzigdItem.ObjectId] as DhItemOpbouw;
                        if (item == null)
                        {
                            logBestand.WriteLine(string.Format(@"--- Wijzigen van Item '{0}' in instantie '{1}' niet mogelijk omdit dit ontbreekt", gewijzigdItem.Naam, instantie.Naam));
                            continue;
                        }
                        item.Verborgen = gewijzigdItem.Verborgen;
                        item.Verplicht = gewijzigdItem.Verplicht;
                        bool meerMag = gewijzigdItem.MeerMag;
                        int volgnummer = gewijzigdItem.VolgNummer;
                        
                        if (!item.Vastgelegd)
                        {
                            item.Vastgelegd = gewijzigdItem.Vastgelegd;
                        }
                        if (item.KenmerkItem != null)
                        {
                            DhItemOpbouw itemKenmerk = item.KenmerkItem as DhItemOpbouw;
                            if (itemKenmerk.HeeftEigenWaarde)
                            {
                                meerMag = itemKenmerk.MeerMag;
                            }
                        }
                        else if (item.GroepsKenmerkItem != null)
                        {
                            DhItemOpbouw itemGroepsKenmerk = item.GroepsKenmerkItem as DhItemOpbouw;
                            if (itemGroepsKenmerk.HeeftEigenWaarde)
                            {
                                meerMag = itemGroepsKenmerk.MeerMag;
                            }
                        }
                        item.MeerMag = meerMag;
                        // Vanwege volgorde eigenschappen "EigenPositie" en "VolgNummer" niet de volgnummern overzetten bij deelobjecten met verzamelingen
                        if (deelObjectProject.KlasseAfbeeldNaam != "Kenmerk" &&
                            deelObjectProject.KlasseAfbeeldNaam != "GroepsKenmerk")
                        {
                            item.VolgNummer = volgnummer;
                        }
                        
                        item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        instantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    catch (Exception ex)
                    {
                        logBestand.WriteLine(string.Format(@"--- Uitzondering [{2}] bij wijzigen van Item '{0}' in instantie '{1}'", gewijzigdItem.Naam, instantie.Naam, ex.Message));
                    }
                }
            }
        }
        //Methode die voor de upgrade van itemcontainers wordt gebruikt
        private static void VerwerkGewijzigdeItems(DhDbObject objectProject, List<DhItem> gewijzigdeItems)
        {
            if (!objectProject.IsItemContainer)
            {
                return;
            }
            foreach (DhItem gewijzigdItemProject in gewijzigdeItems)
            {
                DhItem itemPC = objectProject.Items[gewijzigdItemProject.ObjectId];
                DhMethode methode = null;
                if (gewijzigdItemProject.Methode != null)
                {
                    methode = gewijzigdItemProject.Methode;
                }
                if (methode != null)
                {
                    itemPC.Methode = methode;
                }
                methode = null;
                if (gewijzigdItemProject.DynamischBereikMethode != null)
                {
                    methode = gewijzigdItemProject.DynamischBereikMethode;
                }
                if (methode != null)
                {
                    itemPC.DynamischBereikMethode = methode;
                }
                ushort volgNummerOud = itemPC.DbVolgNr;
                itemPC.ContextReplace(gewijzigdItemProject);
                if (gewijzigdItemProject.DbVolgNr < volgNummerOud)
                {
                    itemPC.DbVolgNr = volgNummerOud;
                }
                itemPC.WijzigStatus = eWijzigStatus.DhGewijzigd;
                objectProject.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }

        private static void ZetRelatieOpbouwItemOpNull(DhItemOpbouw opbouwItem)
        {
            // Bij het wegzetten van de relaties de Ouder eerst even op null zetten.
            DhItems ouder = opbouwItem.Ouder as DhItems;
            opbouwItem.Ouder = null;
            opbouwItem.Relatie = null;
            opbouwItem.Ouder = ouder;
        }

        private static void VerwijderItemUitInstanties(DhDeelObject deelObjectVanItem, DhItem ItemVerwijderd, DhModel GebouwModelMagazijn, StreamWriter logBestand)
        {
            foreach (DhDbObject o in GebouwModelMagazijn.Objecten)
            {
                if (o is DhInstantie)
                {
                    DhInstantie instantie = (o as DhInstantie);
                    bool heeftDOInLijst = false;
                    foreach (DhDbObject deelObject in instantie.GeefDeelObjecten())
                    {
                        if (deelObject.ObjectId == deelObjectVanItem.ObjectId)
                        {
                            heeftDOInLijst = true;
                            break;
                        }
                    }
                    if (!heeftDOInLijst)
                    {
                        continue;
                    }
                    try
                    {
                        DhItem itemInstantie = instantie.ItemsIncompleet[ItemVerwijderd.ObjectId];
                        if (itemInstantie != null)
                        {
                            logBestand.WriteLine(string.Format(@"--- Item '{0}' [HeeftEigenWaarde={1}] verwijdert uit instantie '{2}'", itemInstantie.Naam, itemInstantie.HeeftEigenWaarde, instantie.Naam));
                            o.VerwijderItem(itemInstantie);
                            o.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    catch (Exception ex)
                    {
                        logBestand.WriteLine(string.Format(@"--- Uitzondering [{2}] bij verwijderen van Item '{0}' uit instantie '{1}'", ItemVerwijderd.Naam, instantie.Naam, ex.Message));
                    }
                }
            }
        }

        private static void VerwijderItemUitInstanties(DhItem ItemVerwijderd, DhModel GebouwModelMagazijn, StreamWriter logBestand)
        {
            foreach (DhDbObject o in GebouwModelMagazijn.Objecten)
            {
                if (o is DhInstantie)
                {
                    DhInstantie instantie = (o as DhInstantie);
                    try
                    {
                        DhItem itemInstantie = instantie.ItemsIncompleet[ItemVerwijderd.ObjectId];
                        if (itemInstantie != null)
                        {
                            logBestand.WriteLine(string.Format(@"--- Item '{0}' [HeeftEigenWaarde={1}] verwijdert uit instantie '{2}'", itemInstantie.Naam, itemInstantie.HeeftEigenWaarde, instantie.Naam));
                            o.VerwijderItem(itemInstantie);
                            o.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    catch (Exception ex)
                    {
                        logBestand.WriteLine(string.Format(@"--- Uitzondering [{2}] bij verwijderen van Item '{0}' uit instantie '{1}'", ItemVerwijderd.Naam, instantie.Naam, ex.Message));
                    }
                    continue;
                }
            }
        }

        private static void VerwijderItemUitInstantiesEnDeelObjecten(DhItem ItemVerwijderd, DhModel GebouwModelMagazijn, StreamWriter logBestand)
        {
            VerwijderItemUitInstanties(ItemVerwijderd, GebouwModelMagazijn, logBestand);

            foreach (DhDbObject o in GebouwModelMagazijn.Objecten)
            {
                if (o is DhDeelObject && !o.IsItemContainer)
                {
                    DhDeelObject deelObject = (o as DhDeelObject);
                    try
                    {
                        DhItem itemDeelObject = deelObject.Items[ItemVerwijderd.ObjectId];
                        if (itemDeelObject != null)
                        {
                            logBestand.WriteLine(string.Format(@"--- Item '{0}' verwijdert uit deelObject '{1}'", itemDeelObject.Naam, deelObject.Naam));
                            o.VerwijderItem(itemDeelObject);
                            o.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    catch (Exception ex)
                    {
                        logBestand.WriteLine(string.Format(@"--- Uitzondering [{2}] bij verwijderen van Item '{0}' uit deelObject '{1}'", ItemVerwijderd.Naam, deelObject.Naam, ex.Message));
                    }
                }
            }
        }

        #endregion
        #region Eigen private methoden

        private string GeefPadZonderFilenaamExtensie(string filepath)
        {
            if (string.IsNullOrEmpty(filepath)) return string.Empty;

            string filename = Path.GetFileNameWithoutExtension(filepath);
            string directoryname = Path.GetDirectoryName(filepath);

            return Path.Combine(directoryname, filename);
        }

        internal string GeefDefaultModelPad(string nieuwProjectPad)
        {
            string pad = string.Empty;
            if (string.IsNullOrEmpty(nieuwProjectPad) || !(nieuwProjectPad.Length > 0))
            {
                return pad;
            }
            pad = GeefPadZonderFilenaamExtensie(nieuwProjectPad);
            DhConfiguratie.HuidigProject = pad;
            pad = DhConfiguratie.GeefModellenPad(DhConfiguratie.NivoType.Project);
            return pad;
        }

        private bool IsTijdelijkProject()
        {
            string tempPah = Path.GetTempPath();
            return (this.ProjectModelPad.IndexOf(tempPah) >= 0);
        }

        internal static void VerwijderProjectMap(string projectMap)
        {
            try
            {
                if (Directory.Exists(projectMap))
                {
                    // Files delete
                    foreach (string filePath in Directory.GetFiles(projectMap))
                    {
                        try
                        {
                            File.SetAttributes(filePath, FileAttributes.Normal);
                            File.Delete(filePath);
                        }
                        catch (Exception ex1)
                        {
                            Console.WriteLine(string.Format("Verwijderen van bestand niet gelukt, reden: '{0}'", ex1.Message));
                        }
                    }
                    // Map delete recursive
                    foreach (string mapPath in Directory.GetDirectories(projectMap))
                    {
                        try
                        {
                            VerwijderProjectMap(mapPath);
                        }
                        catch (Exception ex2)
                        {
                            Console.WriteLine(string.Format("Verwijderen van map niet gelukt, reden: '{0}'", ex2.Message));
                        }
                    }
                    // Ten slotte de map zelf wissen indien er niets meer in zit.
                    if (Directory.GetFiles(projectMap).Length == 0 &&
                        Directory.GetDirectories(projectMap).Length == 0)
                    {
                        Directory.Delete(projectMap, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Verwijderen van map niet gelukt, reden: '{0}'", ex.Message));
            }
        }

        // Cannot use Directory.Move when target directory is subdirectory of source directory.
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overwrite)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: " + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, overwrite);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs, overwrite);
                }
            }
        }

        private void Opslaan()
        {

            if (this.GebouwModel != null && this.GebouwModel.HeeftModelGeopend && this.WijzigStatus != eWijzigStatus.DhOnbepaald)
            {
                SchrijvenXml();
                try
                {
                    GebouwModel.Opslaan();
                }
                catch (DhException ex)
                {
                    throw ex;
                }
                finally
                {
                    this.WijzigStatus = eWijzigStatus.DhOnbepaald;
                }
            }
        }

        private void Opslaan(string ModelPad)
        {
            if (this.GebouwModel != null && this.GebouwModel.HeeftModelGeopend)
            {
                // ModelPad is the new project file; the model goes into the model folder of that
                // project.
                ProjectModelPad = GeefDefaultModelPad(ModelPad);
                SchrijvenXml();
                try
                {
                    GebouwModel.Opslaan(ProjectModelPad);
                }
                catch (DhException ex)
                {
                    throw ex;
                }
                finally
                {
                    this.WijzigStatus = eWijzigStatus.DhOnbepaald;
                }
            }
        }

        private void VerwijderProject()
        {
            if (GebouwModel != null)
            {
                GebouwModel.Sluit();
                FileInfo fi = new FileInfo(ProjectModelPad);
                if (fi.Directory.Exists)
                {
                    try
                    {
                        fi.Directory.Delete(true);
                    }
                    catch
                    { }
                }
                ProjectModelPad = "";

                if (File.Exists(ProjectPad))
                {
                    File.Delete(ProjectPad);
                }
                Naam = "";
                Omschrijving = "";
                ProjectPad = "";
                GebouwType = GebouwTypeEnum.Onbekend;
                GebouwModel = null;
                WijzigStatus = eWijzigStatus.DhOnbepaald;
            }
        }

        internal bool IsInstantieAlAanwezig(DhInstantie instantie)
        {
            if (GebouwModel == null)
                return false;

            return GebouwModel.BestaatInstantie(instantie.ObjectId);
        }

        private void LezenXml()
        {
            GebouwModelProjectXmlData ProjectData = new GebouwModelProjectXmlData();
            BCBDataVersieInfo = String.Empty;
            if (ProjectPad != null && File.Exists(ProjectPad))
            {
                XmlSerializer xser = new XmlSerializer(typeof(GebouwModelProjectXmlData));
                FileStream fs = new FileStream(ProjectPad, FileMode.Open);
                ProjectData = (GebouwModelProjectXmlData)xser.Deserialize(fs);
                this.Naam = ProjectData.Naam;
                this.Omschrijving = ProjectData.Omschrijving;
                ProjectModelPad = ProjectData.ProjectModelPad;
                BCBDataVersieInfo = ProjectData.BCBDataVersieInfo;
                HuidigeActieveBouwbesluitToets = ProjectData.HuidigeActieveBouwbesluitToets;
                ActieveBouwbesluitToetsen = ProjectData.ActieveBouwbesluitToetsen;

                EpgUitgebreid = ProjectData.EpgUitgebreid;
                EpgEzie = ProjectData.EpgEzie;
                EpgVersie = ProjectData.EpgVersie;
                NEN1068Versie = ProjectData.NEN1068Versie;
                Buitenmaten = ProjectData.NaderVoorschriftBuitenmaten;
                NTA8800Nieuwbouw = ProjectData.NTA8800Nieuwbouw;
                NTA8800Versie = ProjectData.NTA8800Versie;
                NTA8800Maatwerkadvies = ProjectData.NTA8800Maatwerkadvies;

                ProjectGegevens = new DhGebouwModelProjectGegevens(ProjectData.ProjectGegevens);


                //Kijken of projectpad en prohectmodelpad wel matchen. Iemand kan de projectpad name veranderd hebben zonder rekening te houden met de modelpad
                FileInfo projectInfo = new FileInfo(ProjectPad);
                FileInfo modelInfo = new FileInfo(ProjectModelPad);
                string ModelDir = ProjectModelPad;
                //Zoek eerst de sub map uit die door het project forceren is aangemaakt
                int index = projectInfo.DirectoryName.IndexOf(modelInfo.DirectoryName);
                if (index == 0)
                {
                    //Controle of hier wel een sub map is aangemaakt. Dit kan soms problemen geven
                    if (projectInfo.DirectoryName.Length > modelInfo.DirectoryName.Length)
                    {
                        //Bepalen van de gemeenschappelijke sub map
                        ModelDir = projectInfo.DirectoryName.Substring(modelInfo.DirectoryName.Length + 1, projectInfo.DirectoryName.Length - modelInfo.DirectoryName.Length - 1);
                    }
                    else
                    {
                        ModelDir = string.Empty;
                    }

                }
                else
                {
                    if (!String.IsNullOrEmpty(ProjectModelPad)) ModelDir = Path.GetDirectoryName(ProjectModelPad);
                }

                //De modelpad is meestal relatief, maak dit eerst absoluut
                if (!File.Exists(Path.Combine(projectInfo.DirectoryName, ModelDir, DhConfiguratie.ModelDatabaseNaam)))
                {
                    DhConfiguratie.HuidigProject = GeefPadZonderFilenaamExtensie(ProjectPad);
                    ProjectModelPad = DhConfiguratie.GeefModellenPad(DhConfiguratie.NivoType.Project);
                }
                else
                {
                    ProjectModelPad = Path.Combine(projectInfo.DirectoryName, ModelDir);
                    DhConfiguratie.HuidigProject = ProjectModelPad;
                }
                
                GebouwType = GebouwTypeEnum.Onbekend;
                GebouwTypeEnum outgebouwType;
                if (Enum.TryParse(ProjectData.GebouwType, true, out outgebouwType))
                {
                    GebouwType = outgebouwType;
                }

                fs.Close();
            }
        }

        internal void SchrijvenXml()
        {
            if (string.IsNullOrEmpty(ProjectPad))
            {
                return;
            }

            GebouwModelProjectXmlData ProjectData = new GebouwModelProjectXmlData();
            ProjectData.Naam = this.Naam;
            ProjectData.Omschrijving = this.Omschrijving;
            ProjectData.GebouwType = GebouwType.ToString();
            ProjectData.BCBDataVersieInfo = BCBDataVersieInfo;
            ProjectData.HuidigeActieveBouwbesluitToets = HuidigeActieveBouwbesluitToets;
            ProjectData.ActieveBouwbesluitToetsen = ActieveBouwbesluitToetsen;

            ProjectData.EpgUitgebreid = EpgUitgebreid;
            ProjectData.EpgEzie = EpgEzie;
            ProjectData.EpgVersie = EpgVersie;
            ProjectData.NEN1068Versie = NEN1068Versie;
            ProjectData.NaderVoorschriftBuitenmaten = Buitenmaten;
            ProjectData.NTA8800Nieuwbouw = NTA8800Nieuwbouw;
            ProjectData.NTA8800Versie = NTA8800Versie;
            ProjectData.NTA8800Maatwerkadvies = NTA8800Maatwerkadvies;

            ProjectData.ProjectGegevens = ProjectGegevens;

            FileInfo modelInfo = new FileInfo(ProjectModelPad);
            FileInfo projectInfo = new FileInfo(ProjectPad);
            string path = ProjectModelPad;
            //Zoek eerst de sub map uit die door het project forceren is aangemaakt
            int index = modelInfo.DirectoryName.IndexOf(projectInfo.DirectoryName);
            if (index == 0)
            {
                //Controle of hier wel een sub map is aangemaakt. Dit kan soms problemen geven
                if (modelInfo.DirectoryName.Length > projectInfo.DirectoryName.Length)
                {
                    //Bepalen van de gemeenschappelijke sub map
                    path = modelInfo.DirectoryName.Substring(projectInfo.DirectoryName.Length + 1, modelInfo.DirectoryName.Length - projectInfo.DirectoryName.Length - 1);
                }
                else
                {
                    path = string.Empty;
                }
            }
            if (path.Length > 0)
            {
                ProjectData.ProjectModelPad = string.Format(@"{0}\{1}", path, modelInfo.Name);
            }
            else
            {
                ProjectData.ProjectModelPad = string.Format(@"{0}", modelInfo.Name);
            }

            XmlSerializer xser = new XmlSerializer(typeof(GebouwModelProjectXmlData));
            StreamWriter fs = new StreamWriter(ProjectPad);
            xser.Serialize(fs, ProjectData);
            fs.Close();
        }

        #region Debug
#if !DEBUG_UIT
        [Conditional("DEBUG_UIT")]
        private static void SchrijfNaarConsole(DhException exception, string melding)
        {
            System.Console.WriteLine(string.Format(melding, exception.Message));
        }
#endif
#if !DEBUG_UIT
        [Conditional("DEBUG_UIT")]
        private static void SchrijfNaarConsole(string melding)
        {
            System.Console.WriteLine(string.Format(melding));
        }
#endif
        #endregion
        #endregion

        #region eigen statische methoden

        /// <summary>
        /// Terug geven Dictionary voor conversie van de verloren knijpfilter object id's naar de overgebleven BO id's.
        /// </summary>
        /// <returns>Dictionary voor conversie van de verloren knijpfilter object id's naar de overgebleven BO id's</returns>
        public static Dictionary<Guid, Guid> GeefVerlorenKnijpfilterObjectDictionary()
        {
            if (ms_GeefVerlorenKnijpfilterObjectDictionary == null)
            {
                Dictionary<Guid, Guid> dict = new Dictionary<Guid, Guid>();
                string resString = global::DhGebouwModel.Properties.Resources.KnijpfiltersConversie_xml;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(resString);
                foreach (XmlNode kfNode in doc.DocumentElement.ChildNodes)
                {
                    XmlNode knijpFilterNode = kfNode.ChildNodes[0];
                    XmlNode bouwObjectNode = kfNode.ChildNodes[1];
                    if (knijpFilterNode != null && bouwObjectNode != null)
                    {
                        Guid knijpFilterId = new Guid(knijpFilterNode.InnerXml);
                        Guid bouwObjectId = new Guid(bouwObjectNode.InnerXml);
                        if (!dict.ContainsKey(knijpFilterId))
                        {
                            dict.Add(knijpFilterId, bouwObjectId);
                        }
                    }
                }
                ms_GeefVerlorenKnijpfilterObjectDictionary = dict;
            }

            return ms_GeefVerlorenKnijpfilterObjectDictionary;
        }

        #region Kopieren van gebouwModel

        private DhGebouwModel KopieerGebouwModel(DhGebouwModelInfo Bron, out Dictionary<Guid, Guid> instantieMapping)
        {
            DhGebouwModel GebouwModel = Bron.GebouwModel;

            DhModel Model = new DhModel();

            DhGebouwModel NieuwModel = new DhGebouwModel();
            NieuwModel.Open(Model, Bron.BronMagazijnId, GebouwModel);

            //Kopieren van alle instanties
            instantieMapping = new Dictionary<Guid, Guid>();
            DhBasisGuidLijst lijst = GebouwModel.GeefAlleInstanties();
            foreach (Guid id in lijst)
            {
                DhInstantie oudeInstantie = GebouwModel.GeefInstantie(id);
                DhInstantie nieuweInstantie = oudeInstantie.Copy() as DhInstantie;
                instantieMapping[oudeInstantie.ObjectId] = nieuweInstantie.ObjectId;
                Model.Objecten.Add(nieuweInstantie);
            }
            //Vervangen van relatie opbouwitems
            foreach (Guid id in lijst)
            {
                Guid instId = instantieMapping[id];
                DhInstantie inst = Model[instId] as DhInstantie;
                foreach (DhItemOpbouw item in inst.GeefOpbouwItems())
                {
                    if (item.Relatie != null)
                    {
                        DhRelatie nieuweRelatie = new DhRelatie();
                        for (int i = 0; i < item.Relatie.Count; i++)
                        {
                            Guid oudeId = item.Relatie[i];
                            Guid nieuweId = instantieMapping[oudeId];
                            nieuweRelatie.Add(nieuweId);
                            item.VervangDefault(oudeId, nieuweId);
                        }
                        item.Relatie = nieuweRelatie;
                    }
                }
            }
            return NieuwModel;
        }
        #endregion

        #endregion
        #region private velden

        private string mProjectPad;
        private string mBCBDataVersieInfo;
        private bool mKanGebouwmodelOpgeslagenWorden = true;

        #endregion private velden
    }

}
