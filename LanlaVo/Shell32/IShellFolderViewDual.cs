namespace Shell32
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// The base of IShellFolderViewDual2 (the view of an Explorer window). None of its own members is called here.
  /// </summary>
  [ComImport]
  [Guid("E7A1AF80-4D96-11CF-960C-0080C7F4EE85")]
  public interface IShellFolderViewDual
  {
  }
}
