/*
 * Wraps one NGit repository opened from a folder, together with its Git command facade, and adds
 * tagging, tag listing, commit lookup, exporting a commit's files to a folder or a zip, and
 * reading a top-level file from HEAD. Maak is the only way to build an instance. Commit lookups
 * scan the log from HEAD by full hex name, so only commits reachable from HEAD are found. Archive
 * and GitArchiveZip close the repository when they finish.
 */
using Common.Logging;
using Ionic.Zip;
using NGit;
using NGit.Api;
using NGit.Merge;
using NGit.Revwalk;
using NGit.Storage.File;
using NGit.Treewalk;
using NGit.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CylaZo.DataProject
{
    /// <summary>
    /// //GitRepo is een toevoeging en aanpassing aan de NGIT library toegevoegd:
    /// Git archief Repository
    /// </summary>

    public class GitRepo
    {
        public Repository Repo { get; private set; }
        public Git Git { get; private set; }

        /// <summary>
        /// Private so that Repo and Git are always set together by Maak.
        /// </summary>
        private GitRepo()
        {
        }

        public static GitRepo Maak(string folder)
        {
            GitRepo repo = new GitRepo();
            repo.Repo = new FileRepository(folder);
            repo.Git = new Git(repo.Repo);
            return repo;
        }

        /// <summary>
        /// Tags the commit whose full name is commitname; an unknown commit raises
        /// ArgumentException instead of tagging.
        /// </summary>
        public void MaakTag(string commitname, string name)
        {
            RevCommit commit = GeefCommitByName(commitname);
            if (commit == null)
            {
                throw new ArgumentException("Commit niet gevonden: " + commitname, "commitname");
            }
            Git.Tag().SetName(name).SetObjectId(commit).Call();
        }

        /// <summary>
        /// Maps each short tag name, the part after the last slash such as v1 from refs/tags/v1, to
        /// the hex name of the commit that ParseCommit yields for the tag's object. A later tag
        /// with the same short name overwrites an earlier one.
        /// </summary>
        public IDictionary<string, string> GeefTags()
        {
            Dictionary<string, string> tags = new Dictionary<string, string>();
            foreach (NGit.Ref tag in Git.TagList().Call())
            {
                string tagname = tag.GetName().Split(new char[] { '/' }).Last();

                RevWalk walk = new RevWalk(Repo);
                RevCommit tagcommit = walk.ParseCommit(tag.GetObjectId());
                tags[tagname] = tagcommit.Name;
            }
            return tags;
        }

        /// <summary>
        /// Writes every file of commit's tree, recursively, under doelFolder, creating folders as
        /// needed and overwriting existing files. With module set, only files under module/ are
        /// written and that prefix is dropped, so with module web the path web/css/a.css lands as
        /// css/a.css.
        /// </summary>
        public void Archive(RevCommit commit, string doelFolder, string module)
        {
            NGit.Revwalk.RevWalk walk = new NGit.Revwalk.RevWalk(Repo);
            RevCommit revcommit = walk.ParseCommit(commit.Id);

            RevTree tree = commit.Tree;

            TreeWalk tw = new TreeWalk(Repo);
            tw.AddTree(tree);
            tw.Recursive = true;
            while (tw.Next())
            {
                string path = tw.PathString;

                // Als path een module parameter bevat, mag deze niet in de
                // output verschijnen. Daartoe strippen we er de parameter uit.
                if (!string.IsNullOrEmpty(module))
                {
                    // StartsWith checks the module name followed by a separator, so module "a" does not match "ab/x".
                    // Substring then relies on that separator following the prefix.
                    if(!path.StartsWith(module + "/"))
                    {
                        continue;
                    }
                    path = path.Substring(module.Length + 1);
                }


                ObjectId objectId = tw.GetObjectId(0);
                ObjectLoader loader = Repo.Open(objectId);

                string fileName = Path.Combine(doelFolder, path);
                string dirname = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(dirname))
                {
                    Directory.CreateDirectory(dirname);
                }

                using (Stream output = File.Create(fileName))
                {
                    loader.CopyTo(output);
                }
            }
            // Closes the repository once all files are written.
            Repo.Close();
        }

        /// <summary>
        /// Linear scan of the log from HEAD comparing full hex names; returns null when no
        /// reachable commit matches, abbreviated ids included.
        /// </summary>
        public RevCommit GeefCommitByName(string CommitName)
        {
            foreach (RevCommit rev in Git.Log().Call())
            {
                if (rev.Name == CommitName)
                {
                    return rev;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the archive doelFolder/CommitName[-module].zip, so commit name c with module web
        /// gives c-web.zip, selecting and stripping paths as Archive does. Each file is buffered in
        /// a MemoryStream, and the archive is written by Save once all entries are added.
        /// </summary>
        public void GitArchiveZip(string CommitName, string doelFolder, string module)
        {
            string zipBestand = Path.Combine(doelFolder, CommitName);
            if (!string.IsNullOrEmpty(module))
            {
                zipBestand = zipBestand + "-" + module;
            }
            zipBestand += ".zip";

            using (ZipFile zip = new ZipFile(zipBestand))
            {
                RevCommit commit = GeefCommitByName(CommitName);
                NGit.Revwalk.RevWalk walk = new NGit.Revwalk.RevWalk(Repo);
                RevCommit revcommit = walk.ParseCommit(commit.Id);

                RevTree tree = commit.Tree;

                TreeWalk tw = new TreeWalk(Repo);
                tw.AddTree(tree);
                tw.Recursive = true;
                while (tw.Next())
                {
                    string path = tw.PathString;

                    // Als path een module parameter bevat, mag deze niet in de
                    // output verschijnen. Daartoe strippen we er de parameter uit.
                    if (!string.IsNullOrEmpty(module))
                    {
                        if (!path.StartsWith(module + "/"))
                        {
                            continue;
                        }
                        path = path.Substring(module.Length + 1);
                    }

                    ObjectId objectId = tw.GetObjectId(0);
                    ObjectLoader loader = Repo.Open(objectId);

                    string dirname = Path.GetDirectoryName(path);
                    string filename = Path.GetFileName(path);
                    Stream str = new MemoryStream();
                    loader.CopyTo(str);
                    str.Seek(0, SeekOrigin.Begin);
                    zip.AddEntry(Path.Combine(dirname, filename), str);
                }
                Repo.Close();
                zip.Save();
            }
        }

        static ILog m_Logger = LogManager.GetLogger<GitRepo>();

        /// <summary>
        /// Returns the commit hex name of tag versie; Single throws when no tag has that name.
        /// </summary>
        internal string GeefCommitVanLabel(string versie)
        {
            var collectie = GeefTags();
            RevWalk walk = new RevWalk(Repo);
            return collectie.Where(d => d.Key == versie).Single().Value;
        }

        /// <summary>
        /// Returns the text of entry p in HEAD's tree, or null when it is absent. The walk is not
        /// recursive, so only top-level names match and a path inside a folder yields null.
        /// </summary>
        internal string GeefInhoudBestandLaatsteVersie(string p)
        {
            // Parse the commit id out of HEAD
            ObjectId id = Repo.Resolve("HEAD");
            RevWalk walk = new RevWalk(Repo);
            RevTree tree = walk.ParseCommit(id).Tree;

            TreeWalk treeWalk = new TreeWalk(Repo);
            treeWalk.AddTree(tree);
            treeWalk.Recursive = false;
            while(treeWalk.Next())
            {
                if(treeWalk.PathString == p)
                {
                    ObjectId objectId = treeWalk.GetObjectId(0);
                    ObjectLoader loader = Repo.Open(objectId);
                    Stream str = new MemoryStream();
                    loader.CopyTo(str);
                    str.Seek(0, SeekOrigin.Begin);
                    return new StreamReader(str).ReadToEnd();
                }
            }

            return null;
        }
    }
}
