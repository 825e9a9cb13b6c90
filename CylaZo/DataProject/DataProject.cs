/*
 * Manages the list of projects found in a local working folder and a server folder. ZetDatamap
 * must run first: it sets both base folders and rebuilds Projecten, and until then the working
 * folder is null, so MaakNieuwProject, InstalleerWebJunctions and the Datamap paths depend on it.
 * RefreshProjecten adds each local subfolder as a local project, skipping the shared Website,
 * Solsaren and App_Data folders, then adds server-only folders as network projects, skipping the
 * template folder. MaakNieuwProject copies the server template into a new server folder and
 * imports it, and InstalleerWebJunctions links website folders to the shared local data.
 */
namespace CylaZo.DataProject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using Common.Logging;
    using CylaZo;
 
    public class PushResult
    {
        public bool Gelukt { get; private set; }

        public List<string> Conflicten { get; private set; }
    }

    public class ProjectWorkdirChangeset
    {
        public static ProjectWorkdirChangeset MaakWorkset(Project project)
        {
            return new ProjectWorkdirChangeset();
        }

        //deze lijsten bevatten relatieve paden!!! (t.o.v een repo-root)
        public List<string> NieuweBestanden { get; set; }
        public List<string> GewijzigdeBestanden { get; set; }
        public List<string> VerwijderdeBestanden { get; set; }

    }

    public class CommitBerichtBestand
    {
        public string Bestand { get; set; }
    }

    public class ProjectManager
        {
        /// <summary>
        /// Local base folder, which is null until ZetDatamap succeeds; after that it is the root
        /// for Datamap and for every local project path.
        /// </summary>
        private string m_GitWorkingBaseFolder;

        public ObservableCollection<Project> Projecten { get; set; }
        /// <summary>
        /// Server base folder, which starts at the Project default and is replaced by ZetDatamap.
        /// </summary>
        private string m_GitServerBaseFolder = Project.DefaultGitNetwerkBaseFolderAuto;

        public string Datamap
        {
            get { return m_GitWorkingBaseFolder; }
        }

        public string DatamapBaseWebsite
        {
            get { return Path.Combine(Datamap, "Website"); }
        }

        public string DatamapBaseSolsaren
        {
            get { return Path.Combine(Datamap, "Solsaren"); }
        }

        public string DatamapBaseAppData
        {
            get { return Path.Combine(Datamap, "App_Data"); }
        }

        public ProjectManager()
        {
            // RefreshProjecten clears and refills this same instance instead of replacing it, so
            // anyone holding the collection keeps seeing the current list.
            Projecten = new ObservableCollectionEx<Project>();
        }

        /// <summary>
        /// Mirrors the source tree into the destination by swapping the source prefix in each path,
        /// creating directories before copying files into them. For example, with source T and
        /// destination S, T\a\b.txt becomes S\a\b.txt.
        /// </summary>
        private void CopyTree(string DestinationPath, string SourcePath)
        {
            //Now Create all of the directories
            foreach (string dirPath in Directory.GetDirectories(SourcePath, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dirPath.Replace(SourcePath, DestinationPath));

            //Copy all the files
            foreach (string newPath in Directory.GetFiles(SourcePath, "*.*", SearchOption.AllDirectories)) File.Copy(newPath, newPath.Replace(SourcePath, DestinationPath));
        }

        public string MaakNieuwProject(string projectNaam, string korteNaam, string solsarenNaam)
        {
            // Create git
            string gitServerNetwerkmapProject = Path.Combine(m_GitServerBaseFolder, projectNaam);
            string gitWorkingLokaalProject = Path.Combine(m_GitWorkingBaseFolder, projectNaam);
            var templatePath = Path.Combine(m_GitServerBaseFolder, Project.TemplateFolder);

            // All three checks run before anything is written, so a failing check returns its
            // message and leaves both folders and Projecten untouched.
            if (Directory.Exists(gitServerNetwerkmapProject))
            {
                // Project already exists
                return "Project bestaat al";
            }

            if (Directory.Exists(gitWorkingLokaalProject))
            {
                // Project already exists
                return "Project bestaat lokaal al";
            }

            if (!Directory.Exists(templatePath))
            {
                return "Kan template folder niet vinden";
            }
           
            this.CopyTree(gitServerNetwerkmapProject, templatePath);

            // The project is added to Projecten before the import runs, so it stays listed
            // whatever ImporteerTemplate reports.
            var project = Project.MaakNetwerkProject(m_GitWorkingBaseFolder, m_GitServerBaseFolder, projectNaam);
            this.Projecten.Add(project);


            var melding = project.ImporteerTemplate(this, korteNaam, solsarenNaam);

            return melding;

        }

        public string InstalleerWebJunctions(string folder)
        {

            string melding = "";

            if (!Directory.Exists(folder))
            {
                return "Doelfolder bestaat niet";
            }

            // App_Data is linked only when the website junction succeeded; a non-empty target
            // stops both, and melding then holds that reason.
            if (InstalleerWebJunctionsDir(Path.Combine(folder, "Content", "KlantSpecifiek"), "Website", ref melding))
            {
                InstalleerWebJunctionsDir(Path.Combine(folder, "App_Data"), "App_Data", ref melding);
            }

            return melding;

        }

        /// <summary>
        /// Returns true as soon as the folder has any file or subfolder at its top level; deeper
        /// content does not need checking because any subfolder already counts.
        /// </summary>
        private bool HeeftBestanden(string dir)
        {
            if (Directory.GetFiles(dir).Count() > 0) return true;
            if (Directory.GetDirectories(dir).Count() > 0) return true;
            return false;
        }

        private bool InstalleerWebJunctionsDir(string junction, string doelRelatief, ref string melding)
        {
            var lokaaldatamap = Path.Combine(m_GitWorkingBaseFolder, doelRelatief);
            // A missing folder or an existing empty one goes on to JunctionPoint.Create, and only
            // a folder with content is refused. On refusal, melding holds only the refusal text,
            // while success appends a line.
            if (Directory.Exists(junction) && HeeftBestanden(junction))
            {
                melding = "Directory " + junction + "bestaat en bevat al bestanden";
                return false;
            }
            JunctionPoint.Create(junction, lokaaldatamap, false);
            melding += "Junctionpoint gemaakt van " + junction + " naar " + lokaaldatamap + Environment.NewLine;

            return true;
        }

        public void ZetDatamap(string map, string servermap, bool forceer)
        {
            // Without forceer, a missing folder leaves both base folders and Projecten as they
            // were; with forceer, the folder is created and the switch goes ahead.
            if (!Directory.Exists(map))
            {
                if (forceer)
                {
                    Directory.CreateDirectory(map);
                }
                else
                {
                    return;
                }
            }

            m_GitServerBaseFolder = servermap;

            m_GitWorkingBaseFolder = map;
           
            // Both fields are set before this call because RefreshProjecten enumerates them.
            RefreshProjecten();

        }

        private void RefreshProjecten()
        {
            Projecten.Clear();

            // Both lists hold folder names only, so the Except below compares names. ToList makes
            // a single snapshot because lokaal is enumerated twice.
            IEnumerable<string> lokaal = (from dir in Directory.EnumerateDirectories(m_GitWorkingBaseFolder) select Path.GetFileName(dir)).ToList();
            IEnumerable<string> netwerk = (from dir in Directory.EnumerateDirectories(m_GitServerBaseFolder) select Path.GetFileName(dir)).ToList();

            foreach (var dir in lokaal)
            {
                // Website, Solsaren and App_Data hold shared data for the junctions and are not
                // projects.
                if (dir == Path.GetFileName(DatamapBaseWebsite) || dir == Path.GetFileName(DatamapBaseSolsaren) || dir == Path.GetFileName(DatamapBaseAppData)) continue;

                var project = Project.MaakLokaalProject(m_GitWorkingBaseFolder, m_GitServerBaseFolder, dir);
                // A null from MaakLokaalProject leaves that folder out of the list.
                if (project != null) Projecten.Add(project);
            }

            // Folders already present locally were handled above. For example, with local {A,
            // Website} and server {A, B, template folder}, only B becomes a network project.
            foreach (var dir in netwerk.Except(lokaal))
            {
                if (dir == Project.TemplateFolder)
                {
                    continue;
                }

                var project = Project.MaakNetwerkProject(m_GitWorkingBaseFolder, m_GitServerBaseFolder, dir);
                Projecten.Add(project);
            }
        }
    }
}
