using System;
using System.IO;

namespace SolFS
{
    /// <summary>
    /// Represents System.IO.Stream object for SolFS file.
    /// </summary>
    public partial class SolFSStream : Stream
    {
        private SolFSStorage m_Storage;
        private bool m_CanRead;
        private bool m_CanWrite;
        private bool m_Closed;
        private long m_Position;
        private unsafe void* m_Stream;
        private int m_BufferSize;
        private unsafe byte* m_Buffer;
        private System.Threading.Mutex m_Lock;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="storage">SolFS.SolFSStorage object that represents storage in which you want to create or open file.</param>
        /// <param name="fileName">Name of the file that has to be created or opened.</param>
        /// <param name="createNew">Specify if you whant to create new file (true) or just open existing one (false).</param>
        /// <param name="readEnabled">Indicates wether will be granted the file read-only access.</param>
        /// <param name="writeEnabled">Indicates wether will be granted the file write-only access.</param>
        /// <param name="shareDenyRead">Indicates wether will be granted the opened file shared read-access.</param>
        /// <param name="shareDenyWrite">Indicates wether will be granted the opened file shared write-access.</param>
        /// <param name="password">The password string that has to be set at the file for encrypt or decrypt data into file. If you create new file then encryption property of the SolFS.SolFSStorage object is used wether incorrect password specified.</param>
        /// <param name="encryption">Indicates the encryption method you use to decrypt or encrype the data into file. If you create new file then encryption property of the SolFS.SolFSStorage object is used wether incorrect password specified.</param>
        /// <param name="reseved">Resved value that for now does not uses. For the further releases it may evaluates cluster size for the new file.</param>
        public SolFSStream(SolFSStorage storage, string fileName, bool createNew, bool readEnabled, bool writeEnabled, bool shareDenyRead, bool shareDenyWrite, string password, SolFSEncryption encryption, int reseved)
        {
            // openNew is always the inverse of createNew, so exactly one of the create and
            // open-existing flags passed below is true.
            byte openNew = (byte)((createNew == false) ? 1 : 0);
            // With this overload, compression and compression level come from the storage, and the
            // clusters per file are fixed at 16 pages.
            InternalCreate(storage, fileName, createNew, (openNew != 0), createNew, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, password, (uint)(int)encryption, reseved, storage.Compression, (uint)storage.CompressionLevel, 16);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="storage">SolFS.SolFSStorage object that represents storage in which you want to create or open file.</param>
        /// <param name="fileName">Name of the file that has to be created or opened.</param>
        /// <param name="createNew">Specify if you whant to create new file (true) or just open existing one (false).</param>
        /// <param name="readEnabled">Indicates wether will be granted the file read-only access.</param>
        /// <param name="writeEnabled">Indicates wether will be granted the file write-only access.</param>
        /// <param name="shareDenyRead">Indicates wether will be granted the opened file shared read-access.</param>
        /// <param name="shareDenyWrite">Indicates wether will be granted the opened file shared write-access.</param>
        /// <param name="password">The password string that has to be set at the file for encrypt or decrypt data into file. If you create new file then encryption property of the SolFS.SolFSStorage object is used wether incorrect password specified.</param>
        /// <param name="encryption">Indicates the encryption method you use to decrypt or encrype the data into file. If you create new file then encryption property of the SolFS.SolFSStorage object is used wether incorrect password specified.</param>
        /// <param name="reseved">Resved value that for now does not uses. For the further releases it may evaluates cluster size for the new file.</param>
        /// <param name="compression">Indicates the compression method you use for new file data. The created file inherits compression settings only in case it is new one.</param>
        /// <param name="compressionLevel">Indicates the compression level you use for new file data. The created file inherits compression settings only in case it is new one.</param>
        /// <param name="pagesPerCluster">The number of pages that has to be allocated when file is created plus new clusters will be added when file has grown.</param>
        public SolFSStream(SolFSStorage storage, string fileName, bool createNew, bool readEnabled, bool writeEnabled, bool shareDenyRead, bool shareDenyWrite, string password, SolFSEncryption encryption, int reseved, SolFSCompression compression, int compressionLevel, short pagesPerCluster)
        {
            // Same inversion as the shorter overload: when createNew is false, the file must be
            // opened rather than created.
            byte openNew = (byte)((createNew == false) ? 1 : 0);
            // pagesPerCluster is cast to ushort, so a negative short reaches the storage engine as
            // a large value, for example -1 becomes 65535.
            InternalCreate(storage, fileName, createNew, (openNew != 0), createNew, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, password, (uint)(int)encryption, reseved, compression, (uint)compressionLevel, (ushort)pagesPerCluster);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="storage">SolFS.SolFSStorage object that represents storage in which you want to create or open file.</param>
        /// <param name="fileName">Name of the file that has to be created.</param>
        public SolFSStream(SolFSStorage storage, string fileName)
        {
            // Always creates the file with read and write enabled and with both read and write
            // sharing denied. The password, encryption and compression all come from the storage's
            // current settings.
            InternalCreate(storage, fileName, true, true, true, true, true, true, true, (string)storage.FilesPassword, (uint)(int)storage.FilesEncryption, (int)0, storage.Compression, (uint)storage.CompressionLevel, 16);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="storage">SolFS.SolFSStorage object that represents storage in which file is opened.</param>
        /// <param name="stream">A pointer to the internal file object.</param>
        public unsafe SolFSStream(SolFSStorage storage, void* stream)
        {
            // Wraps a file handle that is already open and takes it as given. No access checks are
            // made, so CanRead and CanWrite are both reported as true.
            m_Storage = storage;
            m_Closed = false;
            m_Position = 0;
            m_CanRead = true;
            m_CanWrite = true;
            m_Stream = stream;
            // The 64 KiB working buffer is allocated here and owned by this instance, and it is
            // released only in Close.
            m_BufferSize = 65536;
            void* p = Module1.malloc((ulong)m_BufferSize);
            m_Buffer = (byte*)p;
            // On allocation failure the fields are already set, but m_Buffer is null, so Close
            // will skip freeing it.
            if (p == null)
                throw new System.OutOfMemoryException();
        }
        /// <summary>
        /// Flushes SolFS.SolFSStream to the file system.
        /// </summary>
        public override void Flush()
        {
            int res;
            unsafe
            {
                // Throws when the stream is closed, before the null handle check runs.
                CheckClosed();
                void* stream = m_Stream;
                // A null handle is reported as result code -24 instead of calling the engine, so
                // it reaches bef like any other failure.
                if (stream == null)
                    res = -24;
                else
                    res = Module1.TStorageFileHandlerFlush((StorageFileHandlerStruct*)stream, 0);
                // Every native result passes through bef, so failures surface from here rather
                // than being returned to the caller.
                Module1.bef(res);
            }
        }
        /// <summary>
        /// Closes the FileStream and releases all of the resources associated with it.
        /// </summary>
        public override void Close()
        {
            // Close can be called repeatedly; only the first call does any work.
            if (!m_Closed)
            {
                SolFSStorage storage = m_Storage;
                // The native close is skipped when the storage is gone, closed or inactive,
                // because the handle is then no longer usable. The managed cleanup below still
                // runs in that case.
                if ((storage != null) && !storage.Closed && storage.Active)
                    unsafe
                {
                    // A failing native close raises from bef before m_Closed is set, so a later
                    // Close call will try again.
                    Module1.bef(Module1.StorageCloseFile(m_Stream));
                }
                // Dropping the storage reference here keeps a second Close from reaching the
                // native close.
                m_Storage = null;
                unsafe
                {
                    m_Stream = null;
                    // The buffer is freed at most once, because it is set to null right after
                    // free.
                    byte* pv = m_Buffer;
                    if (pv != null)
                    {
                        Module1.free(pv);
                        m_Buffer = null;
                    }
                }
                // Set last so that CheckClosed rejects further use only after all resources are
                // released.
                m_Closed = true;
            }
        }
        /// <summary>
        /// Gets a value that determines whether the current stream can read data. Returns true if it can; otherwise, false.
        /// </summary>
        public override bool CanRead
        {
            // Marshalled as a one-byte boolean for native callers.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                // Querying capabilities on a closed stream throws instead of returning false.
                CheckClosed();
                return m_CanRead;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the current SolFSStream supports seeking. Always returns true.
        /// </summary>
        public override bool CanSeek
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                // Even the constant answer requires an open stream.
                CheckClosed();
                return true;
            }
        }
        /// <summary>
        /// Gets a value that determines whether the current stream can write data. Returns true if it can; otherwise, false.
        /// </summary>
        public override bool CanWrite
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                CheckClosed();
                return m_CanWrite;
            }
        }
        /// <summary>
        /// The position is kept on the managed side; the setter always goes through Seek from the
        /// beginning, so the same checks and clamping apply.
        /// </summary>
        public override long Position
        {
            get { CheckClosed(); return m_Position; }
            set { Seek(value, SeekOrigin.Begin); }
        }
        /// <summary>
        /// The destructor.
        /// </summary>
        public void Destroy()
        {
            // Finalization is suppressed before closing, so a Close that throws still leaves the
            // finalizer disabled.
            System.GC.SuppressFinalize(this);
            Close();
        }
    }
}
