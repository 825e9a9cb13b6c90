/*
 * Declares empty value types whose StructLayout Size gives each one the exact byte count of a
 * native C++ class, so managed code can hold, allocate and pass pointers to native objects without
 * seeing their fields. NativeCppClass marks each type as standing for a native class, and no field
 * is ever read from the managed side.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime;
using System.Runtime.ConstrainedExecution;

//STRUCTS
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
struct CalneRex
{
}
/// <summary>
/// UnsafeValueType marks a value type as holding an unsafe buffer; only some types here carry it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
[UnsafeValueType]
struct AttributeData
{
}
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
[UnsafeValueType]
struct CloudPoint
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct GISData
{
}
[StructLayout(LayoutKind.Sequential, Size=48)]
[NativeCppClass]
struct GridCreationParams
{
}
// HWND__ and ICLRRuntimeHost are built once, from SolFS/Module_1__std_crt_obj__C__.cs.
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
struct AcPointCloudViewFrustum
{
}
[StructLayout(LayoutKind.Sequential, Size=16)]
[NativeCppClass]
struct CloseLayers
{
}
/// <summary>
/// Declared at 32 bytes, twice CloudPoint's 16; since pointer arithmetic on a T* steps by
/// sizeof(T), changing a Size moves every indexed access through that type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=32)]
[NativeCppClass]
[UnsafeValueType]
struct CloudPointDbl
{
}
[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
struct ICalneRex
{
}
/// <summary>
/// With no fields, Size alone fixes sizeof, so odd counts like 37 get no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=37)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock37
{
}
[StructLayout(LayoutKind.Sequential, Size=39)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock39
{
}
[StructLayout(LayoutKind.Sequential, Size=40)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock40
{
}
[StructLayout(LayoutKind.Sequential, Size=41)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock41
{
}
[StructLayout(LayoutKind.Sequential, Size=42)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock42
{
}
[StructLayout(LayoutKind.Sequential, Size=44)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock44
{
}
[StructLayout(LayoutKind.Sequential, Size=49)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock49
{
}
[StructLayout(LayoutKind.Sequential, Size=50)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock50
{
}
[StructLayout(LayoutKind.Sequential, Size=51)]
[NativeCppClass]
[UnsafeValueType]
struct NativeBlock51
{
}
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
struct NativeRecord12
{
}
[StructLayout(LayoutKind.Sequential, Size=20)]
[NativeCppClass]
struct NativeRecord20
{
}
[StructLayout(LayoutKind.Sequential, Size=28)]
[NativeCppClass]
struct NativeRecord28
{
}
/// <summary>
/// Same size as NativeRecord12 but a distinct type, so pointers to the two need an explicit cast to
/// convert.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
struct NativeRecord12Alt
{
}
