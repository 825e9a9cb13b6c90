using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

// Native types of the point-cloud module that the managed code names but the decompiled source leaves out,
// declared like the structs in PtrsToUnmanaged.cs. The I* interfaces are handed in by the host's native
// point-cloud engine and are only held as pointers here.

/// <summary>
/// Result codes of the native point-cloud engine.
/// </summary>
enum PCE_Error
{
    PCE_Error_NONE = 0,
    PCE_Error_File,
    PCE_Error_Invalid_LAS_File,
    PCE_Error_EmptyFilte,
    PCE_Error_Unknown
}

[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IFileImporter
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IFileExporter
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IFileMerger
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IGridCreator
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IIndexFileCopier
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IIndexFileDeleter
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IPointDeleter
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct ILASFileData
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IProgressReport
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IPointCloudDataBuffer
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IPointCloudFilter
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct IPointCloudDataFile
{
    /// <summary>
    /// Which points saveAs writes: the tagged ones, the untagged ones, or all.
    /// </summary>
    public enum selType
    {
        emsAll,
        emsInside,
        emsOutside
    }
}

/// <summary>
/// The 56-byte native selection definition behind SelectionDef. Type holds the kind code 1 to 8 that
/// SelectionDef.GetType maps, 0 while no kind is set.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=56)]
[NativeCppClass]
public struct PointCloudSelectionDef
{
    public int Type;
    public byte MinClass;
    public byte MaxClass;
    public float MinIntensity;
    public float MaxIntensity;
}

namespace std
{
    /// <summary>
    /// A native vector: first element, end of the elements, end of the storage. The managed side fills
    /// it through Module1.PushBack.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=24)]
    [NativeCppClass]
    unsafe struct ak
    {
        public ulong* _Myfirst;
        public ulong* _Mylast;
        public ulong* _Myend;
    }

    [StructLayout(LayoutKind.Sequential, Size=24)]
    [NativeCppClass]
    unsafe struct al
    {
        public double* _Myfirst;
        public double* _Mylast;
        public double* _Myend;
    }

    /// <summary>
    /// A native vector of codec entries, two wide strings each: the codec name and its extension.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=24)]
    [NativeCppClass]
    unsafe struct aa
    {
        public System.IntPtr* _Myfirst;
        public System.IntPtr* _Mylast;
        public System.IntPtr* _Myend;
    }
}
