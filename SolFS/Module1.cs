/*
 * Handles the module's load and unload bookkeeping, exposes the storage library's flat entry
 * points, and provides the small numeric, date, zlib and byte-order helpers those entry points
 * use. Loading runs ConstructLanguageSupport, which puts a GC handle into the LanguageSupport
 * block. InitializeLanguageSupport then stores a failure message in that handle, increments hy and
 * calls bco; if anything throws, it runs CleanupAfterFailure and throws a ModuleLoadException
 * built from the last message stored. Unloading goes through DomainUnload or ExitDefaultDomain.
 * The Storage* entry points check KeyFlags and a null Storage or File argument, cast the void
 * pointer and forward to the matching TStorage* routine, returning its integer status unchanged.
 */
using c = ModuleLoading;
internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType gives each of these static fields one fixed address, so native code
	/// and raw pointers can refer to the field directly. The four *InitProgress fields go back to
	/// NotStarted through the Reset*InitProgress methods below.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static c.Progress.State firstInitProgress;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool moduleFlag;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static c.Progress.State secondInitProgress;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static c.Progress.State thirdInitProgress;

	/// <summary>
	/// Set to 1 by the first DomainUnload call that gets past its guard, through
	/// Interlocked.Exchange, so later calls see 1 and skip cleanup; ResetUninitialized zeroes it
	/// again.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int uninitialized;

	/// <summary>
	/// While this is 0, DomainUnload does nothing at all; ResetInitialized writes 0 here.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int initialized;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static c.Progress.State fourthInitProgress;

	/// <summary>
	/// Capacity of the app-domain exit list, counted in entries rather than bytes;
	/// _initatexit_app_domain sets it to 32.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list, held in EncodePointer form; _initatexit_app_domain makes
	/// begin and end equal, which is how an empty list looks.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate *<void>* __onexitbegin_app_domain;

	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate *<void>* __onexitend_app_domain;

	/// <summary>
	/// Number of lock references taken by AddLockReference and not yet dropped; bdf runs when a
	/// decrement brings it to exactly zero.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int lockRefCount;

    /// <summary>
    /// Raw GCHandle value read by GetLockHandle; null means no handle, and SetLockObject and
    /// AddLockReference null it before calling bdd.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* lockHandle;

	/// <summary>
	/// EncodePointer and DecodePointer are the Windows pair that obscure and restore a pointer
	/// value; anything stored through EncodePointer must go through DecodePointer before it can be
	/// dereferenced.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Security.SecurityCritical]
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* DecodePointer(void* Ptr);

	/// <summary>
	/// Comes from the MSVCR100 runtime and gives the encoded form of a null pointer, so encoded
	/// list ends can be compared against it without decoding.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Security.SecurityCritical]
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encoded_null();

	[System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Security.SecurityCritical]
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* Ptr);

    /// <summary>
    /// Declared extern with MethodImplOptions.Unmanaged and no DllImport, so the binding is to
    /// native code in this image rather than to a named DLL export.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// The msvcrt imports from here on use Cdecl, the convention the C runtime exports use;
    /// SetLastError makes the marshaller capture the Win32 last-error value after each call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// The @ escapes the C# keyword so the runtime's operator new can be imported under that name;
    /// the argument is a byte count and the result a raw block.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(ulong p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* LocalFree(void* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint FormatMessageW(uint p0, void* p1, uint p2, uint p3, char* p4, uint p5, sbyte** p6);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* malloc(ulong p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void free(void* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* realloc(void* p0, ulong p1);

    /// <summary>
    /// fgetwc reads one wide character from a C runtime stream; getwchar further down feeds it the
    /// stream returned by __iob_func.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ushort fgetwc(_iobuf* p0);

    /// <summary>
    /// Windows conversion from a multibyte code page to UTF-16; the int lengths follow the API,
    /// where -1 means a zero-terminated source.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* wcsncpy(char* p0, char* p1, ulong p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe _iobuf* __iob_func();

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ushort fputwc([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p0, _iobuf* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int memcmp(void* p0, void* p1, ulong p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _wcsicmp(char* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* _i64tow(long p0, char* p1, int p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int wcsncmp(char* p0, char* p1, ulong p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long _wtoi64(char* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _wcsnicmp(char* p0, char* p1, ulong p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float floorf(float p0);

    /// <summary>
    /// The Native prefix plus EntryPoint binds the C double functions under names that do not
    /// collide with the managed overloads sin, cos, pow and the rest declared further down with the
    /// same signatures.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "sin", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeSin(double p0);

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void GetSystemTime(_SYSTEMTIME* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "asin", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeAsin(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "fabs", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeFabs(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double _chgsign(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float expf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float atanf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float coshf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "exp", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeExp(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float fmodf(float p0, float p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float asinf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe float modff(float p0, float* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float atan2f(float p0, float p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "atan", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeAtan(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float sqrtf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "log10", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeLog10(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "frexp", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double NativeFrexp(double p0, int* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "floor", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeFloor(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "acos", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeAcos(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "cosh", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeCosh(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void srand(uint p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float sinhf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int rand();

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float tanhf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float log10f(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "tan", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeTan(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "sinh", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeSinh(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float logf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double _copysign(double p0, double p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "tanh", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeTanh(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float ceilf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float powf(float p0, float p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "log", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeLog(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float cosf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "pow", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativePow(double p0, double p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "ldexp", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeLdexp(double p0, int p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "modf", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double NativeModf(double p0, double* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "ceil", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeCeil(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "cos", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeCos(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "sqrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeSqrt(double p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float acosf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float tanf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float sinf(float p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", EntryPoint = "atan2", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double NativeAtan2(double p0, double p1);

	/// <summary>
	/// __native_dllmain_reason holds uint.MaxValue when no DllMain notification is in progress, so
	/// any other value means the code is running inside DllMain.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsInDllMain()
	{
		return __native_dllmain_reason != uint.MaxValue;
	}

	/// <summary>
	/// Reason 1 is the Windows process-attach notification.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsInProcessAttach()
	{
		return __native_dllmain_reason == 1u;
	}

	/// <summary>
	/// Reason 0 is the Windows process-detach notification.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsInProcessDetach()
	{
		return __native_dllmain_reason == 0u;
	}

	/// <summary>
	/// Same uint.MaxValue sentinel test, applied to __native_vcclrit_reason.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsInVcclrit()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// Managed code may run outside DllMain, or inside DllMain when a vcclrit reason is set;
	/// otherwise only reasons other than attach (1) and detach (0) allow it. Example: dllmain
	/// reason 2 with vcclrit reason uint.MaxValue gives true, while reason 1 gives false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsSafeForManagedCode()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	/// <summary>
	/// Keeps both the exception that stopped the load and the one raised while cleaning up after
	/// it; CleanupAfterFailure passes null as nestedException when the cleanup threw something that
	/// is not a System.Exception.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
	{
		throw new c.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new c.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
	{
		throw new c.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds the handler to the ModuleUninitializer list, so it is called when the module unloads;
	/// InitializeUninitializer registers DomainUnload this way.
	/// </summary>
	internal static void RegisterUninitializeHandler(System.EventHandler handler)
	{
		c.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// The cookie is ignored and the result is always 0; the only work is a GC.KeepAlive call on a
	/// boxed int.MaxValue.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe int KeepAliveCallback(void* cookie)
	{
		System.GC.KeepAlive((object)int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when either of two conditions holds; the second one also needs __native_startup_state
	/// to still be __uninitialized, which ExitDefaultDomain restores after _cexit.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		return (bbw() && !hu) || (bbx() && !hx && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool GetModuleFlag()
	{
		return hw;
	}

	/// <summary>
	/// This and the other Reset* methods are plain writes, not interlocked, unlike DomainUnload's
	/// Interlocked.Exchange on uninitialized.
	/// </summary>
	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		uninitialized = 0;
	}

	internal static void ResetModuleFlag()
	{
		moduleFlag = false;
	}

	internal static void ResetFirstInitProgress()
	{
		firstInitProgress = c.Progress.State.NotStarted;
	}

	internal static void ResetThirdInitProgress()
	{
		thirdInitProgress = c.Progress.State.NotStarted;
	}

	internal static void ResetFourthInitProgress()
	{
		fourthInitProgress = c.Progress.State.NotStarted;
	}

	internal static void ResetSecondInitProgress()
	{
		secondInitProgress = c.Progress.State.NotStarted;
	}

	/// <summary>
	/// Stores this stage's failure text in the string root before bca runs, so any later
	/// GetStringRoot on the same block returns this text until another step replaces it.
	/// </summary>
	[System.Security.SecurityCritical]
	internal static unsafe void InitializeDefaultAppDomain(c.LanguageSupport* b)
	{
		SetStringRoot((h*)b, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		bca();
	}

	/// <summary>
	/// Same message-then-work order as InitializeDefaultAppDomain; the work is registering
	/// DomainUnload through RegisterUninitializeHandler.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void InitializeUninitializer(c.LanguageSupport* b)
	{
		SetStringRoot((h*)b, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUninitializeHandler(DomainUnload);
	}

	/// <summary>
	/// Forwards to _app_exit_callback; CleanupAfterFailure calls it between the decrement of hy and
	/// the possible bcr call.
	/// </summary>
	[System.Security.SecurityCritical]
	internal static void CallAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// _exit_callback runs before any flag is cleared. _cexit and the reset of
	/// __native_startup_state happen only under the ih test, and that reset is what lets
	/// NeedsInitialization see the state as uninitialized again. The cookie is unused and the
	/// result is always 0.
	/// </summary>
	[System.Security.SecurityCritical]
	internal static unsafe int ExitDefaultDomain(void* cookie)
	{
		_exit_callback();
		hu = false;
		if (ih)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			ih = false;
		}
		hx = false;
		return 0;
	}

	/// <summary>
	/// Runs cleanup at most once per initialized module: only the call whose Interlocked.Exchange
	/// finds uninitialized at 0 proceeds. Example: two unload events in a row; the first swaps 0 to
	/// 1 and runs, the second gets 1 back and returns. The decrement is taken before
	/// _app_exit_callback, but bcr runs only afterwards, and only if that decrement reached zero.
	/// </summary>
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Runtime.ConstrainedExecution.PrePrepareMethod]
	[System.Security.SecurityCritical]
	internal static void DomainUnload(object source, System.EventArgs arguments)
	{
		if (initialized != 0 && System.Threading.Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			bool flag = System.Threading.Interlocked.Decrement(ref hy) == 0;
			_app_exit_callback();
			if (flag)
			{
				bcr();
			}
		}
	}

	/// <summary>
	/// Repeats DomainUnload's decrement, callback and bcr sequence without the uninitialized guard.
	/// Any exception thrown during that cleanup is turned into a
	/// ModuleLoadExceptionHandlerException carrying both innerException and the new one, so the
	/// first cause stays visible.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal static unsafe void CleanupAfterFailure(c.LanguageSupport* b, System.Exception innerException)
	{
		try
		{
			bool flag = System.Threading.Interlocked.Decrement(ref hy) == 0;
			CallAppExitCallback();
			if (flag)
			{
				bcr();
			}
		}
		catch (System.Exception ex)
		{
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Creates the GC handle in b's first eight bytes and returns b unchanged. It must run before
	/// any SetStringRoot or GetStringRoot on b, and DestroyLanguageSupport must be called exactly
	/// once afterwards to free the handle.
	/// </summary>
	[System.Security.SecurityCritical]
	internal static unsafe c.LanguageSupport* ConstructLanguageSupport(c.LanguageSupport* b)
	{
		CreateStringRoot((h*)b);
		return b;
	}

	[System.Security.SecurityCritical]
	internal static unsafe void DestroyLanguageSupport(c.LanguageSupport* b)
	{
		FreeStringRoot((h*)b);
	}

	/// <summary>
	/// Drives the load: it sets the generic failure message, records the increment of hy, then
	/// calls bco. On failure it undoes the increment through CleanupAfterFailure only if the
	/// increment happened, and throws a ModuleLoadException whose message is whatever the string
	/// root holds at that moment.
	/// </summary>
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void InitializeLanguageSupport(c.LanguageSupport* b)
	{
		bool hasCalledModuleInitialize = false;
		// Marks the following try as a constrained execution region, so its handlers are prepared
		// before the try body runs.
		System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetStringRoot((h*)b, "The C++ module failed to load.\n");
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			// The try is empty and the work sits in finally, so the increment of hy and the
			// setting of hasCalledModuleInitialize cannot be split by a thread abort. The flag
			// then tells the catch blocks whether CleanupAfterFailure has an increment to undo.
			try
			{
			}
			finally
			{
				System.Threading.Interlocked.Increment(ref hy);
				hasCalledModuleInitialize = true;
			}
			// If bco throws, hasCalledModuleInitialize is already true, so the handlers below
			// always run CleanupAfterFailure for failures raised here.
			bco(b);
		}
		catch (System.Exception ex)
		{
			if (hasCalledModuleInitialize)
			{
				CleanupAfterFailure(b, ex);
			}
			// The message is read back from the string root, so it is the last text stored by
			// SetStringRoot: "The C++ module failed to load.\n" unless a later step replaced it
			// with its own stage message.
			throw new c.ModuleLoadException(GetStringRoot((h*)b), ex);
		}
		catch
		{
			if (hasCalledModuleInitialize)
			{
				CleanupAfterFailure(b, null);
			}
			throw new c.ModuleLoadException(GetStringRoot((h*)b), (System.Exception)null);
		}
	}

	/// <summary>
	/// GCHandle.Alloc(null) creates a handle with no target yet. Its IntPtr value is written as a
	/// 64-bit integer at b, the same layout that FreeStringRoot, SetStringRoot and GetStringRoot
	/// read back.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe h* CreateStringRoot(h* b)
	{
		System.IntPtr value = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)b = (long)value.ToPointer();
		return b;
	}

	/// <summary>
	/// Frees the handle and writes 0 into the slot, so no stale handle value is left in the block.
	/// After this the other string-root functions must not be used on b, because converting a zero
	/// IntPtr to GCHandle throws.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeStringRoot(h* b)
	{
		System.IntPtr value = new System.IntPtr(*(long*)b);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)value;
		gCHandle.Free();
		*(long*)b = 0L;
	}

	/// <summary>
	/// Only the handle's target changes, never the handle itself; the string stays reachable
	/// through the handle without being pinned, and b is returned so calls can be chained.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe h* SetStringRoot(h* b, string t)
	{
		System.IntPtr value = new System.IntPtr(*(long*)b);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)value;
		gCHandle.Target = t;
		return b;
	}

	/// <summary>
	/// Returns null when no string has been stored since CreateStringRoot, because the handle's
	/// target starts out as null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe string GetStringRoot(h* b)
	{
		System.IntPtr value = new System.IntPtr(*(long*)b);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)value;
		return (string)gCHandle.Target;
	}

    /// <summary>
    /// Rebuilds a GCHandle from the raw lockHandle value and returns it boxed as a ValueType, or
    /// null when lockHandle is null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe System.ValueType GetLockHandle()
    {
        if (lockHandle != null)
        {
            System.IntPtr value = new System.IntPtr(lockHandle);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
        }
        return null;
    }

	/// <summary>
	/// lockHandle is cleared before bdd runs, so GetLockHandle cannot return the old handle while
	/// the new object is being installed.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void SetLockObject(object value)
	{
		lockHandle = null;
		bdd(value);
	}

	/// <summary>
	/// Whether a lock exists depends only on bde returning a non-null object, not on lockHandle or
	/// lockRefCount.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsLockCreated()
	{
		return bde() != null;
	}

	/// <summary>
	/// The first reference creates the object through bdd and resets lockRefCount to 0 before the
	/// increment, so the count becomes 1. Example: three EnsureLock calls leave lockRefCount at 3,
	/// and three releases bring it to 0 and call bdf once. The increment is a plain ++, not
	/// interlocked.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void AddLockReference()
	{
		if (!IsLockCreated())
		{
			lockHandle = null;
			bdd(new object());
			lockRefCount = 0;
		}
		lockRefCount++;
	}

	/// <summary>
	/// Mirror of AddLockReference, identical to ReleaseLockReference: bdf runs only when the
	/// decrement lands exactly on zero. An extra call when the count is already 0 takes it to -1,
	/// and bdf is skipped.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void RemoveLockReference()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			bdf();
		}
	}

	/// <summary>
	/// Unlike TryEnterLock, this does not check that the lock exists; Monitor.Enter throws
	/// ArgumentNullException if bde returns null. Each EnterLock needs a matching ExitLock on the
	/// same thread, as Monitor requires.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void EnterLock()
	{
		System.Threading.Monitor.Enter(bde());
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void ExitLock()
	{
		System.Threading.Monitor.Exit(bde());
	}

	/// <summary>
	/// Returns false without touching any monitor only when no lock object exists. When the object
	/// does exist, Monitor.Enter may block until it is free, and then the result is true.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (IsLockCreated())
		{
			System.Threading.Monitor.Enter(bde());
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Releases only when the lock object exists. Monitor.Exit still throws if the calling thread
	/// does not own the monitor, so calls must stay paired with a successful enter.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (IsLockCreated())
		{
			System.Threading.Monitor.Exit(bde());
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference first, creating the object if needed, then reports whether bde now returns
	/// one; callers treat true as success.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool EnsureLock()
	{
		AddLockReference();
		return IsLockCreated();
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void ReleaseLockReference()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			bdf();
		}
	}

	/// <summary>
	/// Returns 1 only when EnsureLock reports a lock; otherwise it returns 0 and allocates nothing.
	/// The allocation and the 32-entry size follow the same pattern as _initatexit_app_domain.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (EnsureLock() == flag)
		{
			System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			kd = (delegate *<void>*)EncodePointer(intPtr.ToPointer());
			ke = kd;
			kc = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// The 256 bytes from AllocHGlobal hold 32 eight-byte function pointers, which matches the size
	/// of 32. Begin and end are stored encoded and equal, meaning the list is empty. The result is
	/// 1 even when EnsureLock reports no lock; in that case nothing is allocated and the three
	/// fields keep their values.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe int _initatexit_app_domain()
	{
		bool flag = true;
		if (EnsureLock() == flag)
		{
			System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate *<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	/// <summary>
	/// Takes the module that defines c.ThisModule as "this module"; ResolveMethodToken resolves
	/// tokens against it.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		return typeof(c.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The numeric value of methodToken is treated as a metadata method token and truncated to int.
	/// It is resolved in this module, and the result is the function pointer of that method's code,
	/// returned in the same pointer type.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe delegate *<void*> ResolveMethodToken(delegate *<void*> methodToken)
	{
		System.IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
		return (delegate *<void*>)functionPointer.ToPointer();
	}

	/// <summary>
	/// Combines two Adler-32 checksums, with 65521 as the modulus, into the checksum of the two
	/// blocks joined, given the second block's length. The low 16 bits carry the plain sum and the
	/// high 16 bits the weighted sum. Example: adler1 = 1, adler2 = 1, len2 = 0 gives num2 = 65522,
	/// then 1, and num = 65521, then 0, so the result is 1.
	/// </summary>
	internal static uint adler32_combine(uint adler1, uint adler2, int len2)
	{
		// len2 mod 65521, written as len2 minus (len2 / 65521) times 65521. For example, len2 =
		// 70000 gives 4479.
		uint num3 = (uint)len2 - (uint)len2 / 65521u * 65521u;
		uint num2 = adler1 & 0xFFFFu;
		uint num = num2 * num3;
		// Adding 65520 (65521 - 1) here, and 65521 minus num3 on the next line, keeps the unsigned
		// sums from going below zero before the reductions that follow.
		num2 += (adler2 & 0xFFFFu) + 65520;
		// The product num is first reduced with the same divide-and-subtract pattern, then the
		// high halves of both checksums are added in.
		num += (adler1 >> 16) - num / 65521u * 65521u + (adler2 >> 16) - num3 + 65521;
		if (num2 >= 65521)
		{
			// In uint arithmetic, adding 4294901775 (2^32 - 65521) is the same as subtracting
			// 65521; at most two subtractions bring num2 into 0..65520.
			num2 += 4294901775u;
			if (num2 >= 65521)
			{
				num2 += 4294901775u;
			}
		}
		// 4294836254 is 2^32 - 131042, so this subtracts 2 × 65521 at once; together with the
		// single subtraction below, num ends in 0..65520.
		if (num >= 131042)
		{
			num += 4294836254u;
		}
		if (num >= 65521)
		{
			num += 4294901775u;
		}
		return (num << 16) | num2;
	}

	/// <summary>
	/// Passes -1 as the level, which zlib's compress2 treats as its default compression level.
	/// </summary>
	internal static unsafe int compress(byte* dest, uint* destLen, byte* source, uint sourceLen)
	{
		return compress2(dest, destLen, source, sourceLen, -1);
	}

	/// <summary>
	/// Worst-case output size for one input length. Example: 65536 gives 65536 + 16 + 4 + 11 =
	/// 65567.
	/// </summary>
	internal static uint compressBound(uint sourceLen)
	{
		return (sourceLen >> 14) + (sourceLen >> 12) + sourceLen + 11;
	}

	/// <summary>
	/// A null buffer returns 0 and ignores the incoming crc; otherwise the whole computation is
	/// done by bdr.
	/// </summary>
	internal static unsafe uint crc32(uint crc, byte* buf, uint len)
	{
		if (buf == null)
		{
			return 0u;
		}
		return bdr(crc, buf, len);
	}

	/// <summary>
	/// In the order of zlib's deflateInit2_ parameters, this passes method 8, window bits 15,
	/// memory level 8 and strategy 0, keeping only the caller's level.
	/// </summary>
	internal static unsafe int deflateInit_(z_stream_s* strm, int level, sbyte* version, int stream_size)
	{
		return deflateInit2_(strm, level, 8, 15, 8, 0, version, stream_size);
	}

	/// <summary>
	/// Fixes the window-bits argument at 15 and passes the version and structure size through for
	/// the library's own check.
	/// </summary>
	internal static unsafe int inflateInit_(z_stream_s* strm, sbyte* version, int stream_size)
	{
		return inflateInit2_(strm, 15, version, stream_size);
	}

	/// <summary>
	/// Compares the first eight bytes of each item as unsigned 64-bit numbers and returns -1, 0 or
	/// 1. Example: items holding 5 and 9 give -1.
	/// </summary>
	internal static unsafe int TDataClustersListCompareItems(void* Item1, void* Item2)
	{
		ulong num = (ulong)(*(long*)Item1);
		ulong num2 = (ulong)(*(long*)Item2);
		if (num < num2)
		{
			return -1;
		}
		return (num > num2) ? 1 : 0;
	}

	/// <summary>
	/// Orders by the item pointers themselves, not by what they point to, so two distinct items
	/// with equal contents still compare unequal.
	/// </summary>
	internal static unsafe int TListCompareItems(void* Item1, void* Item2)
	{
		if ((ulong)Item1 < (ulong)Item2)
		{
			return -1;
		}
		return ((ulong)Item1 > (ulong)Item2) ? 1 : 0;
	}

	/// <summary>
	/// Adds a tag with no data: a null data pointer and size 0; the new tag's page number is still
	/// written through TagPageNumber.
	/// </summary>
	internal static unsafe int TStorageObjectAddEmptyTag(StorageObjectStruct* Self, ushort TagID, uint* TagPageNumber, TransactionStruct* Transaction)
	{
		return TStorageObjectAddTag(Self, TagID, null, 0u, TagPageNumber, Transaction);
	}

	/// <summary>
	/// Only tag ID 6 counts as inheritable.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool TStorageObjectIsTagInheritable(ushort TagID)
	{
		return TagID == 6;
	}

	/// <summary>
	/// Builds a mode word: bits 12 to 15 of the base mode are cleared, since -61441 is ~0xF000, and
	/// replaced with a kind chosen from Attributes. A base of uint.MaxValue means "use the
	/// default", 511 (octal 777) when attribute bit 2 is set, else 438 (octal 666). Example:
	/// Attributes 0 with the default base gives (438 &amp; ~0xF000) | 0x8000 = 0x81B6; Attributes 2
	/// gives 0x4000 | 511 = 0x41FF.
	/// </summary>
	internal static unsafe void TStorageObjectComposeFileMode(uint Attributes, uint BaseFileMode, uint* ResultFileMode)
	{
		uint num = Attributes & 2u;
		uint num2;
		if (num != 0)
		{
			num2 = 16384u;
		}
		else
		{
			// Without bit 2, the kind is 0x80 shifted up by 8, plus attribute bit 0x20 when it is
			// set: 0x8000, or 0xA000 with 0x20 present.
			num2 = ((Attributes & 0x20u) | 0x80u) << 8;
		}
		if (BaseFileMode == uint.MaxValue)
		{
			int num3;
			if (num != 0)
			{
				num3 = 511;
			}
			else
			{
				num3 = 438;
			}
			BaseFileMode = (uint)num3;
		}
		*(int*)ResultFileMode = ((int)BaseFileMode & -61441) | (int)num2;
	}

	/// <summary>
	/// The holder's first field is a separately allocated block; it is freed first when non-zero,
	/// and then the holder itself. Both must have come from malloc, since free is the C runtime's.
	/// </summary>
	internal static unsafe void TObjectHolderDestroy(ObjectHolderStruct* Self)
	{
		ulong num = (ulong)(*(long*)Self);
		if (num != 0)
		{
			free((void*)num);
		}
		free((void*)Self);
	}

	/// <summary>
	/// Same two-step release as TObjectHolderDestroy, for page holders.
	/// </summary>
	internal static unsafe void TPageHolderDestroy(PageHolderStruct* Self)
	{
		ulong num = (ulong)(*(long*)Self);
		if (num != 0)
		{
			free((void*)num);
		}
		free((void*)Self);
	}

	/// <summary>
	/// Reads one wide character from the first stream that __iob_func returns, which in the C
	/// runtime is standard input.
	/// </summary>
	internal static unsafe ushort getwchar()
	{
		return fgetwc(__iob_func());
	}

	/// <summary>
	/// Keeps the first non-zero error in *IOResult while returning the current Value. Example:
	/// IOResult 0 and Value -5 give -5; a later Value -7 leaves IOResult at -5 and returns -7;
	/// Value 0 never changes it.
	/// </summary>
	internal static unsafe int SetCloseError(int* IOResult, int Value)
	{
		if (Value != 0)
		{
			*IOResult = ((*IOResult != 0) ? (*IOResult) : Value);
		}
		return Value;
	}

	/// <summary>
	/// Returns 0 without reading or changing Self or Page.
	/// </summary>
	internal static unsafe int TStorageUpdatePageHolder(StorageStruct* Self, PageHolderStruct* Page)
	{
		return 0;
	}

	/// <summary>
	/// The shared return path, with both trailing flags set to true.
	/// </summary>
	internal static unsafe void TStorageReturnPage(StorageStruct* Self, PageHolderStruct* Page, int* Result)
	{
		TStorageInternalReturnPage(Self, Page, Result, true, true);
	}

	/// <summary>
	/// Returns 0 without doing anything to Self.
	/// </summary>
	internal static unsafe int TStorageCleanLog(StorageStruct* Self)
	{
		return 0;
	}

	/// <summary>
	/// Directories and files are removed through the same TStorageDeleteObject call; nothing here
	/// checks which kind of object the name refers to.
	/// </summary>
	internal static unsafe int TStorageDeleteDirectory(StorageStruct* Self, char* Directory)
	{
		return TStorageDeleteObject(Self, Directory);
	}

	internal static unsafe int TStorageDeleteFile(StorageStruct* Self, char* FileName)
	{
		return TStorageDeleteObject(Self, FileName);
	}

	/// <summary>
	/// The last argument selects the times to read: 1 for creation, 2 for modification, 4 for last
	/// access, and 7 (1 | 2 | 4) for all three. The pointer for each unselected time is passed as
	/// null, so the mask and the non-null pointers agree.
	/// </summary>
	internal static unsafe int TStorageGetCreationTime(StorageStruct* Self, char* FileName, double* Time)
	{
		return TStorageInternalGetFileTimes(Self, FileName, Time, null, null, 1u);
	}

	/// <summary>
	/// The setters use the same masks; unselected slots carry 0.0, and the mask says which slot
	/// holds the new value.
	/// </summary>
	internal static unsafe int TStorageSetCreationTime(StorageStruct* Self, char* FileName, double NewTime)
	{
		return TStorageInternalSetFileTimes(Self, FileName, NewTime, 0.0, 0.0, 1u);
	}

	internal static unsafe int TStorageGetModificationTime(StorageStruct* Self, char* FileName, double* Time)
	{
		return TStorageInternalGetFileTimes(Self, FileName, null, Time, null, 2u);
	}

	internal static unsafe int TStorageSetModificationTime(StorageStruct* Self, char* FileName, double NewTime)
	{
		return TStorageInternalSetFileTimes(Self, FileName, 0.0, NewTime, 0.0, 2u);
	}

	internal static unsafe int TStorageGetLastAccessTime(StorageStruct* Self, char* FileName, double* Time)
	{
		return TStorageInternalGetFileTimes(Self, FileName, null, null, Time, 4u);
	}

	internal static unsafe int TStorageSetLastAccessTime(StorageStruct* Self, char* FileName, double NewTime)
	{
		return TStorageInternalSetFileTimes(Self, FileName, 0.0, 0.0, NewTime, 4u);
	}

	internal static unsafe int TStorageGetFileTimes(StorageStruct* Self, char* FileName, double* Creation, double* Modification, double* LastAccess)
	{
		return TStorageInternalGetFileTimes(Self, FileName, Creation, Modification, LastAccess, 7u);
	}

	internal static unsafe int TStorageSetFileTimes(StorageStruct* Self, char* FileName, double Creation, double Modification, double LastAccess)
	{
		return TStorageInternalSetFileTimes(Self, FileName, Creation, Modification, LastAccess, 7u);
	}

	/// <summary>
	/// Mask 3 (1 | 2) goes with the user and group values and mask 4 with the mode, so each setter
	/// passes 0 for the fields it does not set.
	/// </summary>
	internal static unsafe int TStorageSetFileUserGroup(StorageStruct* Self, char* FileName, uint UserID, uint GroupID)
	{
		return TStorageInternalSetFileProperties(Self, FileName, UserID, GroupID, 0u, 3u);
	}

	internal static unsafe int TStorageSetFileMode(StorageStruct* Self, char* FileName, uint FileMode)
	{
		return TStorageInternalSetFileProperties(Self, FileName, 0u, 0u, FileMode, 4u);
	}

	/// <summary>
	/// The search's first field points to its enumerator. When that field is zero, or when the
	/// enumerator itself returns -12, the result is -12 and the search is closed here, so the
	/// caller gets the end of the search with resources already released.
	/// </summary>
	internal static unsafe int TStorageFindNext(StorageStruct* Self, StorageSearchStruct* Search)
	{
		int result;
		if (*(long*)Search != 0L)
		{
			result = TStorageEnumeratorGetNext((StorageEnumeratorStruct*)(*(long*)Search), Search);
		}
		else
		{
			result = -12;
		}
		if (result == -12)
		{
			TStorageFindClose(Self, Search);
		}
		return result;
	}

	/// <summary>
	/// Query searches advance and end exactly as TStorageFindNext does.
	/// </summary>
	internal static unsafe int TStorageFindByQueryNext(StorageStruct* Self, StorageSearchStruct* Search)
	{
		int result;
		if (*(long*)Search != 0L)
		{
			result = TStorageEnumeratorGetNext((StorageEnumeratorStruct*)(*(long*)Search), Search);
		}
		else
		{
			result = -12;
		}
		if (result == -12)
		{
			TStorageFindClose(Self, Search);
		}
		return result;
	}

	/// <summary>
	/// A query search is closed by the same routine as a plain search.
	/// </summary>
	internal static unsafe int TStorageFindByQueryClose(StorageStruct* Self, StorageSearchStruct* Search)
	{
		return TStorageFindClose(Self, Search);
	}

	/// <summary>
	/// Tag IDs 1, 2 and 5 are detachable; every other ID is not.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool TStorageIsTagDetachable(ushort TagID)
	{
		switch (TagID)
		{
		case 1:
		case 2:
		case 5:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Signed three-way comparison; returning -1, 0 or 1 avoids the overflow that Val1 - Val2 could
	/// cause.
	/// </summary>
	internal static int CompareNumbers(long Val1, long Val2)
	{
		if (Val1 < Val2)
		{
			return -1;
		}
		return (Val1 > Val2) ? 1 : 0;
	}

	/// <summary>
	/// Each comparison operator passes Compare a fixed pair of numbers and ignores Node: EQ (0, 0),
	/// NE (-1, 1), GT (1, 1), LT (-1, -1), GE (1, 0), LE (-1, 0). Any new operator must follow the
	/// same table.
	/// </summary>
	internal static unsafe int _opEQCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return Compare(Operands, Result, 0, 0);
	}

	internal static unsafe int _opNECalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return Compare(Operands, Result, -1, 1);
	}

	internal static unsafe int _opGTCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return Compare(Operands, Result, 1, 1);
	}

	internal static unsafe int _opLTCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return Compare(Operands, Result, -1, -1);
	}

	internal static unsafe int _opGECalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return Compare(Operands, Result, 1, 0);
	}

	internal static unsafe int _opLECalc(ExprNodeStruct** Operands, ExprValueStruct* ResuLE, ExprNodeStruct* Node)
	{
		return Compare(Operands, ResuLE, -1, 0);
	}

	/// <summary>
	/// LIKE and NOT LIKE share BaseLikeCalc; only the boolean differs.
	/// </summary>
	internal static unsafe int _opLikeCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return BaseLikeCalc(Operands, Result, true);
	}

	internal static unsafe int _opNotLikeCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return BaseLikeCalc(Operands, Result, false);
	}

	/// <summary>
	/// IS and IS NOT share BaseIsCalc the same way.
	/// </summary>
	internal static unsafe int _opIsCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return BaseIsCalc(Operands, Result, true);
	}

	internal static unsafe int _opIsNotCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		return BaseIsCalc(Operands, Result, false);
	}

	/// <summary>
	/// Converts the first operand in place, then on success copies the value stored 32 bytes into
	/// that operand node into Result. A non-zero status is returned without touching Result.
	/// </summary>
	internal static unsafe int _opDateCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
	{
		int num = ConvertToDateTime(*Operands);
		if (num == 0)
		{
			TExprValueAssign(Result, (ExprValueStruct*)((byte*)*Operands + 32));
		}
		return num;
	}

	/// <summary>
	/// Returns 0 without reading the context or the node.
	/// </summary>
	internal static unsafe int TConstantNodeCalcValue(void* EvaluationContext, ExprNodeStruct* Node)
	{
		return 0;
	}

	/// <summary>
	/// Cleanup has to run before free, because it reads Self; after this the pointer must not be
	/// used again.
	/// </summary>
	internal static unsafe void TExprEvaluatorDestroy(ExprEvaluatorStruct* Self)
	{
		TExprEvaluatorCleanUp(Self);
		free((void*)Self);
	}

	/// <summary>
	/// True only when the current character equals Terminator. If the string ends (character 0)
	/// first, *IOResult is set to -24 and false is returned; with Terminator 0, the end of the
	/// string counts as a match and IOResult is left alone.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool EOL(char* Str, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char Terminator, int* IOResult)
	{
		ushort num = *(ushort*)Str;
		if (num != Terminator && num == 0)
		{
			*IOResult = -24;
		}
		return num == Terminator;
	}

	/// <summary>
	/// StorageInit and StorageDone return 0 and change no state.
	/// </summary>
	internal static int StorageInit()
	{
		return 0;
	}

	internal static int StorageDone()
	{
		return 0;
	}

	/// <summary>
	/// Writes a fixed constant through Version and always returns 0.
	/// </summary>
	internal static unsafe int StorageGetVersion(uint* Version)
	{
		*(int*)Version = 67108864;
		return 0;
	}

	/// <summary>
	/// Checks the file with a temporary storage object, returning -19 if that object cannot be
	/// created. The object is destroyed after the check whatever the result, and the check's status
	/// is returned.
	/// </summary>
	internal static unsafe int StorageIsValidStorage(char* FileName)
	{
		StorageStruct* ptr = TStorageCreate();
		if (ptr == null)
		{
			return -19;
		}
		int result = TStorageIsValidStorage(ptr, FileName, false, 0u, null, null, null, null, 0u);
		TStorageDestroy(ptr);
		return result;
	}

	/// <summary>
	/// A non-null LogoBuffer must be at least 64 characters long, or -24 is returned before any
	/// object is created. The rest follows StorageIsValidStorage, with every output pointer passed
	/// through.
	/// </summary>
	internal static unsafe int StorageIsValidStorageEx(char* FileName, bool* Corrupted, uint* StorageID, uint* PageSize, char* LogoBuffer, uint LogoBufferSize)
	{
		if (LogoBuffer != null && LogoBufferSize < 64)
		{
			return -24;
		}
		StorageStruct* ptr = TStorageCreate();
		if (ptr == null)
		{
			return -19;
		}
		int result = TStorageIsValidStorage(ptr, FileName, false, 0u, Corrupted, StorageID, PageSize, LogoBuffer, LogoBufferSize);
		TStorageDestroy(ptr);
		return result;
	}

	/// <summary>
	/// Returns -33 and ignores its arguments; the driver, mounting-point, file-name conversion,
	/// process-restriction and access-granted-process entry points below behave the same way.
	/// </summary>
	internal static unsafe int StorageSetRegistrationKeyEx(void* Storage, byte* Key)
	{
		return -33;
	}

	/// <summary>
	/// Close and destroy both run, even when closing fails, and the close status is what is
	/// returned. Storage must not be used after this call.
	/// </summary>
	internal static unsafe int StorageClose(void* Storage)
	{
		if (Storage == null)
		{
			return -24;
		}
		int result = TStorageClose((StorageStruct*)Storage);
		TStorageDestroy((StorageStruct*)Storage);
		return result;
	}

	/// <summary>
	/// Returns 0 and changes nothing.
	/// </summary>
	internal static int StorageSetTrialExpired()
	{
		return 0;
	}

	internal static unsafe int StorageInstallDrivers(char* VirtualDiskDriverFileName, char* FileSystemDriverFileName, bool* RebootNeeded)
	{
		return -33;
	}

	internal static unsafe int StorageUninstallDrivers(bool* RebootNeeded)
	{
		return -33;
	}

	internal static unsafe int StorageGetMountingPointCount(void* Storage, uint* MountingPointCount)
	{
		return -33;
	}

	internal static unsafe int StorageGetMountingPoint(void* Storage, uint Index, char* MountingPointBuffer, uint* MountingPointBufferSize)
	{
		return -33;
	}

	internal static unsafe int StorageAddMountingPoint(void* Storage, char* MountingPoint)
	{
		return -33;
	}

	internal static unsafe int StorageDeleteMountingPoint(void* Storage, char* MountingPoint)
	{
		return -33;
	}

	internal static unsafe int StorageConvertFileNameToSystem(void* Storage, char* StorageFileName, char* SystemFileNameBuffer, uint* SystemFileNameBufferSize)
	{
		return -33;
	}

	internal static unsafe int StorageConvertFileNameToStorage(void* Storage, char* SystemFileName, char* StorageFileNameBuffer, uint* StorageFileNameBufferSize)
	{
		return -33;
	}

	internal static unsafe int StorageSetProcessRestrictions(void* Storage, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool RestrictionsEnabled)
	{
		return -33;
	}

	internal static unsafe int StorageGetProcessRestrictions(void* Storage, bool* RestrictionsEnabled)
	{
		return -33;
	}

	internal static unsafe int StorageGetAccessGrantedProcessCount(void* Storage, uint* AccessGrantedProcessCount)
	{
		return -33;
	}

	internal static unsafe int StorageGetAccessGrantedProcess(void* Storage, uint Index, StorageAccessGrantedProcessStruct* Process)
	{
		return -33;
	}

	internal static unsafe int StorageClearAccessGrantedProcessStruct(StorageAccessGrantedProcessStruct* Process)
	{
		return -33;
	}

	internal static unsafe int StorageAddAccessGrantedProcess(void* Storage, StorageAccessGrantedProcessStruct* Process)
	{
		return -33;
	}

	internal static unsafe int StorageDeleteAccessGrantedProcess(void* Storage, StorageAccessGrantedProcessStruct* Process)
	{
		return -33;
	}

	/// <summary>
	/// The KeyFlags test comes before the null test, so with KeyFlags equal to 1 even a null
	/// Storage yields -33 rather than -24. The other gated entry points keep this order too.
	/// </summary>
	internal static unsafe int StorageOpenRootData(void* Storage, void** File)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageOpenRootData((StorageStruct*)Storage, (StorageFileHandlerStruct**)File, 0u);
	}

	/// <summary>
	/// The ungated pattern: a null Storage gives -24, otherwise the pointer is cast to
	/// StorageStruct and the TStorage* status is returned unchanged.
	/// </summary>
	internal static unsafe int StorageGetEncryption(void* Storage, uint* Encryption)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetEncryption((StorageStruct*)Storage, Encryption);
	}

	internal static unsafe int StorageSetPassword(void* Storage, char* Password, uint PasswordLen)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetPassword((StorageStruct*)Storage, Password, PasswordLen);
	}

	/// <summary>
	/// The last argument to TStorageCheckPassword is always null from this entry point.
	/// </summary>
	internal static unsafe int StorageCheckPassword(void* Storage, char* Password, uint PasswordLen, bool* Valid, uint* ActualEncryption)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageCheckPassword((StorageStruct*)Storage, Password, PasswordLen, Valid, ActualEncryption, null);
	}

	/// <summary>
	/// The two trailing arguments are fixed at 0 and null.
	/// </summary>
	internal static unsafe int StorageSetEncryption(void* Storage, uint Encryption, char* OldPassword, uint OldPasswordLen, char* NewPassword, uint NewPasswordLen)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetEncryption((StorageStruct*)Storage, Encryption, OldPassword, OldPasswordLen, NewPassword, NewPasswordLen, 0u, null);
	}

	internal static unsafe int StorageSetLogo(void* Storage, char* Logo)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetLogo((StorageStruct*)Storage, Logo);
	}

	internal static unsafe int StorageIsMediaChanged(void* Storage, bool* Changed)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageIsMediaChanged((StorageStruct*)Storage, Changed);
	}

	internal static unsafe int StorageGetSizes(void* Storage, bool* FixedSize, ulong* TotalSize, ulong* FreeSpace)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetSizes((StorageStruct*)Storage, FixedSize, TotalSize, FreeSpace);
	}

	/// <summary>
	/// Forwards to the same TStorageGetSizes call as StorageGetSizes, so both entry points report
	/// identical values.
	/// </summary>
	internal static unsafe int StorageGetCurrentSizes(void* Storage, bool* FixedSize, ulong* TotalSize, ulong* FreeSpace)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetSizes((StorageStruct*)Storage, FixedSize, TotalSize, FreeSpace);
	}

	internal static unsafe int StorageSetMaxPageCount(void* Storage, uint PagesCount)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetMaxPageCount((StorageStruct*)Storage, PagesCount);
	}

	/// <summary>
	/// The extra arguments to TStorageCompact are fixed at 0 and null.
	/// </summary>
	internal static unsafe int StorageCompact(void* Storage, bool* Compacted)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageCompact((StorageStruct*)Storage, Compacted, 0u, null);
	}

	internal static unsafe int StorageOnIdle(void* Storage)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageOnIdle((StorageStruct*)Storage);
	}

	internal static unsafe int StorageFileExists(void* Storage, char* FileName, bool* Exists)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageFileExists((StorageStruct*)Storage, FileName, Exists);
	}

	internal static unsafe int StorageCreateDirectory(void* Storage, char* Directory)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageCreateDirectory((StorageStruct*)Storage, Directory);
	}

	/// <summary>
	/// Uses the same TStorageDeleteObject call as StorageDeleteFile.
	/// </summary>
	internal static unsafe int StorageDeleteDirectory(void* Storage, char* Directory)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageDeleteObject((StorageStruct*)Storage, Directory);
	}

	internal static unsafe int StorageIsDirectoryEmpty(void* Storage, char* Directory, bool* Empty)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageIsDirectoryEmpty((StorageStruct*)Storage, Directory, Empty);
	}

	internal static unsafe int StorageGetFileEncryption(void* Storage, char* FileName, uint* Encryption)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileEncryption((StorageStruct*)Storage, FileName, Encryption);
	}

	internal static unsafe int StorageSetFileEncryption(void* Storage, char* FileName, uint Encryption, char* OldPassword, uint OldPasswordLen, char* NewPassword, uint NewPasswordLen)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileEncryption((StorageStruct*)Storage, FileName, Encryption, OldPassword, OldPasswordLen, NewPassword, NewPasswordLen);
	}

	internal static unsafe int StorageCheckFilePassword(void* Storage, char* FileName, uint Encryption, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool EncryptionUnknown, char* Password, uint PasswordLen, bool* Valid)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageCheckFilePassword((StorageStruct*)Storage, FileName, Encryption, EncryptionUnknown, Password, PasswordLen, Valid);
	}

	internal static unsafe int StorageGetFileCompression(void* Storage, char* FileName, uint* Compression, uint* CompressionLevel, uint* PagesPerCluster)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileCompression((StorageStruct*)Storage, FileName, Compression, CompressionLevel, PagesPerCluster);
	}

	internal static unsafe int StorageSetFileCompression(void* Storage, char* FileName, uint Compression, uint CompressionLevel, uint PagesPerCluster, char* Password, uint PasswordLen)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		// PagesPerCluster is cut to 16 bits here; for example, 65537 arrives as 1.
		return TStorageSetFileCompression((StorageStruct*)Storage, FileName, Compression, CompressionLevel, (ushort)PagesPerCluster, Password, PasswordLen);
	}

	internal static unsafe int StorageGetFileAttributes(void* Storage, char* FileName, uint* Attributes)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileAttributes((StorageStruct*)Storage, FileName, Attributes);
	}

	/// <summary>
	/// Only attribute values with any of the upper 16 bits set are gated by KeyFlags. Example: with
	/// KeyFlags 1, 0x10000 gives -33 while 0x20 goes through.
	/// </summary>
	internal static unsafe int StorageSetFileAttributes(void* Storage, char* FileName, uint Attributes)
	{
		if ((Attributes & 0xFFFF0000u) != 0 && KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileAttributes((StorageStruct*)Storage, FileName, Attributes);
	}

	internal static unsafe int StorageGetFileProperties(void* Storage, char* FileName, StorageSearchStruct* Search, uint Flags)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileProperties((StorageStruct*)Storage, FileName, Search, Flags);
	}

	/// <summary>
	/// Same masks as the TStorage* wrappers above: 3 for user and group, 4 for mode.
	/// </summary>
	internal static unsafe int StorageSetFileUserGroup(void* Storage, char* FileName, uint UserID, uint GroupID)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalSetFileProperties((StorageStruct*)Storage, FileName, UserID, GroupID, 0u, 3u);
	}

	internal static unsafe int StorageSetFileMode(void* Storage, char* FileName, uint FileMode)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalSetFileProperties((StorageStruct*)Storage, FileName, 0u, 0u, FileMode, 4u);
	}

	internal static unsafe int StorageLink(void* Storage, char* LinkName, char* DestinationName)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageLink((StorageStruct*)Storage, LinkName, DestinationName);
	}

	/// <summary>
	/// Passes null and true as the last two arguments, so the destination comes back only through
	/// DestinationName.
	/// </summary>
	internal static unsafe int StorageGetLinkDestination(void* Storage, char* LinkName, char** DestinationName)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetLinkDestination((StorageStruct*)Storage, LinkName, DestinationName, null, true);
	}

	/// <summary>
	/// The per-file time entry points use the same masks as the TStorage* time wrappers: 1, 2, 4
	/// and 7.
	/// </summary>
	internal static unsafe int StorageGetFileCreationTime(void* Storage, char* FileName, double* Time)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalGetFileTimes((StorageStruct*)Storage, FileName, Time, null, null, 1u);
	}

	internal static unsafe int StorageSetFileCreationTime(void* Storage, char* FileName, double NewTime)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalSetFileTimes((StorageStruct*)Storage, FileName, NewTime, 0.0, 0.0, 1u);
	}

	internal static unsafe int StorageGetFileModificationTime(void* Storage, char* FileName, double* Time)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalGetFileTimes((StorageStruct*)Storage, FileName, null, Time, null, 2u);
	}

	internal static unsafe int StorageSetFileModificationTime(void* Storage, char* FileName, double NewTime)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalSetFileTimes((StorageStruct*)Storage, FileName, 0.0, NewTime, 0.0, 2u);
	}

	internal static unsafe int StorageGetFileLastAccessTime(void* Storage, char* FileName, double* Time)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalGetFileTimes((StorageStruct*)Storage, FileName, null, null, Time, 4u);
	}

	internal static unsafe int StorageSetFileLastAccessTime(void* Storage, char* FileName, double NewTime)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalSetFileTimes((StorageStruct*)Storage, FileName, 0.0, 0.0, NewTime, 4u);
	}

	internal static unsafe int StorageGetFileTimes(void* Storage, char* FileName, double* Creation, double* Modification, double* LastAccess)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalGetFileTimes((StorageStruct*)Storage, FileName, Creation, Modification, LastAccess, 7u);
	}

	internal static unsafe int StorageSetFileTimes(void* Storage, char* FileName, double Creation, double Modification, double LastAccess)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageInternalSetFileTimes((StorageStruct*)Storage, FileName, Creation, Modification, LastAccess, 7u);
	}

	/// <summary>
	/// All tag access is gated by KeyFlags before the null check, like StorageOpenRootData.
	/// </summary>
	internal static unsafe int StorageGetFileTagInfo(void* Storage, char* FileName, ushort TagID, bool* TagExists, uint* TagDataSize)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileTagInfo((StorageStruct*)Storage, FileName, TagID, TagExists, TagDataSize);
	}

	internal static unsafe int StorageGetFileTag(void* Storage, char* FileName, ushort TagID, void* TagData, uint* TagDataSize)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileTag((StorageStruct*)Storage, FileName, TagID, TagData, TagDataSize);
	}

	internal static unsafe int StorageSetFileTag(void* Storage, char* FileName, ushort TagID, void* TagData, uint TagDataSize)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileTag((StorageStruct*)Storage, FileName, TagID, TagData, TagDataSize);
	}

	internal static unsafe int StorageDeleteFileTag(void* Storage, char* FileName, ushort TagID)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageDeleteFileTag((StorageStruct*)Storage, FileName, TagID);
	}

	/// <summary>
	/// StorageFindFirst fixes the flags at 7; StorageFindFirstEx passes the caller's Flags instead.
	/// Both end with 0.
	/// </summary>
	internal static unsafe int StorageFindFirst(void* Storage, StorageSearchStruct* Search, char* Mask, uint Attributes)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageFindFirst((StorageStruct*)Storage, Search, Mask, Attributes, 7u, 0u);
	}

	internal static unsafe int StorageFindFirstEx(void* Storage, StorageSearchStruct* Search, char* Mask, uint Attributes, uint Flags)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageFindFirst((StorageStruct*)Storage, Search, Mask, Attributes, Flags, 0u);
	}

	/// <summary>
	/// Same advance-and-auto-close logic as TStorageFindNext, with the null Storage check done
	/// first; Search itself is not checked.
	/// </summary>
	internal static unsafe int StorageFindNext(void* Storage, StorageSearchStruct* Search)
	{
		if (Storage == null)
		{
			return -24;
		}
		int result;
		if (*(long*)Search != 0L)
		{
			result = TStorageEnumeratorGetNext((StorageEnumeratorStruct*)(*(long*)Search), Search);
		}
		else
		{
			result = -12;
		}
		if (result == -12)
		{
			TStorageFindClose((StorageStruct*)Storage, Search);
		}
		return result;
	}

	internal static unsafe int StorageFindClose(void* Storage, StorageSearchStruct* Search)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageFindClose((StorageStruct*)Storage, Search);
	}

	internal static unsafe int StorageRemoveChangeNotification(void* Storage, void* ChangeNotification)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageRemoveChangeNotification((StorageStruct*)Storage, (StorageChangeNotificationStruct*)ChangeNotification);
	}

	internal static unsafe int StorageSetFilePassword(void* Storage, char* FileName, char* Password, uint PasswordLen)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFilePassword((StorageStruct*)Storage, FileName, Password, PasswordLen);
	}

	/// <summary>
	/// Only an Encryption value that is neither 0 nor uint.MaxValue is gated by KeyFlags. The call
	/// always passes 1 at its fixed position and 0 as the final argument.
	/// </summary>
	internal static unsafe int StorageCreateFileCompressed(void* Storage, char* FileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ReadEnabled, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool WriteEnabled, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ShareDenyRead, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ShareDenyWrite, uint Encryption, char* Password, uint PasswordLen, uint Compression, uint CompressionLevel, uint PagesPerCluster, void** File, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool OpenExisting, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool TruncateExisting)
	{
		if (Encryption != uint.MaxValue && Encryption != 0 && KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageCreateFile((StorageStruct*)Storage, FileName, ReadEnabled, WriteEnabled, ShareDenyRead, ShareDenyWrite, OpenExisting, TruncateExisting, 1u, Encryption, Password, PasswordLen, Compression, CompressionLevel, PagesPerCluster, (StorageFileHandlerStruct**)File, 0u);
	}

	/// <summary>
	/// Passes false for the option ahead of the password and 0 as the final argument.
	/// </summary>
	internal static unsafe int StorageOpenFile(void* Storage, char* FileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ReadEnabled, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool WriteEnabled, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ShareDenyRead, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ShareDenyWrite, char* Password, uint PasswordLen, void** File)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageOpenFile((StorageStruct*)Storage, FileName, ReadEnabled, WriteEnabled, ShareDenyRead, ShareDenyWrite, false, Password, PasswordLen, (StorageFileHandlerStruct**)File, 0u);
	}

	/// <summary>
	/// Closes with flags true, false, true, then destroys the handler whatever the close returned;
	/// the close status is the result, and File must not be used afterwards.
	/// </summary>
	internal static unsafe int StorageCloseFile(void* File)
	{
		if (File == null)
		{
			return -24;
		}
		int result = TStorageFileHandlerClose((StorageFileHandlerStruct*)File, true, false, true);
		TStorageFileHandlerDestroy((StorageFileHandlerStruct*)File);
		return result;
	}

	/// <summary>
	/// StorageFlushFile is StorageFlushFileEx with Flags 0.
	/// </summary>
	internal static unsafe int StorageFlushFile(void* File)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageFileHandlerFlush((StorageFileHandlerStruct*)File, 0u);
	}

	internal static unsafe int StorageFlushFileEx(void* File, uint Flags)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageFileHandlerFlush((StorageFileHandlerStruct*)File, Flags);
	}

	internal static unsafe int StorageDeleteFile(void* Storage, char* FileName)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageDeleteObject((StorageStruct*)Storage, FileName);
	}

	/// <summary>
	/// Plain move passes false as the last argument; StorageDeleteAndRenameFile is the same call
	/// with true.
	/// </summary>
	internal static unsafe int StorageMoveFile(void* Storage, char* OldFileName, char* NewFileName)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageMoveFile((StorageStruct*)Storage, OldFileName, NewFileName, false);
	}

	internal static unsafe int StorageDeleteAndRenameFile(void* Storage, char* OldFileName, char* NewFileName)
	{
		if (Storage == null)
		{
			return -24;
		}
		return TStorageMoveFile((StorageStruct*)Storage, OldFileName, NewFileName, true);
	}

	/// <summary>
	/// The handler's first field is read as the storage object pointer, and the uint size is
	/// widened to ulong. SetFileSize and SetFileSizeLong pass true as the third argument, while
	/// SetFileEndLong passes false.
	/// </summary>
	internal static unsafe int StorageSetFileSize(void* File, uint FileSize)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageObjectSetDataSize(*(StorageObjectStruct**)File, FileSize, true, false);
	}

	/// <summary>
	/// The third argument to TStorageObjectGetDataSize is always null from here.
	/// </summary>
	internal static unsafe int StorageGetFileSizeLong(void* File, ulong* FileSize)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageObjectGetDataSize(*(StorageObjectStruct**)File, FileSize, null);
	}

	internal static unsafe int StorageSetFileSizeLong(void* File, ulong FileSize)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageObjectSetDataSize(*(StorageObjectStruct**)File, FileSize, true, false);
	}

	internal static unsafe int StorageSetFileEndLong(void* File, ulong FileSize)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageObjectSetDataSize(*(StorageObjectStruct**)File, FileSize, false, false);
	}

	internal static unsafe int StorageSetEndOfFile(void* File)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageFileHandlerSetEndOfFile((StorageFileHandlerStruct*)File);
	}

	internal static unsafe int StorageSeekFileLong(void* File, long Offset, ushort Origin, ulong* Position)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageFileHandlerSeek((StorageFileHandlerStruct*)File, Offset, Origin, Position);
	}

	/// <summary>
	/// BufferSize is a signed int and the count is returned through Read; the handler routine does
	/// all range handling.
	/// </summary>
	internal static unsafe int StorageReadFile(void* File, void* Buffer, int BufferSize, uint* Read)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageFileHandlerRead((StorageFileHandlerStruct*)File, Buffer, BufferSize, Read);
	}

	internal static unsafe int StorageWriteFile(void* File, void* Buffer, int BufferSize, uint* Written)
	{
		if (File == null)
		{
			return -24;
		}
		return TStorageFileHandlerWrite((StorageFileHandlerStruct*)File, Buffer, BufferSize, Written);
	}

	/// <summary>
	/// Tag-name management is gated by KeyFlags too.
	/// </summary>
	internal static unsafe int StorageAddTagName(void* Storage, ushort TagID, ushort TagValueType, char* TagName)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageAddTagName((StorageStruct*)Storage, TagID, TagValueType, TagName);
	}

	internal static unsafe int StorageDeleteTagName(void* Storage, ushort TagID)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageDeleteTagName((StorageStruct*)Storage, TagID);
	}

	internal static unsafe int StorageGetTagNamesCount(void* Storage, uint* Count)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetTagNamesCount((StorageStruct*)Storage, Count);
	}

	internal static unsafe int StorageGetTagName(void* Storage, int Index, ushort* TagID, ushort* TagValueType, char* TagNameBuffer, uint* TagNameBufferSize)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetTagName((StorageStruct*)Storage, Index, TagID, TagValueType, TagNameBuffer, TagNameBufferSize);
	}

	internal static unsafe int StorageSetFileTagAsBool(void* Storage, char* FileName, char* TagName, ushort TagID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileTagAsBool((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	internal static unsafe int StorageGetFileTagAsBool(void* Storage, char* FileName, char* TagName, ushort TagID, bool* Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileTagAsBool((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	internal static unsafe int StorageSetFileTagAsString(void* Storage, char* FileName, char* TagName, ushort TagID, char* Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileTagAsString((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	internal static unsafe int StorageGetFileTagAsString(void* Storage, char* FileName, char* TagName, ushort TagID, char* ValueBuffer, uint* ValueBufferSize)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileTagAsString((StorageStruct*)Storage, FileName, TagName, TagID, ValueBuffer, ValueBufferSize);
	}

	internal static unsafe int StorageSetFileTagAsAnsiString(void* Storage, char* FileName, char* TagName, ushort TagID, byte* Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileTagAsAnsiString((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	internal static unsafe int StorageGetFileTagAsAnsiString(void* Storage, char* FileName, char* TagName, ushort TagID, byte* ValueBuffer, uint* ValueBufferSize)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileTagAsAnsiString((StorageStruct*)Storage, FileName, TagName, TagID, ValueBuffer, ValueBufferSize);
	}

	internal static unsafe int StorageSetFileTagAsDateTime(void* Storage, char* FileName, char* TagName, ushort TagID, double Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileTagAsDateTime((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	internal static unsafe int StorageGetFileTagAsDateTime(void* Storage, char* FileName, char* TagName, ushort TagID, double* Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileTagAsDateTime((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	internal static unsafe int StorageSetFileTagAsNumber(void* Storage, char* FileName, char* TagName, ushort TagID, long Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageSetFileTagAsNumber((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	internal static unsafe int StorageGetFileTagAsNumber(void* Storage, char* FileName, char* TagName, ushort TagID, long* Value)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageGetFileTagAsNumber((StorageStruct*)Storage, FileName, TagName, TagID, Value);
	}

	/// <summary>
	/// Query search ends with a trailing 0. StorageFindByQueryNext and StorageFindByQueryClose are
	/// gated as well, so while KeyFlags is 1 none of the three reaches the storage.
	/// </summary>
	internal static unsafe int StorageFindByQueryFirst(void* Storage, char* Directory, StorageSearchStruct* Search, char* Query, uint Flags)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageFindByQueryFirst((StorageStruct*)Storage, Directory, Search, Query, Flags, 0u);
	}

	internal static unsafe int StorageFindByQueryNext(void* Storage, StorageSearchStruct* Search)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		int result;
		if (*(long*)Search != 0L)
		{
			result = TStorageEnumeratorGetNext((StorageEnumeratorStruct*)(*(long*)Search), Search);
		}
		else
		{
			result = -12;
		}
		if (result == -12)
		{
			TStorageFindClose((StorageStruct*)Storage, Search);
		}
		return result;
	}

	internal static unsafe int StorageFindByQueryClose(void* Storage, StorageSearchStruct* Search)
	{
		if (KeyFlags == 1)
		{
			return -33;
		}
		if (Storage == null)
		{
			return -24;
		}
		return TStorageFindClose((StorageStruct*)Storage, Search);
	}

	/// <summary>
	/// Writes 0 into all four pointer outputs and returns 0; no usage figures are kept.
	/// </summary>
	internal static unsafe int StorageGetMemUsage(uint** AMemoryAllocated, uint** AMemoryAllocatedCount, uint** AMaxMemoryAllocated, uint** AMaxMemoryAllocatedCount)
	{
		*(long*)AMemoryAllocated = 0L;
		*(long*)AMemoryAllocatedCount = 0L;
		*(long*)AMaxMemoryAllocated = 0L;
		*(long*)AMaxMemoryAllocatedCount = 0L;
		return 0;
	}

	/// <summary>
	/// The opaque argument is ignored and items × size, computed in 32-bit unsigned arithmetic,
	/// goes to malloc; blocks must be released with zcfree, which calls the matching free.
	/// </summary>
	internal static unsafe void* zcalloc(void* opaque, uint items, uint size)
	{
		return malloc(items * size);
	}

	/// <summary>
	/// The opaque argument is ignored; ptr goes straight to free.
	/// </summary>
	internal static unsafe void zcfree(void* opaque, void* ptr)
	{
		free(ptr);
	}

	/// <summary>
	/// Swaps the two bytes. Example: 0x1234 becomes 0x3412.
	/// </summary>
	internal static ushort SwapWord(ushort xxx)
	{
		return (ushort)(((ushort)(xxx << 8) & 0xFF00) | (uint)(xxx >> 8));
	}

	/// <summary>
	/// Reverses all four bytes. Example: 0x12345678; the left half gives (0x5600 | 0x56780000)
	/// &lt;&lt; 8 = 0x78560000, the right half gives (0x340000 | 0x1234) &gt;&gt; 8 = 0x3412, and
	/// the result is 0x78563412.
	/// </summary>
	internal static uint SwapLongWord(uint xxx)
	{
		return (((xxx & 0xFF00u) | (xxx << 16)) << 8) | (((xxx & 0xFF0000u) | (xxx >> 16)) >> 8);
	}

	/// <summary>
	/// Hi goes to the top 32 bits and Lo to the bottom. Example: Hi 1, Lo 2 gives
	/// 0x0000000100000002.
	/// </summary>
	internal static unsafe void StoreToLongLongWord(uint Lo, uint Hi, ulong* Value)
	{
		*(long*)Value = ((long)Hi << 32) | Lo;
	}

	/// <summary>
	/// Lo is zero-extended and Hi keeps its sign. Example: Hi -1, Lo 0 gives -4294967296.
	/// </summary>
	internal static unsafe void StoreToLongLongInt(uint Lo, int Hi, long* Value)
	{
		*Value = ((long)Hi << 32) | Lo;
	}

	/// <summary>
	/// Splits Value into its low and high 32 bits; it reverses StoreToLongLongWord.
	/// </summary>
	internal static unsafe void StoreFromLongLongWord(ulong Value, uint* Lo, uint* Hi)
	{
		*Lo = (uint)Value;
		*Hi = (uint)(Value >> 32);
	}

	/// <summary>
	/// The low half is stored as raw bits and the high half is shifted arithmetically, so -1 gives
	/// Lo 0xFFFFFFFF and Hi -1.
	/// </summary>
	internal static unsafe void StoreFromLongLongInt(long Value, uint* Lo, int* Hi)
	{
		*(int*)Lo = (int)Value;
		*Hi = (int)(Value >> 32);
	}

	/// <summary>
	/// The slot holds a GCHandle whose target is a Mutex. The mutex is closed, the slot is zeroed,
	/// and only then is the handle freed, so the slot never holds a freed handle value.
	/// </summary>
	internal static unsafe void StoreFreeCriticalSection(void** CriticalSection)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)(System.IntPtr)(*(long*)CriticalSection);
		(gCHandle.Target as System.Threading.Mutex).Close();
		*(long*)CriticalSection = 0L;
		gCHandle.Free();
	}

	/// <summary>
	/// WaitOne blocks until the mutex is free. A Mutex is owned by a thread and can be re-entered
	/// by it, so each Enter needs a matching Leave on the same thread.
	/// </summary>
	internal static unsafe void StoreEnterCriticalSection(void* CriticalSection)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)(nint)CriticalSection;
		(gCHandle.Target as System.Threading.Mutex).WaitOne();
	}

	/// <summary>
	/// ReleaseMutex throws if the calling thread does not own the mutex, so this must run on the
	/// thread that entered.
	/// </summary>
	internal static unsafe void StoreLeaveCriticalSection(void* CriticalSection)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)(nint)CriticalSection;
		(gCHandle.Target as System.Threading.Mutex).ReleaseMutex();
	}

	/// <summary>
	/// Backslash, slash and colon always count as separators, in addition to the given Separator
	/// character.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsSeparator([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char TestChar, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char Separator)
	{
		return TestChar == Separator || TestChar == '\\' || TestChar == '/' || TestChar == ':';
	}

	/// <summary>
	/// The l-suffixed C names take and return double here. Most use System.Math, while cosh, sinh,
	/// tanh, frexp, ldexp, chgsign and copysign go to the C runtime through the imports above.
	/// </summary>
	internal static double acosl(double _X)
	{
		return System.Math.Acos(_X);
	}

	internal static double asinl(double _X)
	{
		return System.Math.Asin(_X);
	}

	internal static double atanl(double _X)
	{
		return System.Math.Atan(_X);
	}

	internal static double atan2l(double _Y, double _X)
	{
		return System.Math.Atan2(_Y, _X);
	}

	internal static double ceill(double _X)
	{
		return System.Math.Ceiling(_X);
	}

	internal static double cosl(double _X)
	{
		return System.Math.Cos(_X);
	}

	internal static double coshl(double _X)
	{
		return NativeCosh(_X);
	}

	internal static double expl(double _X)
	{
		return System.Math.Exp(_X);
	}

	internal static double fabsl(double _X)
	{
		return System.Math.Abs(_X);
	}

	internal static double floorl(double _X)
	{
		return System.Math.Floor(_X);
	}

	/// <summary>
	/// C# % on doubles keeps the sign of the dividend, as C fmod does; for example fmodl(-7, 3) is
	/// -1.
	/// </summary>
	internal static double fmodl(double _X, double _Y)
	{
		return _X % _Y;
	}

	internal static unsafe double frexpl(double _X, int* _Y)
	{
		return NativeFrexp(_X, _Y);
	}

	internal static double ldexpl(double _X, int _Y)
	{
		return NativeLdexp(_X, _Y);
	}

	internal static double logl(double _X)
	{
		return System.Math.Log(_X);
	}

	internal static double log10l(double _X)
	{
		return System.Math.Log10(_X);
	}

	internal static double powl(double _X, double _Y)
	{
		return System.Math.Pow(_X, _Y);
	}

	internal static double sinl(double _X)
	{
		return System.Math.Sin(_X);
	}

	internal static double sinhl(double _X)
	{
		return NativeSinh(_X);
	}

	internal static double sqrtl(double _X)
	{
		return System.Math.Sqrt(_X);
	}

	internal static double tanl(double _X)
	{
		return System.Math.Tan(_X);
	}

	internal static double tanhl(double _X)
	{
		return NativeTanh(_X);
	}

	internal static double _chgsignl(double _Number)
	{
		return _chgsign(_Number);
	}

	internal static double _copysignl(double _Number, double _Sign)
	{
		return _copysign(_Number, _Sign);
	}

	/// <summary>
	/// The float versions of frexp and ldexp widen to double, call the C runtime, and round the
	/// result back to float.
	/// </summary>
	internal static unsafe float frexpf(float _X, int* _Y)
	{
		return (float)NativeFrexp(_X, _Y);
	}

	internal static float fabsf(float _X)
	{
		return (float)System.Math.Abs((double)_X);
	}

	internal static float ldexpf(float _X, int _Y)
	{
		return (float)NativeLdexp(_X, _Y);
	}

	/// <summary>
	/// From here on, overloads chosen by argument type reuse the C names. The float overloads call
	/// the float C functions, and the integer-power overloads use the exponentiation loops further
	/// down.
	/// </summary>
	internal static double abs(double _X)
	{
		return System.Math.Abs(_X);
	}

	/// <summary>
	/// An int exponent uses PowerByInt's repeated squaring rather than the general double pow.
	/// </summary>
	internal static double pow(double _X, int _Y)
	{
		return PowerByInt(_X, _Y);
	}

	internal static float abs(float _X)
	{
		return (float)System.Math.Abs((double)_X);
	}

	internal static float acos(float _X)
	{
		return acosf(_X);
	}

	internal static float asin(float _X)
	{
		return asinf(_X);
	}

	internal static float atan(float _X)
	{
		return atanf(_X);
	}

	internal static float atan2(float _Y, float _X)
	{
		return atan2f(_Y, _X);
	}

	internal static float ceil(float _X)
	{
		return ceilf(_X);
	}

	internal static float cos(float _X)
	{
		return cosf(_X);
	}

	internal static float cosh(float _X)
	{
		return coshf(_X);
	}

	internal static float exp(float _X)
	{
		return expf(_X);
	}

	internal static float fabs(float _X)
	{
		return (float)System.Math.Abs((double)_X);
	}

	internal static float floor(float _X)
	{
		return floorf(_X);
	}

	internal static float fmod(float _X, float _Y)
	{
		return fmodf(_X, _Y);
	}

	internal static unsafe float frexp(float _X, int* _Y)
	{
		return (float)NativeFrexp(_X, _Y);
	}

	internal static float ldexp(float _X, int _Y)
	{
		return (float)NativeLdexp(_X, _Y);
	}

	internal static float log(float _X)
	{
		return logf(_X);
	}

	internal static float log10(float _X)
	{
		return log10f(_X);
	}

	internal static unsafe float modf(float _X, float* _Y)
	{
		return modff(_X, _Y);
	}

	internal static float pow(float _X, float _Y)
	{
		return powf(_X, _Y);
	}

	/// <summary>
	/// The float version with an int exponent goes through PowerByIntFloat.
	/// </summary>
	internal static float pow(float _X, int _Y)
	{
		return PowerByIntFloat(_X, _Y);
	}

	internal static float sin(float _X)
	{
		return sinf(_X);
	}

	internal static float sinh(float _X)
	{
		return sinhf(_X);
	}

	internal static float sqrt(float _X)
	{
		return sqrtf(_X);
	}

	internal static float tan(float _X)
	{
		return tanf(_X);
	}

	internal static float tanh(float _X)
	{
		return tanhf(_X);
	}

	internal static double absl(double _X)
	{
		return System.Math.Abs(_X);
	}

	internal static double acos(double _X)
	{
		return System.Math.Acos(_X);
	}

	internal static double asin(double _X)
	{
		return System.Math.Asin(_X);
	}

	internal static double atan(double _X)
	{
		return System.Math.Atan(_X);
	}

	internal static double atan2(double _Y, double _X)
	{
		return System.Math.Atan2(_Y, _X);
	}

	internal static double ceil(double _X)
	{
		return System.Math.Ceiling(_X);
	}

	internal static double cos(double _X)
	{
		return System.Math.Cos(_X);
	}

	internal static double cosh(double _X)
	{
		return NativeCosh(_X);
	}

	internal static double exp(double _X)
	{
		return System.Math.Exp(_X);
	}

	internal static double fabs(double _X)
	{
		return System.Math.Abs(_X);
	}

	internal static double floor(double _X)
	{
		return System.Math.Floor(_X);
	}

	internal static double fmod(double _X, double _Y)
	{
		return _X % _Y;
	}

	internal static unsafe double frexp(double _X, int* _Y)
	{
		return NativeFrexp(_X, _Y);
	}

	internal static double ldexp(double _X, int _Y)
	{
		return NativeLdexp(_X, _Y);
	}

	internal static double log(double _X)
	{
		return System.Math.Log(_X);
	}

	internal static double log10(double _X)
	{
		return System.Math.Log10(_X);
	}

	internal static double pow(double _X, double _Y)
	{
		return System.Math.Pow(_X, _Y);
	}

	/// <summary>
	/// powl with an int exponent uses PowerByIntLong, which runs the same loop as PowerByInt.
	/// </summary>
	internal static double powl(double _X, int _Y)
	{
		return PowerByIntLong(_X, _Y);
	}

	internal static double sin(double _X)
	{
		return System.Math.Sin(_X);
	}

	internal static double sinh(double _X)
	{
		return NativeSinh(_X);
	}

	internal static double sqrt(double _X)
	{
		return System.Math.Sqrt(_X);
	}

	internal static double tan(double _X)
	{
		return System.Math.Tan(_X);
	}

	internal static double tanh(double _X)
	{
		return NativeTanh(_X);
	}

	/// <summary>
	/// Gregorian rule: divisible by 4, and not by 100 unless also by 400; remainders are computed
	/// as Year - Year / n * n. Examples: 1900 gives false, 2000 gives true and 2024 gives true.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsLeapYear(int Year)
	{
		int result;
		if (Year % 4 == 0 && (Year - Year / 100 * 100 != 0 || Year - Year / 400 * 400 == 0))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// The result is the time as a fraction of a day. Example: 12:00:00.000 gives 43200000 /
	/// 86400000 = 0.5. Each part is checked only against its upper limit, and a failed check writes
	/// 0.0.
	/// </summary>
	internal static unsafe void EncodeTime(int Hour, int Min, int Sec, int MSec, double* Result)
	{
		if (Hour < 24 && Min < 60 && Sec < 60 && MSec < 1000)
		{
			*Result = (Hour * 3600000.0 + Min * 60000.0 + Sec * 1000.0 + MSec) / 86400000.0;
		}
		else
		{
			*Result = 0.0;
		}
	}

	/// <summary>
	/// A date value counts whole days and a time value is a fraction of a day, so adding them gives
	/// one date-time value.
	/// </summary>
	internal static unsafe void CombineDateTime(double Date, double Time, double* Result)
	{
		*Result = Date + Time;
	}

	/// <summary>
	/// Only strictly positive values count as valid, so 0.0 and anything below it are rejected.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsDateTimeValid(double Value)
	{
		return Value > 0.0;
	}

	/// <summary>
	/// Only whole days count: both values are floored first. Example: 10.9 and 9.1 give 10 - 9 = 1.
	/// </summary>
	internal static unsafe void SubDateTime(double Date1, double Date2, long* Result)
	{
		*Result = (long)(System.Math.Floor(Date1) - System.Math.Floor(Date2));
	}

	/// <summary>
	/// Adds whole days and leaves the fraction, the time of day, unchanged.
	/// </summary>
	internal static unsafe void AddDate(double Date, int DaysToAdd, double* Result)
	{
		*Result = (double)DaysToAdd + Date;
	}

	internal static unsafe void AddDateTime(double Date, double TimeToAdd, double* Result)
	{
		*Result = Date + TimeToAdd;
	}

	/// <summary>
	/// Returns -1, 1 or 0; when either value is NaN, both tests fail and the result is 0.
	/// </summary>
	internal static int CompareDateTime(double Date1, double Date2)
	{
		if (Date1 < Date2)
		{
			return -1;
		}
		if (Date1 > Date2)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// The day fraction is scaled to milliseconds using 86400000.5, which adds half a millisecond
	/// per day before truncation to absorb rounding error. Example: 1.75 has fraction 0.75, giving
	/// 64800000, which is 18 h, 0 min, 0 s and 0 ms.
	/// </summary>
	internal static unsafe void DecodeTime(double Value, ushort* Hour, ushort* Min, ushort* Sec, ushort* MSec)
	{
		int num = (int)((Value - System.Math.Floor(Value)) * 86400000.5);
		*(short*)Hour = (short)(num / 3600000);
		num %= 3600000;
		*(short*)Min = (short)(num / 60000);
		num %= 60000;
		int num2 = num / 1000;
		*(short*)Sec = (short)num2;
		*(short*)MSec = (short)(num - num2 * 1000);
	}

	/// <summary>
	/// Builds 32 random bits from three rand() calls, since each C runtime rand() result fits in 15
	/// bits. The first call fills bits 17 to 31, the second bits 2 to 16 and the third bits 0 and
	/// 1. The calls run in that order, so a srand seed always gives the same sequence.
	/// </summary>
	internal static uint StoreRandom()
	{
		uint num = (uint)(rand() << 17) & 0xFFFE0000u;
		uint num2 = (uint)((rand() & 0x7FFF) << 2);
		num |= num2;
		uint result = (uint)rand() & 3u;
		result |= num;
		return result;
	}

	/// <summary>
	/// Exponentiation by squaring on the magnitude of _Y, with a reciprocal at the end for negative
	/// exponents. Example: 3 to the 5th: bits 101 give 3, then 9 is squared to 81 and multiplied
	/// in, for 243. _Y = 0 leaves 1.0, and int.MinValue negates back to itself but its uint cast is
	/// 2^31, the correct magnitude.
	/// </summary>
	internal static double PowerByInt(double _X, int _Y)
	{
		uint num;
		if (_Y >= 0)
		{
			num = (uint)_Y;
		}
		else
		{
			num = (uint)(-_Y);
		}
		double num2 = 1.0;
		while (true)
		{
			if ((num & 1) != 0)
			{
				num2 *= _X;
			}
			num >>= 1;
			if (num == 0)
			{
				break;
			}
			_X *= _X;
		}
		double result;
		if (_Y < 0)
		{
			result = 1.0 / num2;
		}
		else
		{
			result = num2;
		}
		return result;
	}

	/// <summary>
	/// Same loop in float; each product and square is computed in double and rounded back to float
	/// at every step, so long exponents collect float rounding.
	/// </summary>
	internal static float PowerByIntFloat(float _X, int _Y)
	{
		uint num;
		if (_Y >= 0)
		{
			num = (uint)_Y;
		}
		else
		{
			num = (uint)(-_Y);
		}
		float num2 = 1f;
		float result;
		while (true)
		{
			if ((num & 1) != 0)
			{
				num2 = (float)((double)num2 * (double)_X);
			}
			num >>= 1;
			if (num == 0)
			{
				break;
			}
			double num3 = _X;
			_X = (float)(num3 * num3);
		}
		if (_Y < 0)
		{
			result = (float)(1.0 / (double)num2);
		}
		else
		{
			result = (float)(double)num2;
		}
		return result;
	}

	/// <summary>
	/// Identical to PowerByInt; powl(double, int) calls this copy.
	/// </summary>
	internal static double PowerByIntLong(double _X, int _Y)
	{
		uint num;
		if (_Y >= 0)
		{
			num = (uint)_Y;
		}
		else
		{
			num = (uint)(-_Y);
		}
		double num2 = 1.0;
		while (true)
		{
			if ((num & 1) != 0)
			{
				num2 *= _X;
			}
			num >>= 1;
			if (num == 0)
			{
				break;
			}
			_X *= _X;
		}
		double result;
		if (_Y < 0)
		{
			result = 1.0 / num2;
		}
		else
		{
			result = num2;
		}
		return result;
	}

	/// <summary>
	/// Does nothing; it exists only so there is something to call.
	/// </summary>
	internal static void NoOperation()
	{
	}

	/// <summary>
	/// Reverses the low len bits of code. Example: code 6 (110) with len 3 gives 3 (011). The loop
	/// body runs at least once, so len 0 or less still returns code &amp; 1.
	/// </summary>
	internal static uint ReverseBits(uint code, int len)
	{
		uint num = 0u;
		do
		{
			num |= code & 1;
			code >>= 1;
			num <<= 1;
			len--;
		}
		while (len > 0);
		return num >> 1;
	}

	/// <summary>
	/// Returns a fixed flag word; nothing is computed at run time.
	/// </summary>
	internal static uint zlibCompileFlags()
	{
		return 0x65u;
	}
}
