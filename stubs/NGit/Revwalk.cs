// Stands in for NGit.Revwalk (RevWalk, RevCommit, RevTree) as 073's data projects call them: commits read through LibGit2Sharp.
using System;
using System.Linq;
using LG = LibGit2Sharp;

namespace NGit.Revwalk
{
    public class RevObject : ObjectId
    {
        internal RevObject(string name) : base(name) { }
    }

    public class RevTree : RevObject
    {
        internal RevTree(string name) : base(name) { }
    }

    public class RevCommit : RevObject
    {
        private readonly Repository m_Repo;
        private readonly LG.Commit m_Commit;

        internal RevCommit(Repository repo, LG.Commit commit) : base(commit.Sha) { m_Repo = repo; m_Commit = commit; }

        public RevTree Tree => new RevTree(m_Commit.Tree.Sha);

        /// <summary>
        /// Each read builds new RevCommit objects, where NGit's RevWalk keeps one object per id.
        /// </summary>
        public RevCommit[] Parents => m_Commit.Parents.Select(p => new RevCommit(m_Repo, p)).ToArray();

        public int CommitTime => (int)m_Commit.Committer.When.ToUnixTimeSeconds();

        public PersonIdent GetAuthorIdent() => new PersonIdent(m_Commit.Author.Name, m_Commit.Author.Email);

        public string GetFullMessage() => m_Commit.Message;
    }

    public class RevWalk
    {
        private readonly Repository m_Repo;

        public RevWalk(Repository repo) { m_Repo = repo; }

        /// <summary>A tag is followed to the commit it names.</summary>
        public RevCommit ParseCommit(ObjectId id)
        {
            var c = m_Repo.Lg.Lookup(id.Name)?.Peel<LG.Commit>();
            if (c == null)
                throw new NGit.Errors.MissingObjectException(id.Name);
            return new RevCommit(m_Repo, c);
        }
    }
}
