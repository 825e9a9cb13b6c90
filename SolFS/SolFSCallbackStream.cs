/*
 * Shows a storage file as a Stream in which every operation calls the owning SolFSStorage's file
 * callbacks with the file object that OnFileCreate or OnFileOpen filled in during construction.
 * Position is kept locally: reads, writes and seeks move it, while the callbacks move their own
 * file position. Dispose hands the file object to OnFileClose and clears it.
 */
using System;
using System.IO;

namespace SolFS
{
    /// <summary>
    /// The storage file of a SolFSStorage that the caller keeps: every access goes through the storage's
    /// file callbacks (OnFileCreate, OnFileRead and the others).
    /// </summary>
    internal class SolFSCallbackStream : Stream
    {
        private readonly SolFSStorage m_Storage;
        private readonly bool m_ReadOnly;
        private object m_File;
        private long m_Position;

        public SolFSCallbackStream(SolFSStorage storage, string fileName, bool create, bool overwrite, bool readOnly)
        {
            m_Storage = storage;
            m_ReadOnly = readOnly;
            // With both create and overwrite, the old file is deleted first so OnFileCreate starts
            // a new one.
            if (create && overwrite)
                storage.OnFileDelete(fileName);
            if (create)
                storage.OnFileCreate(fileName, ref m_File);
            else
                storage.OnFileOpen(fileName, readOnly, ref m_File);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return true; } }
        /// <summary>
        /// Reads and seeks are always allowed; writes only when not read-only.
        /// </summary>
        public override bool CanWrite { get { return !m_ReadOnly; } }

        public override long Length
        {
            get
            {
                long size = 0;
                m_Storage.OnFileGetSize(m_File, ref size);
                return size;
            }
        }

        public override long Position
        {
            get { return m_Position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            m_Storage.OnFileSeek(m_File, offset, origin);
            // The callback seek runs first; then, for example, origin End with a Length of 100 and
            // offset -10 sets m_Position to 90.
            m_Position = (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? m_Position : Length) + offset;
            return m_Position;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // With offset 0 the callback reads straight into the caller's buffer; otherwise it
            // reads into a temporary array whose bytes are copied to the offset.
            byte[] data = offset == 0 ? buffer : new byte[count];
            int read = 0;
            m_Storage.OnFileRead(m_File, data, count, ref read);
            if (data != buffer)
                Array.Copy(data, 0, buffer, offset, read);
            m_Position += read;
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] data = buffer;
            if (offset != 0)
            {
                data = new byte[count];
                Array.Copy(buffer, offset, data, 0, count);
            }
            int written = 0;
            m_Storage.OnFileWrite(m_File, data, count, ref written);
            // A short write throws, and m_Position is then not advanced.
            if (written != count)
                throw new IOException("The storage file took " + written + " of " + count + " bytes.");
            m_Position += count;
        }

        public override void SetLength(long value)
        {
            m_Storage.OnFileSetSize(m_File, value);
        }

        public override void Flush()
        {
            m_Storage.OnFileFlush(m_File);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_File != null)
                m_Storage.OnFileClose(m_File);
            // Clearing the file object makes a second Dispose skip OnFileClose.
            m_File = null;
            base.Dispose(disposing);
        }
    }
}
