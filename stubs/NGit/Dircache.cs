// Stands in for NGit.Dircache (an index held in memory: DirCache, DirCacheBuilder, DirCacheEntry) as 073's merge strategy
// calls it; WriteTree writes the tree through LibGit2Sharp's object database.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LG = LibGit2Sharp;

namespace NGit.Dircache
{
    public class DirCacheEntry
    {
        internal readonly string Pad;
        internal readonly int Stage;
        internal string Id;

        public DirCacheEntry(byte[] path, int stage) { Pad = Encoding.UTF8.GetString(path); Stage = stage; }

        public FileMode FileMode { get; set; }

        public void SetObjectIdFromRaw(byte[] bs, int p) => Id = new LG.ObjectId(bs.Skip(p).Take(20).ToArray()).Sha;
    }

    public class DirCache
    {
        internal List<DirCacheEntry> Entries = new List<DirCacheEntry>();

        public static DirCache NewInCore() => new DirCache();

        public DirCacheBuilder Builder() => new DirCacheBuilder(this);

        /// <summary>Entries at stages 1 to 3 are a conflict, which no tree can hold.</summary>
        public ObjectId WriteTree(ObjectInserter oi)
        {
            var onopgelost = Entries.FirstOrDefault(e => e.Stage != 0);
            if (onopgelost != null)
                throw new NGit.Errors.UnmergedPathException(onopgelost.Pad);
            var lg = oi.Repo.Lg;
            var td = new LG.TreeDefinition();
            foreach (var e in Entries)
                td.Add(e.Pad, LG.RepositoryExtensions.Lookup<LG.Blob>(lg, e.Id), (LG.Mode)e.FileMode.Bits);
            return new ObjectId(lg.ObjectDatabase.CreateTree(td).Sha);
        }
    }

    public class DirCacheBuilder
    {
        private readonly DirCache m_Cache;
        private readonly List<DirCacheEntry> m_Nieuw = new List<DirCacheEntry>();

        internal DirCacheBuilder(DirCache cache) { m_Cache = cache; }

        public void Add(DirCacheEntry e) => m_Nieuw.Add(e);

        /// <summary>Adds each file under the tree, its path below pathPrefix.</summary>
        public void AddTree(byte[] pathPrefix, int stage, ObjectReader reader, ObjectId tree)
        {
            var tw = new NGit.Treewalk.TreeWalk(reader) { Recursive = true };
            tw.AddTree(tree);
            var prefix = Encoding.UTF8.GetString(pathPrefix);
            while (tw.Next())
                m_Nieuw.Add(new DirCacheEntry(Encoding.UTF8.GetBytes(prefix + "/" + tw.PathString), stage) { FileMode = tw.GetFileMode(0), Id = tw.GetObjectId(0).Name });
        }

        public void Finish() => m_Cache.Entries = m_Nieuw;
    }
}
