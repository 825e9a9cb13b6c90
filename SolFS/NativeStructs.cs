/// <summary>
/// The slot that holds one GCHandle, at the start of LanguageSupport.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct h
{
    long data;
}
/// <summary>
/// zlib stream state, 88 bytes on a 64-bit process.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 88)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct z_stream_s
{
    long data;
}
/// <summary>
/// C++ exception throw information, used only through pointers.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct _s__ThrowInfo
{
    int data;
}
enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}
