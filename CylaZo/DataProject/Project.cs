/*
 * Models one project as a pair of git repositories, a local working clone and a network one, and
 * exposes its sync state as bindable flags. Actions such as Commit, Fetch, MergeRemote and
 * PushRepository delegate the git work to the GitHelper created in the constructor and then call
 * UpdateGit. UpdateGit re-derives KanOpslaan, KanOphalen, MoetMergen and KanVersturen and
 * refreshes the commit log. Koppel clones the network repository when no local folder exists and
 * creates junction points into the clone from data folders named by a ProjectManager. Version
 * numbers are handed out as tags in the server repository, and a commit that already has a tag
 * reuses it.
 */
using Common.Logging;
using Ionic.Zip;
using NGit;
using NGit.Revwalk;
using NGit.Treewalk;
using NGit.Treewalk.Filter;
using Sharpen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CylaZo.DataProject
{
    public class Project : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Naam { get; set; }
        /// <summary>
        /// Raises an event only when the value really changes, compared with ordinary string
        /// equality.
        /// </summary>
        public string KorteNaam 
        {
            get
            {
                return m_Kortenaam;
            }
            set
            {
                bool neweventneeded = value != m_Kortenaam;
                m_Kortenaam = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("KorteNaam");
                }
            }
        }

        public string LokaleRepositoryFolder { get; set; }
        public string NetwerkRepositoryFolder { get; set; }


        /// <summary>
        /// Forwards to the GitHelper, which exists from construction on, so the logger can be set
        /// any time after new Project().
        /// </summary>
        public Action<string> Logger { get { return m_Git.Logger; } set { m_Git.Logger = value; } }
        
        /// <summary>
        /// Checks run in priority order: an unlinked project reports Ontkoppeld whatever the other
        /// flags say, then a never-refreshed one, then pending local changes, then a needed merge;
        /// pending fetch or push alone leave the text empty. Example: GitGecontroleerd true,
        /// KanOpslaan false and MoetMergen true gives Mergen.
        /// </summary>
        public string ProjectStatus
        {
            get
            {
                if (m_OntkoppeldProject)
                {
                    return "Ontkoppeld";
                }
                if (GitGecontroleerd == false)
                {
                    return "Ververs nodig";
                }
                if (KanOpslaan)
                {
                    return "Bestanden gewijzigd";
                }
                if (MoetMergen)
                {
                    return "Mergen";
                }
                return "";
            }
        }

        public bool KanOpslaan
        {
            get { return m_KanOpslaan; }
            // Each flag setter raises events for the derived properties that read it:
            // KanSynchroniseren for all four flags, and ProjectStatus only for KanOpslaan and
            // MoetMergen, because ProjectStatus ignores KanOphalen and KanVersturen. A new flag
            // feeding either derived property needs the same treatment.
            set
            {
                bool neweventneeded = (value != m_KanOpslaan);
                m_KanOpslaan = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("KanSynchroniseren");
                    OnPropertyChanged("KanOpslaan");
                    OnPropertyChanged("ProjectStatus");
                }
            }
        }

        public bool MoetMergen
        {
            get
            {
                return m_MoetMergen;
            }
            set
            {
                bool neweventneeded = (value != m_MoetMergen);
                m_MoetMergen = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("MoetMergen");
                    OnPropertyChanged("KanSynchroniseren");
                    OnPropertyChanged("ProjectStatus");
                }
            }
        }

        public bool KanVersturen
        {
            get { return m_KanVersturen; }
            set
            {
                bool neweventneeded = (value != m_KanVersturen);
                m_KanVersturen = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("KanVersturen");
                    OnPropertyChanged("KanSynchroniseren");
                }
            }
        }

        public bool KanSynchroniseren
        {
            // True when any of the four actions has work to do; it has no field of its own and is
            // announced by the setters of its inputs.
            get { return KanOpslaan || KanOphalen || KanVersturen || MoetMergen; }
        }

        public bool KanOphalen
        {
            get { return m_KanOphalen; }
            set
            {
                bool neweventneeded = (value != m_KanOphalen);
                m_KanOphalen = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("KanOphalen");
                    OnPropertyChanged("KanSynchroniseren");
                }
            }
        }

        public bool OntkoppeldProject 
        {
            get
            {
                return m_OntkoppeldProject;
            }
            // GekoppeldProject is the negation of this flag and ProjectStatus checks it first, so
            // both are announced with it.
            set
            {
                bool neweventneeded = (m_OntkoppeldProject != value);
                m_OntkoppeldProject = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("OntkoppeldProject");
                    OnPropertyChanged("GekoppeldProject");
                    OnPropertyChanged("ProjectStatus");
                }
            }
        }

        public bool GekoppeldProject
        {
            get
            {
                return !m_OntkoppeldProject;
            }
        }

        public DateTime LaatsteNetwerkUpdate 
        {
            get
            {
                return m_LaatsteNetwerkUpdate;
            }
            set
            {
                bool neweventneeded = m_LaatsteNetwerkUpdate != value;
                m_LaatsteNetwerkUpdate = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("LaatsteNetwerkUpdate");
                }
            }
        }

        public ObservableCollection<ProjectBestand> GewijzigdeProjectBestanden { get; set; }
        public ObservableCollection<ConflictBestand> MergeConflicten { get; set; }
        public ObservableCollection<CommitBericht> CommitBerichten { get; set; }

        private bool m_KanOpslaan = false;
        private bool m_MoetMergen = false;
        private bool m_KanVersturen = false;
        private bool m_KanOphalen = false;
        private bool m_OntkoppeldProject = false;
        private DateTime m_LaatsteNetwerkUpdate = DateTime.MinValue;
        private string m_Kortenaam = "";
        private GitHelper m_Git = null;
        private bool m_GitGecontroleerd = false;
        public string DigihuisNaam { get; set; }
        public static string DefaultGitWorkingFolderAuto { get; set; } = @"\\fileserver.example\Share\WoonConnect\Projecten - 1000\_WoonConnectWerkData";
        public static string DefaultGitNetwerkBaseFolderAuto { get; set; } = @"\\fileserver.example\Share\WoonConnect\Projecten - 1000\_WoonConnectData";
        public static string DefaultGitNetwerkBaseFolderI { get; set; } = @"I:\woonconnect\Projecten - 1000\_WoonConnectData";
        public bool GitGecontroleerd
        {
            get
            {
                return m_GitGecontroleerd;
            }
            set
            {
                bool neweventneeded = (m_GitGecontroleerd != value);
                m_GitGecontroleerd = value;
                if (neweventneeded)
                {
                    OnPropertyChanged("GitGecontroleerd");
                    OnPropertyChanged("ProjectStatus");
                }
            }
        }

        public static readonly string TemplateFolder = "TEMPLATE";
        public static readonly string KorteNaamBestandsnaam = "KorteNaam.txt";
        public static readonly string DigihuisNaamNaamBestandsnaam = "DigihuisNaam.txt";

        private static ILog m_Logger = LogManager.GetLogger<Project>();

        /// <summary>
        /// The GitHelper receives this project, and the git work and logging below go through it.
        /// </summary>
        public Project()
        {
            m_Git = new GitHelper(this);
        }

        public GitHelper GeefGitHelper()
        {
            return m_Git;
        }

        /// <summary>
        /// Both readers fetch the latest committed contents of the name files from the server
        /// repository, unlike LeesLokaalProject, which reads the local working folder.
        /// </summary>
        public string GeefDigihuisNaam()
        {
            return m_Git.MaakServerGit().GeefInhoudBestandLaatsteVersie(Project.DigihuisNaamNaamBestandsnaam);
        }

        public string GeefKorteNaam()
        {
            return m_Git.MaakServerGit().GeefInhoudBestandLaatsteVersie(Project.KorteNaamBestandsnaam);
        }

        /// <summary>
        /// Returns null on success or a message for the first failure. Order matters: Koppel, told
        /// not to make junctions, ensures the local clone exists before the name files are written
        /// into it. UpdateGit then refreshes GewijzigdeProjectBestanden so those files can be
        /// marked with Doorvoeren, and only then are they committed and pushed. Junctions are made
        /// last, so a junction failure still leaves the commit pushed.
        /// </summary>
        internal string ImporteerTemplate(ProjectManager projectManager, string korteNaam, string digihuisNaam)
        {
            // Eerst koppelen als dat nodig is.
            Koppel(projectManager, false);

            System.IO.File.WriteAllText(Path.Combine(LokaleRepositoryFolder, KorteNaamBestandsnaam), korteNaam);
            KorteNaam = korteNaam;
            if (string.IsNullOrEmpty(digihuisNaam) == false)
            {
                System.IO.File.WriteAllText(Path.Combine(LokaleRepositoryFolder, DigihuisNaamNaamBestandsnaam), digihuisNaam);
                DigihuisNaam = digihuisNaam;
            }


            UpdateGit();
            // Only the two name files may appear as changed; any other file returns an error
            // before committing, leaving the written files uncommitted. A changed DigihuisNaam.txt
            // with an empty digihuisNaam argument fails the first test and is not KorteNaam.txt,
            // so it also aborts.
            foreach (var file in GewijzigdeProjectBestanden)
            {
                if (file.Bestandsnaam == DigihuisNaamNaamBestandsnaam && string.IsNullOrEmpty(digihuisNaam) == false)
                {
                    file.Doorvoeren = true;
                }
                else if (file.Bestandsnaam == KorteNaamBestandsnaam)
                {
                    file.Doorvoeren = true;
                }
                else
                {
                    return "Onverwachte verandering bij initiele commit: " + file.Bestandsnaam;
                }
            }
            Commit("Wijziging kortenaam / digihuisnaam");

            PushRepository();

            if (MaakJunction(projectManager) == false)
            {
                return "Kan junction points niet maken";
            }
            return null;
        }

        public void Commit(string message)
        {
            // An empty or null message throws before anything reaches the git helper.
            if (string.IsNullOrEmpty(message))
            {
                throw new ApplicationException("Commit zonder message");
            }

            // The whole changed-file list is handed over, and UpdateGit afterwards refreshes that
            // list and the flags from the new working-folder state.
            m_Git.Commit(message, GewijzigdeProjectBestanden.ToList());
            UpdateGit();
        }
        public void Fetch()
        {
            m_Git.Fetch();
            this.UpdateGit();
        }

        public void MergeRemote()
        {
            // The current conflict list, including the resolutions chosen by the user, goes into
            // the merge, and the names returned are treated as the files still in conflict.
            var conflicten = Git().Merge(MergeConflicten.ToList());
            SynchroniseerConflicten(conflicten);
            Console.WriteLine("Merge done");
            UpdateGit();
        }

        /// <summary>
        /// Reconciles MergeConflicten with the reported names: existing entries for names still
        /// reported are kept with their chosen resolution, each new name gets a fresh GeenOplossing
        /// entry, and entries no longer reported are removed. Example: entries a and b, merge
        /// reports b and c; b stays, c is added, a is removed.
        /// </summary>
        private void SynchroniseerConflicten(List<string> conflicten)
        {
            List<ConflictBestand> lokaleconflicten = MergeConflicten.ToList();

            foreach (var conflictMetMerge in conflicten)
            {
                ConflictBestand foundFile = lokaleconflicten.Where(c => c.Bestandsnaam == conflictMetMerge).FirstOrDefault();
                if (foundFile == null)
                {
                    // Gooi het nieuwe bestand in de lijst met conflicten
                    MergeConflicten.Add(
                        new ConflictBestand()
                        {
                            Bestandsnaam = conflictMetMerge
                        });
                }
                // For a new name foundFile is null, and this Remove finds nothing to remove.
                lokaleconflicten.Remove(foundFile);
            }
            foreach (ConflictBestand conflict in lokaleconflicten)
            {
                MergeConflicten.Remove(conflict);
            }
        }

        /// <summary>
        /// Returns the helper's master-versus-remote head comparison unchanged; UpdateGit stores it
        /// in KanVersturen.
        /// </summary>
        public bool BepaalPushNodig()
        {
            return Git().MasterHeadIsRemoteHead();
        }

        private static void MaakJunction(string junctionPoint, string doel)
        {
            JunctionPoint.Create(junctionPoint, doel, true);
        }

        /// <summary>
        /// Returns null when already linked or on success, or a message when junctions fail.
        /// Exceptions from cloning or reading are logged and swallowed; OntkoppeldProject is only
        /// cleared after MaakLokaleRepository returns, so after such a failure it stays true and
        /// the following UpdateGit just logs that the project is not linked.
        /// </summary>
        public string Koppel(ProjectManager manager, bool maakJunctions = true)
        {
            string melding = null;
            Git().Log("Koppel project");
            if (OntkoppeldProject == false)
            {
                Git().Log("Project is al gekoppeld");
                return null;
            }

            try
            {
                MaakLokaleRepository();
                OntkoppeldProject = false;
                if (maakJunctions && (MaakJunction(manager) == false))
                {
                    melding = "Kan directory verwijzingen niet maken";
                }
            }
            catch (Exception e)
            {
                Git().Log("Koppel exceptie: " + e.Message);
            }

            // Runs even after a caught exception, so the flags match whatever state was reached.
            UpdateGit();

            return melding;

        }
        /// <summary>
        /// For an already linked project this only recreates the junction points; it neither clones
        /// nor refreshes git state.
        /// </summary>
        public string KoppelLinks(ProjectManager manager)
        {
            string melding = null;
            Git().Log("Koppel project links");
            if (OntkoppeldProject == true)
            {
                Git().Log("Project is al ontkoppeld");
                return null;
            }

            try
            {
                if (MaakJunction(manager) == false)
                {
                    melding = "Kan directory verwijzingen niet maken";
                }
            }
            catch (Exception e)
            {
                Git().Log("Koppel exceptie: " + e.Message);

            }

            return melding;

        }

        /// <summary>
        /// Makes three junctions: DatamapBaseSolsaren plus Naam into the clone's Data folder,
        /// DatamapBaseWebsite plus KorteNaam into its Website folder, and an app-data one into Data
        /// again. Only IOException is turned into false; other exceptions reach the caller.
        /// </summary>
        internal bool MaakJunction(ProjectManager manager)
        {
            try
            {
                KoppelJunctionpoint(manager, "Data", manager.DatamapBaseSolsaren, Naam);
                KoppelJunctionpoint(manager, "Website", manager.DatamapBaseWebsite, KorteNaam);
                string webFolder = this.DigihuisNaam;
                // Only null falls back; an empty DigihuisNaam is used as it is. Example:
                // DigihuisNaam null and KorteNaam abc gives a junction at DatamapBaseAppData, abc,
                // Data pointing to the clone's Data folder.
                if (webFolder == null)
                {
                    webFolder = this.KorteNaam;
                }
                KoppelJunctionpoint(manager, "Data", System.IO.Path.Combine(manager.DatamapBaseAppData, webFolder), "Data");
            }
            catch (IOException e)
            {
                Git().Log("MaakJunction exceptie: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Allows junctions only under the root of a fixed local drive. A null root or one starting
        /// with two backslashes, a UNC share, is refused; otherwise the root, such as C:\, must
        /// equal a DriveInfo name ignoring case and have DriveType.Fixed. Each refusal is logged
        /// and makes the caller skip that junction without an error, so MaakJunction still returns
        /// true.
        /// </summary>
        private bool SupportJunction(string junctionbasis)
        {
            // Alleen fysieke lokale harddisks ingebruikname van junctionpoint.

            string root = Path.GetPathRoot(junctionbasis);
            if (root == null)
            {
                Git().Log("Directory " + junctionbasis + " is geen lokaal pad. Overgeslagen.");
                return false;
            }
            if (root.StartsWith("\\\\"))
            {
                Git().Log("Directory " + junctionbasis + " is een netwerk pad. Overgeslagen.");
                return false;
            }
            string lettertop = root.Substring(0, 1);
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (var drive in drives)
            {
                var driveletter = drive.Name;
                if (root.ToLowerInvariant() == driveletter.ToLowerInvariant())
                {
                    // gevonden
                    DriveType dt = drive.DriveType;
                    if (dt == DriveType.Fixed)
                    {
                        return true;
                    }
                    Git().Log("Directory " + junctionbasis + " is geen lokaal harddisk (" + dt.ToString() + "). Overgeslagen.");
                    return false;
                }
            }
            Git().Log("Directory " + junctionbasis + " niet gevonden in drivelijst. Overgeslagen.");
            return false;
        }

        /// <summary>
        /// Ensures the base folder and the junction folder both exist, then links the junction
        /// folder to the given subfolder of the local clone with the overwrite flag set.
        /// </summary>
        private void KoppelJunctionpoint(ProjectManager manager, string gitfolder, string junctionbasis, string junctionfoldernaam)
        {
            if (SupportJunction(junctionbasis) == false)
            {
                return;
            }

            if (!Directory.Exists(junctionbasis))
            {
                Directory.CreateDirectory(junctionbasis);
            }
            var junctionpoint = System.IO.Path.Combine(junctionbasis, junctionfoldernaam);
            if (!Directory.Exists(junctionpoint))
            {
                Directory.CreateDirectory(junctionpoint);
            }
            var doellocatie = System.IO.Path.Combine(LokaleRepositoryFolder, gitfolder);
            MaakJunction(junctionpoint, doellocatie);
        }

        /// <summary>
        /// Clones only when the local folder is missing; an existing folder is reused without
        /// checking that it holds a repository. Either way the name files are read from it
        /// afterwards.
        /// </summary>
        private void MaakLokaleRepository()
        {
            if (!System.IO.Directory.Exists(LokaleRepositoryFolder))
            {
                m_Git.Clone(LokaleRepositoryFolder, NetwerkRepositoryFolder);
            }
            else
            {
                Git().Log("MaakLokaleRepository: Directory bestaat al");
            }
            LeesLokaalProject();
        }

        /// <summary>
        /// Only logs for an unlinked project. GitGecontroleerd is set before the git queries, so
        /// the Ververs nodig status clears even if a query then throws; the exception is logged and
        /// swallowed, and the flags after the failing query keep their previous values.
        /// </summary>
        public void UpdateGit()
        {
            try
            {
                if (!OntkoppeldProject)
                {
                    if (!Directory.Exists(NetwerkRepositoryFolder))
                    {
                        Git().Log("Let op: Netwerk repository " + NetwerkRepositoryFolder + " lijkt niet te bestaan");
                    }

                    GitGecontroleerd = true;

                    KanOpslaan = m_Git.GitWorkdirStatus(GewijzigdeProjectBestanden);
                    KanOphalen = m_Git.DryFetch();
                    // A merge is needed when the remote head is not an ancestor of the local
                    // master head, meaning the remote holds commits master lacks.
                    MoetMergen = (!Git().RemoteHeadIsAncestorOfMasterHead());
                    KanVersturen = BepaalPushNodig();
                    LaatsteNetwerkUpdate = System.DateTime.Now;

                    VerversCommitLogs();
                }
                else
                {
                    Git().Log("UpdateGit: Project niet gekoppeld");
                }
            }
            catch (Exception e)
            {

                Git().Log("UpdateGit exceptie: " + e.Message);
            }
        }

        /// <summary>
        /// Counts up from startnummer and returns the first candidate not in commits, joining a
        /// non-empty prefix and postfix with dots. Example: prefix 2, postfix 0 and existing 2.0.0
        /// and 2.1.0 try 2.0.0 and 2.1.0, then return 2.2.0; with both empty the candidates are
        /// plain 0, 1, 2. The loop ends because the list is finite.
        /// </summary>
        private static string ZoekVolgendeVersie(List<string> commits, string prefix, string postfix, int startnummer = 0)
        {
            int teller = startnummer;
            while (true)
            {
                string test = teller.ToString();
                if (string.IsNullOrEmpty(prefix) == false)
                {
                    test = prefix + "." + test;
                }
                if (string.IsNullOrEmpty(postfix) == false)
                {
                    test = test + "." + postfix;
                }
                m_Logger.InfoFormat("GIT versie {0} getest (prefix {1}, postfix {2})", test, prefix, postfix);
                if (commits.Contains(test) == false)
                    return test;
                teller++;
            }
        }
        /// <summary>
        /// Repeated calls for one commit return the same version: if a server tag already points at
        /// the commit, its name is returned and no tag is made, taking the first such tag in
        /// dictionary order. Otherwise a new prefix.N.0 tag is created on the server at the commit.
        /// </summary>
        public string MaakVersieNummer(string commit, string prefix)
        {
            var server = m_Git.MaakServerGit();
            IDictionary<string, string> tags = server.GeefTags();
            var vindCommit = from cd in tags where cd.Value == commit select cd;
            if (vindCommit.Count() > 0)
            {
                // Bestaat al! Return de bestaande versie
                return vindCommit.First().Key;
            }
            var nieuweversie = ZoekVolgendeVersie(tags.Keys.ToList(), prefix, "0");
            server.MaakTag(commit, nieuweversie);
            return nieuweversie;
        }

        public string GeefCommitVanVersie(string versie)
        {
            var server = m_Git.MaakServerGit();
            return server.GeefCommitVanLabel(versie);
        }

        private void VerversCommitLogs()
        {
            Git().GeefCommitLog(CommitBerichten);
        }

        /// <summary>
        /// File contents are taken verbatim, so a trailing newline becomes part of the name; a
        /// missing file leaves the current value untouched.
        /// </summary>
        private void LeesLokaalProject()
        {
            Git().Log("Inlezen lokale project gegevens");
            string kortenaamtext = Path.Combine(LokaleRepositoryFolder, KorteNaamBestandsnaam);
            string digihuisnaamtext = Path.Combine(LokaleRepositoryFolder, DigihuisNaamNaamBestandsnaam);
            if (File.Exists(kortenaamtext))
            {
                KorteNaam = File.ReadAllText(kortenaamtext);

            } 
            if (File.Exists(digihuisnaamtext))
            {
                DigihuisNaam = File.ReadAllText(digihuisnaamtext);

            }
        }

        /// <summary>
        /// zip picks ArchiveZip over Archive; the commit, target folder, module and remote flag are
        /// passed through unchanged.
        /// </summary>
        public void MaakArchief(string Commitid, string doelDirectory, string module, bool zip = false, bool remote = false)
        {
            if (zip)
            {
                m_Git.ArchiveZip(Commitid, doelDirectory, module, remote);
            }
            else
            {
                m_Git.Archive(Commitid, doelDirectory, module, remote);
            }
        }
        /// <summary>
        /// The refresh after the push updates KanVersturen and the commit log.
        /// </summary>
        public void PushRepository()
        {
            Git().Push();
            UpdateGit();
        }

        public void Log(string p)
        {
            Git().Log(p);
        }

        public GitHelper Git()
        {
            return m_Git;
        }

        /// <summary>
        /// Both repository paths are the base folders combined with the project name, so local and
        /// network repositories share one folder name. The collections are created here; a Project
        /// built with new Project() leaves them null.
        /// </summary>
        private static Project MaakProjectIntern(string lokalebasefolder, string networkbasefolder, string naam)
        {
            return new Project
            {
                GewijzigdeProjectBestanden = new ObservableCollectionEx<ProjectBestand>(),
                MergeConflicten = new ObservableCollectionEx<ConflictBestand>(),
                CommitBerichten = new ObservableCollectionEx<CommitBericht>(),
                Naam = naam,

                NetwerkRepositoryFolder = System.IO.Path.Combine(networkbasefolder, naam),
                LokaleRepositoryFolder = System.IO.Path.Combine(lokalebasefolder, naam),
            };
        }

        /// <summary>
        /// Builds a linked project for an existing local clone and reads its name files; any
        /// exception yields null instead.
        /// </summary>
        internal static Project MaakLokaalProject(string lokalebasefolder, string networkbasefolder, string projectDirectory)
        {
            try
            {
                var result = MaakProjectIntern(lokalebasefolder, networkbasefolder, projectDirectory);
                result.OntkoppeldProject = false;

                result.LeesLokaalProject();

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds an unlinked project without touching disk; Koppel later clones it.
        /// </summary>
        internal static Project MaakNetwerkProject(string lokalebasefolder, string serverbasefolder, string projectDirectory)
        {
            var result = MaakProjectIntern(lokalebasefolder, serverbasefolder, projectDirectory);
            result.OntkoppeldProject = true;

            return result;
        }
    }
}
