/// <summary>
/// Declares fixed-size value types that carry only a byte count and an alignment. Each struct has
/// one field named data, of type short, int or long, and StructLayout's Size pads it out to an
/// exact total. Their contents are not declared as fields, so managed code can only size them, copy
/// them whole, or pass pointers to them into native routines. SolFSStream does the last of these
/// when it casts its handle to StorageFileHandlerStruct* before calling TStorageFileHandlerFlush.
/// NativeCppClass marks each type as an unmanaged C++ type. The set covers storage pages, tags,
/// lists and expression nodes, plus Windows, COM and C runtime types.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct BasePageHeaderStruct
{
    /// <summary>
    /// The short gives the struct 2-byte alignment, and Size = 4 pads it to 4 bytes. An array of
    /// BasePageHeaderStruct therefore steps 4 bytes per element, and only the first 2 bytes of each
    /// element are reachable by name.
    /// </summary>
    short data;
}
/// <summary>
/// 64 bytes with 8-byte alignment from the long field, the same footprint as ExprNodeStruct and
/// FunctionNodeStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct ConstantNodeStruct
{
    /// <summary>
    /// Only these first 8 bytes are named; the other 56 exist solely through Size, yet a by-value
    /// copy of the struct still moves all 64.
    /// </summary>
    long data;
}
/// <summary>
/// 80 bytes, which is ten times its 8-byte alignment, so elements of an array of it sit 80 bytes
/// apart.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 80)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct DataClusterStruct
{
    long data;
}
/// <summary>
/// 112 bytes, 32 more than DataClusterStruct. Code that allocates or copies one of these relies on
/// Size alone for the byte count.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 112)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct DataClustersListStruct
{
    long data;
}
/// <summary>
/// Unlike the other 64-byte structs in this set, its field is an int, so it aligns on 4 bytes
/// rather than 8. UnsafeValueType tells the runtime that the type holds an unmanaged array that
/// might overflow.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct DirectoryEntryStruct
{
    int data;
}
/// <summary>
/// 24 bytes at 8-byte alignment, the room of three longs, of which only the first is named.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct ExprEvaluatorStruct
{
    long data;
}
/// <summary>
/// 56 bytes, the same size as StorageFileHandlerStruct and both storage change structs. Each is a
/// distinct type, so a pointer to one needs an explicit cast to become a pointer to another.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 56)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct ExprLiteralStruct
{
    long data;
}
/// <summary>
/// At 16 bytes it is smaller than a single ExprLiteralStruct (56), and it is the same size as
/// ExprValueStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct ExprLiteralsStruct
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct ExprNodeStruct
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct ExprValueStruct
{
    long data;
}
/// <summary>
/// 65536 bytes at 4-byte alignment. A by-value local or parameter of this type would take 64 KiB of
/// stack, and UnsafeValueType adds the runtime's overflow guarding to such a buffer.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65536)]
[System.Runtime.CompilerServices.UnsafeValueType]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct ExternalPagesListPageStruct
{
    /// <summary>
    /// The int sets 4-byte alignment; 65536 is a multiple of 4, so Size is kept as given.
    /// </summary>
    int data;
}
/// <summary>
/// 36 bytes is a multiple of the 4-byte alignment set by its int field, but not of 8. It would not
/// fit evenly if the field were a long.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 36)]
[System.Runtime.CompilerServices.UnsafeValueType]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FileBasePageHeaderStruct
{
    int data;
}
/// <summary>
/// 12 bytes, half the 24 of FileCompressTagStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct FileCompressTagDataStruct
{
    int data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct FileCompressTagStruct
{
    int data;
}
/// <summary>
/// 65540 bytes, exactly 4 more than the 65536-byte page structs in this set.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65540)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FileCryptTagDataStruct
{
    int data;
}
/// <summary>
/// 65552 bytes, 12 more than FileCryptTagDataStruct. This is the same 12-byte gap as between
/// FileCompressTagStruct and FileCompressTagDataStruct (24 and 12) and between
/// FilePropertiesTagStruct and FilePropertiesTagDataStruct (40 and 28).
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65552)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FileCryptTagStruct
{
    int data;
}
/// <summary>
/// 65536 bytes, the same count that SolFSStream's pointer constructor passes to malloc for its
/// buffer.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65536)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct FileDataIndexPageStruct
{
    int data;
}
/// <summary>
/// 32 bytes at 4-byte alignment, 4 more than FilePageHeaderStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct FileDataPageHeaderStruct
{
    int data;
}
/// <summary>
/// 65548 bytes, which is 65536 plus 12; FileSubFilesTagStruct has the identical size.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65548)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct FileDataTagStruct
{
    int data;
}
/// <summary>
/// 48 bytes, the same as NamedTagsListStruct and _iobuf. Those two align on 8 bytes, while this
/// type aligns on 4.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 48)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct FileInfoTagStruct
{
    int data;
}
/// <summary>
/// 28 bytes, matching FilePropertiesTagDataStruct. The two types are still not interchangeable
/// through pointers without a cast.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
[System.Runtime.CompilerServices.UnsafeValueType]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FilePageHeaderStruct
{
    int data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct FilePropertiesTagDataStruct
{
    int data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct FilePropertiesTagStruct
{
    int data;
}
/// <summary>
/// 65536 bytes, one of five structs here of exactly that size.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65536)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FileRawPageStruct
{
    int data;
}
/// <summary>
/// 65568 bytes, which is 65536 plus 32 and the largest type in this set.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65568)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FileSubFilesPageStruct
{
    int data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65548)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct FileSubFilesTagStruct
{
    int data;
}
/// <summary>
/// 12 bytes at 4-byte alignment, the same size as NormalPageHeaderStruct and
/// FileCompressTagDataStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FileSystemTagStruct
{
    int data;
}
/// <summary>
/// 64 bytes; alongside ConstantNodeStruct and ExprNodeStruct it is one of three 64-byte node types.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct FunctionNodeStruct
{
    long data;
}
/// <summary>
/// Windows declares its handle types as a struct with one int member, which gives 4 bytes here. An
/// HDC__* is still pointer-sized, because the 4 bytes are the size of the pointee, not of the
/// handle.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct HDC__
{
    int data;
}
/// <summary>
/// Same 4-byte, int-aligned shape as HDC__ and HWND__. Pointers to the three types are distinct and
/// need casts to convert between them.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct HINSTANCE__
{
    int data;
}
/// <summary>
/// 4 bytes, matching the other two handle structs.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct HWND__
{
    int data;
}
/// <summary>
/// A COM interface object begins with a single vtable pointer, which is 8 bytes in a 64-bit
/// process, and that matches Size = 8 with a long field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct ICLRRuntimeHost
{
    long data;
}
/// <summary>
/// Same 8-byte, vtable-pointer shape as ICLRRuntimeHost.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct ICorRuntimeHost
{
    long data;
}
/// <summary>
/// 8 bytes like the two runtime host interfaces, so each of the three occupies exactly one
/// pointer's worth.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct IUnknown
{
    long data;
}
/// <summary>
/// 65532 bytes, 4 fewer than LogBasePageStruct, and its int field keeps it 4-byte aligned.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65532)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct InternalLogBasePageStruct
{
    int data;
}
/// <summary>
/// 20 bytes, 8 more than NormalPageHeaderStruct and 16 more than BasePageHeaderStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 20)]
[System.Runtime.CompilerServices.UnsafeValueType]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct LinkedPageHeaderStruct
{
    int data;
}
/// <summary>
/// 32 bytes at 8-byte alignment, the same as ObjectHolderStruct and OperatorDefinationStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct ListStruct
{
    long data;
}
/// <summary>
/// 65536 bytes with an int field, so it aligns on 4 bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65536)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct LogBasePageStruct
{
    int data;
}
/// <summary>
/// 16 bytes, one third of NamedTagsListStruct's 48.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct NamedTagStruct
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct NamedTagsListStruct
{
    long data;
}
/// <summary>
/// 12 bytes at 4-byte alignment, and it carries UnsafeValueType even though it is this small.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct NormalPageHeaderStruct
{
    int data;
}
/// <summary>
/// 32 bytes, half of ObjectHoldersListStruct's 64.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct ObjectHolderStruct
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct ObjectHoldersListStruct
{
    long data;
}
/// <summary>
/// At 96 bytes this is the largest of the node types, 32 more than the 64-byte ConstantNodeStruct,
/// ExprNodeStruct and FunctionNodeStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 96)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct OperationNodeStruct
{
    long data;
}
/// <summary>
/// 32 bytes at 8-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct OperatorDefinationStruct
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct PageHolderStruct
{
    long data;
}
/// <summary>
/// 65536 bytes and 4-byte aligned, like the other full-page structs here.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 65536)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct PagesListPageStruct
{
    int data;
}
/// <summary>
/// 96 bytes, the same as OperationNodeStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 96)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct PagesListStruct
{
    long data;
}
/// <summary>
/// 88 bytes, which is eleven times its 8-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 88)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct ParsingContextStruct
{
    long data;
}
/// <summary>
/// 16 bytes at 8-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct StorageAccessGrantedProcessStruct
{
    long data;
}
/// <summary>
/// 56 bytes, identical in size to StorageChangeStruct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 56)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct StorageChangeNotificationStruct
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 56)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct StorageChangeStruct
{
    long data;
}
/// <summary>
/// 384 bytes at 8-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 384)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct StorageEnumeratorStruct
{
    long data;
}
/// <summary>
/// SolFSStream keeps its file handle as void* and casts it to a pointer of this type before calling
/// TStorageFileHandlerFlush. Only the pointer crosses that call, so this 56-byte size matters to
/// code that allocates or copies the struct.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 56)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct StorageFileHandlerStruct
{
    long data;
}
/// <summary>
/// 256 bytes at 4-byte alignment, with UnsafeValueType.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 256)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct StorageInfoPageStruct
{
    int data;
}
/// <summary>
/// 272 bytes; StorageObjectsListStruct is 64 bytes larger.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 272)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct StorageObjectStruct
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 336)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct StorageObjectsListStruct
{
    long data;
}
/// <summary>
/// The only public struct in this set, so it alone can appear in the signatures of public SolFS
/// members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 80)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
public unsafe struct StorageSearchStruct
{
    long data;
}
/// <summary>
/// 1328 bytes, the largest type here apart from the page-sized and tag structs of 65532 bytes and
/// up.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1328)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
unsafe struct StorageStruct
{
    long data;
}
/// <summary>
/// 128 bytes at 8-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 128)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct TransactionStruct
{
    long data;
}
/// <summary>
/// 72 bytes, 8 more than the 64-byte node types.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 72)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct VariableNodeStruct
{
    long data;
}
/// <summary>
/// The Windows exception pointers record holds two pointers, which at 8 bytes each accounts for the
/// 16 bytes here.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct _EXCEPTION_POINTERS
{
    long data;
}
/// <summary>
/// A Windows GUID is a 32-bit value, two 16-bit values and 8 bytes, giving 16 bytes in total. The
/// int field sets the matching 4-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct _GUID
{
    int data;
}
/// <summary>
/// The Windows security attributes record holds a 32-bit length, a pointer and a 32-bit flag. With
/// 8-byte alignment that is 4 + 4 padding + 8 + 4 + 4 padding = 24 bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct _SECURITY_ATTRIBUTES
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.UnsafeValueType]
unsafe struct _SYSTEMTIME
{
    /// <summary>
    /// The short sets 2-byte alignment. The Windows SYSTEMTIME record is eight 16-bit fields, which
    /// makes the 16 bytes given by Size.
    /// </summary>
    short data;
}
/// <summary>
/// 64 bytes; _TP_CALLBACK_ENVIRON_V3 is 8 bytes larger.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct _TP_CALLBACK_ENVIRON_V1
{
    long data;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 72)]
[Microsoft.VisualC.DebugInfoInPDB]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct _TP_CALLBACK_ENVIRON_V3
{
    long data;
}
/// <summary>
/// Same 16-byte size and 4-byte alignment as _GUID, but a separate type, so pointers between them
/// need an explicit cast.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
unsafe struct __s_GUID
{
    int data;
}
/// <summary>
/// The C runtime stream record, 48 bytes at 8-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(65)]
unsafe struct _iobuf
{
    long data;
}
