/*
 * Drives one project's Git work through NGit: it opens the local clone or the network repository,
 * mirrors working-directory status into a bindable file list, commits the files a user chose,
 * fetches, merges origin/master with per-file conflict choices, pushes, and lists or exports
 * commits. Every operation opens a fresh GitRepo, so between calls only the Project, the Logger
 * callback and a static ancestry cache are kept. Merge and the head checks read
 * refs/remotes/origin/master, so they only see network changes after Fetch has moved that ref.
 * Progress text goes to Logger when one is set.
 */
using Common.Logging;
using NGit;
using NGit.Api;
using NGit.Dircache;
using NGit.Merge;
using NGit.Revwalk;
using NGit.Storage.File;
using NGit.Transport;
using NGit.Treewalk;
using NGit.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace CylaZo.DataProject
{
    /// <summary>
    /// //GitHelper is een toevoeging en aanpassing aan de NGIT library toegevoegd:
    /// Git archief Repository
    /// </summary>

    public class GitHelper
    {
        /// <summary>
        /// Supplies both repository folders; apart from Logger it is the only per-instance state.
        /// </summary>
        Project m_Project;

        public GitHelper(Project project)
        {
            this.m_Project = project;
        }

        /// <summary>
        /// Opens the network repository at the folder as given, without appending .git;
        /// GeefRemoteCommits and remote archiving read from it.
        /// </summary>
        public GitRepo MaakServerGit()
        {
            return GitRepo.Maak(m_Project.NetwerkRepositoryFolder);
        }

        /// <summary>
        /// Opens the local clone through its .git folder; each local operation calls this anew and
        /// so works on its own Repository object.
        /// </summary>
        public GitRepo MaakGit()
        {
            return GitRepo.Maak(m_Project.LokaleRepositoryFolder + "/.git");
        }

        /// <summary>
        /// Syncs the bindable list with git status in place. oudeCollectie starts as a copy of
        /// every entry; each untracked, modified or missing path either updates its matching entry
        /// and strikes it from the copy, or is appended as a new entry. Whatever the copy still
        /// holds afterwards had no status and is removed from the list. Entries keep their
        /// Doorvoeren choice when only their status changes. The return value comes from IsClean,
        /// so it is true whenever git reports any change.
        /// </summary>
        public bool GitWorkdirStatus(ObservableCollection<ProjectBestand> collectie)
        {
            List<ProjectBestand> oudeCollectie = collectie.ToList();

            GitRepo gitRepo = MaakGit();
            Log("Lokale werkdirectory controleren (Status)");
            var status = gitRepo.Git.Status().Call();

            // A path listed in more than one set ends with the status of the last call, because
            // the later call finds the entry the earlier one added or updated.
            VoegtoeGewijzigdeBestanden(collectie, oudeCollectie, status.GetUntracked(), ProjectBestand.ProjectBestandStatus.Nieuw);
            VoegtoeGewijzigdeBestanden(collectie, oudeCollectie, status.GetModified(), ProjectBestand.ProjectBestandStatus.Gewijzigd);
            VoegtoeGewijzigdeBestanden(collectie, oudeCollectie, status.GetMissing(), ProjectBestand.ProjectBestandStatus.Verwijderd);

            // Wat nog over is uit de oudcollectie moet ook uit de nieuwe collectie.
            foreach (ProjectBestand bestand in oudeCollectie)
            {
                collectie.Remove(bestand);
            }

            return !status.IsClean();
        }

        /// <summary>
        /// Asks the remote what a fetch would change without updating any refs; true when at least
        /// one tracking ref would move.
        /// </summary>
        internal bool DryFetch()
        {
            GitRepo gitRepo = MaakGit();
            Log("DryFetch");
            var fetchResult = gitRepo.Git.Fetch().SetDryRun(true).Call();
            return fetchResult.GetTrackingRefUpdates().Count()>0;

        }

        /// <summary>
        /// Pushes with the command's defaults and logs one line per remote ref update; a rejected
        /// update is only logged, neither thrown nor returned.
        /// </summary>
        internal void Push()
        {
            GitRepo gitRepo = MaakGit();
            Log("Versturen van lokaal archief naar centraal archief (Push)");
            foreach(NGit.Transport.PushResult pr in gitRepo.Git.Push().Call())
            {
                foreach(RemoteRefUpdate rfu in pr.GetRemoteUpdates())
                {
                    if (rfu.GetStatus() == RemoteRefUpdate.Status.OK)
                    {
                        Log("Push OK");
                    }
                    else
                    {
                        Log("Push mislukt");
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the optional Logger callback; without one, messages are dropped.
        /// </summary>
        public void Log(string p)
        {
            if(Logger!=null)
            {
                Logger(p);
            }
        }


        internal void Clone(string lokaleDirectory, string netwerkDirectory)
        {
            Log("Opzetten lokaal archief (clone)");
            string path = "file:///" + netwerkDirectory.Replace("\\", "/");
            Git.CloneRepository().SetDirectory(lokaleDirectory).SetURI(path).Call();
            Log("Clone gelukt");
        }

        /// <summary>
        /// Merge strategy that lets the user pick a side per file. The resolutions list is shared
        /// by reference with each merger it creates, and those mergers append conflicting paths to
        /// the single m_NieuweConflicten list that GeefConflicten returns after the merge.
        /// </summary>
        public class FileSelectorMergeStrategy : ThreeWayMergeStrategy
        {
            public override string GetName()
            {
                return "file-selector";
            }

            private List<ConflictBestand> m_Conflicten;

            /// <summary>
            /// Filled by the merger during MergeImpl and never cleared here.
            /// </summary>
            private List<string> m_NieuweConflicten = new List<string>();

            public FileSelectorMergeStrategy(List<ConflictBestand> conflicten)
            {
                m_Conflicten = conflicten;
            }

            public override Merger NewMerger(Repository db)
            {
                return new InCoreMerger(db, m_Conflicten, m_NieuweConflicten);
            }

            /// <summary>
            /// The inCore flag is not used; every merger builds its result in an in-memory
            /// DirCache.
            /// </summary>
            public override Merger NewMerger(Repository db, bool inCore)
            {
                return (ThreeWayMerger)NewMerger(db);
            }

            internal List<string> GeefConflicten()
            {
                return m_NieuweConflicten;
            }

            /// <summary>
            ///  MergeStrategy specifiek voor Woonconnect: losse files kunnen 
            ///  voor 1 van de clients opgeslagen worden bij conflicten.
            ///  Gecopieerd uit NiceMerge van de NGIT library
            /// </summary>
            private class InCoreMerger : ThreeWayMerger
            {
                /// <summary>
                /// Indexes of the trees in the walk; they match the order in which MergeImpl adds
                /// base, ours and theirs, so that order must stay the same.
                /// </summary>
                private const int T_BASE = 0;

                private const int T_OURS = 1;

                private const int T_THEIRS = 2;

                /// <summary>
                /// Walks the three trees side by side and reports a file and a directory with the
                /// same name as one entry.
                /// </summary>
                private readonly NameConflictTreeWalk tw;

                /// <summary>
                /// In-memory index the merged result is built into before it is written as a tree.
                /// </summary>
                private readonly DirCache cache;

                /// <summary>
                /// Set only while MergeImpl runs; Add writes through it.
                /// </summary>
                private DirCacheBuilder builder;

                private ObjectId resultTree;

                private List<ConflictBestand> m_Conflicten;

                private List<string> m_GevondenConflicten;

                /// <summary>
                /// conflicten holds the user's choices; NieuweConflicten is the strategy's list,
                /// which this merger fills.
                /// </summary>
                protected internal InCoreMerger(Repository local, List<ConflictBestand> conflicten, List<string> NieuweConflicten) : base(local)
                {
                    tw = new NameConflictTreeWalk(reader);
                    cache = DirCache.NewInCore();

                    m_Conflicten = conflicten;
                    m_GevondenConflicten = NieuweConflicten;
                }

                /// <summary>
                /// Walks base, ours and theirs path by path. Identical sides, or a side unchanged
                /// from base, are taken without conflict; otherwise, if any side is a file, the
                /// path is recorded and the user's choice for that exact path decides. Without a
                /// choice, base, ours and theirs go in as stages 1, 2 and 3 and the merge fails, so
                /// no tree is written. Example: base and ours hold a.txt with id X, theirs has id
                /// Y; the base-equals-ours check takes theirs at stage 0.
                /// </summary>
                protected override bool MergeImpl()
                {
                    tw.AddTree(MergeBase());
                    tw.AddTree(sourceTrees[0]);
                    tw.AddTree(sourceTrees[1]);

                    bool failed = false;
                    builder = cache.Builder();
                    while (tw.Next())
                    {
                        int modeO = tw.GetRawMode(T_OURS);
                        int modeT = tw.GetRawMode(T_THEIRS);

                        // Both sides identical, including both having deleted the path: take ours
                        // without descending, since Add copies a whole subtree at once and adds
                        // nothing for an absent path.
                        if (modeO == modeT && tw.IdEqual(T_OURS, T_THEIRS))
                        {
                            Add(T_OURS, 0);
                            continue;
                        }

                        int modeB = tw.GetRawMode(T_BASE);
                        // When theirs no longer has the path, Add(T_THEIRS) finds no entry and
                        // adds nothing, so a deletion on one side wins over an untouched other
                        // side.
                        if (modeB == modeO && tw.IdEqual(T_BASE, T_OURS))
                        {
                            // OURS was not changed compared to BASE. All changes must be in THEIRS. THEIRS is chosen.
                            Add(T_THEIRS, 0);
                            continue;
                        }

                        if (modeB == modeT && tw.IdEqual(T_BASE, T_THEIRS))
                        {
                            // THEIRS was not changed compared to BASE. All changes must be in OURS. OURS is chosen.
                            Add(T_OURS, 0);
                            continue;
                        }

                        // Looks up the user's choice by exact, case-sensitive path, whereas the
                        // status list matches paths ignoring case.
                        ConflictBestand conflict = m_Conflicten.Where(c => c.Bestandsnaam == tw.PathString).FirstOrDefault();

                        // Hier komt als het goed is eindelijk een conflict uit.
                        // Minimaal 1 van de vergeleken objecten moet een file zijn.
                        if (NonTree(modeB) || NonTree(modeO) || NonTree(modeT))
                        {
                            // Each such path is reported even when a choice resolves it, so the
                            // caller sees the full set of conflicting files.
                            m_GevondenConflicten.Add(tw.PathString);
                            // MijnVersie keeps the local version at stage 0 and NetwerkVersie the
                            // fetched one; either clears the conflict for this path.
                            if (conflict != null && conflict.ConflictOplossing == ConflictBestand.ConflictOplossen.MijnVersie)
                            {
                                Add(T_OURS, 0);
                            }
                            else if (conflict != null && conflict.ConflictOplossing == ConflictBestand.ConflictOplossen.NetwerkVersie)
                            {
                                Add(T_THEIRS, 0);
                            }
                            else
                            {
                                // No choice: the sides that are files go in as conflict stages 1
                                // base, 2 ours, 3 theirs, and failed marks the merge as
                                // unfinished.
                                if (NonTree(modeB))
                                {
                                    Add(T_BASE, 1);
                                }
                                if (NonTree(modeO))
                                {
                                    Add(T_OURS, 2);
                                }
                                if (NonTree(modeT))
                                {
                                    Add(T_THEIRS, 3);
                                }
                                failed = true;
                            }
                        }

                        // Reached when no side could be taken whole; for a directory the walk
                        // descends so each child is merged on its own.
                        if (tw.IsSubtree)
                        {
                            tw.EnterSubtree();
                        }
                    }
                    // Finish replaces the in-memory index contents with the built entries.
                    builder.Finish();
                    builder = null;

                    // With any unresolved conflict no tree is written and GetResultTreeId keeps
                    // its earlier value, null for a new merger.
                    if (failed)
                    {
                        return false;
                    }

                    try
                    {
                        // Writes the merged index as tree objects and flushes them into the
                        // repository so the merge commit can refer to them.
                        ObjectInserter oi = GetObjectInserter();
                        resultTree = cache.WriteTree(oi);
                        oi.Flush();
                        return true;
                    }
                    catch (NGit.Errors.UnmergedPathException)
                    {
                        // WriteTree refuses entries above stage 0; that case also ends as a failed
                        // merge without a result tree.
                        resultTree = null;
                        return false;
                    }
                }

                /// <summary>
                /// True for a present entry that is a file or another non-directory; mode 0 means
                /// the path is absent in that tree.
                /// </summary>
                private static bool NonTree(int mode)
                {
                    return mode != 0 && !NGit.FileMode.TREE.Equals(mode);
                }

                /// <summary>
                /// Copies one tree's entry at the current path into the index at the given stage. A
                /// directory goes in whole through AddTree; a file becomes one DirCacheEntry with
                /// that tree's id and mode. When the tree has no entry here, nothing is added.
                /// </summary>
                private void Add(int tree, int stage)
                {
                    AbstractTreeIterator i = GetTree(tree);
                    if (i != null)
                    {
                        if (NGit.FileMode.TREE.Equals(tw.GetRawMode(tree)))
                        {
                            builder.AddTree(tw.RawPath, stage, reader, tw
                                .GetObjectId(tree));
                            return;
                        }
                        DirCacheEntry e;

                        e = new DirCacheEntry(tw.RawPath, stage);

                        e.SetObjectIdFromRaw(i.IdBuffer, i.IdOffset);
                        e.FileMode = tw.GetFileMode(tree);
                        builder.Add(e);
                    }
                }

                private AbstractTreeIterator GetTree(int tree)
                {
                    return tw.GetTree<AbstractTreeIterator>(tree);
                }

                /// <summary>
                /// Null until a merge has written its tree.
                /// </summary>
                public override ObjectId GetResultTreeId()
                {
                    return resultTree;
                }
            }
        }

        /// <summary>
        /// Compares the ids of local master and origin/master; returns false when they are the same
        /// commit and true when they differ. Both refs must exist.
        /// </summary>
        internal bool MasterHeadIsRemoteHead()
        {
            GitRepo gitRepo = MaakGit();

            var localCommit = GeefGitCommit(gitRepo, "refs/heads/master");
            var remoteCommit = GeefGitCommit(gitRepo, "refs/remotes/origin/master");
            
            if (localCommit.Equals(remoteCommit.Id))
                return false;
            else
                return true;
        }

        /// <summary>
        /// True when origin/master is master itself or reachable from it through parents; the
        /// answer may come from the shared cache.
        /// </summary>
        internal bool RemoteHeadIsAncestorOfMasterHead()
        {
            GitRepo gitRepo = MaakGit();
            
            var localCommit = GeefGitCommit(gitRepo, "refs/heads/master");
            var remoteCommit = GeefGitCommit(gitRepo, "refs/remotes/origin/master");

            return IsCommitOuderVan(gitRepo.Repo, localCommit, remoteCommit);
        }

        /// <summary>
        /// Resolves refr and parses its commit with a fresh RevWalk; the ref must exist, since its
        /// object id is read without a check.
        /// </summary>
        private RevCommit GeefGitCommit(GitRepo gitrepo, string refr)
        {
            var localRef = gitrepo.Repo.GetRef(refr);
            var masterWalk = new RevWalk(gitrepo.Repo);
            return masterWalk.ParseCommit(localRef.GetObjectId());
        }

        /// <summary>
        /// Stages only entries marked Doorvoeren: Nieuw and Gewijzigd through one add command,
        /// Verwijderd through one rm command, then commits as the current OS user with an empty
        /// email. Returns false when nothing was chosen, so no empty commit is made. Example:
        /// entries a (Nieuw, chosen) and b (Gewijzigd, not chosen) stage and commit only a.
        /// </summary>
        internal bool Commit(string message, List<ProjectBestand> werkdirectoryBesluiten)
        {
            Log("Opslaan in lokaal archief (Commit)");
            bool something_to_commit = false;

            GitRepo gitRepo = MaakGit();
            IEnumerable<ProjectBestand> nieuweEnGewijzigdeBestanden = werkdirectoryBesluiten.Where(w => w.Status == ProjectBestand.ProjectBestandStatus.Nieuw && w.Doorvoeren);
            IEnumerable<ProjectBestand> gewijzigdeBestanden = werkdirectoryBesluiten.Where(w => w.Status == ProjectBestand.ProjectBestandStatus.Gewijzigd && w.Doorvoeren);
            IEnumerable<ProjectBestand> verwijderdeBestanden = werkdirectoryBesluiten.Where(w => w.Status == ProjectBestand.ProjectBestandStatus.Verwijderd && w.Doorvoeren);

            IEnumerable<ProjectBestand> toeTeVoegenBestanden = nieuweEnGewijzigdeBestanden.Concat(gewijzigdeBestanden);

            if (toeTeVoegenBestanden.Count() > 0)
            {
                var ac = gitRepo.Git.Add();

                foreach (ProjectBestand bestand in toeTeVoegenBestanden)
                {
                    ac.AddFilepattern(bestand.Bestandsnaam);
                    Log("Toevoegen/wijzigen aan archief: " + bestand.Bestandsnaam);
                    something_to_commit = true;
                }
                ac.Call();
            }

            if (verwijderdeBestanden.Count() > 0)
            {
                RmCommand rmCommand = gitRepo.Git.Rm();
                foreach (ProjectBestand bestand in verwijderdeBestanden)
                {
                    rmCommand.AddFilepattern(bestand.Bestandsnaam);
                    Log("Verwijderen uit archief: " + bestand.Bestandsnaam);
                    something_to_commit = true;
                }
                rmCommand.Call();
            }

            PersonIdent ident = new PersonIdent(Environment.UserName, "");

            if (something_to_commit)
            {
                RevCommit result = gitRepo.Git.Commit().SetMessage(message).SetAuthor(ident).SetCommitter(ident).Call();
                if (result != null)
                {
                    Log("Commit: " + result.Name);
                }
                else
                {
                    Log("Commit mislukt");
                }
                // True only when the commit command returned a commit.
                return result != null;
            }
            return false;
        }

        /// <summary>
        /// Fetches from the configured remote, moving the tracking refs such as origin/master that
        /// Merge and the head checks read, and logs each tracking ref change and the remote's
        /// messages. Returns false only when no result comes back.
        /// </summary>
        internal bool Fetch()
        {
            GitRepo gitRepo = MaakGit();
            Log("Ophalen centraal archief naar lokaal archief (Fetch)");
            var result = gitRepo.Git.Fetch().Call();
            if (result != null)
            {
                foreach (var r in result.GetTrackingRefUpdates())
                {
                    Log("Fetch, " + r.GetLocalName() + ", " + r.GetResult().ToString());
                }
                Log("Fetch: " + result.GetMessages());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Merges the fetched origin/master commit into the current branch with
        /// FileSelectorMergeStrategy, applying conflictResoluties per file. Returns an empty list
        /// unless the status is NOT_SUPPORTED, CONFLICTING or FAILED; in those cases it returns the
        /// paths the merger found in conflict, which can be given choices and passed in again. A
        /// checkout conflict with local changes is logged and rethrown.
        /// </summary>
        internal List<string> Merge(List<ConflictBestand> conflictResoluties)
        {
            GitRepo gitRepo = MaakGit();

            var localCommit = GeefGitCommit(gitRepo, "refs/heads/master");
            var remoteCommit = GeefGitCommit(gitRepo, "refs/remotes/origin/master");

            bool success = false;
            Log("Samenvoegen veranderingen centraal archief en lokaal archief (merge)");

            List<string> nieuweConflictenNaMerge = new List<string>();
            FileSelectorMergeStrategy gistrategy = new FileSelectorMergeStrategy(conflictResoluties);

            try
            {
                var result = gitRepo.Git.Merge().
                                            Include(remoteCommit).
                                            SetStrategy(gistrategy).Call();
                var conflicts = result.GetConflicts();
                if (conflicts != null)
                {
                    foreach (var conflict in conflicts)
                    {
                        Log("Merge, conflict: " + conflict.Key + ", " + conflict.Value.ToString());
                    }
                }
                var failures = result.GetFailingPaths();
                if (failures != null)
                {
                    foreach (var failure in failures)
                    {
                        Log("Merge, failing paths: " + failure.Key + ", " + failure.Value.ToString());
                    }
                }
                MergeStatus mergeStatus = result.GetMergeStatus();
                Log("Merge: " + mergeStatus.ToString());

                if (mergeStatus != MergeStatus.NOT_SUPPORTED &&
                    mergeStatus != MergeStatus.CONFLICTING &&
                    mergeStatus != MergeStatus.FAILED)
                {
                    success = true;
                }

            }
            catch(NGit.Errors.CheckoutConflictException e)
            {
                Log("Conflict bij uitchecken: " + e.Message);
                throw;
            }

            if(success)
                return new List<string>();

            // This may be empty even though success is false.
            return gistrategy.GeefConflicten();
        }

        /// <summary>
        /// Writes the files of the named commit into doelFolder, from the network repository when
        /// remote is true and from the local one otherwise; module limits output to that subfolder.
        /// </summary>
        internal void Archive(string CommitName, string doelFolder, string module, bool remote)
        {
            GitRepo gitRepo = MaakGit(remote);
            RevCommit commit = gitRepo.GeefCommitByName(CommitName);
            gitRepo.Archive(commit, doelFolder, module);
        }

        private GitRepo MaakGit(bool remote)
        {
            if(remote)
                return MaakServerGit();

            return MaakGit();
        }

        /// <summary>
        /// Same choice of repository, but packs the files into a zip in doelFolder.
        /// </summary>
        internal void ArchiveZip(string Commitid, string doelFolder, string module, bool remote)
        {
            var gitRepo = MaakGit(remote);
            gitRepo.GitArchiveZip(Commitid, doelFolder, module);
        }

        /// <summary>
        /// Optional sink for progress messages; operations log through it only when it is set.
        /// </summary>
        internal System.Action<string> Logger { get; set; }

        /// <summary>
        /// Decides whether tezoekenCommit equals onzeCommit or is one of its ancestors by a
        /// depth-first walk over parents. Once a walk ends without a hit, each commit visited is
        /// cached as false, and a hit caches true for that pair, so later calls with the same
        /// target stop early. Example: history A &lt;- B &lt;- C; asking with C and A pops B, then
        /// A, and returns true.
        /// </summary>
        private bool IsCommitOuderVan(Repository repo, RevCommit onzeCommit, RevCommit tezoekenCommit)
        {
            var sleutel = new Tuple<ObjectId, ObjectId>(onzeCommit, tezoekenCommit);
            bool retval;
            // The cache is static, shared by all instances and repositories, and keyed on the two
            // commit ids.
            if (ms_IsCommitOuderVanCache.TryGetValue(sleutel, out retval))
            {
                return retval;
            }


            if(onzeCommit.Equals(tezoekenCommit))
            {
                ms_IsCommitOuderVanCache[sleutel] = true;
                return true;
            }
            if (onzeCommit.Parents != null)
            {
                // One RevWalk parses the ancestors, because the parents of a parsed commit are not
                // parsed yet.
                var walk = new RevWalk(repo);
                // A stack seeded with the direct parents gives depth-first order; gezien skips
                // commits reached through more than one merge path.
                var teDoen = new Stack<RevCommit>(onzeCommit.Parents);
                var gezien = new HashSet<ObjectId>();
                var doorzocht = new List<RevCommit>();
                while (teDoen.Count > 0)
                {
                    var parent = teDoen.Pop();
                    if (!gezien.Add(parent.Id))
                    {
                        continue;
                    }
                    var rev = walk.ParseCommit(parent.Id);
                    var parentSleutel = new Tuple<ObjectId, ObjectId>(rev, tezoekenCommit);
                    // A cached false for this commit means the target is not in its history, so
                    // its parents are not pushed.
                    if (ms_IsCommitOuderVanCache.TryGetValue(parentSleutel, out retval))
                    {
                        if (retval)
                        {
                            return true;
                        }
                        continue;
                    }
                    if (rev.Equals(tezoekenCommit))
                    {
                        ms_IsCommitOuderVanCache[parentSleutel] = true;
                        return true;
                    }
                    doorzocht.Add(rev);
                    if (rev.Parents != null)
                    {
                        foreach (var p in rev.Parents)
                        {
                            teDoen.Push(p);
                        }
                    }
                }
                // Only a full walk without a hit reaches here, so none of the visited commits
                // leads to the target.
                foreach (var bekend in doorzocht)
                {
                    ms_IsCommitOuderVanCache[new Tuple<ObjectId, ObjectId>(bekend, tezoekenCommit)] = false;
                }
            }
            ms_IsCommitOuderVanCache[sleutel] = false;
            return false;
        }
        /// <summary>
        /// ConcurrentDictionary lets several instances read and fill the cache at once; entries are
        /// never removed.
        /// </summary>
        private static ConcurrentDictionary<Tuple<ObjectId, ObjectId>, bool> ms_IsCommitOuderVanCache = new ConcurrentDictionary<Tuple<ObjectId, ObjectId>, bool>();


        /// <summary>
        /// Merges one status set into the list. Each path is matched ignoring case; a match gets
        /// the new status and is struck from oudeCollectie so it survives the later removal, while
        /// an unknown path is appended with Doorvoeren off so it is not committed until the user
        /// chooses it. Matching is a linear search per path.
        /// </summary>
        private void VoegtoeGewijzigdeBestanden(ObservableCollection<ProjectBestand> collectie, List<ProjectBestand> oudeCollectie, ICollection<string> iCollection, ProjectBestand.ProjectBestandStatus projectBestandStatus)
        {
            foreach (string str in iCollection)
            {
                ProjectBestand bestaand = collectie.Where(p => p.Bestandsnaam.Equals(str, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                if (bestaand != null)
                {
                    if (bestaand.Status != projectBestandStatus)
                    {
                        bestaand.Status = projectBestandStatus;
                        Log("Werk directory, nieuwe status: " + str + " " + projectBestandStatus.ToString());
                    }
                    oudeCollectie.Remove(bestaand);
                }
                else
                {
                    ProjectBestand nieuw = new ProjectBestand();
                    nieuw.Bestandsnaam = str;
                    nieuw.Status = projectBestandStatus;
                    nieuw.Doorvoeren = false;
                    collectie.Add(nieuw);
                    Log("Werk directory, nieuw bestand: " + str + " " + projectBestandStatus.ToString());
                }
            }
        }

        /// <summary>
        /// Returns a parser over the root entries of tree; Reset reads the tree's raw data into the
        /// parser, so the reader can be released right after.
        /// </summary>
        private static AbstractTreeIterator GeefCommitLogTreeParser(Repository repository, RevTree tree)
        {
            var treeParser = new CanonicalTreeParser();
            var reader = repository.NewObjectReader();
            try
            {
                treeParser.Reset(reader, tree.Id);
            }
            finally
            {
                reader.Release();
            }

            return treeParser;
        }

        /// <summary>
        /// Reads the full history from the network repository's HEAD; Log yields newest first, so
        /// reversing returns the oldest commit first.
        /// </summary>
        public List<CommitBericht> GeefRemoteCommits()
        {
            List<CommitBericht> lijst = new List<CommitBericht>();
            GitRepo gitRepo = MaakServerGit();
            var collectie = gitRepo.Git.Log().Call();
            // Omgekeerde collectie, omdat de staart van de CommitLog helemaal achteraan in plaats van bovenaan staat.
            foreach (RevCommit rev in collectie.Reverse())
            {
                CommitBericht commit = MaakCommitBericht(rev);

                lijst.Add(commit);
            }
            return lijst;
        }

        /// <summary>
        /// Adds local commits the collection does not yet hold, matched by full hex ID. Going
        /// oldest to newest and inserting each at index 0 puts the newest on top: log C, B, A
        /// reversed to A, B, C ends as C, B, A above the existing entries.
        /// </summary>
        internal void GeefCommitLog(ObservableCollection<CommitBericht> observableCollection)
        {
            HashSet<string> contains = new HashSet<string>(observableCollection.Select(c => c.ID));

            GitRepo gitRepo = MaakGit();
            var collectie = gitRepo.Git.Log().Call();
            // Omgekeerde collectie, omdat de staart van de CommitLog helemaal achteraan in plaats van boven staat.
            foreach (RevCommit rev in collectie.Reverse())
            {
                if (!contains.Contains(rev.Name))
                {
                    CommitBericht commit = MaakCommitBericht(rev);

                    observableCollection.Insert(0, commit);
                }
            }            
        }

        /// <summary>
        /// Copies author, full message and id into a CommitBericht. CommitTime counts seconds since
        /// the Unix epoch and is added to the epoch in UTC, so 86400 gives the moment one day after
        /// it; the text uses the current culture and is not converted to local time.
        /// </summary>
        private CommitBericht MaakCommitBericht(RevCommit rev)
        {
            string id = rev.Name;
            CommitBericht commit = new CommitBericht()
            {
                Project = m_Project,
                Auteur = rev.GetAuthorIdent().GetName(),
                Bericht = rev.GetFullMessage()
            };
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            commit.Tijdstip = dt.AddSeconds(rev.CommitTime).ToString();
            commit.ID = id;
            return commit;
        }
    }
}
