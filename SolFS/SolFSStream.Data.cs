/*
 * Opens a file inside an open SolFSStorage and exposes it as a Stream over a native file handle.
 * InternalCreate fills the state, opens or creates the native file and allocates a 64 KiB
 * unmanaged buffer. Read and Write move data through that buffer one chunk at a time, and Read,
 * Write and Seek keep m_Position in step with the engine. Each member shown calls CheckClosed
 * first.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SolFS
{
    /// <summary>
    /// 文件流类的另一半：打开或创建存储中的文件，以及读、写、定位和长度。
    /// </summary>
    public partial class SolFSStream
    {
        /// <summary>
        /// create selects StorageCreateFileCompressed (with openExisting and truncateExisting), otherwise
        /// the file must exist and is opened with StorageOpenFile.
        /// </summary>
        private unsafe void InternalCreate(SolFSStorage storage, string fileName, bool create, bool openExisting, bool truncateExisting, bool readEnabled, bool writeEnabled, bool shareDenyRead, bool shareDenyWrite, string password, uint encryption, int reserved, SolFSCompression compression, uint compressionLevel, ushort pagesPerCluster)
        {
            m_Storage = storage;
            m_Closed = false;
            m_Position = 0;
            m_CanRead = readEnabled;
            m_CanWrite = writeEnabled;
            m_BufferSize = 65536;
            // Both strings become BSTRs for the native call and are freed in the finally block
            // whether or not the open succeeds.
            char* FilePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();
            char* PasswordPtr = (char*)Marshal.StringToBSTR(password).ToPointer();
            // A null password counts as length 0.
            uint PasswordLen = (uint)(password ?? String.Empty).Length;
            void* file = null;
            try
            {
                if (create)
                    Module1.bef(Module1.StorageCreateFileCompressed(storage.getHandle(), FilePtr, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, encryption, PasswordPtr, PasswordLen, (uint)compression, compressionLevel, pagesPerCluster, &file, openExisting, truncateExisting));
                else
                    Module1.bef(Module1.StorageOpenFile(storage.getHandle(), FilePtr, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, PasswordPtr, PasswordLen, &file));
            }
            finally
            {
                Marshal.FreeBSTR(new IntPtr(FilePtr));
                Marshal.FreeBSTR(new IntPtr(PasswordPtr));
            }
            // This line is reached only after bef has taken the open result, so m_Stream holds a
            // handle the engine returned.
            m_Stream = file;
            // The buffer is allocated after the open, so when malloc fails, m_Stream already holds
            // the opened file.
            m_Buffer = (byte*)Module1.malloc((ulong)m_BufferSize);
            if (m_Buffer == null)
                throw new OutOfMemoryException();
        }

        private void CheckClosed()
        {
            if (m_Closed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Reads through the 64 KiB working buffer until count bytes are read or the file ends.
        /// </summary>
        public override unsafe int Read(byte[] buffer, int offset, int count)
        {
            CheckClosed();
            int total = 0;
            while (total < count)
            {
                uint read = 0;
                // Each native call reads at most m_BufferSize bytes; for a count of 150000 the
                // chunks are 65536, 65536 and 18928.
                int chunk = Math.Min(count - total, m_BufferSize);
                Module1.bef(Module1.StorageReadFile(m_Stream, m_Buffer, chunk, &read));
                Marshal.Copy(new IntPtr(m_Buffer), buffer, offset + total, (int)read);
                total += (int)read;
                // A short read means the file has ended: if the second 65536-byte request returns
                // 10000 bytes, the loop stops with total 75536.
                if (read < chunk)
                    break;
            }
            m_Position += total;
            return total;
        }

        public override unsafe void Write(byte[] buffer, int offset, int count)
        {
            CheckClosed();
            int total = 0;
            while (total < count)
            {
                uint written = 0;
                int chunk = Math.Min(count - total, m_BufferSize);
                // At most 64 KiB is staged in the unmanaged buffer before each native write.
                Marshal.Copy(buffer, offset + total, new IntPtr(m_Buffer), chunk);
                Module1.bef(Module1.StorageWriteFile(m_Stream, m_Buffer, chunk, &written));
                // The total grows by the bytes the engine reports as written, not by chunk.
                total += (int)written;
            }
            m_Position += total;
        }

        public override unsafe long Seek(long offset, SeekOrigin origin)
        {
            CheckClosed();
            ulong position = 0;
            // SeekOrigin reaches the engine through its numeric value (Begin 0, Current 1, End 2);
            // m_Position takes the absolute position the engine returns.
            Module1.bef(Module1.StorageSeekFileLong(m_Stream, offset, (ushort)origin, &position));
            m_Position = (long)position;
            return m_Position;
        }

        public override unsafe void SetLength(long value)
        {
            CheckClosed();
            // m_Position is left unchanged.
            Module1.bef(Module1.StorageSetFileSizeLong(m_Stream, (ulong)value));
        }

        public override unsafe long Length
        {
            get
            {
                CheckClosed();
                ulong size = 0;
                // The size is asked of the engine on every read and is not cached.
                Module1.bef(Module1.StorageGetFileSizeLong(m_Stream, &size));
                return (long)size;
            }
        }
    }
}
