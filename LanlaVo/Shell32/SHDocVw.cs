// Stands in for the SHDocVw COM interop assembly (Windows' shell windows): only the members the Navigator calls.
namespace SHDocVw
{
  using System.Collections;
  using System.Runtime.InteropServices;

  /// <summary> The open Explorer windows (IShellWindows). </summary>
  [ComImport]
  [Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface ShellWindows : IEnumerable
  {
    [DispId(-4)]
    new IEnumerator GetEnumerator();
  }

  /// <summary> One Explorer window (IWebBrowser2): its window handle and the folder view it shows. </summary>
  [ComImport]
  [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface InternetExplorer
  {
    [DispId(-515)]
    int HWND { get; }
    [DispId(203)]
    object Document { get; }
  }
}
