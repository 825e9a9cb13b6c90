/*
 * Opens, creates and checks SolFS storage files and forwards file-level calls to the native
 * Module1 routines. Create, Open and OpenReadOnly, and the callback variants that wrap a
 * SolFSCallbackStream, first set FileName and related properties. All of them then go through
 * OpenStorage, which gets the native handle under m_Lock, marks the instance active and registers
 * it in the shared Storages table. Calls on an open storage check CheckClosed and then
 * CheckActive, and string arguments are marshalled as BSTRs that are freed in finally blocks.
 * Dispose runs FinalClose while the instance is not yet closed.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SolFS
{
    /// <summary>
    /// 存储类的另一半：创建、打开、检查状态，以及构造函数和公共函数所调用的其他函数。
    /// </summary>
    public partial class SolFSStorage
    {
        /// <summary>
        /// Callers check this before the active state, so a disposed instance reports
        /// ObjectDisposedException rather than InvalidOperationException.
        /// </summary>
        protected void CheckClosed()
        {
            if (m_Closed)
                throw new ObjectDisposedException(GetType().Name);
        }

        protected void CheckActive()
        {
            if (!m_Active)
                throw new InvalidOperationException("The storage is not open.");
        }

        /// <summary>
        /// OpenStorage uses this, so a second Create or Open on the same instance fails instead of
        /// replacing the handle.
        /// </summary>
        protected void CheckNotActive()
        {
            if (m_Active)
                throw new InvalidOperationException("The storage is open.");
        }

        /// <summary>
        /// Registers the open instance in Storages under the next hash; DeleteFromList takes it out again.
        /// </summary>
        protected void AddToList()
        {
            lock (Storages)
            {
                // Ids come from the shared StorageCurHash counter under the same lock as the
                // table, so two storages opening at once never get the same key.
                thisHashInt = StorageCurHash++;
                Storages[thisHashInt] = this;
            }
        }

        protected void DeleteFromList()
        {
            lock (Storages)
            {
                // -1 marks an instance that is not listed, so a second call removes nothing.
                if (thisHashInt != -1)
                    Storages.Remove(thisHashInt);
                thisHashInt = -1;
            }
        }

        /// <summary>
        /// 创建一个存储文件；overwrite 为真时覆盖已有的文件。
        /// </summary>
        public void Create(string fileName, [MarshalAs(UnmanagedType.U1)] Boolean overwrite, int pageSize, string logo)
        {
            FileName = fileName;
            PageSize = pageSize;
            Logo = logo;
            // image is null here, so the engine works on FileName directly, with create true and
            // readOnly false.
            OpenStorage(null, true, overwrite, false);
        }

        /// <summary>
        /// 打开一个存储文件，ReadOnly 为真时以只读方式打开。
        /// </summary>
        public void Open(string fileName)
        {
            FileName = fileName;
            // The read-only mode comes from m_ReadOnly, so ReadOnly must be set before this call.
            OpenStorage(null, false, false, m_ReadOnly);
        }

        public void OpenReadOnly(string fileName)
        {
            FileName = fileName;
            OpenStorage(null, false, false, true);
        }

        /// <summary>
        /// All ten storage file callbacks are needed for a storage that the caller keeps.
        /// </summary>
        protected void CheckCB()
        {
            // A single missing callback fails the whole check.
            if (FOnCreateFile == null || FOnOpenFile == null || FOnCloseFile == null || FOnFlushFile == null || FOnDeleteFile == null
                || FOnGetFileSize == null || FOnSetFileSize == null || FOnSeekFile == null || FOnReadFile == null || FOnWriteFile == null)
                throw new ArgumentException("A storage kept through callbacks needs all ten storage file callbacks.");
        }

        protected void CreateCB(string fileName, [MarshalAs(UnmanagedType.U1)] Boolean overwrite, int pageSize, string logo)
        {
            FileName = fileName;
            PageSize = pageSize;
            Logo = logo;
            // The callback stream gets the same create, overwrite and read-only flags that are
            // passed to OpenStorage.
            OpenStorage(new SolFSCallbackStream(this, m_FileName, true, overwrite, false), true, overwrite, false);
        }

        protected void OpenCB(string fileName)
        {
            FileName = fileName;
            OpenStorage(new SolFSCallbackStream(this, m_FileName, false, false, m_ReadOnly), false, false, m_ReadOnly);
        }

        /// <summary>
        /// The engine has no encryption or compression, so a storage password or those callbacks are refused.
        /// </summary>
        protected unsafe void OpenStorage(Stream image, [MarshalAs(UnmanagedType.U1)] Boolean create, [MarshalAs(UnmanagedType.U1)] Boolean overwrite, [MarshalAs(UnmanagedType.U1)] Boolean readOnly)
        {
            CheckClosed();
            CheckNotActive();
            // This runs before the mutex is taken, so a refused open never touches m_Lock.
            if (m_StoragePassword.Length > 0 || IsEncryptionCB() || IsCompressionCB())
                Module1.bef(SolFSEngine.Result.NotSupported);
            m_Lock.WaitOne();
            try
            {
                void* handle = null;
                // handle stays null unless StorageOpen fills it; m_Storage and m_Active change
                // only after bef has taken the result.
                Module1.bef(Module1.StorageOpen(m_FileName, image, create, overwrite, readOnly, m_PageSize, m_PathSeparator, m_CaseSensitive, m_Logo, &handle));
                m_Storage = handle;
                m_Active = true;
                AddToList();
            }
            finally
            {
                // Releasing in finally leaves the mutex free for the next attempt when the open
                // fails.
                m_Lock.ReleaseMutex();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The m_Closed check skips FinalClose for an instance that is already closed.
            if (!m_Closed)
                FinalClose();
            base.Dispose(disposing);
        }

        public unsafe void MoveFile(string oldFileName, string newFileName)
        {
            CheckClosed();
            CheckActive();
            char* OldPtr = (char*)Marshal.StringToBSTR(oldFileName).ToPointer();
            char* NewPtr = (char*)Marshal.StringToBSTR(newFileName).ToPointer();
            try
            {
                Module1.bef(Module1.StorageMoveFile(m_Storage, OldPtr, NewPtr));
            }
            finally
            {
                Marshal.FreeBSTR(new IntPtr(OldPtr));
                Marshal.FreeBSTR(new IntPtr(NewPtr));
            }
        }

        public unsafe int GetFileAttributes(string fileName)
        {
            CheckClosed();
            CheckActive();
            char* FilePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();
            try
            {
                uint Attributes = 0;
                Module1.bef(Module1.StorageGetFileAttributes(m_Storage, FilePtr, &Attributes));
                // The native uint attributes are returned as int.
                return (int)Attributes;
            }
            finally
            {
                Marshal.FreeBSTR(new IntPtr(FilePtr));
            }
        }

        /// <summary>
        /// 判断所给的文件是否是一个合法的文件存储。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe Boolean IsSolFSStorage(string fileName)
        {
            char* FilePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();
            try
            {
                // The result is compared with zero without bef, so any nonzero engine result gives
                // false rather than an exception.
                return Module1.StorageIsValidStorage(FilePtr) == 0;
            }
            finally
            {
                Marshal.FreeBSTR(new IntPtr(FilePtr));
            }
        }

        public static void CheckAndRepair(string fileName, int pageSize, int flags, string password)
        {
            // This method is static and needs no open instance; pageSize and flags are passed as
            // uint.
            Module1.bef(Module1.StorageCheckAndRepair(fileName, (uint)pageSize, (uint)flags, password));
        }
    }
}
