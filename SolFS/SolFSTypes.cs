/*
 * Declares the SolFS enums, the delegates through which callers supply storage file I/O, data
 * transforms and progress, and SolFSInit, which starts the native library when it is constructed
 * and shuts it down when it is finalized.
 */
using System;
using System.IO;

namespace SolFS
{
    /// <summary>
    /// 文件或存储的加密方式。
    /// </summary>
    public enum SolFSEncryption
    {
        ecNoEncryption = 0
    }

    /// <summary>
    /// 文件数据的压缩方式。
    /// </summary>
    public enum SolFSCompression
    {
        crNoCompression = 0
    }

    /// <summary>
    /// 标记值的类型，与 SetFileTagAs* 函数对应。
    /// </summary>
    public enum SolFSTagValueType
    {
        /// <summary>
        /// Numbering starts at 1, so vtString is 2, vtAnsiString 3, vtDateTime 4 and vtNumber 5.
        /// </summary>
        vtBoolean = 1,
        vtString,
        vtAnsiString,
        vtDateTime,
        vtNumber
    }

    /// <summary>
    /// 自定义存储的回调函数：存储文件由调用者通过这些回调来创建、打开、读写和关闭。
    /// </summary>
    public delegate void SolFSCreateFileEvent(string fileName, ref object file);
    public delegate void SolFSOpenFileEvent(string fileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool readOnly, ref object file);
    public delegate void SolFSCloseFileEvent(object file);
    public delegate void SolFSFlushFileEvent(object file);
    public delegate void SolFSDeleteFileEvent(string fileName);
    /// <summary>
    /// Handlers report back through the ref parameters: size here, and file in the create and open
    /// events.
    /// </summary>
    public delegate void SolFSGetFileSizeEvent(object file, ref long size);
    public delegate void SolFSSetFileSizeEvent(object file, long size);
    public delegate void SolFSSeekFileEvent(object file, long offset, SeekOrigin origin);
    /// <summary>
    /// read reports how many bytes of buffer the handler filled.
    /// </summary>
    public delegate void SolFSReadFileEvent(object file, byte[] buffer, int count, ref int read);
    public delegate void SolFSWriteFileEvent(object file, byte[] buffer, int count, ref int written);

    /// <summary>
    /// 自定义加密、校验、压缩和进度的回调函数。
    /// </summary>
    public delegate void SolFSCalculateHashEvent(byte[] data, int count, byte[] hash);
    public delegate void SolFSValidateHashEvent(byte[] data, int count, byte[] hash, ref bool valid);
    public delegate void SolFSCryptDataEvent(byte[] key, byte[] data, int count);
    public delegate void SolFSCompressDataEvent(byte[] inData, int inCount, byte[] outData, ref int outCount);
    public delegate void SolFSDecompressDataEvent(byte[] inData, int inCount, byte[] outData, ref int outCount);
    /// <summary>
    /// stop is an output the handler sets through ref.
    /// </summary>
    public delegate void SolFSProgressEvent(int total, int current, ref bool stop);

    /// <summary>
    /// 这个类在第一次使用存储类之前初始化存储库（见 SolFSStorage._Init）。
    /// </summary>
    public class SolFSInit
    {
        public SolFSInit()
        {
            // A failing StorageInit result is passed to bef from the constructor.
            Module1.bef(Module1.StorageInit());
        }

        ~SolFSInit()
        {
            // Shutdown runs from the finalizer, so its timing follows garbage collection, and its
            // result is not checked.
            Module1.StorageDone();
        }
    }
}
