// Stand-in for the native SolFS storage engine (the TStorage routines that SolFS/Module1.cs calls):
// one storage file holding a tree of directories and files with attributes and times. The tree is read when
// a storage opens and written back, in the stand-in's own format, on flush and on close. Encryption,
// compression, tags, links, queries, searches and change notifications are not part of it: those routines
// answer Result.NotSupported.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SolFSEngine
{
    /// <summary>The stand-in's result codes; -12, -19, -24 and -33 are the ones the wrapper itself names.</summary>
    public static class Result
    {
        public const int Ok = 0, FileNotFound = -2, PathNotFound = -3, AlreadyExists = -4, AccessDenied = -5,
            DirectoryNotEmpty = -6, InvalidStorage = -7, NotSupported = -8, NoMoreFiles = -12, CannotCreate = -19,
            InvalidParameter = -24, NotLicensed = -33;

        public static string Text(int code)
        {
            switch (code)
            {
                case FileNotFound: return "File not found";
                case PathNotFound: return "Path not found";
                case AlreadyExists: return "File already exists";
                case AccessDenied: return "Access denied";
                case DirectoryNotEmpty: return "Directory not empty";
                case InvalidStorage: return "Not a valid storage file";
                case NotSupported: return "Not supported by the storage engine stand-in";
                case NoMoreFiles: return "No more files";
                case CannotCreate: return "Cannot create object";
                case InvalidParameter: return "Invalid parameter";
                case NotLicensed: return "Not available without a registration key";
                default: return "Storage error " + code;
            }
        }

        internal static int Run(Action a)
        {
            try { a(); return Ok; }
            catch (StorageException e) { return e.Code; }
            catch (IOException) { return AccessDenied; }
            catch (UnauthorizedAccessException) { return AccessDenied; }
        }
    }

    internal sealed class StorageException : Exception
    {
        public StorageException(int code) : base(Result.Text(code)) { Code = code; }
        public int Code { get; }
    }

    public sealed class Node
    {
        public const uint Directory = 2;

        internal Storage Storage;
        internal string Name;
        internal Node Parent;
        internal Dictionary<string, Node> Children;
        internal MemoryStream Content;
        internal readonly List<FileHandler> Handlers = new List<FileHandler>();
        internal uint Attributes;
        internal double Created, Modified, Accessed;

        internal bool IsDirectory { get { return (Attributes & Directory) != 0; } }

        public int GetSize(out ulong size)
        {
            size = IsDirectory ? 0 : (ulong)Content.Length;
            return Result.Ok;
        }

        public int SetSize(ulong size)
        {
            return Result.Run(() =>
            {
                Storage.CheckWritable();
                Content.SetLength((long)size);
                Modified = Storage.Now();
            });
        }
    }

    /// <summary>
    /// Unlike the native SolFS engine, which reads and writes pages of the storage file as needed,
    /// this stub keeps the whole tree and every file's contents in memory and writes the image only
    /// through Save, on creation, Flush and Close.
    /// </summary>
    public sealed class Storage
    {
        static readonly byte[] Magic = Encoding.ASCII.GetBytes("SolFS stand-in storage\n");

        Stream m_image;
        Node m_root;
        bool m_readOnly, m_dirty;
        char m_separator;
        uint m_pageSize;
        string m_logo;
        StringComparer m_names;

        internal double Now() { return DateTime.UtcNow.ToOADate(); }

        internal void CheckWritable()
        {
            if (m_readOnly)
                throw new StorageException(Result.AccessDenied);
            m_dirty = true;
        }

        Node NewNode(string name, Node parent, uint attributes)
        {
            double now = Now();
            var n = new Node { Storage = this, Name = name, Parent = parent, Attributes = attributes, Created = now, Modified = now, Accessed = now };
            if (n.IsDirectory)
                n.Children = new Dictionary<string, Node>(m_names);
            else
                n.Content = new MemoryStream();
            if (parent != null)
                parent.Children.Add(name, n);
            return n;
        }

        /// <summary>Creates (create) or reads the storage image in the given stream.</summary>
        public static int Open(Stream image, bool create, bool readOnly, uint pageSize, char separator, bool caseSensitive, string logo, out Storage storage)
        {
            var s = storage = new Storage { m_image = image, m_readOnly = readOnly, m_separator = separator };
            int r = Result.Run(() =>
            {
                if (create)
                {
                    // The page size is only stored and read back; the image is not laid out in
                    // pages of that size, as the native engine's storage files are.
                    s.m_pageSize = pageSize;
                    s.m_logo = logo ?? "";
                    s.m_names = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
                    s.m_root = s.NewNode("", null, Node.Directory);
                    s.m_dirty = true;
                    s.Save();
                }
                else
                    s.Load();
            });
            if (r != Result.Ok)
            {
                storage = null;
                image.Dispose();
            }
            return r;
        }

        public static int Open(string fileName, bool create, bool overwrite, bool readOnly, uint pageSize, char separator, bool caseSensitive, string logo, out Storage storage)
        {
            storage = null;
            Stream image;
            try
            {
                image = new FileStream(fileName, create ? (overwrite ? FileMode.Create : FileMode.CreateNew) : FileMode.Open,
                    readOnly ? FileAccess.Read : FileAccess.ReadWrite, readOnly ? FileShare.Read : FileShare.None);
            }
            catch (FileNotFoundException) { return Result.FileNotFound; }
            catch (DirectoryNotFoundException) { return Result.PathNotFound; }
            catch (IOException) { return create && !overwrite && File.Exists(fileName) ? Result.AlreadyExists : Result.AccessDenied; }
            catch (UnauthorizedAccessException) { return Result.AccessDenied; }
            catch (ArgumentException) { return Result.InvalidParameter; }
            return Open(image, create, readOnly, pageSize, separator, caseSensitive, logo, out storage);
        }

        /// <summary>Ok when the file holds a storage image that reads back completely.</summary>
        public static int IsValid(string fileName, out uint pageSize, out string logo)
        {
            pageSize = 0;
            logo = null;
            try
            {
                using (var f = File.OpenRead(fileName))
                {
                    var s = new Storage { m_image = f, m_readOnly = true };
                    int r = Result.Run(s.Load);
                    pageSize = s.m_pageSize;
                    logo = s.m_logo;
                    return r;
                }
            }
            catch (IOException) { return Result.FileNotFound; }
            catch (UnauthorizedAccessException) { return Result.AccessDenied; }
            catch (ArgumentException) { return Result.InvalidParameter; }
        }

        void Load()
        {
            m_image.Position = 0;
            var r = new BinaryReader(m_image, Encoding.UTF8);
            try
            {
                // A storage file made by the native SolFS engine fails this check and gives
                // InvalidStorage, since only this stub's own format is read.
                if (!r.ReadBytes(Magic.Length).SequenceEqual(Magic))
                    throw new StorageException(Result.InvalidStorage);
                m_pageSize = r.ReadUInt32();
                m_logo = r.ReadString();
                m_names = r.ReadBoolean() ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
                m_root = ReadNode(r, "", null);
            }
            catch (EndOfStreamException) { throw new StorageException(Result.InvalidStorage); }
        }

        Node ReadNode(BinaryReader r, string name, Node parent)
        {
            Node n = NewNode(name, parent, r.ReadUInt32());
            n.Created = r.ReadDouble();
            n.Modified = r.ReadDouble();
            n.Accessed = r.ReadDouble();
            if (n.IsDirectory)
                for (int i = r.ReadInt32(); i > 0; i--)
                    ReadNode(r, r.ReadString(), n);
            else
            {
                int length = r.ReadInt32();
                byte[] data = r.ReadBytes(length);
                if (data.Length != length)
                    throw new StorageException(Result.InvalidStorage);
                n.Content.Write(data, 0, length);
            }
            return n;
        }

        void Save()
        {
            if (!m_dirty || m_readOnly || m_image == null)
                return;
            m_image.Position = 0;
            m_image.SetLength(0);
            var w = new BinaryWriter(m_image, Encoding.UTF8);
            w.Write(Magic);
            w.Write(m_pageSize);
            w.Write(m_logo);
            w.Write(m_names == StringComparer.Ordinal);
            WriteNode(w, m_root);
            w.Flush();
            m_image.Flush();
            m_dirty = false;
        }

        static void WriteNode(BinaryWriter w, Node n)
        {
            w.Write(n.Attributes);
            w.Write(n.Created);
            w.Write(n.Modified);
            w.Write(n.Accessed);
            if (n.IsDirectory)
            {
                w.Write(n.Children.Count);
                foreach (Node c in n.Children.Values)
                {
                    w.Write(c.Name);
                    WriteNode(w, c);
                }
            }
            else
            {
                w.Write((int)n.Content.Length);
                w.Write(n.Content.GetBuffer(), 0, (int)n.Content.Length);
            }
        }

        public int Flush() { return Result.Run(Save); }

        /// <summary>Writes the tree back and releases the storage file; open file handlers are closed.</summary>
        public int Close()
        {
            if (m_image == null)
                return Result.Ok;
            int r = Result.Run(Save);
            m_image.Dispose();
            m_image = null;
            return r;
        }

        string[] Split(string path)
        {
            if (path == null)
                throw new StorageException(Result.InvalidParameter);
            return path.Split(new[] { m_separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        Node Find(string path, bool throwIfMissing = true)
        {
            Node n = m_root;
            string[] parts = Split(path);
            for (int i = 0; i < parts.Length && n != null; i++)
            {
                if (!n.IsDirectory)
                    throw new StorageException(Result.PathNotFound);
                n.Children.TryGetValue(parts[i], out Node next);
                if (next == null && i < parts.Length - 1 && throwIfMissing)
                    throw new StorageException(Result.PathNotFound);
                n = next;
            }
            if (n == null && throwIfMissing)
                throw new StorageException(Result.FileNotFound);
            return n;
        }

        /// <summary>The parent directory of path, which must exist, and the last name in path.</summary>
        Node Parent(string path, out string name)
        {
            string[] parts = Split(path);
            if (parts.Length == 0)
                throw new StorageException(Result.InvalidParameter);
            name = parts[parts.Length - 1];
            Node dir = Find(string.Join(m_separator.ToString(), parts, 0, parts.Length - 1));
            if (!dir.IsDirectory)
                throw new StorageException(Result.PathNotFound);
            return dir;
        }

        public int CreateDirectory(string path)
        {
            return Result.Run(() =>
            {
                Node dir = Parent(path, out string name);
                if (dir.Children.ContainsKey(name))
                    throw new StorageException(Result.AlreadyExists);
                CheckWritable();
                NewNode(name, dir, Node.Directory);
            });
        }

        /// <summary>Creates each missing directory along path; an existing file on the way is an error.</summary>
        public int ForceCreateDirectories(string path)
        {
            return Result.Run(() =>
            {
                Node dir = m_root;
                foreach (string name in Split(path))
                {
                    if (!dir.Children.TryGetValue(name, out Node next))
                    {
                        CheckWritable();
                        next = NewNode(name, dir, Node.Directory);
                    }
                    else if (!next.IsDirectory)
                        throw new StorageException(Result.AlreadyExists);
                    dir = next;
                }
            });
        }

        /// <summary>Deletes a file, or a directory when it is empty; open files cannot be deleted.</summary>
        public int Delete(string path)
        {
            return Result.Run(() =>
            {
                Node n = Find(path);
                if (n == m_root)
                    throw new StorageException(Result.AccessDenied);
                if (n.IsDirectory && n.Children.Count > 0)
                    throw new StorageException(Result.DirectoryNotEmpty);
                if (n.Handlers.Count > 0)
                    throw new StorageException(Result.AccessDenied);
                CheckWritable();
                n.Parent.Children.Remove(n.Name);
            });
        }

        /// <summary>Moves or renames; with replace an existing file at the new name is deleted first.</summary>
        public int Move(string oldPath, string newPath, bool replace)
        {
            return Result.Run(() =>
            {
                Node n = Find(oldPath);
                Node dir = Parent(newPath, out string name);
                for (Node d = dir; d != null; d = d.Parent)
                    if (d == n)
                        throw new StorageException(Result.InvalidParameter);
                if (dir.Children.TryGetValue(name, out Node old) && old != n)
                {
                    if (!replace || old.IsDirectory || old.Handlers.Count > 0)
                        throw new StorageException(Result.AlreadyExists);
                    dir.Children.Remove(name);
                }
                CheckWritable();
                n.Parent.Children.Remove(n.Name);
                n.Name = name;
                n.Parent = dir;
                dir.Children[name] = n;
            });
        }

        public int Exists(string path, out bool exists)
        {
            bool e = false;
            int r = Result.Run(() => e = Find(path, false) != null);
            exists = e;
            return r;
        }

        public int IsDirectoryEmpty(string path, out bool empty)
        {
            bool e = false;
            int r = Result.Run(() =>
            {
                Node n = Find(path);
                if (!n.IsDirectory)
                    throw new StorageException(Result.PathNotFound);
                e = n.Children.Count == 0;
            });
            empty = e;
            return r;
        }

        public int GetAttributes(string path, out uint attributes)
        {
            uint a = 0;
            int r = Result.Run(() => a = Find(path).Attributes);
            attributes = a;
            return r;
        }

        /// <summary>The directory bit follows the object and cannot be set or cleared.</summary>
        public int SetAttributes(string path, uint attributes)
        {
            return Result.Run(() =>
            {
                Node n = Find(path);
                CheckWritable();
                n.Attributes = (attributes & ~Node.Directory) | (n.Attributes & Node.Directory);
            });
        }

        /// <summary>Which: 1 creation, 2 modification, 4 last access.</summary>
        public int GetTimes(string path, out double created, out double modified, out double accessed)
        {
            Node n = null;
            int r = Result.Run(() => n = Find(path));
            created = n?.Created ?? 0;
            modified = n?.Modified ?? 0;
            accessed = n?.Accessed ?? 0;
            return r;
        }

        public int SetTimes(string path, double created, double modified, double accessed, uint which)
        {
            return Result.Run(() =>
            {
                Node n = Find(path);
                CheckWritable();
                if ((which & 1) != 0) n.Created = created;
                if ((which & 2) != 0) n.Modified = modified;
                if ((which & 4) != 0) n.Accessed = accessed;
            });
        }

        /// <summary>Creates a file; an existing one is opened when openExisting, emptied when truncate.</summary>
        public int CreateFile(string path, bool read, bool write, bool denyRead, bool denyWrite, bool openExisting, bool truncate, out FileHandler file)
        {
            FileHandler h = null;
            int r = Result.Run(() =>
            {
                Node dir = Parent(path, out string name);
                if (dir.Children.TryGetValue(name, out Node n))
                {
                    if (!openExisting || n.IsDirectory)
                        throw new StorageException(Result.AlreadyExists);
                    h = Attach(n, read, write, denyRead, denyWrite);
                    if (truncate)
                        n.SetSize(0);
                }
                else
                {
                    CheckWritable();
                    h = Attach(NewNode(name, dir, 0), read, write, denyRead, denyWrite);
                }
            });
            file = h;
            return r;
        }

        public int OpenFile(string path, bool read, bool write, bool denyRead, bool denyWrite, out FileHandler file)
        {
            FileHandler h = null;
            int r = Result.Run(() =>
            {
                Node n = Find(path);
                if (n.IsDirectory)
                    throw new StorageException(Result.AccessDenied);
                h = Attach(n, read, write, denyRead, denyWrite);
            });
            file = h;
            return r;
        }

        /// <summary>Sharing: a handler that denies reading or writing keeps others from doing it, and the other way round.</summary>
        FileHandler Attach(Node n, bool read, bool write, bool denyRead, bool denyWrite)
        {
            if (write && m_readOnly)
                throw new StorageException(Result.AccessDenied);
            foreach (FileHandler o in n.Handlers)
                if (read && o.DenyRead || write && o.DenyWrite || denyRead && o.CanRead || denyWrite && o.CanWrite)
                    throw new StorageException(Result.AccessDenied);
            var h = new FileHandler(n, read, write, denyRead, denyWrite);
            n.Handlers.Add(h);
            if (write)
                m_dirty = true;
            return h;
        }

        /// <summary>
        /// Free space is always 0 and the storage never fixed-size here, while the native engine
        /// reports the room left inside the storage and supports fixed-size storages.
        /// </summary>
        public int GetSizes(out bool fixedSize, out ulong totalSize, out ulong freeSpace)
        {
            fixedSize = false;
            totalSize = m_image == null ? 0 : (ulong)m_image.Length;
            freeSpace = 0;
            return Result.Ok;
        }
    }

    public sealed class FileHandler
    {
        long m_position;

        internal FileHandler(Node node, bool read, bool write, bool denyRead, bool denyWrite)
        {
            Node = node; CanRead = read; CanWrite = write; DenyRead = denyRead; DenyWrite = denyWrite;
        }

        public Node Node { get; private set; }
        internal bool CanRead { get; }
        internal bool CanWrite { get; }
        internal bool DenyRead { get; }
        internal bool DenyWrite { get; }

        Node Open { get { return Node ?? throw new StorageException(Result.InvalidParameter); } }

        public int Read(byte[] buffer, int count, out uint read)
        {
            int n = 0;
            int r = Result.Run(() =>
            {
                if (!CanRead)
                    throw new StorageException(Result.AccessDenied);
                MemoryStream c = Open.Content;
                c.Position = Math.Min(m_position, c.Length);
                n = c.Read(buffer, 0, count);
                m_position += n;
            });
            read = (uint)n;
            return r;
        }

        public int Write(byte[] buffer, int count, out uint written)
        {
            int n = 0;
            int r = Result.Run(() =>
            {
                if (!CanWrite)
                    throw new StorageException(Result.AccessDenied);
                Node o = Open;
                o.Storage.CheckWritable();
                o.Content.Position = m_position;
                o.Content.Write(buffer, 0, count);
                m_position += count;
                o.Modified = o.Storage.Now();
                n = count;
            });
            written = (uint)n;
            return r;
        }

        /// <summary>Origin 0 from the start, 1 from the current position, 2 from the end.</summary>
        public int Seek(long offset, ushort origin, out ulong position)
        {
            long p = 0;
            int r = Result.Run(() =>
            {
                long from = origin == 0 ? 0 : origin == 1 ? m_position : origin == 2 ? Open.Content.Length : throw new StorageException(Result.InvalidParameter);
                if (from + offset < 0)
                    throw new StorageException(Result.InvalidParameter);
                p = m_position = from + offset;
            });
            position = (ulong)p;
            return r;
        }

        public int SetEndOfFile()
        {
            return CanWrite ? Open.SetSize((ulong)m_position) : Result.AccessDenied;
        }

        public int Flush()
        {
            return Node == null ? Result.InvalidParameter : Node.Storage.Flush();
        }

        /// <summary>A file that was open for writing is written back with its storage.</summary>
        public int Close()
        {
            int r = CanWrite && Node != null ? Node.Storage.Flush() : Result.Ok;
            Node?.Handlers.Remove(this);
            Node = null;
            return r;
        }
    }
}
