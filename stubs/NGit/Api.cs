// Stands in for NGit.Api (the Git porcelain and its commands: status, add, rm, commit, log, tag, clone, fetch, push, merge)
// as 073's data projects call it; each command hands on to LibGit2Sharp.
using System;
using System.Collections.Generic;
using System.Linq;
using NGit.Errors;
using NGit.Merge;
using NGit.Revwalk;
using NGit.Transport;
using LG = LibGit2Sharp;

namespace NGit.Api
{
    public enum MergeStatus { ALREADY_UP_TO_DATE, FAST_FORWARD, MERGED, CONFLICTING, FAILED, NOT_SUPPORTED }

    public class Git
    {
        private readonly Repository m_Repo;

        public Git(Repository repo) { m_Repo = repo; }

        internal LG.Repository Lg => m_Repo.Lg;

        public static CloneCommand CloneRepository() => new CloneCommand();

        public StatusCommand Status() => new StatusCommand(this);
        public AddCommand Add() => new AddCommand(this);
        public RmCommand Rm() => new RmCommand(this);
        public CommitCommand Commit() => new CommitCommand(this);
        public LogCommand Log() => new LogCommand(this, m_Repo);
        public TagCommand Tag() => new TagCommand(this);
        public ListTagCommand TagList() => new ListTagCommand(this);
        public FetchCommand Fetch() => new FetchCommand(this);
        public PushCommand Push() => new PushCommand(this);
        public MergeCommand Merge() => new MergeCommand(this, m_Repo);

        /// <summary>The author of commits git makes itself (a merge): the configured user, else the login name.</summary>
        internal LG.Signature Handtekening() => Lg.Config.BuildSignature(DateTimeOffset.Now) ?? new PersonIdent(Environment.UserName, "").AlsHandtekening();

        /// <summary>A merge or fast-forward must not overwrite changes not committed.</summary>
        internal void ZetWerkmapOp(LG.Commit commit)
        {
            var gewijzigd = Lg.RetrieveStatus(new LG.StatusOptions { IncludeUntracked = false });
            if (gewijzigd.IsDirty)
                throw new CheckoutConflictException("Uncommitted changes: " + string.Join(", ", gewijzigd.Select(e => e.FilePath)));
            Lg.Reset(LG.ResetMode.Hard, commit);
        }
    }

    /// <summary>
    /// Only the untracked, modified and missing lists and IsClean are offered here. NGit's Status
    /// also has GetAdded, GetChanged, GetRemoved and GetConflicting.
    /// </summary>
    public class Status
    {
        private readonly LG.RepositoryStatus m_Status;

        internal Status(LG.RepositoryStatus status) { m_Status = status; }

        public ICollection<string> GetUntracked() => m_Status.Untracked.Select(e => e.FilePath).ToList();
        public ICollection<string> GetModified() => m_Status.Modified.Select(e => e.FilePath).ToList();
        public ICollection<string> GetMissing() => m_Status.Missing.Select(e => e.FilePath).ToList();
        public bool IsClean() => !m_Status.IsDirty;
    }

    public class StatusCommand
    {
        private readonly Git m_Git;
        internal StatusCommand(Git git) { m_Git = git; }
        public Status Call() => new Status(m_Git.Lg.RetrieveStatus(new LG.StatusOptions { RecurseUntrackedDirs = true }));
    }

    public class AddCommand
    {
        private readonly Git m_Git;
        private readonly List<string> m_Paden = new List<string>();
        internal AddCommand(Git git) { m_Git = git; }
        public AddCommand AddFilepattern(string pattern) { m_Paden.Add(pattern); return this; }
        public void Call() => LG.Commands.Stage(m_Git.Lg, m_Paden);
    }

    public class RmCommand
    {
        private readonly Git m_Git;
        private readonly List<string> m_Paden = new List<string>();
        internal RmCommand(Git git) { m_Git = git; }
        public RmCommand AddFilepattern(string pattern) { m_Paden.Add(pattern); return this; }
        public void Call() => LG.Commands.Remove(m_Git.Lg, m_Paden);
    }

    public class CommitCommand
    {
        private readonly Git m_Git;
        private string m_Bericht;
        private PersonIdent m_Auteur, m_Committer;
        internal CommitCommand(Git git) { m_Git = git; }
        public CommitCommand SetMessage(string message) { m_Bericht = message; return this; }
        public CommitCommand SetAuthor(PersonIdent author) { m_Auteur = author; return this; }
        public CommitCommand SetCommitter(PersonIdent committer) { m_Committer = committer; return this; }

        public RevCommit Call()
        {
            // With nothing staged, LibGit2Sharp refuses the commit with an EmptyCommitException by
            // default. NGit's CommitCommand records an empty commit in that case.
            var c = LG.RepositoryExtensions.Commit(m_Git.Lg, m_Bericht, m_Auteur?.AlsHandtekening() ?? m_Git.Handtekening(), m_Committer?.AlsHandtekening() ?? m_Git.Handtekening());
            return new RevCommit(null, c);
        }
    }

    /// <summary>Commits reachable from HEAD, newest first.</summary>
    public class LogCommand
    {
        private readonly Git m_Git;
        private readonly Repository m_Repo;
        internal LogCommand(Git git, Repository repo) { m_Git = git; m_Repo = repo; }
        public IEnumerable<RevCommit> Call() => m_Git.Lg.Commits.Select(c => new RevCommit(m_Repo, c)).ToList();
    }

    public class TagCommand
    {
        private readonly Git m_Git;
        private string m_Naam;
        private ObjectId m_Id;
        internal TagCommand(Git git) { m_Git = git; }
        public TagCommand SetName(string name) { m_Naam = name; return this; }
        public TagCommand SetObjectId(RevObject id) { m_Id = id; return this; }
        /// <summary>
        /// LibGit2Sharp's Tags.Add without a tagger or message makes a lightweight tag, on HEAD
        /// when no id was set. NGit's TagCommand makes an annotated tag by default.
        /// </summary>
        public Ref Call() => new Ref(m_Git.Lg.Tags.Add(m_Naam, m_Id?.Name ?? "HEAD").CanonicalName, m_Id);
    }

    public class ListTagCommand
    {
        private readonly Git m_Git;
        internal ListTagCommand(Git git) { m_Git = git; }
        public IList<Ref> Call() => m_Git.Lg.Tags.Select(t => new Ref(t.CanonicalName, new ObjectId(t.Target.Sha))).ToList();
    }

    public class CloneCommand
    {
        private string m_Map, m_Uri;
        public CloneCommand SetDirectory(Sharpen.FilePath directory) { m_Map = directory; return this; }
        public CloneCommand SetURI(string uri) { m_Uri = uri; return this; }

        public Git Call()
        {
            LG.Repository.Clone(NGit.Util.GitPad.UitUri(m_Uri), m_Map);
            return new Git(new NGit.Storage.File.FileRepository(m_Map));
        }
    }

    /// <summary>Fetches from origin; a dry run compares origin's branches with the tracking refs and changes nothing.</summary>
    public class FetchCommand
    {
        private readonly Git m_Git;
        private bool m_Proef;
        internal FetchCommand(Git git) { m_Git = git; }
        public FetchCommand SetDryRun(bool dryRun) { m_Proef = dryRun; return this; }

        public FetchResult Call()
        {
            var lg = m_Git.Lg;
            var remote = lg.Network.Remotes["origin"];
            var voor = Volgrefs(lg);
            Dictionary<string, string> na;
            if (m_Proef)
                na = lg.Network.ListReferences(remote).Where(r => r.CanonicalName.StartsWith("refs/heads/"))
                    .ToDictionary(r => "refs/remotes/origin/" + r.CanonicalName.Substring(11), r => r.TargetIdentifier);
            else
            {
                LG.Commands.Fetch(lg, remote.Name, remote.FetchRefSpecs.Select(s => s.Specification), null, null);
                na = Volgrefs(lg);
            }
            return new FetchResult(na.Where(p => !voor.TryGetValue(p.Key, out var oud) || oud != p.Value)
                .Select(p => new TrackingRefUpdate(p.Key, voor.ContainsKey(p.Key) ? "FAST_FORWARD" : "NEW")).ToList());
        }

        private static Dictionary<string, string> Volgrefs(LG.Repository lg) =>
            lg.Refs.Where(r => r.CanonicalName.StartsWith("refs/remotes/origin/") && r is LG.DirectReference).ToDictionary(r => r.CanonicalName, r => r.TargetIdentifier);
    }

    /// <summary>Pushes the current branch to the same branch of origin.</summary>
    public class PushCommand
    {
        private readonly Git m_Git;
        internal PushCommand(Git git) { m_Git = git; }

        public IEnumerable<PushResult> Call()
        {
            var lg = m_Git.Lg;
            var tak = lg.Head.CanonicalName;
            var status = RemoteRefUpdate.Status.OK;
            var opties = new LG.PushOptions { OnPushStatusError = f => status = RemoteRefUpdate.Status.REJECTED_OTHER_REASON };
            try
            {
                lg.Network.Push(lg.Network.Remotes["origin"], tak + ":" + tak, opties);
            }
            catch (LG.NonFastForwardException)
            {
                status = RemoteRefUpdate.Status.REJECTED_NONFASTFORWARD;
            }
            return new[] { new PushResult(new[] { new RemoteRefUpdate(tak, status) }) };
        }
    }

    public class MergeCommandResult
    {
        private readonly MergeStatus m_Status;
        internal MergeCommandResult(MergeStatus status) { m_Status = status; }
        public MergeStatus GetMergeStatus() => m_Status;

        /// <summary>Only a resolving merger that writes conflict markers reports these; the strategies 073 hands in do not.</summary>
        public IDictionary<string, int[][]> GetConflicts() => null;
        /// <summary>
        /// Always null here, and Call never reports FAILED. NGit fills this map for a merge that
        /// failed on paths it could not update.
        /// </summary>
        public IDictionary<string, string> GetFailingPaths() => null;
    }

    /// <summary>Merges one commit into the current branch: up to date, fast-forward, or the strategy's merger and a merge commit.</summary>
    public class MergeCommand
    {
        private readonly Git m_Git;
        private readonly Repository m_Repo;
        private ObjectId m_Bron;
        private MergeStrategy m_Strategie;
        internal MergeCommand(Git git, Repository repo) { m_Git = git; m_Repo = repo; }
        public MergeCommand Include(ObjectId commit) { m_Bron = commit; return this; }
        public MergeCommand SetStrategy(MergeStrategy strategy) { m_Strategie = strategy; return this; }

        public MergeCommandResult Call()
        {
            var lg = m_Git.Lg;
            var head = lg.Head.Tip;
            var bron = LG.RepositoryExtensions.Lookup<LG.Commit>(lg, m_Bron.Name);
            var basis = lg.ObjectDatabase.FindMergeBase(head, bron);
            if (basis?.Sha == bron.Sha)
                return new MergeCommandResult(MergeStatus.ALREADY_UP_TO_DATE);
            if (basis?.Sha == head.Sha)
            {
                m_Git.ZetWerkmapOp(bron);
                return new MergeCommandResult(MergeStatus.FAST_FORWARD);
            }
            // Without SetStrategy, any merge that is neither up to date nor a fast-forward stops
            // here as NOT_SUPPORTED. NGit falls back to its default merge strategy instead.
            if (m_Strategie == null)
                return new MergeCommandResult(MergeStatus.NOT_SUPPORTED);
            var merger = m_Strategie.NewMerger(m_Repo);
            if (!merger.Merge(new ObjectId(head.Sha), m_Bron))
                return new MergeCommandResult(MergeStatus.CONFLICTING);
            var boom = LG.RepositoryExtensions.Lookup<LG.Tree>(lg, merger.GetResultTreeId().Name);
            var wie = m_Git.Handtekening();
            var commit = lg.ObjectDatabase.CreateCommit(wie, wie, "Merge commit '" + bron.Sha + "' into " + lg.Head.FriendlyName, boom, new[] { head, bron }, true);
            m_Git.ZetWerkmapOp(commit);
            return new MergeCommandResult(MergeStatus.MERGED);
        }
    }
}
