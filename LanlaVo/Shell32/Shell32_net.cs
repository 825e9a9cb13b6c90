namespace Shell32
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.Reflection;
  using System.Collections;

  #region Folder
  /// <summary>
  /// ComImport binds to an existing COM interface by this GUID, which must match the interface id.
  /// As an IDispatch interface, calls go through Invoke by DispId, so member order need not follow
  /// the COM vtable layout.
  /// </summary>
  [ComImport]
  [DefaultMember("Title")]
  [Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface Folder
  {
    /// <summary>
    /// DispId 0 is the default member, matching DefaultMember("Title").
    /// </summary>
    [DispId(0)]
    string Title { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    /// <summary>
    /// The DispId must match the COM definition, or calls reach the wrong
    /// member.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743812)]
    [return: MarshalAs(UnmanagedType.Interface)]
    FolderItems Items();
  }
  #endregion

  #region FolderItem
  [ComImport]
  [Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [DefaultMember("Name")]
  public interface FolderItem
  {
    [DispId(0)]
    string Name
    {
      [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get;
      [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set;
    }

    /// <summary>
    /// Read-only. Only a getter is declared, and this position follows Name in the layout.
    /// </summary>
    [DispId(1610743812)]
    string Path { [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743812)] [return: MarshalAs(UnmanagedType.BStr)] get; }
  }
  #endregion

  #region FolderItems
  /// <summary>
  /// Foreach runs through IEnumerable, which COM interop maps to the collection's enumerator.
  /// </summary>
  [ComImport]
  [Guid("744129E0-CBE5-11CE-8350-444553540000")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface FolderItems : global::System.Collections.IEnumerable
  {
    /// <summary>
    /// The index is marshalled as a VARIANT and may be left out.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743811)]
    [return: MarshalAs(UnmanagedType.Interface)]
    FolderItem Item([In, Optional, MarshalAs(UnmanagedType.Struct)] object index);
  }
  #endregion
  
  /// <summary>
  /// Called through Invoke by DispId, as the interfaces above, so the base interface's members
  /// need not be declared. Only Folder is declared here.
  /// </summary>
  [ComImport]
  [Guid("31C147B6-0ADE-4A3C-B514-DDF932EF6D17")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IShellFolderViewDual2 : IShellFolderViewDual
  {
    [DispId(1610743810)]
    Folder Folder { [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743810)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }
}
