// Stands in for NGit.Treewalk (TreeWalk, NameConflictTreeWalk, AbstractTreeIterator, CanonicalTreeParser) and the
// NGit.Treewalk.Filter namespace, as 073's data projects call them: a walk over the trees of LibGit2Sharp, side by side by path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LG = LibGit2Sharp;

namespace NGit.Treewalk
{
    public class AbstractTreeIterator
    {
        internal string TreeId;

        public byte[] IdBuffer { get; internal set; }

        public int IdOffset => 0;
    }

    public class CanonicalTreeParser : AbstractTreeIterator
    {
        public void Reset(ObjectReader reader, ObjectId id) { TreeId = id.Name; }
    }

    public class TreeWalk
    {
        /// <summary>One path with, per tree added, its entry there (null where that tree lacks it).</summary>
        private class Rij
        {
            public string Pad;
            public LG.TreeEntry[] Entries;
        }

        private readonly Repository m_Repo;
        private readonly List<LG.Tree> m_Bomen = new List<LG.Tree>();
        private List<Rij> m_Wachtrij;
        private Rij m_Huidig;
        private bool m_Betreden;

        public TreeWalk(Repository repo) { m_Repo = repo; }

        public TreeWalk(ObjectReader reader) : this(reader.Repo) { }

        public bool Recursive { get; set; }

        public void AddTree(ObjectId id) => m_Bomen.Add(LG.RepositoryExtensions.Lookup<LG.Tree>(m_Repo.Lg, id.Name));

        public void AddTree(AbstractTreeIterator it) => m_Bomen.Add(it.TreeId == null ? null : LG.RepositoryExtensions.Lookup<LG.Tree>(m_Repo.Lg, it.TreeId));

        public bool Next()
        {
            if (m_Wachtrij == null)
                m_Wachtrij = Rijen("", m_Bomen.ToArray());
            else if (m_Huidig != null && m_Betreden)
                m_Wachtrij.InsertRange(0, Rijen(m_Huidig.Pad + "/", m_Huidig.Entries.Select(e => e?.TargetType == LG.TreeEntryTargetType.Tree ? (LG.Tree)e.Target : null).ToArray()));
            m_Betreden = false;
            while (m_Wachtrij.Count > 0)
            {
                m_Huidig = m_Wachtrij[0];
                m_Wachtrij.RemoveAt(0);
                if (!(Recursive && IsSubtree))
                    return true;
                m_Wachtrij.InsertRange(0, Rijen(m_Huidig.Pad + "/", m_Huidig.Entries.Select(e => e?.TargetType == LG.TreeEntryTargetType.Tree ? (LG.Tree)e.Target : null).ToArray()));
            }
            m_Huidig = null;
            return false;
        }

        private static List<Rij> Rijen(string prefix, LG.Tree[] bomen)
        {
            // Names are sorted plainly by ordinal, whereas NGit's walk uses Git's tree order, in
            // which a directory sorts as its name plus "/"; so a folder "a" comes before "a.txt"
            // here but after it in NGit.
            var namen = new SortedSet<string>(bomen.Where(b => b != null).SelectMany(b => b.Select(e => e.Name)), StringComparer.Ordinal);
            return namen.Select(n => new Rij { Pad = prefix + n, Entries = bomen.Select(b => b?[n]).ToArray() }).ToList();
        }

        public string PathString => m_Huidig.Pad;

        public byte[] RawPath => Encoding.UTF8.GetBytes(m_Huidig.Pad);

        public bool IsSubtree => m_Huidig.Entries.Any(e => e?.TargetType == LG.TreeEntryTargetType.Tree);

        public void EnterSubtree() => m_Betreden = true;

        public int GetRawMode(int nth) => m_Huidig.Entries[nth] == null ? 0 : (int)m_Huidig.Entries[nth].Mode;

        public FileMode GetFileMode(int nth) => FileMode.Van(GetRawMode(nth));

        public ObjectId GetObjectId(int nth) => m_Huidig.Entries[nth] == null ? null : new ObjectId(m_Huidig.Entries[nth].Target.Sha);

        public bool IdEqual(int a, int b) => m_Huidig.Entries[a]?.Target.Sha == m_Huidig.Entries[b]?.Target.Sha;

        public T GetTree<T>(int nth) where T : AbstractTreeIterator
        {
            var e = m_Huidig.Entries[nth];
            return e == null ? null : (T)new AbstractTreeIterator { IdBuffer = e.Target.Id.RawId };
        }
    }

    /// <summary>
    /// Same as TreeWalk here, which already puts a file and a directory of one name in one row;
    /// NGit's plain TreeWalk does not, and that pairing is what its NameConflictTreeWalk adds.
    /// </summary>
    public class NameConflictTreeWalk : TreeWalk
    {
        public NameConflictTreeWalk(ObjectReader reader) : base(reader) { }
    }
}

namespace NGit.Treewalk.Filter
{
    /// <summary>Holds the namespace 073's Project.cs imports; nothing there filters a walk.</summary>
    public abstract class TreeFilter
    {
    }
}
