// Stands in for NGit.Merge (MergeStrategy, ThreeWayMergeStrategy, Merger, ThreeWayMerger) as 073's FileSelectorMergeStrategy
// builds on it: the merger gets the two commits' trees and their merge base, found by LibGit2Sharp.
using NGit.Revwalk;
using NGit.Treewalk;
using LG = LibGit2Sharp;

namespace NGit.Merge
{
    public abstract class MergeStrategy
    {
        public abstract string GetName();

        public abstract Merger NewMerger(Repository db);

        public abstract Merger NewMerger(Repository db, bool inCore);
    }

    public abstract class ThreeWayMergeStrategy : MergeStrategy
    {
    }

    public abstract class Merger
    {
        protected internal readonly Repository db;
        protected internal readonly ObjectReader reader;
        protected internal RevTree[] sourceTrees;
        internal string[] SourceCommits;

        protected Merger(Repository local) { db = local; reader = local.NewObjectReader(); }

        public ObjectInserter GetObjectInserter() => new ObjectInserter(db);

        /// <summary>True when the trees merged into GetResultTreeId.</summary>
        public bool Merge(params ObjectId[] tips)
        {
            SourceCommits = new string[tips.Length];
            sourceTrees = new RevTree[tips.Length];
            for (int i = 0; i < tips.Length; i++)
            {
                var c = new RevWalk(db).ParseCommit(tips[i]);
                SourceCommits[i] = c.Name;
                sourceTrees[i] = c.Tree;
            }
            return MergeImpl();
        }

        protected abstract bool MergeImpl();

        public abstract ObjectId GetResultTreeId();
    }

    public abstract class ThreeWayMerger : Merger
    {
        protected ThreeWayMerger(Repository local) : base(local) { }

        /// <summary>The merge base's tree; an empty one when the two have no common history.</summary>
        protected AbstractTreeIterator MergeBase()
        {
            var lg = db.Lg;
            var basis = lg.ObjectDatabase.FindMergeBase(LG.RepositoryExtensions.Lookup<LG.Commit>(lg, SourceCommits[0]), LG.RepositoryExtensions.Lookup<LG.Commit>(lg, SourceCommits[1]));
            return new AbstractTreeIterator { TreeId = basis?.Tree.Sha };
        }
    }
}
