namespace ModuleLoading
{
    /// <summary>
    /// Start-up state of the C++ module that Module1 keeps in LanguageSupport; its first 8 bytes hold the
    /// GCHandle of the stage message (see Module1.CreateStringRoot).
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    [System.Runtime.CompilerServices.NativeCppClass]
    unsafe struct LanguageSupport
    {
        long data;
    }

    internal class Progress
    {
        internal enum State
        {
            NotStarted,
            Started,
            Finished
        }
    }

    /// <summary>
    /// Marks the module whose method tokens Module1.ResolveMethodToken resolves.
    /// </summary>
    internal class ThisModule
    {
    }
}
