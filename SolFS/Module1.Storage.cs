/*
 * Gives Module1 its start-up flags, a registration gate, exit-list and lock-handle helpers, a
 * zlib-style CRC-32, and the TStorage entry points that forward to the SolFSEngine storage
 * classes. Handles given out to callers are blocks from Marshal.AllocHGlobal whose last 8-byte
 * slot holds a GCHandle, made by NewBlock and read back through Target. StorageOpen builds a
 * storage block around a StrongBox, the TStorage routines reach the Engine.Storage through it,
 * TStorageClose empties the box and TStorageDestroy frees the block. File handlers come from
 * TStorageCreateFile or TStorageOpenFile and end with TStorageFileHandlerClose and then
 * TStorageFileHandlerDestroy. Every routine reports an int code, 0 meaning success, which bef
 * turns into an IOException when nonzero.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Engine = SolFSEngine;

/// <summary>
/// The Module1 members that the decompiled source calls but leaves out: the C++ module's start-up state,
/// the registration gate, and the TStorage routines of the native storage engine, which hand on to the
/// engine stand-in in stubs/SolFSEngine. A StorageStruct or StorageObjectStruct pointer is an 8-byte block
/// holding the GCHandle of the engine object; a StorageFileHandlerStruct is 16 bytes: first its
/// StorageObjectStruct pointer (read by StorageSetFileSize and others), then the handle.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType pins each of these static fields, so the address of the field does not
	/// move while it is in use.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool hu;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool hx;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool hw;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool ih;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int hy;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static ulong kc;

	/// <summary>
	/// _exit_callback hands kd and ke to RunExitList as the begin and end of its list.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate *<void>* kd;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate *<void>* ke;

	internal static __enative_startup_state __native_startup_state;

	internal static uint __native_dllmain_reason = uint.MaxValue;

	internal static uint __native_vcclrit_reason = uint.MaxValue;

	/// <summary>
	/// 1 while no registration key is accepted. The key check belongs to the vendor's engine, which is not
	/// here: StorageSetRegistrationKey refuses every key, so the gated calls keep returning -33.
	/// </summary>
	internal static int KeyFlags = 1;

	/// <summary>
	/// Key is never read, so every key, null included, gets -33 and KeyFlags keeps its value.
	/// </summary>
	internal static unsafe int StorageSetRegistrationKey(byte* Key)
	{
		return -33;
	}

	/// <summary>
	/// Turns a nonzero result code into an IOException whose HResult is the code.
	/// </summary>
	internal static void bef(int Result)
	{
		// For example, bef(0) returns quietly, while bef(-24) throws an IOException whose message
		// comes from Engine.Result.Text(-24) and whose HResult is -24.
		if (Result != 0)
		{
			throw new System.IO.IOException(Engine.Result.Text(Result), Result);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool bbw()
	{
		// True both before start-up and while it is still in the __initializing state; only
		// __initialized gives false.
		return __native_startup_state != __enative_startup_state.__initialized;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool bbx()
	{
		return !IsInDllMain();
	}

	internal static void bca()
	{
		hu = true;
	}

	internal static unsafe void bco(ModuleLoading.LanguageSupport* b)
	{
		// The default domain is set up only when needed, but the uninitializer is registered on
		// every call, and only after that are hx and initialized set.
		if (NeedsInitialization())
		{
			InitializeDefaultAppDomain(b);
		}
		InitializeUninitializer(b);
		hx = true;
		initialized = 1;
	}

	internal static unsafe void bcr()
	{
		ExitDefaultDomain(null);
	}

	internal static unsafe void _app_exit_callback()
	{
		// Walks the app-domain exit list with the same reverse order as _exit_callback.
		RunExitList(__onexitbegin_app_domain, __onexitend_app_domain);
	}

	internal static unsafe void _exit_callback()
	{
		RunExitList(kd, ke);
	}

	/// <summary>
	/// Calls the registered functions from last to first; both ends are stored encoded.
	/// </summary>
	static unsafe void RunExitList(delegate *<void>* begin, delegate *<void>* end)
	{
		// A null begin means no list was registered, so nothing is decoded or called.
		if (begin == null)
		{
			return;
		}
		delegate *<void>* first = (delegate *<void>*)DecodePointer(begin);
		// Both ends are decoded once before the walk; with three slots p starts at slot 2, then
		// goes to 1 and 0, so the last registered function runs first.
		for (delegate *<void>* p = (delegate *<void>*)DecodePointer(end) - 1; p >= first; p--)
		{
			// The null test is on the stored, still encoded value; only a non-null entry is
			// decoded and called.
			if (*p != null)
			{
				((delegate *<void>)DecodePointer(*p))();
			}
		}
	}

	internal static unsafe void bdd(object value)
	{
		// Each call allocates a new GCHandle and overwrites lockHandle with it.
		lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static unsafe object bde()
	{
		// Returns null when no handle is held, for example before bdd or after bdf.
		return lockHandle == null ? null : GCHandle.FromIntPtr(new System.IntPtr(lockHandle)).Target;
	}

	internal static unsafe void bdf()
	{
		if (lockHandle != null)
		{
			GCHandle.FromIntPtr(new System.IntPtr(lockHandle)).Free();
			// Clearing the pointer makes a second bdf do nothing instead of freeing the same
			// handle twice.
			lockHandle = null;
		}
	}

	/// <summary>
	/// CRC-32 as zlib computes it (reflected polynomial 0xEDB88320), continued from crc.
	/// </summary>
	internal static unsafe uint bdr(uint crc, byte* buf, uint len)
	{
		// Inverting on entry and exit lets a result be passed back in as crc for the next buffer,
		// giving the same value as one call over both buffers; with len 0 the crc comes back
		// unchanged, and a start value of 0 begins a new checksum.
		crc = ~crc;
		for (uint i = 0; i < len; i++)
		{
			crc ^= buf[i];
			for (int k = 0; k < 8; k++)
			{
				// The mask is 0xFFFFFFFF when the low bit is 1 (-(int)1 is -1) and 0 when it is 0,
				// so the polynomial is XORed in only after a 1 bit is shifted out.
				crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
			}
		}
		return ~crc;
	}

	/// <summary>
	/// The zlib stream functions and the query evaluator are part of the native engine that is not here;
	/// they answer Z_STREAM_ERROR (-2) and NotSupported.
	/// </summary>
	internal static unsafe int compress2(byte* dest, uint* destLen, byte* source, uint sourceLen, int level) { return -2; }
	internal static unsafe int deflateInit2_(z_stream_s* strm, int level, int method, int windowBits, int memLevel, int strategy, sbyte* version, int stream_size) { return -2; }
	internal static unsafe int inflateInit2_(z_stream_s* strm, int windowBits, sbyte* version, int stream_size) { return -2; }
	internal static unsafe int Compare(ExprNodeStruct** Operands, ExprValueStruct* Result, int Outcome1, int Outcome2) { return Engine.Result.NotSupported; }
	internal static unsafe int BaseLikeCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, bool Like) { return Engine.Result.NotSupported; }
	internal static unsafe int BaseIsCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, bool Is) { return Engine.Result.NotSupported; }
	internal static unsafe int ConvertToDateTime(ExprNodeStruct* Node) { return Engine.Result.NotSupported; }
	internal static unsafe void TExprEvaluatorCleanUp(ExprEvaluatorStruct* Self) { }

	/// <summary>
	/// Copies the whole struct bit for bit, so any pointers it holds are then shared by Dest and
	/// Source.
	/// </summary>
	internal static unsafe void TExprValueAssign(ExprValueStruct* Dest, ExprValueStruct* Source)
	{
		*Dest = *Source;
	}

	static unsafe void* NewBlock(int size, object target)
	{
		// The block comes from unmanaged memory and must be freed with FreeBlock using the same
		// size.
		void** b = (void**)Marshal.AllocHGlobal(size).ToPointer();
		// The handle goes in the last 8-byte slot: slot 0 for an 8-byte block and slot 1 for a
		// 16-byte block, which leaves slot 0 of the larger block to the caller.
		b[size / 8 - 1] = GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToPointer();
		return b;
	}

	static unsafe object Target(void* slot)
	{
		return GCHandle.FromIntPtr(new System.IntPtr(slot)).Target;
	}

	static unsafe void FreeBlock(void* b, int size)
	{
		// The size picks the slot to read the handle from, so passing another size than the one
		// given to NewBlock reads the wrong slot.
		GCHandle.FromIntPtr(new System.IntPtr(((void**)b)[size / 8 - 1])).Free();
		Marshal.FreeHGlobal(new System.IntPtr(b));
	}

	static unsafe Engine.Storage Storage(StorageStruct* Self)
	{
		// A null Self gives null, and so does a block whose box TStorageClose has emptied.
		return Self == null ? null : ((StrongBox<Engine.Storage>)Target(*(void**)Self)).Value;
	}

	static unsafe Engine.FileHandler Handler(StorageFileHandlerStruct* File)
	{
		// The handler's handle sits in slot 1 of the 16-byte block; slot 0 points to the Node
		// block.
		return (Engine.FileHandler)Target(((void**)File)[1]);
	}

	static unsafe string Str(char* p)
	{
		// Reads characters up to the terminating NUL; a null pointer gives a null string.
		return p == null ? null : new string(p);
	}

	static unsafe int SetHandler(int result, Engine.FileHandler h, StorageFileHandlerStruct** File)
	{
		// Only on success is anything allocated or *File written; on failure *File keeps whatever
		// it held.
		if (result == 0)
		{
			void** b = (void**)NewBlock(16, h);
			// The Node gets its own 8-byte block so that TStorageObjectGetDataSize and
			// TStorageObjectSetDataSize can take slot 0 as a StorageObjectStruct pointer.
			b[0] = NewBlock(8, h.Node);
			*File = (StorageFileHandlerStruct*)b;
		}
		return result;
	}

	internal static unsafe StorageStruct* TStorageCreate()
	{
		// The box starts empty; StorageOpen fills it once the engine storage is open.
		return (StorageStruct*)NewBlock(8, new StrongBox<Engine.Storage>());
	}

	internal static unsafe void TStorageDestroy(StorageStruct* Self)
	{
		// Frees the GCHandle and the block without calling Close on the engine storage, which
		// happens only through TStorageClose.
		FreeBlock(Self, 8);
	}

	/// <summary>
	/// Opens or creates the storage in FileName, or in Image when the caller supplies the storage file
	/// itself (the callback storages of SolFSStorage).
	/// </summary>
	internal static unsafe int StorageOpen(string FileName, System.IO.Stream Image, [MarshalAs(UnmanagedType.U1)] bool Create, [MarshalAs(UnmanagedType.U1)] bool Overwrite, [MarshalAs(UnmanagedType.U1)] bool ReadOnly, uint PageSize, char Separator, [MarshalAs(UnmanagedType.U1)] bool CaseSensitive, string Logo, void** Storage)
	{
		Engine.Storage s;
		// Overwrite reaches the engine only on the file-name path; an Image stream is opened as it
		// is given.
		int result = Image != null
			? Engine.Storage.Open(Image, Create, ReadOnly, PageSize, Separator, CaseSensitive, Logo, out s)
			: Engine.Storage.Open(FileName, Create, Overwrite, ReadOnly, PageSize, Separator, CaseSensitive, Logo, out s);
		// A storage block is allocated only after a successful open; on failure *Storage is not
		// written.
		if (result == 0)
		{
			StorageStruct* ptr = TStorageCreate();
			((StrongBox<Engine.Storage>)Target(*(void**)ptr)).Value = s;
			*Storage = ptr;
		}
		return result;
	}

	/// <summary>
	/// The stand-in cannot repair: it reports whether the storage reads back completely.
	/// </summary>
	internal static int StorageCheckAndRepair(string FileName, uint PageSize, uint Flags, string Password)
	{
		// The code from Engine.Storage.IsValid for FileName is the result, and the page size and
		// logo it finds are dropped.
		return Engine.Storage.IsValid(FileName, out _, out _);
	}

	internal static unsafe int StorageForceCreateDirectories(void* Storage, char* Path)
	{
		if (Storage == null)
		{
			return -24;
		}
		// Module1 has to be named here because the Storage parameter hides the Storage method.
		return Module1.Storage((StorageStruct*)Storage).ForceCreateDirectories(Str(Path));
	}

	internal static unsafe int StorageDeleteFileTagByName(void* Storage, char* FileName, char* TagName)
	{
		// The registration gate is checked before the null test, so a null storage still gets -33
		// while KeyFlags is 1.
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return Engine.Result.NotSupported;
	}

	internal static unsafe int TStorageClose(StorageStruct* Self)
	{
		// The box is cleared before Close runs, so it no longer holds the storage even when Close
		// fails.
		Engine.Storage s = Storage(Self);
		((StrongBox<Engine.Storage>)Target(*(void**)Self)).Value = null;
		// A storage that was never opened or is already closed gives 0, so a second TStorageClose
		// is harmless.
		return s == null ? 0 : s.Close();
	}

	internal static unsafe int TStorageIsValidStorage(StorageStruct* Self, char* FileName, bool OpenReadOnly, uint Flags, bool* Corrupted, uint* StorageID, uint* PageSize, char* LogoBuffer, uint LogoBufferSize)
	{
		int result = Engine.Storage.IsValid(Str(FileName), out uint pageSize, out string logo);
		// Each output is written only when its pointer is non-null; Corrupted is true only for the
		// InvalidStorage code, and StorageID is always 0.
		if (Corrupted != null) *Corrupted = result == Engine.Result.InvalidStorage;
		if (StorageID != null) *StorageID = 0;
		if (PageSize != null) *PageSize = pageSize;
		if (LogoBuffer != null)
		{
			// The logo is cut to fit with its NUL: for "ABCDE" and LogoBufferSize 4, three
			// characters are copied and a NUL goes at index 3, and a null logo gives an empty
			// string.
			int n = System.Math.Min((logo ?? "").Length, (int)LogoBufferSize - 1);
			for (int i = 0; i < n; i++) LogoBuffer[i] = logo[i];
			LogoBuffer[n] = '\0';
		}
		return result;
	}

	internal static unsafe int TStorageCreateDirectory(StorageStruct* Self, char* Directory)
	{
		return Storage(Self).CreateDirectory(Str(Directory));
	}

	internal static unsafe int TStorageDeleteObject(StorageStruct* Self, char* FileName)
	{
		return Storage(Self).Delete(Str(FileName));
	}

	internal static unsafe int TStorageMoveFile(StorageStruct* Self, char* OldFileName, char* NewFileName, bool DeleteExisting)
	{
		return Storage(Self).Move(Str(OldFileName), Str(NewFileName), DeleteExisting);
	}

	internal static unsafe int TStorageFileExists(StorageStruct* Self, char* FileName, bool* Exists)
	{
		return Storage(Self).Exists(Str(FileName), out *Exists);
	}

	internal static unsafe int TStorageIsDirectoryEmpty(StorageStruct* Self, char* Directory, bool* Empty)
	{
		return Storage(Self).IsDirectoryEmpty(Str(Directory), out *Empty);
	}

	internal static unsafe int TStorageGetFileAttributes(StorageStruct* Self, char* FileName, uint* Attributes)
	{
		return Storage(Self).GetAttributes(Str(FileName), out *Attributes);
	}

	internal static unsafe int TStorageSetFileAttributes(StorageStruct* Self, char* FileName, uint Attributes)
	{
		return Storage(Self).SetAttributes(Str(FileName), Attributes);
	}

	internal static unsafe int TStorageInternalGetFileTimes(StorageStruct* Self, char* FileName, double* Creation, double* Modification, double* LastAccess, uint Which)
	{
		int result = Storage(Self).GetTimes(Str(FileName), out double c, out double m, out double a);
		// Which is a bit set: 1 for creation, 2 for modification and 4 for last access, so Which 5
		// fills Creation and LastAccess; values are written even when the result is an error code.
		if (Creation != null && (Which & 1) != 0) *Creation = c;
		if (Modification != null && (Which & 2) != 0) *Modification = m;
		if (LastAccess != null && (Which & 4) != 0) *LastAccess = a;
		return result;
	}

	internal static unsafe int TStorageInternalSetFileTimes(StorageStruct* Self, char* FileName, double Creation, double Modification, double LastAccess, uint Which)
	{
		// Which is passed on unchanged, with the same bits as in TStorageInternalGetFileTimes.
		return Storage(Self).SetTimes(Str(FileName), Creation, Modification, LastAccess, Which);
	}

	internal static unsafe int TStorageGetSizes(StorageStruct* Self, bool* FixedSize, ulong* TotalSize, ulong* FreeSpace)
	{
		return Storage(Self).GetSizes(out *FixedSize, out *TotalSize, out *FreeSpace);
	}

	internal static unsafe int TStorageOnIdle(StorageStruct* Self)
	{
		// Idle time is used to flush the storage.
		return Storage(Self).Flush();
	}

	/// <summary>
	/// The result is always 0 with Changed false.
	/// </summary>
	internal static unsafe int TStorageIsMediaChanged(StorageStruct* Self, bool* Changed)
	{
		*Changed = false;
		return 0;
	}

	/// <summary>
	/// Encryption other than none (0) or the storage default (uint.MaxValue), and compression, are not in the stand-in.
	/// </summary>
	internal static unsafe int TStorageCreateFile(StorageStruct* Self, char* FileName, bool ReadEnabled, bool WriteEnabled, bool ShareDenyRead, bool ShareDenyWrite, bool OpenExisting, bool TruncateExisting, uint FileAttributes, uint Encryption, char* Password, uint PasswordLen, uint Compression, uint CompressionLevel, uint PagesPerCluster, StorageFileHandlerStruct** File, uint Flags)
	{
		// && binds tighter than ||, so each value is checked on its own: Encryption 0 with
		// Compression 1 gives NotSupported, while both 0 or both uint.MaxValue go through.
		if (Encryption != 0 && Encryption != uint.MaxValue || Compression != 0 && Compression != uint.MaxValue)
		{
			return Engine.Result.NotSupported;
		}
		int result = Storage(Self).CreateFile(Str(FileName), ReadEnabled, WriteEnabled, ShareDenyRead, ShareDenyWrite, OpenExisting, TruncateExisting, out Engine.FileHandler h);
		// On success SetHandler builds the handler blocks and writes *File.
		return SetHandler(result, h, File);
	}

	internal static unsafe int TStorageOpenFile(StorageStruct* Self, char* FileName, bool ReadEnabled, bool WriteEnabled, bool ShareDenyRead, bool ShareDenyWrite, bool Flag, char* Password, uint PasswordLen, StorageFileHandlerStruct** File, uint Flags)
	{
		// Only the name and the access and share flags reach the engine.
		int result = Storage(Self).OpenFile(Str(FileName), ReadEnabled, WriteEnabled, ShareDenyRead, ShareDenyWrite, out Engine.FileHandler h);
		return SetHandler(result, h, File);
	}

	internal static unsafe int TStorageFileHandlerClose(StorageFileHandlerStruct* File, bool Flag1, bool Flag2, bool Flag3)
	{
		// Closes the engine handler but leaves its blocks allocated; TStorageFileHandlerDestroy
		// frees them.
		return Handler(File).Close();
	}

	internal static unsafe void TStorageFileHandlerDestroy(StorageFileHandlerStruct* File)
	{
		// Slot 0 has to be read and its Node block freed before the outer block, since freeing the
		// outer block releases the memory that holds that pointer.
		FreeBlock(((void**)File)[0], 8);
		FreeBlock(File, 16);
	}

	internal static unsafe int TStorageFileHandlerFlush(StorageFileHandlerStruct* File, uint Flags)
	{
		return Handler(File).Flush();
	}

	internal static unsafe int TStorageFileHandlerRead(StorageFileHandlerStruct* File, void* Buffer, int BufferSize, uint* Read)
	{
		// The engine reads into a managed array of BufferSize bytes first.
		byte[] data = new byte[BufferSize];
		int result = Handler(File).Read(data, BufferSize, out *Read);
		// Only the *Read bytes are copied back: with BufferSize 4096 and 100 bytes read, the rest
		// of the caller's buffer is left as it was.
		Marshal.Copy(data, 0, new System.IntPtr(Buffer), (int)*Read);
		return result;
	}

	internal static unsafe int TStorageFileHandlerWrite(StorageFileHandlerStruct* File, void* Buffer, int BufferSize, uint* Written)
	{
		byte[] data = new byte[BufferSize];
		// All BufferSize bytes are copied in before the engine writes, and *Written reports how
		// many it took.
		Marshal.Copy(new System.IntPtr(Buffer), data, 0, BufferSize);
		return Handler(File).Write(data, BufferSize, out *Written);
	}

	internal static unsafe int TStorageFileHandlerSeek(StorageFileHandlerStruct* File, long Offset, ushort Origin, ulong* Position)
	{
		// Origin is passed to the engine as a number; the new position comes back through
		// Position.
		return Handler(File).Seek(Offset, Origin, out *Position);
	}

	internal static unsafe int TStorageFileHandlerSetEndOfFile(StorageFileHandlerStruct* File)
	{
		return Handler(File).SetEndOfFile();
	}

	internal static unsafe int TStorageObjectGetDataSize(StorageObjectStruct* Self, ulong* Size, void* Transaction)
	{
		// Self is the 8-byte Node block that SetHandler put in slot 0 of a file-handler block.
		return ((Engine.Node)Target(*(void**)Self)).GetSize(out *Size);
	}

	internal static unsafe int TStorageObjectSetDataSize(StorageObjectStruct* Self, ulong Size, bool Flag1, bool Flag2)
	{
		// Only Size reaches the Node; the two flags go no further.
		return ((Engine.Node)Target(*(void**)Self)).SetSize(Size);
	}

	internal static unsafe int TStorageFindClose(StorageStruct* Self, StorageSearchStruct* Search)
	{
		*(long*)Search = 0L;
		return 0;
	}

	/// <summary>
	/// The result goes back through the Result pointer, always NotSupported.
	/// </summary>
	internal static unsafe void TStorageInternalReturnPage(StorageStruct* Self, PageHolderStruct* Page, int* Result, bool Flag1, bool Flag2)
	{
		*Result = Engine.Result.NotSupported;
	}

	// Routines of the native engine that the stand-in does not carry (see stubs/SolFSEngine/Storage.cs).
	internal static unsafe int TStorageOpenRootData(StorageStruct* Self, StorageFileHandlerStruct** File, uint Flags) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetEncryption(StorageStruct* Self, uint* Encryption) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetPassword(StorageStruct* Self, char* Password, uint PasswordLen) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageCheckPassword(StorageStruct* Self, char* Password, uint PasswordLen, bool* Valid, uint* ActualEncryption, void* Reserved) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetEncryption(StorageStruct* Self, uint Encryption, char* OldPassword, uint OldPasswordLen, char* NewPassword, uint NewPasswordLen, uint Flags, void* Reserved) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetLogo(StorageStruct* Self, char* Logo) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetMaxPageCount(StorageStruct* Self, uint PagesCount) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageCompact(StorageStruct* Self, bool* Compacted, uint Flags, void* Reserved) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileEncryption(StorageStruct* Self, char* FileName, uint* Encryption) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileEncryption(StorageStruct* Self, char* FileName, uint Encryption, char* OldPassword, uint OldPasswordLen, char* NewPassword, uint NewPasswordLen) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageCheckFilePassword(StorageStruct* Self, char* FileName, uint Encryption, bool EncryptionUnknown, char* Password, uint PasswordLen, bool* Valid) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFilePassword(StorageStruct* Self, char* FileName, char* Password, uint PasswordLen) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileCompression(StorageStruct* Self, char* FileName, uint* Compression, uint* CompressionLevel, uint* PagesPerCluster) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileCompression(StorageStruct* Self, char* FileName, uint Compression, uint CompressionLevel, ushort PagesPerCluster, char* Password, uint PasswordLen) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileProperties(StorageStruct* Self, char* FileName, StorageSearchStruct* Search, uint Flags) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageInternalSetFileProperties(StorageStruct* Self, char* FileName, uint UserID, uint GroupID, uint FileMode, uint Which) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageLink(StorageStruct* Self, char* LinkName, char* DestinationName) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetLinkDestination(StorageStruct* Self, char* LinkName, char** DestinationName, void* Reserved, bool Resolve) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileTagInfo(StorageStruct* Self, char* FileName, ushort TagID, bool* TagExists, uint* TagDataSize) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileTag(StorageStruct* Self, char* FileName, ushort TagID, void* TagData, uint* TagDataSize) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileTag(StorageStruct* Self, char* FileName, ushort TagID, void* TagData, uint TagDataSize) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageDeleteFileTag(StorageStruct* Self, char* FileName, ushort TagID) { return Engine.Result.NotSupported; }
	/// <summary>
	/// Tag routines by ID or by name all answer NotSupported, as StorageDeleteFileTagByName does
	/// once the registration gate is passed.
	/// </summary>
	internal static unsafe int TStorageObjectAddTag(StorageObjectStruct* Self, ushort TagID, void* TagData, uint TagDataSize, uint* TagPageNumber, TransactionStruct* Transaction) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageAddTagName(StorageStruct* Self, ushort TagID, ushort TagValueType, char* TagName) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageDeleteTagName(StorageStruct* Self, ushort TagID) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetTagNamesCount(StorageStruct* Self, uint* Count) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetTagName(StorageStruct* Self, int Index, ushort* TagID, ushort* TagValueType, char* TagNameBuffer, uint* TagNameBufferSize) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileTagAsBool(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, bool Value) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileTagAsBool(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, bool* Value) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileTagAsString(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, char* Value) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileTagAsString(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, char* ValueBuffer, uint* ValueBufferSize) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileTagAsAnsiString(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, byte* Value) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileTagAsAnsiString(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, byte* ValueBuffer, uint* ValueBufferSize) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileTagAsDateTime(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, double Value) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileTagAsDateTime(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, double* Value) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageSetFileTagAsNumber(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, long Value) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageGetFileTagAsNumber(StorageStruct* Self, char* FileName, char* TagName, ushort TagID, long* Value) { return Engine.Result.NotSupported; }
	/// <summary>
	/// Searches cannot be started, since both find routines answer NotSupported, and
	/// TStorageFindClose only clears the search record.
	/// </summary>
	internal static unsafe int TStorageFindFirst(StorageStruct* Self, StorageSearchStruct* Search, char* Mask, uint Attributes, uint Flags, uint Reserved) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageFindByQueryFirst(StorageStruct* Self, char* Directory, StorageSearchStruct* Search, char* Query, uint Flags, uint Reserved) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageEnumeratorGetNext(StorageEnumeratorStruct* Self, StorageSearchStruct* Search) { return Engine.Result.NotSupported; }
	internal static unsafe int TStorageRemoveChangeNotification(StorageStruct* Self, StorageChangeNotificationStruct* ChangeNotification) { return Engine.Result.NotSupported; }
}
