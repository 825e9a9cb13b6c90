// Stands in for NGit's core types (Repository, Ref, ObjectId, ObjectLoader/Reader/Inserter, PersonIdent, FileMode)
// and NGit.Storage.File.FileRepository, as 073's data projects call them; a LibGit2Sharp repository does the work.
using System;
using System.IO;
using LG = LibGit2Sharp;

namespace NGit
{
    public class ObjectId
    {
        public ObjectId(string name) { Name = name; }

        public string Name { get; }

        public ObjectId Id => new ObjectId(Name);

        public override bool Equals(object obj) => obj is ObjectId o && o.Name == Name;

        public override int GetHashCode() => Name.GetHashCode();

        public override string ToString() => Name;

        internal static ObjectId Van(LG.ObjectId id) => id == null ? null : new ObjectId(id.Sha);
    }

    public class Ref
    {
        private readonly string m_Naam;
        private readonly ObjectId m_Id;

        internal Ref(string naam, ObjectId id) { m_Naam = naam; m_Id = id; }

        public string GetName() => m_Naam;

        public ObjectId GetObjectId() => m_Id;
    }

    public class PersonIdent
    {
        private readonly string m_Naam;
        internal readonly string Email;

        public PersonIdent(string name, string email) { m_Naam = name; Email = email; }

        public string GetName() => m_Naam;

        // LibGit2Sharp refuses an empty e-mail address: git's own default for a user without one is used, login@host
        internal LG.Signature AlsHandtekening() => new LG.Signature(m_Naam, string.IsNullOrEmpty(Email) ? Environment.UserName + "@" + Environment.MachineName : Email, DateTimeOffset.Now);
    }

    /// <summary>
    /// Only TREE is defined here. NGit's FileMode also has constants for regular, executable,
    /// symlink and gitlink entries.
    /// </summary>
    public class FileMode
    {
        public static readonly FileMode TREE = new FileMode(0x4000);

        private readonly int m_Bits;

        private FileMode(int bits) { m_Bits = bits; }

        public bool Equals(int modeBits) => modeBits == m_Bits;

        internal int Bits => m_Bits;

        internal static FileMode Van(int bits) => bits == TREE.m_Bits ? TREE : new FileMode(bits);
    }

    public class Repository
    {
        internal LG.Repository Lg;

        protected Repository(string folder) { Lg = new LG.Repository(folder); }

        public Ref GetRef(string name)
        {
            var r = Lg.Refs[name]?.ResolveToDirectReference();
            return r == null ? null : new Ref(name, new ObjectId(r.TargetIdentifier));
        }

        public ObjectId Resolve(string revstr) => ObjectId.Van(Lg.Lookup(revstr)?.Id);

        /// <summary>
        /// Only blobs are looked up here, and Open does not throw for an id it cannot find. NGit
        /// opens any object type and throws MissingObjectException from Open.
        /// </summary>
        public ObjectLoader Open(ObjectId id) => new ObjectLoader(LG.RepositoryExtensions.Lookup<LG.Blob>(Lg, id.Name));

        public ObjectReader NewObjectReader() => new ObjectReader(this);

        public void Close() => Lg.Dispose();
    }

    public class ObjectLoader
    {
        private readonly LG.Blob m_Blob;

        internal ObjectLoader(LG.Blob blob) { m_Blob = blob; }

        public void CopyTo(Stream output)
        {
            using (var s = m_Blob.GetContentStream())
                s.CopyTo(output);
        }
    }

    public class ObjectReader
    {
        internal readonly Repository Repo;

        internal ObjectReader(Repository repo) { Repo = repo; }

        /// <summary>
        /// Does nothing here. NGit's ObjectReader releases the resources it holds when this is
        /// called.
        /// </summary>
        public void Release() { }
    }

    /// <summary>libgit2 writes each object at once, so Flush has nothing left to do.</summary>
    public class ObjectInserter
    {
        internal readonly Repository Repo;

        internal ObjectInserter(Repository repo) { Repo = repo; }

        public void Flush() { }
    }
}

namespace NGit.Storage.File
{
    public class FileRepository : Repository
    {
        public FileRepository(string folder) : base(folder) { }
    }
}
