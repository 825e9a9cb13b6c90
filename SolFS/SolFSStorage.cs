/*
 * Wraps a native storage handle (m_Storage). The object keeps its settings and callback delegates
 * in fields. Its methods copy .NET strings, byte arrays and DateTime values into unmanaged
 * buffers, call Module1 entry points with the handle, and pass each returned code to Module1.bef.
 * Every constructor first calls Init to reset all fields, then copies its own arguments and either
 * creates or opens a storage, or leaves that to the caller. Most operations call CheckClosed and
 * then CheckActive or CheckNotActive before touching the handle. Close releases the handle under
 * m_Lock, FinalClose adds DeleteFromList and marks the object closed, and a group of string
 * helpers splits and joins paths on m_PathSeparator.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;
using System.Collections;
using System.Threading;

namespace SolFS
{
    /// <summary>
    /// 这个类的实例对象表示一个文件存储，提供对存储中的文件、目录和标记进行操作的方法。
    /// </summary>
    public partial class SolFSStorage : Component
    {
        #region 类私有字段
        /// <summary>
        /// 这个哈希表用来存储异常的文本。
        /// </summary>
        private Hashtable m_ErrorMessages;
        #endregion

        #region 类成员字段
        /// <summary>
        /// 这个类成员变量是对非托管的存储对象的描述。
        /// </summary>
        unsafe protected void *m_Storage;
        /// <summary>
        /// 这个类成员是一个互斥量。
        /// </summary>
        protected Mutex m_Lock;
        /// <summary>
        /// 这个类成员是这个类的哈希值。
        /// </summary>
        protected int thisHashInt;
        /// <summary>
        /// 这个变量记录存储是否是被打开的。
        /// </summary>
        protected bool m_Active;
        /// <summary>
        /// 这个变量记录默认的缓存大小。
        /// </summary>
        protected int m_Buffering;
        /// <summary>
        /// 这个变量记录事务操作最大大小。
        /// </summary>
        protected int m_MaxTransactionSize;
        /// <summary>
        /// 这个变量记录存储是否是关闭的。
        /// </summary>
        protected bool m_Closed;
        /// <summary>
        /// 这个变量用来记录存储是否是只读方式打开的。
        /// </summary>
        protected bool m_ReadOnly;
        /// <summary>
        /// 这个变量用来记录存储是否是固定长度的。
        /// </summary>
        protected bool m_FixedSize;
        /// <summary>
        /// 这个变量用来记录存储的目录名字是否是大小写敏感的。
        /// </summary>
        protected bool m_CaseSensitive;
        /// <summary>
        /// 这个变量用来记录存储是否支持文件的访问时间。
        /// </summary>
        protected bool m_UseAccessTime;
        /// <summary>
        /// 这个变量用来记录存储是否支持自动事务。
        /// </summary>
        protected bool m_UseTransactions;
        /// <summary>
        /// 这个变量用来记录存储的路径分隔符。
        /// </summary>
        protected char m_PathSeparator;
        /// <summary>
        /// 这个变量用来记录是否要自动压缩，记录的数值表明可以容许的空洞数据的百分比。
        /// </summary>
        protected uint m_AutoCompact;
        /// <summary>
        /// 这个变量用来记录用来存储文件的名称。
        /// </summary>
        protected string m_FileName;
        /// <summary>
        /// 这个变量用来记录用来存储或文该存储中的文件的徽标数据。
        /// </summary>
        protected string m_Logo;
        /// <summary>
        /// 这个变量用来记录页面的大小。
        /// </summary>
        protected uint m_PageSize;
        /// <summary>
        /// 这个变量用来记录用来加密文件的密码。
        /// </summary>
        protected string m_FilesPassword;
        /// <summary>
        /// 这个变量用来记录用来加密存储的密码。
        /// </summary>
        protected string m_StoragePassword;
        /// <summary>
        /// 这个变量用来记录用来加密文件的类型。
        /// </summary>
        protected SolFSEncryption m_FilesEncryption;
        /// <summary>
        /// 这个变量用来记录存储采用的加密类型。
        /// </summary>
        protected SolFSEncryption m_StorageEncryption;
        /// <summary>
        /// 这个变量用来记录存储采用的压缩类型。
        /// </summary>
        protected SolFSCompression m_Compression;
        /// <summary>
        /// 这个变量用来记录创建的存储文件的总页面大小。
        /// </summary>
        protected uint m_MaxPageCount;
        /// <summary>
        /// 这个变量用来记录压缩数据使用的压缩级别。
        /// </summary>
        protected uint m_CompressionLevel;

        #region 回调函数
        /// <summary>
        /// 这个类成员字段记录了当存储创建一个文件时使用的创建文件回调函数。
        /// </summary>
        protected SolFSCreateFileEvent FOnCreateFile;
        /// <summary>
        /// 这个类成员字段记录了当存储打开一个文件时使用的打开文件回调函数。
        /// </summary>
        protected SolFSOpenFileEvent FOnOpenFile;
        /// <summary>
        /// 这个类成员字段记录了当存储关闭一个文件时使用的关闭文件回调函数。
        /// </summary>
        protected SolFSCloseFileEvent FOnCloseFile;
        /// <summary>
        /// 这个类成员字段记录了当存储刷新一个文件时使用的刷新文件回调函数。
        /// </summary>
        protected SolFSFlushFileEvent FOnFlushFile;
        /// <summary>
        /// 这个类成员字段记录了当存储删除一个文件时使用的删除文件回调函数。
        /// </summary>
        protected SolFSDeleteFileEvent FOnDeleteFile;
        /// <summary>
        /// 这个类成员字段记录了当存储获取一个文件大小时使用的获取文件大小回调函数。
        /// </summary>
        protected SolFSGetFileSizeEvent FOnGetFileSize;
        /// <summary>
        /// 这个类成员字段记录了当存储设置一个文件大小时使用的设置文件大小回调函数。
        /// </summary>
        protected SolFSSetFileSizeEvent FOnSetFileSize;
        /// <summary>
        /// 这个类成员字段记录了存储中用来在文件中偏移文件内容指针的文件定位的回调函数。
        /// </summary>
        protected SolFSSeekFileEvent FOnSeekFile;
        /// <summary>
        /// 这个类成员字段记录了存储在需要读取文件数据的时候使用的读取数据的回调函数。
        /// </summary>
        protected SolFSReadFileEvent FOnReadFile;
        /// <summary>
        /// 这个类成员字段记录了存储在需要往文件中写数据的时候使用的写数据的回调函数。
        /// </summary>
        protected SolFSWriteFileEvent FOnWriteFile;

        /// <summary>
        /// 这个类成员字段记录了存储在需要计算校验值的时候使用的计算校验值的回调函数。
        /// </summary>
        protected SolFSCalculateHashEvent FOnCalculateHash;
        /// <summary>
        /// 这个类成员字段记录了存储在需要校验文件数据正确性的时候使用的校验数据正确性的回调函数。
        /// </summary>
        protected SolFSValidateHashEvent FOnValidateHash;
        /// <summary>
        /// 这个类成员字段记录了存储在需要对文件数据加密的时候使用的对数据加密的回调函数。
        /// </summary>
        protected SolFSCryptDataEvent FOnEncryptData;
        /// <summary>
        /// 这个类成员字段记录了存储在需要对文件数据解密的时候使用的对数据解密的回调函数。
        /// </summary>
        protected SolFSCryptDataEvent FOnDecryptData;
        /// <summary>
        /// 这个类成员字段记录了存储在需要对文件数据压缩的时候使用的对数据压缩的回调函数。
        /// </summary>
        protected SolFSCompressDataEvent FOnCompressData;
        /// <summary>
        /// 这个类成员字段记录了存储在需要对文件数据解压缩的时候使用的对数据解压缩的回调函数。
        /// </summary>
        protected SolFSDecompressDataEvent FOnDecompressData;
        /// <summary>
        /// 这个类成员字段记录了存储在读取文件数据过程中使用的报告进度信息的回调函数。
        /// </summary>
        protected SolFSProgressEvent FOnProgress;
        #endregion

        #endregion

        /// <summary>
        /// Builds a one-character string from m_PathSeparator so that string APIs such as EndsWith
        /// can test for the separator. With the backslash that Init sets, the result is a single
        /// backslash.
        /// </summary>
        protected string getSeparatorString()
        {
            return new String(m_PathSeparator, 1);
        }

        /// <summary>
        /// Ends the object's life in a fixed order: Close releases the native handle,
        /// DeleteFromList runs next, and only then is m_Closed set. If either earlier call throws,
        /// Closed keeps reporting false.
        /// </summary>
        protected virtual void FinalClose()
        {
            Close();
            DeleteFromList();
            m_Closed = true;
        }

        /// <summary>
        /// Returns true as soon as at least one of the ten file-level delegates (create, open,
        /// delete, close, flush, seek, get size, set size, read, write) is non-null. The negated
        /// AND of null tests equals an OR of non-null tests. With only FOnReadFile set, the inner
        /// AND is false and the result is true. The U1 attribute makes the bool travel as one byte
        /// when marshalled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected Boolean IsCB()
        {
            return
                (!((FOnCreateFile == null)
                && (FOnOpenFile == null)
                && (FOnDeleteFile == null)
                && (FOnCloseFile == null)
                && (FOnFlushFile == null)
                && (FOnSeekFile == null)
                && (FOnGetFileSize == null)
                && (FOnSetFileSize == null)
                && (FOnReadFile == null)
                && (FOnWriteFile == null)));
        }
        /// <summary>
        /// Same pattern for the hash and crypt delegates. The result is false only when
        /// FOnCalculateHash, FOnValidateHash, FOnEncryptData and FOnDecryptData are all null, and
        /// true if any one of them is assigned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected Boolean IsEncryptionCB()
        {
            return
                (!((FOnCalculateHash == null)
                && (FOnValidateHash == null)
                && (FOnEncryptData == null)
                && (FOnDecryptData == null)));
        }
        /// <summary>
        /// True if either compression delegate is set. A storage with only FOnDecompressData
        /// assigned still yields true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected Boolean IsCompressionCB()
        {
            return
                (!((FOnCompressData == null)
                && (FOnDecompressData == null)));
        }

        /// <summary>
        /// 这个函数用来设置DLL使用的注册密钥。
        /// </summary>
        /// <param name="Key">指向一个注册密钥。</param>
        static unsafe public void SetRegistrationKey(string Key)
        {
            // The length comes from the string itself, so a null Key throws NullReferenceException
            // here, before any unmanaged memory is allocated.
            int nsize = Key.Length;
            sbyte* p;
            byte[] ByteArray;

            ByteArray = new byte[nsize];
            // The ASCII encoding maps each UTF-16 char to exactly one byte and replaces characters
            // outside 0–127 with '?'. The byte count therefore equals Key.Length, and a buffer of
            // nsize bytes fits exactly.
            System.Text.ASCIIEncoding.ASCII.GetBytes(Key, 0, nsize, ByteArray, 0);
            // The key goes into memory from Module1.malloc. The try/finally below makes
            // Module1.free run whether the copy, the native call or the result check throws.
            p = (sbyte*)Module1.malloc((ulong)nsize);

            try
            {
                IntPtr tpBinHelp = new IntPtr((void*)p);

                // Moves the nsize ASCII bytes from the managed array into the malloc buffer, whose
                // address is wrapped in an IntPtr for Marshal.Copy.
                Marshal.Copy(ByteArray, 0, tpBinHelp, nsize);

                // The native registration routine receives the buffer pointer, and its return code
                // is handed to Module1.bef.
                Module1.bef(Module1.StorageSetRegistrationKey((byte*)p));
            }
            finally
            {
                // The buffer is released as soon as the call returns, so it lives only for the
                // duration of StorageSetRegistrationKey.
                Module1.free((void*)p);
            }
        }

        /// <summary>
        /// 这个函数返回DLL的版本号，版本号是一个整型数。
        /// </summary>
        /// <returns>这个函数返回存储的版本号，数据类型是整型数。</returns>
        static public Int32 GetVersion()
        {
            // Returns a constant compiled into this wrapper rather than a value queried from the
            // native library, so the result does not depend on which DLL is loaded.
            return 0x04000000;
        }

        /// <summary>
        /// These static fields are shared by every SolFSStorage in the process. Storages is a
        /// Hashtable and StorageCurHash starts at 1, while each instance's thisHashInt starts at -1
        /// in Init. The SolFSInit object is built when the class's static fields are initialized,
        /// before the first instance exists or a static member is used.
        /// </summary>
        public static Hashtable Storages = new Hashtable();
        public static int StorageCurHash = 1;
        public static SolFSInit _Init = new SolFSInit();

        /// <summary>
        /// 这个函数用来判断当前文件是否是一个合法的文件存储。这个函数的返回值如果是True的话，则当前存储文件是一个合法的文件存储格式的文件，如果
        /// 这个函数的返回值是False，则当前的存储文件是不规范的或者是一个过时的文件存储。
        /// </summary>
        /// <returns>返回一个布尔值，这个布尔值如果是True的话，则当前存储文件是一个合法的文件存储格式的文件，如果这个函数的返回值是False，则当前的存储文件是不规范的或者是一个过时的文件存储。</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsSolFSStorage()
        {
            // Only the stored name is checked: after the guards, the static IsSolFSStorage
            // overload receives m_FileName. That name is an empty string from Init until the
            // FileName property assigns one.
            CheckClosed();
            CheckNotActive();
            return IsSolFSStorage(m_FileName);
        }

        /// <summary>
        /// 这个函数用来按照所给的标志检查当前存储文件是否有错误并对其进行修复。
        /// </summary>
        /// <param name="Flags">这个参数用来指定检查和修复的方式。</param>
        public void CheckAndRepair(int Flags)
        {
            // Forwards the stored file name, the page size (cast from uint back to int) and the
            // storage password to the static CheckAndRepair overload, together with the caller's
            // Flags. FileName, PageSize and StoragePassword must therefore hold the right values
            // before this call.
            CheckClosed();
            CheckNotActive();
            CheckAndRepair(m_FileName, (int)m_PageSize, Flags, m_StoragePassword);
        }

        /// <summary>
        /// 这个函数是类的默认构造函数的内部调用函数。
        /// </summary>
        public unsafe void Init()
        {
            // Every constructor calls Init first, so it defines the baseline. It sets a new Mutex
            // for Close, an empty name, logo and passwords, no encryption or compression, and
            // backslash as separator. It also sets page size 512, auto-compact 25, buffering 1,
            // case-sensitive names and a null handle. Each constructor then overwrites only the
            // fields it takes as arguments.
            m_Lock = new Mutex();
            m_ReadOnly = false;
            m_UseTransactions = false;
            m_UseAccessTime = false;
            m_PathSeparator = '\\';
            m_FileName = String.Empty;
            m_Logo = String.Empty;
            m_FilesPassword = String.Empty;
            m_StoragePassword = String.Empty;
            m_FilesEncryption = SolFSEncryption.ecNoEncryption;
            m_StorageEncryption = SolFSEncryption.ecNoEncryption;
            m_Compression = SolFSCompression.crNoCompression;
            m_AutoCompact = 25;
            m_Buffering = 1;
            m_PageSize = 512;
            m_CompressionLevel = 0;
            m_FixedSize = false;
            m_CaseSensitive = true;
            m_MaxPageCount = 0;
            m_Closed = false;
            thisHashInt = -1;
            // While m_Storage is null, Close skips the native call and getHandle returns null.
            m_Storage = (void*)(0);
            /* 回调函数的初始化 */
            FOnCreateFile = null;
            // Together with FOnCreateFile just above, these assignments leave the ten file
            // delegates and the six hash, crypt and compression delegates null. IsCB,
            // IsEncryptionCB and IsCompressionCB therefore all return false until a constructor or
            // property assigns one.
            FOnOpenFile = null;
            FOnCloseFile = null;
            FOnFlushFile = null;
            FOnDeleteFile = null;
            FOnGetFileSize = null;
            FOnSetFileSize = null;
            FOnSeekFile = null;
            FOnReadFile = null;
            FOnWriteFile = null;
            FOnCalculateHash = null;
            FOnValidateHash = null;
            FOnEncryptData = null;
            FOnDecryptData = null;
            FOnCompressData = null;
            FOnDecompressData = null;
        }

        /// <summary>
        /// 这个构造函数用来使用所给的回调方法来构造一个自定义存储对象实例。
        /// </summary>
        /// <param name="fileName">要创建的文件名。</param>
        /// <param name="overwrite">是否覆盖创建。</param>
        /// <param name="pageSize">创建时的页面大小。</param>
        /// <param name="useTransactions">是否支持事务操作。</param>
        /// <param name="useAccessTime">是否要更新文件的访问时间。</param>
        /// <param name="pathSeparator">目录路径间隔符。</param>
        /// <param name="logo">文件存储的徽标信息。</param>
        /// <param name="OnCreateFile">创建文件回调函数对象。</param>
        /// <param name="OnOpenFile">打开文件回调函数对象。</param>
        /// <param name="OnCloseFile">关闭文件回调函数对象。</param>
        /// <param name="OnFlushFile">刷新文件回调函数对象。</param>
        /// <param name="OnDeleteFile">删除文件回调函数对象。</param>
        /// <param name="OnGetFileSize">获取文件大小回调函数对象。</param>
        /// <param name="OnSetFileSize">设置文件大小回调函数对象。</param>
        /// <param name="OnSeekFile">定位文件指针回调函数对象。</param>
        /// <param name="OnReadFile">读取数据回调函数对象。</param>
        /// <param name="OnWriteFile">写出数据回调函数对象。</param>
        public SolFSStorage(string fileName,
                            [MarshalAs(UnmanagedType.U1)] Boolean overwrite,
                            int pageSize,
                            [MarshalAs(UnmanagedType.U1)] Boolean useTransactions,
                            [MarshalAs(UnmanagedType.U1)] Boolean useAccessTime,
                            [MarshalAs(UnmanagedType.U2)] char pathSeparator,
                            string logo,
                            SolFSCreateFileEvent OnCreateFile,
                            SolFSOpenFileEvent OnOpenFile,
                            SolFSCloseFileEvent OnCloseFile,
                            SolFSFlushFileEvent OnFlushFile,
                            SolFSDeleteFileEvent OnDeleteFile,
                            SolFSGetFileSizeEvent OnGetFileSize,
                            SolFSSetFileSizeEvent OnSetFileSize,
                            SolFSSeekFileEvent OnSeekFile,
                            SolFSReadFileEvent OnReadFile,
                            SolFSWriteFileEvent OnWriteFile) {
            // After Init, the three settings and the ten delegates are copied in. CheckCB runs
            // after all delegates are assigned and before CreateCB, so it sees the final set.
            // CreateCB receives only the name, overwrite flag, page size and logo as arguments.
            // The transaction, access-time and separator settings are not passed to it, so they
            // are stored in the fields first.
            Init();
            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;
            /* 设置所有回调函数事件处理 */
            FOnCreateFile = OnCreateFile;
            FOnOpenFile = OnOpenFile;
            FOnCloseFile = OnCloseFile;
            FOnFlushFile = OnFlushFile;
            FOnDeleteFile = OnDeleteFile;
            FOnGetFileSize = OnGetFileSize;
            FOnSetFileSize = OnSetFileSize;
            FOnSeekFile = OnSeekFile;
            FOnReadFile = OnReadFile;
            FOnWriteFile = OnWriteFile;
            CheckCB();
            CreateCB(fileName, overwrite, pageSize, logo);
        }

        /// <summary>
        /// 这个构造函数用来使用所给的回调方法来打开一个自定义存储对象实例。
        /// </summary>
        /// <param name="fileName">要打开的文件名。</param>
        /// <param name="useTransactions">是否支持事务操作。</param>
        /// <param name="useAccessTime">是否要更新文件的访问时间。</param>
        /// <param name="pathSeparator">目录路径间隔符。</param>
        /// <param name="readOnly">是否只读方式打开。</param>
        /// <param name="OnCreateFile">创建文件回调函数对象。</param>
        /// <param name="OnOpenFile">打开文件回调函数对象。</param>
        /// <param name="OnCloseFile">关闭文件回调函数对象。</param>
        /// <param name="OnFlushFile">刷新文件回调函数对象。</param>
        /// <param name="OnDeleteFile">删除文件回调函数对象。</param>
        /// <param name="OnGetFileSize">获取文件大小回调函数对象。</param>
        /// <param name="OnSetFileSize">设置文件大小回调函数对象。</param>
        /// <param name="OnSeekFile">定位文件指针回调函数对象。</param>
        /// <param name="OnReadFile">读取数据回调函数对象。</param>
        /// <param name="OnWriteFile">写出数据回调函数对象。</param>
        public SolFSStorage(string fileName,
                            [MarshalAs(UnmanagedType.U1)] Boolean useTransactions,
                            [MarshalAs(UnmanagedType.U1)] Boolean useAccessTime,
                            [MarshalAs(UnmanagedType.U2)] char pathSeparator,
                            [MarshalAs(UnmanagedType.U1)] Boolean readOnly,
                            SolFSCreateFileEvent OnCreateFile,
                            SolFSOpenFileEvent OnOpenFile,
                            SolFSCloseFileEvent OnCloseFile,
                            SolFSFlushFileEvent OnFlushFile,
                            SolFSDeleteFileEvent OnDeleteFile,
                            SolFSGetFileSizeEvent OnGetFileSize,
                            SolFSSetFileSizeEvent OnSetFileSize,
                            SolFSSeekFileEvent OnSeekFile,
                            SolFSReadFileEvent OnReadFile,
                            SolFSWriteFileEvent OnWriteFile)
        {
            // Follows the same order as the creating overload but ends in OpenCB instead of
            // CreateCB. m_ReadOnly is taken from readOnly here, and this overload accepts no page
            // size or logo.
            Init();
            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;
            m_ReadOnly = readOnly;
            /* 设置所有回调函数事件处理 */
            FOnCreateFile = OnCreateFile;
            FOnOpenFile = OnOpenFile;
            FOnCloseFile = OnCloseFile;
            FOnFlushFile = OnFlushFile;
            FOnDeleteFile = OnDeleteFile;
            FOnGetFileSize = OnGetFileSize;
            FOnSetFileSize = OnSetFileSize;
            FOnSeekFile = OnSeekFile;
            FOnReadFile = OnReadFile;
            FOnWriteFile = OnWriteFile;
            CheckCB();
            OpenCB(fileName);
        }

        /// <summary>
        /// 这个构造函数用来创建一个文件存储对象的实例。参数overwrite指定了是否要覆盖创建任何存在的存储文件。
        /// </summary>
        /// <param name="fileName">要创建的存储文件名。</param>
        /// <param name="overwrite">如果文件以前存在是否创建覆盖之。</param>
        /// <param name="pageSize">创建时的页面大小。</param>
        /// <param name="useTransactions">是否使用事务处理。</param>
        /// <param name="useAccessTime">是否使用文件访问时间。</param>
        /// <param name="pathSeparator">目录路径间隔符。</param>
        /// <param name="logo">文件的徽标信息。</param>
        public SolFSStorage(string fileName,
                            [MarshalAs(UnmanagedType.U1)] Boolean overwrite,
                            int pageSize,
                            [MarshalAs(UnmanagedType.U1)] Boolean useTransactions,
                            [MarshalAs(UnmanagedType.U1)] Boolean useAccessTime,
                            [MarshalAs(UnmanagedType.U2)] char pathSeparator,
                            string logo)
        {
            // Runs Init, copies the three settings, then calls Create with the name, overwrite
            // flag, page size and logo. No delegates are assigned, so every callback field stays
            // null from Init.
            Init();
            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;
            Create(fileName, overwrite, pageSize, logo);
        }

        /// <summary>
        /// 这个构造函数用来打开一个文件存储对象。参数openReadOnly指定了是否以只读方式打开。
        /// </summary>
        /// <param name="fileName">要打开的文件名。</param>
        /// <param name="useTransactions">是否支持事务操作。</param>
        /// <param name="useAccessTime">是否要更新文件的访问时间。</param>
        /// <param name="pathSeparator">目录路径间隔符。</param>
        /// <param name="openReadOnly">是否只读方式打开。</param>
        public SolFSStorage(string fileName,
                            [MarshalAs(UnmanagedType.U1)] Boolean useTransactions,
                            [MarshalAs(UnmanagedType.U1)] Boolean useAccessTime,
                            [MarshalAs(UnmanagedType.U2)] char pathSeparator,
                            [MarshalAs(UnmanagedType.U1)] Boolean openReadOnly)
        {
            // After copying the settings, the constructor picks OpenReadOnly or Open from
            // openReadOnly. The m_Closed and thisHashInt assignments store the same values Init
            // has just set.
            Init();
            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;
            m_Closed = false;
            thisHashInt = -1;

            if (openReadOnly)
                OpenReadOnly(fileName);
            else
                Open(fileName);
        }

        /// <summary>
        /// 这个构造函数用来打开一个文件存储对象。
        /// </summary>
        /// <param name="fileName">要打开的文件名。</param>
        /// <param name="useTransactions">是否支持事务操作。</param>
        /// <param name="useAccessTime">是否要更新文件的访问时间。</param>
        /// <param name="pathSeparator">目录路径间隔符。</param>
        public SolFSStorage(string fileName,
                            [MarshalAs(UnmanagedType.U1)] Boolean useTransactions,
                            [MarshalAs(UnmanagedType.U1)] Boolean useAccessTime,
                            [MarshalAs(UnmanagedType.U2)] char pathSeparator)
        {
            // Same setup as the overload above, but it always ends in Open, never OpenReadOnly.
            Init();
            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;
            Open(fileName);
        }

        /// <summary>
        /// 这个构造函数用来创建一个文件存储对象的实例。
        /// </summary>
        /// <param name="container">这个参数是这个类的实例的容器。</param>
        public SolFSStorage(IContainer container)
        {
            // After Init, the component is added to the given container through IContainer.Add. A
            // null container throws NullReferenceException at that point, after Init has already
            // run. No storage is created or opened, so the handle stays null.
            Init();
            container.Add(this);
        }

        /// <summary>
        /// 这个函数用来构造一个没有初始化的存储对象实例，如需要要进行存储操作，必须自已指定所有需要的参数并且需要调用Create函数。
        /// </summary>
        public SolFSStorage()
        {
            // Leaves the object in the Init state with a null handle. FileName and the other
            // settings have to be assigned before the storage is created or opened.
            Init();
        }

        /// <summary>
        /// 这个函数用来真正的关闭存储。
        /// </summary>
        public virtual unsafe void Close()
        {
            // m_Lock serialises Close calls, so two threads cannot both see a non-null handle and
            // close it twice. The finally block releases the mutex even if StorageClose throws.
            m_Lock.WaitOne();

            try
            {
                void *pTempHandle;

                /* 取得对象的句柄 */
                pTempHandle = m_Storage;

                // Reading m_Storage into a local and testing it makes repeated calls harmless:
                // once the handle has been cleared, a second Close finds null and skips the native
                // call.
                if (pTempHandle != null)
                {
                    /* 关闭存储 */
                    Module1.StorageClose(pTempHandle);

                    // Clearing the handle and m_Active after StorageClose makes getHandle return
                    // null and Active report false. m_Closed is left as it was; FinalClose is what
                    // sets it.
                    m_Storage = (void*)(0);
                    m_Active = false;
                }
            }
            finally
            {
                m_Lock.ReleaseMutex();
            }
        }

        /// <summary>
        /// 这个属性用来判断存储是否关闭。
        /// </summary>
        public Boolean Closed
        {
            // Closed turns true only after FinalClose has run; calling Close alone does not change
            // it.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Closed; }
        }

        /// <summary>
        /// 这个函数使用这个对象的实例来删除一个文件。参数fileName指向要删除的存储文件名。
        /// </summary>
        /// <param name="fileName">要删除的存储文件名。</param>
        public void DeleteFileA(string fileName)
        {
            // The A and W variants both pass the same .NET string to DeleteFile, which always
            // marshals it as a UTF-16 BSTR. The suffix therefore makes no difference to encoding.
            DeleteFile(fileName);
        }

        /// <summary>
        /// 这个函数使用这个对象的实例来删除一个文件。参数fileName指向要删除的存储文件名。
        /// </summary>
        /// <param name="fileName">要删除的存储文件名。</param>
        public void DeleteFileW(string fileName)
        {
            DeleteFile(fileName);
        }

        /// <summary>
        /// 这个函数用来删除一个文件。
        /// </summary>
        /// <param name="fileName">要删除的文件名。</param>
        public unsafe void DeleteFile(string fileName)
        {
            // The guards run before any allocation, so a failing check leaves nothing to free.
            CheckClosed();
            CheckActive();

            char *FilePtr = (char *)(0);

            // StringToBSTR makes a length-prefixed UTF-16 copy in unmanaged memory. A null
            // fileName skips it, and the native call receives a null pointer instead.
            if (fileName != null)
                FilePtr = (char *)Marshal.StringToBSTR(fileName).ToPointer();

            try
            {
                // The handle and the BSTR go to StorageDeleteFile, and the result code is handed
                // to Module1.bef before the finally block runs.
                Module1.bef(Module1.StorageDeleteFile(m_Storage, FilePtr));
            }
            finally
            {
                // The BSTR is released with FreeBSTR, the matching release for StringToBSTR.
                // Because this sits in a finally block, it runs whether the native call or
                // Module1.bef throws.
                IntPtr TempBSTR = new IntPtr(FilePtr);

                Marshal.FreeBSTR(TempBSTR);
            }
        }

        /// <summary>
        /// 这个函数用来移动或者为存储中的文件修改名字。
        /// </summary>
        /// <param name="oldFileName">指向原文件名。</param>
        /// <param name="newFileName">指向新文件名。</param>
        public void MoveFileA(string oldFileName, string newFileName)
        {
            // MoveFileA and MoveFileW hand both names unchanged to MoveFile, in the order old then
            // new.
            MoveFile(oldFileName, newFileName);
        }

        /// <summary>
        /// 这个函数用来移动或者为存储中的文件修改名字。
        /// </summary>
        /// <param name="oldFileName">指向原文件名。</param>
        /// <param name="newFileName">指向新文件名。</param>
        public void MoveFileW(string oldFileName, string newFileName)
        {
            MoveFile(oldFileName, newFileName);
        }

        /// <summary>
        /// 这个函数使用这个对象的实例来创建一个目录。参数directory指向要创建的目录名。
        /// </summary>
        /// <param name="directory">要创建的目录名。</param>
        public void CreateDirectoryA(string directory)
        {
            // CreateDirectoryA and CreateDirectoryW forward the same string to CreateDirectory, as
            // the DeleteFile variants do.
            CreateDirectory(directory);
        }

        /// <summary>
        /// 这个函数使用这个对象的实例来创建一个目录。参数directory指向要创建的目录名。
        /// </summary>
        /// <param name="directory">要创建的目录名。</param>
        public void CreateDirectoryW(string directory)
        {
            CreateDirectory(directory);
        }

        /// <summary>
        /// 这个函数用来创建一个目录，这个函数经常被用来在存储中创建一个目录。
        /// </summary>
        /// <param name="directory">要创建的目录全名。</param>
        public unsafe void CreateDirectory(string directory)
        {
            CheckClosed();
            CheckActive();

            char *DirPtr = (char *)(0);

            if (directory != null)
                DirPtr = (char *)Marshal.StringToBSTR(directory).ToPointer();

            try
            {
                // Same marshalling as DeleteFile: the BSTR and the handle go to
                // StorageCreateDirectory, and Module1.bef receives the result before the finally
                // block frees the string.
                Module1.bef(Module1.StorageCreateDirectory(m_Storage, DirPtr));
            }
            finally
            {
                IntPtr TempBSTR = new IntPtr(DirPtr);

                Marshal.FreeBSTR(TempBSTR);
            }
        }

        /// <summary>
        /// 这个函数用来为这个对象的实例删除所指定的目录。
        /// </summary>
        /// <param name="directory">要删除的目录。</param>
        public unsafe void DeleteDirectory(string directory)
        {
            CheckClosed();
            CheckActive();

            char *DirPtr = (char *)(0);

            if (directory != null)
                DirPtr = (char *)Marshal.StringToBSTR(directory).ToPointer();

            try
            {
                // The directory name goes to StorageDeleteDirectory as one BSTR. A null directory
                // is passed as a null pointer rather than rejected in managed code.
                Module1.bef(Module1.StorageDeleteDirectory(m_Storage, DirPtr));
            }
            finally
            {
                IntPtr TempBSTR = new IntPtr(DirPtr);

                Marshal.FreeBSTR(TempBSTR);
            }
        }

        /// <summary>
        /// 这个函数使用这个对象的实例来创建多重的目录。参数path指向要创建的所有目录的路径的信息，目录间用存储的路径分割符来分割。
        /// </summary>
        /// <param name="path">要创建的目录路径。</param>
        public unsafe void ForceCreateDirectories(string path)
        {
            CheckClosed();
            CheckActive();

            char *PathPtr = (char *)(0);

            if (path != null)
                PathPtr = (char *)Marshal.StringToBSTR(path).ToPointer();

            try
            {
                // The whole path travels in one BSTR to StorageForceCreateDirectories. No
                // splitting on m_PathSeparator happens in managed code.
                Module1.bef(Module1.StorageForceCreateDirectories(m_Storage, PathPtr));
            }
            finally
            {
                IntPtr TempBSTR = new IntPtr(PathPtr);

                Marshal.FreeBSTR(TempBSTR);
            }
        }

        /// <summary>
        /// 这个函数为这个对象的实例返回所给文件的属性。
        /// </summary>
        /// <param name="fileName">要获得属性信息的文件全名。</param>
        /// <returns>返回表明文件属性信息的整数值。</returns>
        public int GetFileAttributesA(string fileName)
        {
            // Both attribute readers return whatever GetFileAttributes returns, unchanged.
            return GetFileAttributes(fileName);
        }

        /// <summary>
        /// 这个函数为这个对象的实例返回所给文件的属性。
        /// </summary>
        /// <param name="fileName">要获得属性信息的文件全名。</param>
        /// <returns>返回表明文件属性信息的整数值。</returns>
        public int GetFileAttributesW(string fileName)
        {
            return GetFileAttributes(fileName);
        }

        /// <summary>
        /// 这个函数用来为这个对象的实例设置所给文件的属性。
        /// </summary>
        /// <param name="fileName">要设置属性的文件全名。</param>
        /// <param name="attributes">要设置的属性信息。</param>
        public void SetFileAttributesA(string fileName, int attributes)
        {
            // Both attribute writers forward the name and attribute bits unchanged to
            // SetFileAttributes.
            SetFileAttributes(fileName, attributes);
        }

        /// <summary>
        /// 这个函数用来为这个对象的实例设置所给文件的属性。
        /// </summary>
        /// <param name="fileName">要设置属性的文件全名。</param>
        /// <param name="attributes">要设置的属性信息。</param>
        public void SetFileAttributesW(string fileName, int attributes)
        {
            SetFileAttributes(fileName, attributes);
        }

        /// <summary>
        /// 这个函数用来为这个对象的实例设置所给文件的属性。
        /// </summary>
        /// <param name="fileName">要设置属性的文件全名。</param>
        /// <param name="attributes">要设置的属性信息。</param>
        public unsafe void SetFileAttributes(string fileName, int attributes)
        {
            CheckClosed();
            CheckActive();

            char *FilePtr = (char *)(0);

            if (fileName != null)
                FilePtr = (char *)Marshal.StringToBSTR(fileName).ToPointer();

            try
            {
                // The (uint) cast keeps the bit pattern, so a negative int such as -1 reaches
                // native code as 4294967295. Flag combinations with the top bit set survive the
                // cast.
                Module1.bef(Module1.StorageSetFileAttributes(m_Storage, FilePtr, (uint)attributes));
            }
            finally
            {
                // This finally block frees the BSTR only when one was allocated, so a null
                // fileName skips FreeBSTR.
                if (FilePtr != null)
                {
                    IntPtr TempBSTR = new IntPtr(FilePtr);

                    Marshal.FreeBSTR(TempBSTR);
                }
            }
        }

        /// <summary>
        /// 这个函数为一个特定的文件设置一个特定的标记数据信息。
        /// </summary>
        /// <param name="fileName">要设置标记的文件的名称。</param>
        /// <param name="TagID">要设置的标记ID。</param>
        /// <param name="TagData">要设置的标记数据缓冲区。</param>
        /// <param name="TagDataSize">标记数据的大小数值，以字节为单位。</param>
        public unsafe void SetFileTag(string fileName, int TagID, Byte[] TagData, int TagDataSize)
        {
            CheckClosed();
            CheckActive();

            // The tag bytes are copied into a buffer of TagDataSize bytes from Module1.malloc.
            // Callers must pass a TagDataSize between 0 and TagData.Length.
            sbyte *TagDataPtr = (sbyte *)Module1.malloc((ulong)TagDataSize);

            // The outer try/finally owns the malloc buffer and the inner one owns the BSTR. Each
            // is released even if a later step throws: the BSTR first, then the buffer.
            try
            {
                IntPtr TempDataPtr = new IntPtr(TagDataPtr);

                // Copies the first TagDataSize bytes of TagData. If TagData is null or shorter
                // than TagDataSize, Marshal.Copy throws and the outer finally still frees the
                // buffer.
                Marshal.Copy(TagData, 0, TempDataPtr, TagDataSize);

                char *FilePtr = (char *)(0);

                if (fileName != null)
                    FilePtr = (char *)Marshal.StringToBSTR(fileName).ToPointer();

                try
                {
                    // TagID is narrowed to ushort, so only its low 16 bits reach native code:
                    // 65537 becomes 1 and -1 becomes 65535. The byte count is passed as uint.
                    Module1.bef(Module1.StorageSetFileTag(m_Storage,
                                                                   FilePtr,
                                                                   (ushort)TagID,
                                                                   (void *)TagDataPtr,
                                                                   (uint)TagDataSize));
                }
                finally
                {
                    if (FilePtr != null)
                    {
                        IntPtr TempBSTR = new IntPtr(FilePtr);
                        Marshal.FreeBSTR(TempBSTR);
                    }
                }
            }
            finally
            {
                Module1.free((void*)TagDataPtr);
            }
        }

        /// <summary>
        /// 这个函数用来为一个存储中的文件删除一个指定的数据块标记。
        /// </summary>
        /// <param name="fileName">要删除的文件名。</param>
        /// <param name="TagID">要删除的数据标记ID。</param>
        public unsafe void DeleteFileTag(string fileName, int TagID)
        {
            CheckClosed();
            CheckActive();

            char *FilePtr = (char *)(0);

            if (fileName != null)
                FilePtr = (char *)Marshal.StringToBSTR(fileName).ToPointer();

            try
            {
                // The tag is addressed by file name and id only. The same ushort narrowing as in
                // SetFileTag applies, so ids that differ by 65536 refer to the same tag.
                Module1.bef(Module1.StorageDeleteFileTag(m_Storage,
                                                                   FilePtr,
                                                                   (ushort)TagID));
            }
            finally
            {
                if (FilePtr != null)
                {
                    IntPtr TempBSTR = new IntPtr(FilePtr);
                    Marshal.FreeBSTR(TempBSTR);
                }
            }
        }

        /// <summary>
        /// 这个函数用来设置一个文件的创建时间。
        /// </summary>
        /// <param name="fileName">要设置的文件名。</param>
        /// <param name="Value">要设置的创建时间。</param>
        public unsafe void SetFileCreationTime(string fileName, DateTime Value)
        {
            CheckClosed();
            CheckActive();

            char *FilePtr = (char *)(0);

            if (fileName != null)
                FilePtr = (char *)Marshal.StringToBSTR(fileName).ToPointer();

            try
            {
                // ToUniversalTime converts Local and Unspecified values from local time to UTC and
                // leaves Utc values as they are. ToOADate then counts days from the OLE base date
                // as a double, so midday of a day has a fractional part of .5. The native side
                // always receives UTC.
                double TempDouble = Value.ToUniversalTime().ToOADate();
                Module1.bef(Module1.StorageSetFileCreationTime(m_Storage, FilePtr, TempDouble));
            }
            finally
            {
                IntPtr TempBSTR = new IntPtr(FilePtr);

                Marshal.FreeBSTR(TempBSTR);
            }
        }

        /// <summary>
        /// 这个函数用来设置一个文件的修改时间。
        /// </summary>
        /// <param name="fileName">要设置的文件名。</param>
        /// <param name="Value">要设置的修改时间。</param>
        public unsafe void SetFileModificationTime(string fileName, DateTime Value)
        {
            CheckClosed();
            CheckActive();

            char *FilePtr = (char *)(0);

            if (fileName != null)
                FilePtr = (char *)Marshal.StringToBSTR(fileName).ToPointer();

            try
            {
                // Same UTC-then-OLE-date conversion as SetFileCreationTime, passed to the
                // modification-time call.
                double TempDouble = Value.ToUniversalTime().ToOADate();
                Module1.bef(Module1.StorageSetFileModificationTime(m_Storage, FilePtr, TempDouble));
            }
            finally
            {
                IntPtr TempBSTR = new IntPtr(FilePtr);

                Marshal.FreeBSTR(TempBSTR);
            }
        }

        /// <summary>
        /// 这个函数用来设置一个文件的访问时间。
        /// </summary>
        /// <param name="fileName">要设置的文件名。</param>
        /// <param name="Value">要设置的访问时间。</param>
        public unsafe void SetFileLastAccessTime(string fileName, DateTime Value)
        {
            CheckClosed();
            CheckActive();

            char *FilePtr = (char *)(0);

            if (fileName != null)
                FilePtr = (char *)Marshal.StringToBSTR(fileName).ToPointer();

            try
            {
                // Same conversion again, here for the last access time.
                double TempDouble = Value.ToUniversalTime().ToOADate();
                Module1.bef(Module1.StorageSetFileLastAccessTime(m_Storage, FilePtr, TempDouble));
            }
            finally
            {
                IntPtr TempBSTR = new IntPtr(FilePtr);

                Marshal.FreeBSTR(TempBSTR);
            }
        }

        /// <summary>
        /// 这个函数用来返回文件路径分隔符最后的一个分隔符在字符串中的位置，通过这个函数可以把完整的文件名和文件路径分开。
        /// </summary>
        /// <param name="fileName">希望处理的文件名。</param>
        /// <returns>返回一个整数表明文件路径分割符在字符串中的位置。可以从这个位置把整个字符串切成分开的字符串标识文件名和路径名。</returns>
        public int LastPathSeparator(string fileName)
        {
            // A null name returns -1, the same value LastIndexOf gives when the separator is
            // absent. With backslash as separator, `a\b\c.txt` gives 3.
            if (fileName == null)
                return (-1);
            else
                return fileName.LastIndexOf(m_PathSeparator);
        }

        /// <summary>
        /// 这个函数用来增加路径分割符到这个路径名的最后。
        /// </summary>
        /// <param name="fileName">要添加的路径名。</param>
        /// <returns>返回增加了路径分割符之后的路径名。</returns>
        public string AddLastPathSeparator(string fileName)
        {
            // A null or empty input falls through to the final return and yields the separator
            // alone.
            if ((fileName != null) && (fileName.Length > 0))
            {
                // When the name already ends with the separator, String.Clone returns the same
                // immutable instance, so the input is returned unchanged. For example, `dir\`
                // stays `dir\`.
                if (fileName.EndsWith(this.getSeparatorString()))
                    return (string)fileName.Clone();
                else
                {
                    // Otherwise exactly one separator is appended, so `dir\sub` becomes
                    // `dir\sub\`.
                    System.Text.StringBuilder TempString = new System.Text.StringBuilder(fileName);

                    TempString.Append(m_PathSeparator);
                    return TempString.ToString();
                };
            };

            return (this.getSeparatorString());
        }

        /// <summary>
        /// 这个函数用来从一个完整的文件名中的到文件路径名部分。
        /// </summary>
        /// <param name="fileName">要从该文件名中抽取文件目录名。完整的文件名和其对象路径名之间用存储对象的路径分隔符分隔。这个函数返回的文件名末尾没有路径分割符。</param>
        /// <returns>返回文件路径名部分。</returns>
        public string ExtractFileDir(string fileName)
        {
            // With a backslash separator, `\a\b.txt` has its last separator at index 2, so the
            // result is `\a`, without the trailing separator. A separator only at index 0, as in
            // `\b.txt`, and a name with no separator both return an empty string.
            int tempInt = this.LastPathSeparator(fileName);

            if ((tempInt != (-1)) && (tempInt != 0))
                return fileName.Substring(0, tempInt);
            else 
                return (String.Empty);
        }

        /// <summary>
        /// 这个函数用来从一个完整的文件名中抽取文件的路径名部分。
        /// </summary>
        /// <param name="fileName">要从该文件名中抽取文件目录名。完整的文件名和其对象路径名之间用存储对象的路径分隔符分隔。这个函数返回的文件名末尾有路径分割符。</param>
        /// <returns>返回文件路径名部分。</returns>
        public string ExtractFilePath(string fileName)
        {
            // Same index test as ExtractFileDir but keeps the separator: `\a\b.txt` gives `\a\`. A
            // separator only at index 0 still yields an empty string, not `\`.
            int tempInt = this.LastPathSeparator(fileName);

            if ((tempInt != (-1)) && (tempInt != 0))
                return fileName.Substring(0, tempInt + 1);
            else 
                return (String.Empty);
        }

        /// <summary>
        /// 这个函数用来从一个文件名中抽取文件名部分，除去文件路径名之外的部分。
        /// </summary>
        /// <param name="fileName">要操作的文件名。完整的文件名和其对象路径名之间用存储对象的路径分隔符分隔。</param>
        /// <returns>返回文件名部分。</returns>
        public string ExtractFileName(string fileName)
        {
            // With a trailing separator, as in `dir\`, the index is the last character and
            // Substring returns an empty string. A null fileName gets -1 and returns empty from
            // the else branch.
            int tempInt = this.LastPathSeparator(fileName);

            // A name without a separator yields the name itself. For
            // "\\a\\b.txt" the result is "b.txt".
            if (tempInt != (-1))
                return fileName.Substring(tempInt + 1, (fileName.Length - tempInt - 1));
            else 
                return (fileName != null ? fileName : String.Empty);
        }

        /// <summary>
        /// Passes the tag id, its value type and its name to StorageAddTagName. Both numbers are
        /// narrowed to ushort, so an id of 65536 arrives as 0. A null tagName is sent as a null
        /// pointer.
        /// </summary>
        public unsafe void AddTagName(int tagID, SolFSTagValueType tagValueType, string tagName)
        {
            CheckClosed();
            CheckActive();

            char* CharPtrTagName = (char*)(0);

            if (tagName != null)
                CharPtrTagName = (char*)Marshal.StringToBSTR(tagName).ToPointer();

            try
            {
                Module1.bef(Module1.StorageAddTagName(m_Storage, (ushort)tagID, (ushort)tagValueType, CharPtrTagName));
            }
            finally
            {
                IntPtr TempBSTR = new IntPtr(CharPtrTagName);
                Marshal.FreeBSTR(TempBSTR);
            }
        }

        public unsafe void DeleteTagName(int tagID)
        {
            CheckClosed();
            CheckActive();

            // Unlike the other operations, this one calls Module1.TStorageDeleteTagName directly,
            // with the handle cast to StorageStruct*. Before that, it chooses a result code in
            // managed code.
            void* Storage = m_Storage;
            int Result;

            // If Module1.KeyFlags equals 1, or the handle is null, a fixed negative code is used
            // and the native call is skipped. Each of the three outcomes reaches Module1.bef the
            // same way.
            if (Module1.KeyFlags == 1)
                Result = -33;
            else if (Storage == null)
                Result = -24;
            else
                Result = Module1.TStorageDeleteTagName((StorageStruct*)Storage, (ushort)tagID);

            Module1.bef(Result);
        }

        public unsafe void SetFileTagAsBool(string fileName, string tagName, int tagID, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            // Both pointers start null, so a null fileName or tagName reaches the native call as a
            // null pointer.
            char* FileNamePtr = (char*)(0);
            char* TagNamePtr = (char*)(0);

            CheckClosed();
            CheckActive();

            if (fileName != null)
                FileNamePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();

            if (tagName != null)
                TagNamePtr = (char*)Marshal.StringToBSTR(tagName).ToPointer();

            try
            {
                // The tag is given by both tagName and tagID in one call. The id is narrowed to
                // ushort and the bool value is passed directly.
                Module1.bef(Module1.StorageSetFileTagAsBool(m_Storage, FileNamePtr, TagNamePtr, (ushort)tagID, value));
            }
            finally
            {
                // Both BSTRs are freed in the finally block, so they are released even when
                // Module1.bef or the native call throws.
                IntPtr TempBSTR;

                TempBSTR = new IntPtr(FileNamePtr);
                Marshal.FreeBSTR(TempBSTR);

                TempBSTR = new IntPtr(TagNamePtr);
                Marshal.FreeBSTR(TempBSTR);
            }
        }

        public unsafe void SetFileTagAsString(string fileName, string tagName, int tagID, string value)
        {
            // Three separate BSTRs are made for the file name, tag name and value; any null
            // argument stays a null pointer.
            char* FileNamePtr, TagNamePtr, ValuePtr;

            FileNamePtr = (char*)(0);
            TagNamePtr = (char*)(0);
            ValuePtr = (char*)(0);

            CheckClosed();
            CheckActive();

            if (fileName != null)
                FileNamePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();

            if (tagName != null)
                TagNamePtr = (char*)Marshal.StringToBSTR(tagName).ToPointer();

            if (value != null)
                ValuePtr = (char*)Marshal.StringToBSTR(value).ToPointer();

            try
            {
                // The value reaches native code as UTF-16 through its BSTR, unlike
                // SetFileTagAsAnsiString below.
                Module1.bef(Module1.StorageSetFileTagAsString(m_Storage, FileNamePtr, TagNamePtr, (ushort)tagID, ValuePtr));
            }
            finally
            {
                IntPtr TempPtr;

                TempPtr = new IntPtr(FileNamePtr);
                Marshal.FreeBSTR(TempPtr);

                TempPtr = new IntPtr(TagNamePtr);
                Marshal.FreeBSTR(TempPtr);

                TempPtr = new IntPtr(ValuePtr);
                Marshal.FreeBSTR(TempPtr);
            }
        }

        public unsafe void SetFileTagAsAnsiString(string fileName, string tagName, int tagID, string value)
        {
            char* FileNamePtr, TagNamePtr;
            byte* ValuePtr;

            FileNamePtr = (char*)(0);
            TagNamePtr = (char*)(0);
            ValuePtr = (byte*)(0);

            CheckClosed();
            CheckActive();

            if (fileName != null)
                FileNamePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();

            if (tagName != null)
                TagNamePtr = (char*)Marshal.StringToBSTR(tagName).ToPointer();

            // The value is converted with StringToHGlobalAnsi, which uses the system ANSI code
            // page. Characters that page cannot represent are replaced during conversion.
            if (value != null)
                ValuePtr = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();

            try
            {
                Module1.bef(Module1.StorageSetFileTagAsAnsiString(m_Storage, FileNamePtr, TagNamePtr, (ushort)tagID, ValuePtr));
            }
            finally
            {
                IntPtr TempPtr;

                TempPtr = new IntPtr(FileNamePtr);
                Marshal.FreeBSTR(TempPtr);

                TempPtr = new IntPtr(TagNamePtr);
                Marshal.FreeBSTR(TempPtr);

                // Each allocation is released with its matching call: the two BSTRs with FreeBSTR,
                // and the HGlobal ANSI buffer with FreeHGlobal.
                TempPtr = new IntPtr(ValuePtr);
                Marshal.FreeHGlobal(TempPtr);
            }
        }

        public unsafe void SetFileTagAsDateTime(string fileName, string tagName, int tagID, DateTime value)
        {
            char* FileNamePtr, TagNamePtr;

            FileNamePtr = (char*)(0);
            TagNamePtr = (char*)(0);

            CheckClosed();
            CheckActive();

            // The date is converted to UTC and an OLE date before any BSTR is allocated. If
            // ToOADate throws OverflowException for a value too early to express as an OLE date,
            // nothing is left to free.
            double oaDate = value.ToUniversalTime().ToOADate();

            if (fileName != null)
                FileNamePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();

            if (tagName != null)
                TagNamePtr = (char*)Marshal.StringToBSTR(tagName).ToPointer();

            try
            {
                Module1.bef(Module1.StorageSetFileTagAsDateTime(m_Storage, FileNamePtr, TagNamePtr, (ushort)tagID, oaDate));
            }
            finally
            {
                IntPtr TempPtr;

                TempPtr = new IntPtr(FileNamePtr);
                Marshal.FreeBSTR(TempPtr);

                TempPtr = new IntPtr(TagNamePtr);
                Marshal.FreeBSTR(TempPtr);
            }
        }

        public unsafe void SetFileTagAsNumber(string fileName, string tagName, int tagID, long value)
        {
            char* FileNamePtr, TagNamePtr;

            FileNamePtr = (char*)(0);
            TagNamePtr = (char*)(0);

            CheckClosed();
            CheckActive();

            if (fileName != null)
                FileNamePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();

            if (tagName != null)
                TagNamePtr = (char*)Marshal.StringToBSTR(tagName).ToPointer();

            try
            {
                // The long value is passed as a full 64-bit number with no narrowing; only tagID
                // is cut to ushort.
                Module1.bef(Module1.StorageSetFileTagAsNumber(m_Storage, FileNamePtr, TagNamePtr, (ushort)tagID, value));
            }
            finally
            {
                IntPtr TempPtr;

                TempPtr = new IntPtr(FileNamePtr);
                Marshal.FreeBSTR(TempPtr);

                TempPtr = new IntPtr(TagNamePtr);
                Marshal.FreeBSTR(TempPtr);
            }
        }

        public unsafe void DeleteFileTagByName(string fileName, string tagName)
        {
            char* FileNamePtr, TagNamePtr;

            FileNamePtr = (char*)(0);
            TagNamePtr = (char*)(0);

            CheckClosed();
            CheckActive();

            if (fileName != null)
                FileNamePtr = (char*)Marshal.StringToBSTR(fileName).ToPointer();

            if (tagName != null)
                TagNamePtr = (char*)Marshal.StringToBSTR(tagName).ToPointer();

            try
            {
                // Removes the tag by its name rather than by numeric id; both names are marshalled
                // as BSTRs and freed in the finally block.
                Module1.bef(Module1.StorageDeleteFileTagByName(m_Storage, FileNamePtr, TagNamePtr));
            }
            finally
            {
                IntPtr TempPtr;

                TempPtr = new IntPtr(FileNamePtr);
                Marshal.FreeBSTR(TempPtr);

                TempPtr = new IntPtr(TagNamePtr);
                Marshal.FreeBSTR(TempPtr);
            }
        }

        #region 类属性封装

        /// <summary>
        /// 这个属性用来指定存储是不是被激活而可以进行文件操作。
        /// </summary>
        public Boolean Active
        {
            // Active reports m_Active, which Close sets to false. The getter has no guard, so it
            // can still be read after FinalClose.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Active; }
        }

        /// <summary>
        /// 这个属性用来表示存储在打开后的缓存大小。
        /// </summary>
        public virtual Int32 Buffering
        {
            // Virtual and read-only. The base implementation returns m_Buffering, which Init sets
            // to 1.
            get { return m_Buffering; }
        }

        /// <summary>
        /// 这个属性用来表示存储是否是固定长度的空间管理方式。
        /// </summary>
        public virtual Boolean FixedSize
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Unlike most getters here, FixedSize calls CheckClosed before returning the
                // field.
                CheckClosed();
                return m_FixedSize;
            }
        }

        /// <summary>
        /// 这个属性用来标志存储的文件名是否是大小写敏感的，如果是大小写敏感的，则大小写敏感的不同目录不会被认为是相同的目录。
        /// </summary>
        public virtual Boolean CaseSensitive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_CaseSensitive; }
            // The setter calls CheckClosed but not CheckNotActive before storing the value.
            [param : MarshalAs(UnmanagedType.U1)]
            set
            {
                CheckClosed();
                m_CaseSensitive = value;
            }
        }

        /// <summary>
        /// 这个属性用来读出或者设置存储文件的压缩方式，这个属性仅仅影响存储文件的文件的压缩方式。
        /// </summary>
        public SolFSCompression Compression
        {
            get { return m_Compression; }
            // Compression, CompressionLevel, FilesEncryption, FilesPassword and CaseSensitive
            // guard their setters with CheckClosed only. StorageEncryption, FileName, Logo,
            // PageSize, StoragePassword, PathSeparator, ReadOnly, UseAccessTime and
            // UseTransactions also call CheckNotActive.
            set
            {
                CheckClosed();
                m_Compression = value;
            }
        }

        /// <summary>
        /// 这个属性用来访问和修改压缩的级别。
        /// </summary>
        public int CompressionLevel
        {
            get { return (int)m_CompressionLevel; }
            set
            {
                CheckClosed();
                // The int is stored as uint and cast back on read, so a value round-trips
                // unchanged: -1 is held as 4294967295 and read back as -1.
                m_CompressionLevel = (uint)value;
            }
        }

        /// <summary>
        /// 这个属性用来读出或者设置文件使用的加密方式，这个属性仅仅影响存储文件的文件的加密方式。
        /// </summary>
        public SolFSEncryption FilesEncryption
        {
            get { return m_FilesEncryption; }
            set
            {
                CheckClosed();
                m_FilesEncryption = value;
            }
        }

        /// <summary>
        /// 这个属性用来读出或者设置存储自身的加密方式。
        /// </summary>
        public SolFSEncryption StorageEncryption
        {
            get { return m_StorageEncryption; }
            set
            {
                CheckClosed();
                CheckNotActive();
                m_StorageEncryption = value;
            }
        }

        /// <summary>
        /// 这个属性用来获取或者设置一个文件存储对象实例对应的文件名。
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set
            {
                CheckClosed();
                CheckNotActive();

                // A null value is stored as an empty string, so the getter never returns null.
                // Clone on a string returns the same instance, so this is a reference copy. Logo,
                // FilesPassword and StoragePassword follow the same null-to-empty rule.
                if (value != null)
                    m_FileName = (String)value.Clone();
                else
                    m_FileName = String.Empty;
            }
        }

        /// <summary>
        /// 这个属性用来表示文件存储的徽标信息。
        /// </summary>
        public string Logo
        {
            get { return m_Logo; }
            set
            {
                CheckClosed();
                CheckNotActive();
                if (value != null)
                    m_Logo = (String)value.Clone();
                else
                    m_Logo = String.Empty;
            }
        }

        /// <summary>
        /// 这个属性用来表示存储的页面的大小。
        /// </summary>
        public int PageSize
        {
            get { return (int)m_PageSize; }
            set
            {
                CheckClosed();
                CheckNotActive();
                // Stored as UInt32 and read back through an int cast; the instance CheckAndRepair
                // passes this value on as an int.
                m_PageSize = (UInt32)value;
            }
        }

        /// <summary>
        /// 这个属性用来设置文件加密使用的密码。
        /// </summary>
        public string FilesPassword
        {
            get
            { return m_FilesPassword; }
            set
            {
                CheckClosed();

                if (value != null)
                    m_FilesPassword = (String)value.Clone();
                else
                    m_FilesPassword = String.Empty;
            }
        }

        /// <summary>
        /// 这个属性用来设置存储加密使用的密码。
        /// </summary>
        public string StoragePassword
        {
            get { return m_StoragePassword; }
            set
            {
                CheckClosed();
                CheckNotActive();

                if (value != null)
                    m_StoragePassword = (String)value.Clone();
                else
                    m_StoragePassword = String.Empty;
            }
        }

        /// <summary>
        /// 这个属性用来表示存储路径的分割符。
        /// </summary>
        public char PathSeparator
        {
            // U2 marshals the char as a 16-bit unsigned value. LastPathSeparator,
            // AddLastPathSeparator and the Extract helpers read m_PathSeparator on every call, so
            // changing it changes how later path strings are split.
            [return: MarshalAs(UnmanagedType.U2)]
            get { return m_PathSeparator; }
            [param : MarshalAs(UnmanagedType.U2)]
            set
            {
                CheckClosed();
                CheckNotActive();
                m_PathSeparator = value;
            }
        }

        /// <summary>
        /// 这个属性用来表示存储是不是以只读方式打开，一个只读存储是不支持大部分文件操作方法的。
        /// </summary>
        public virtual Boolean ReadOnly
        {
            // Write-only; the stored m_ReadOnly has no public getter in this class.
            [param : MarshalAs(UnmanagedType.U1)]
            set
            {
                CheckClosed();
                CheckNotActive();
                m_ReadOnly = value;
            }
        }

        /// <summary>
        /// 这个属性用来表示存储是不是记录文件的最后的访问时间。
        /// </summary>
        public Boolean UseAccessTime
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_UseAccessTime; }
            [param : MarshalAs(UnmanagedType.U1)]
            set
            {
                CheckClosed();
                CheckNotActive();
                m_UseAccessTime = value;
            }
        }

        /// <summary>
        /// 这个属性用来表示存储是不是要使用事务型操作，如果设置了使用事务的操作，则每次文件的变化都会自动加上事务操作。
        /// </summary>
        public Boolean UseTransactions
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_UseTransactions; }
            [param : MarshalAs(UnmanagedType.U1)]
            set
            {
                CheckClosed();
                CheckNotActive();
                m_UseTransactions = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要创建一个文件的时候需要调用的回调函数。当源文件被创建的时候，这个函数会在必要的时候被调用，详情请参考SolFSCreateFileEvent。
        /// </summary>
        public SolFSCreateFileEvent OnFileCreate
        {
            get { return FOnCreateFile; }
            // Each delegate setter is guarded by CheckNotActive only, and the getters have no
            // guard. The ten file delegates behind OnFileCreate through OnFileWrite are the fields
            // IsCB tests.
            set
            {
                CheckNotActive();
                FOnCreateFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要打开一个文件的时候需要调用的回调函数。当源文件被打开的时候，这个函数会在必要的时候被调用，详情请参考SolFSOpenFileEvent。
        /// </summary>
        public SolFSOpenFileEvent OnFileOpen
        {
            get { return FOnOpenFile; }
            set
            {
                CheckNotActive();
                FOnOpenFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要关闭一个文件的时候需要调用的回调函数。当源文件被关闭的时候，这个函数会在必要的时候被调用，详情请参考SolFSCloseFileEvent。
        /// </summary>
        public SolFSCloseFileEvent OnFileClose
        {
            get { return FOnCloseFile; }
            set
            {
                CheckNotActive();
                FOnCloseFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要刷新一个文件的时候需要调用的回调函数。当源文件被刷新的时候，这个函数会在必要的时候被调用，详情请参考SolFSFlushFileEvent。
        /// </summary>
        public SolFSFlushFileEvent OnFileFlush
        {
            get { return FOnFlushFile; }
            set
            {
                CheckNotActive();
                FOnFlushFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要删除一个文件的时候需要调用的回调函数。当源文件被删除的时候，这个函数会在必要的时候被调用，详情请参考SolFSDeleteFileEvent。
        /// </summary>
        public SolFSDeleteFileEvent OnFileDelete
        {
            get { return FOnDeleteFile; }
            set
            {
                CheckNotActive();
                FOnDeleteFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要读取一个文件的大小的时候需要调用的回调函数。当源文件的大小被读取的时候，这个函数会在必要的时候被调用，详情请参考SolFSGetFileSizeEvent。
        /// </summary>
        public SolFSGetFileSizeEvent OnFileGetSize
        {
            get { return FOnGetFileSize; }
            set
            {
                CheckNotActive();
                FOnGetFileSize = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要设置一个文件的大小的时候需要调用的回调函数。当源文件的大小被设置的时候，这个函数会在必要的时候被调用，详情请参考SolFSSetFileSizeEvent。
        /// </summary>
        public SolFSSetFileSizeEvent OnFileSetSize
        {
            get { return FOnSetFileSize; }
            set
            {
                CheckNotActive();
                FOnSetFileSize = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要搜索文件中的某一个位置的时候需要调用的回调函数。当源文件中的某一个位置被搜索的时候，这个函数会在必要的时候被调用，详情请参考SolFSSeekFileEvent。
        /// </summary>
        public SolFSSeekFileEvent OnFileSeek
        {
            get { return FOnSeekFile; }
            set
            {
                CheckNotActive();
                FOnSeekFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要读取文件的数据的时候需要调用的回调函数。当从源文件中读取数据的时候，这个函数会在必要的时候被调用，详情请参考SolFSReadFileEvent。
        /// </summary>
        public SolFSReadFileEvent OnFileRead
        {
            get { return FOnReadFile; }
            set
            {
                CheckNotActive();
                FOnReadFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置当存储要往文件写数据的时候需要调用的回调函数。当往源文件中写数据的时候，这个函数会在必要的时候被调用，详情请参考SolFSWriteFileEvent。
        /// </summary>
        public SolFSWriteFileEvent OnFileWrite
        {
            get { return FOnWriteFile; }
            set
            {
                CheckNotActive();
                FOnWriteFile = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置这个存储实例对象的校验值回调函数。当需要计算文件的校验值的时候，存储会调用这个属性返回的回调函数来计算校验值，详情请参考SolFSCalculateHashEvent。
        /// </summary>
        public SolFSCalculateHashEvent OnHashCalculate
        {
            get { return FOnCalculateHash; }
            // The four delegates behind OnHashCalculate, OnHashValidate, OnDataEncrypt and
            // OnDataDecrypt are the fields IsEncryptionCB tests.
            set
            {
                CheckNotActive();
                FOnCalculateHash = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置这个存储实例对象的校验证正确性回调函数。当需要校验文件的正确性的时候，存储会调用这个属性返回的回调函数来校验文件的正确性，详情请参考SolFSValidateHashEvent。
        /// </summary>
        public SolFSValidateHashEvent OnHashValidate
        {
            get { return FOnValidateHash; }
            set
            {
                CheckNotActive();
                FOnValidateHash = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置这个存储实例对象的数据加密回调函数。当需要加密文件内容的时候，存储会调用这个属性返回的回调函数来加密文件，详情请参考SolFSCryptDataEvent。
        /// </summary>
        public SolFSCryptDataEvent OnDataEncrypt
        {
            get { return FOnEncryptData; }
            set
            {
                CheckNotActive();
                FOnEncryptData = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置这个存储实例对象的数据解密回调函数。当需要解密文件内容的时候，存储会调用这个属性返回的回调函数来解密文件，详情请参考SolFSCryptDataEvent。
        /// </summary>
        public SolFSCryptDataEvent OnDataDecrypt
        {
            get { return FOnDecryptData; }
            set
            {
                CheckNotActive();
                FOnDecryptData = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置这个存储实例对象的数据压缩回调函数。当需要压缩文件内容的时候，存储会调用这个属性返回的回调函数来压缩文件，详情请参考SolFSCompressDataEvent。
        /// </summary>
        public SolFSCompressDataEvent OnDataCompress
        {
            get { return FOnCompressData; }
            // The two compression delegates behind OnDataCompress and OnDataDecompress are the
            // fields IsCompressionCB tests.
            set
            {
                CheckNotActive();
                FOnCompressData = value;
            }
        }

        /// <summary>
        /// 这个属性用来返回及其设置这个存储实例对象的数据解压缩回调函数。当需要解压缩文件内容的时候，存储会调用这个属性返回的回调函数来解压缩文件，详情请参考SolFSDecompressDataEvent。
        /// </summary>
        public SolFSDecompressDataEvent OnDataDecompress
        {
            get { return FOnDecompressData; }
            set
            {
                CheckNotActive();
                FOnDecompressData = value;
            }
        }

        /// <summary>
        /// 这个事件处理函数的定义会报告读取一个文件过程中的进度信息。
        /// </summary>
        public SolFSProgressEvent OnProgress
        {
            get { return FOnProgress; }
            // This setter has no guard at all, and FOnProgress is not one of the fields tested by
            // IsCB, IsEncryptionCB or IsCompressionCB.
            set { FOnProgress = value; }
        }
        #endregion

        #region 处理对象句柄的函数

        /// <summary>
        /// 这个函数返回这个类的实例对象对应的句柄，通过这个句柄我们可以直接调用C函数库中的函数而不通过容器。
        /// </summary>
        unsafe public void *getHandle()
        {
            // Returns the raw native pointer. It is null after Init and after Close, and it is not
            // reference-counted, so a caller holding it must not use it once Close has run.
            return m_Storage;
        }

        /// <summary>
        /// 这个函数触发这个类的终结处理来析构这个类的实例。这个函数可以用来在脚本当中显式调用析构函数和自动的内存管理。
        /// </summary>
        public void bhe()
        {
            // The finalizer is suppressed first so it will not run later. Then Dispose(false)
            // runs, the same disposing flag the Component finalizer path uses, rather than the
            // explicit Dispose() path that passes true.
            System.GC.SuppressFinalize(this);
            this.Dispose(false);
        }
        #endregion
    }
}
