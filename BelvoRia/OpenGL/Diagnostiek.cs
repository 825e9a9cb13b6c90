/*
 * Reads OpenGL driver information and the list of pixel formats through a hidden popup window with
 * its own device context, and for the driver data also a pixel format and a temporary rendering
 * context made current on the calling thread. Both queries share the setup in Init and the
 * teardown in Exit, and each failed step is recorded as text in an error list instead of being
 * thrown. Parameterless results are computed once and kept in static fields, even when they hold
 * only errors, while the overload taking a context reads anew each call. OpenGLInfo holds one
 * reading as a read-only snapshot.
 */
namespace OpenGL
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Windows.Forms;

  public static class Diagnostiek
  {
    #region Cache

    private static OpenGLInfo mOpenGLInfoCache;

    private static string mPixelFormatsCache;

    #endregion Cache

    #region Publieke methoden

    /// <summary>
    /// The first call builds and caches; later calls return the same object even if that attempt
    /// failed, so Init is not retried. On success no rendering context is current on the calling
    /// thread afterwards, because Init and Exit both make none current.
    /// </summary>
    public static OpenGLInfo GeefOpenGLInfo()
    {
      if (mOpenGLInfoCache == null)
      {
        // Initialisatie
        NativeWindow window;
        IntPtr dc, rc;
        List<string> fouten = new List<string>();
        if (Init(out window, out dc, out rc, out fouten))
        {
          // Informatie ophalen
          string versie, vendor, renderer, versieSL;
          Version versienummer, versienummerSL;
          List<string> extensions;
          BepaalInfo(out versie, out versienummer, out versieSL, out versienummerSL, out vendor, out renderer, out extensions, fouten);

          // Afsluiten
          Exit(window, dc, rc, fouten);

          // Resultaat
          mOpenGLInfoCache = new OpenGLInfo(versienummer, versie, versienummerSL, versieSL, vendor, renderer, extensions, fouten);
        }
        else
          mOpenGLInfoCache = new OpenGLInfo(fouten);
      }

      return mOpenGLInfoCache;
    }

    /// <summary>
    /// Returns null unless RC is the context current on the calling thread, because the strings are
    /// read from whichever context is current. The result is not cached.
    /// </summary>
    public static OpenGLInfo GeefOpenGLInfo(IntPtr RC)
    {
      if (WGL.wglGetCurrentContext() != RC)
        return null;

      string versie, vendor, renderer, versieSL;
      Version versienummer, versienummerSL;
      List<string> extensions;
      List<string> fouten = new List<string>();
      BepaalInfo(out versie, out versienummer, out versieSL, out versienummerSL, out vendor, out renderer, out extensions, fouten);

      return new OpenGLInfo(versienummer, versie, versienummerSL, versieSL, vendor, renderer, extensions, fouten);
    }

    #endregion Publieke methoden

    #region Private methoden

    /// <summary>
    /// Creates the 100 by 100 popup window and gets its device context; WS_VISIBLE is not among the
    /// styles, so the window is not shown. On failure it returns false after Exit or DestroyHandle
    /// has released what was created, with the reason in Fouten.
    /// </summary>
    private static bool Init(out NativeWindow Window, out IntPtr DC, out List<string> Fouten)
    {
      Window = null;
      DC = IntPtr.Zero;
      Fouten = new List<string>();

      // Gedummy window
      CreateParams cp = new CreateParams();
      cp.ClassName = null;
      cp.Caption = string.Empty; // Mono (X11) geeft een venster altijd een titel.
      cp.ClassStyle = (int)(ClassStyleFlags.CS_OWNDC | ClassStyleFlags.CS_HREDRAW | ClassStyleFlags.CS_VREDRAW);
      cp.Style = unchecked((int)(WindowStyles.WS_POPUP | WindowStyles.WS_CLIPCHILDREN | WindowStyles.WS_CLIPSIBLINGS));
      cp.ExStyle = 0;
      cp.X = 0;
      cp.Y = 0;
      cp.Width = 100;
      cp.Height = 100;

      try
      {
        Window = new NativeWindow();
        Window.CreateHandle(cp);
      }
      catch (Exception ex)
      {
        Fouten.Add(string.Format("Niet in staat een window te maken (exception: {0}).", ex.Message));

        if (Window != null && Window.Handle != IntPtr.Zero)
          Window.DestroyHandle();
        Window = null;

        return false;
      }

      // Device context
      DC = WGL.GetDC(Window.Handle);
      if (DC == IntPtr.Zero)
      {
        Fouten.Add(string.Format("Niet in staat een device context te maken (error: {0}).", Marshal.GetLastWin32Error()));

        Exit(Window, IntPtr.Zero, IntPtr.Zero, Fouten);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Adds a pixel format and a current rendering context to the window setup. The order is
    /// needed: the format must be set on the DC before wglCreateContext, and the context must exist
    /// before it is made current. Each failure path passes Exit only the handles made so far, so RC
    /// stays zero until wglCreateContext succeeds.
    /// </summary>
    private static bool Init(out NativeWindow Window, out IntPtr DC, out IntPtr RC, out List<string> Fouten)
    {
      RC = IntPtr.Zero;
      if (!Init(out Window, out DC, out Fouten))
        return false;

      // "Deactiveer" huidige context
      WGL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);

      // Pixelformat instellen
      WGL.PIXELFORMATDESCRIPTOR pfd = new WGL.PIXELFORMATDESCRIPTOR(
        WGL.PIXELFORMATDESCRIPTORFlags.PFD_SUPPORT_OPENGL | WGL.PIXELFORMATDESCRIPTORFlags.PFD_DRAW_TO_WINDOW | WGL.PIXELFORMATDESCRIPTORFlags.PFD_DOUBLEBUFFER,
        32,
        8,
        24
      );

      // Haal het beste pixelformat op
      int bestPixelFormatIdx = WGL.ChoosePixelFormat(DC, ref pfd);
      // Pixel format indices start at 1, so 0 means no format was chosen.
      if (bestPixelFormatIdx == 0)
      {
        Fouten.Add(string.Format("Niet in staat het pixel format op te vragen (error: {0}).", Marshal.GetLastWin32Error()));

        Exit(Window, DC, IntPtr.Zero, Fouten);
        return false;
      }

      // Set het pixelformat
      if (WGL.SetPixelFormat(DC, bestPixelFormatIdx, ref pfd) == WGL.FALSE)
      {
        Fouten.Add(string.Format("Niet in staat het pixel format in te stellen (error: {0}).", Marshal.GetLastWin32Error()));

        Exit(Window, DC, IntPtr.Zero, Fouten);
        return false;
      }

      // Rendering context
      RC = WGL.wglCreateContext(DC);
      if (RC == IntPtr.Zero)
      {
        Fouten.Add(string.Format("Niet in staat de rendering context te maken (error: {0}).", Marshal.GetLastWin32Error()));

        Exit(Window, DC, IntPtr.Zero, Fouten);
        return false;
      }

      // Activeer de rendering context
      if (WGL.wglMakeCurrent(DC, RC) == WGL.FALSE)
      {
        Fouten.Add(string.Format("Niet in staat de rendering context te activeren (error: {0}).", Marshal.GetLastWin32Error()));

        Exit(Window, DC, RC, Fouten);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Releases one resource per call, rendering context first, then DC, then window, and calls
    /// itself with that handle cleared: Exit(w, dc, rc) deletes rc, Exit(w, dc, 0) releases dc,
    /// Exit(w, 0, 0) destroys the window, and Exit(null, 0, 0) returns. A failed step is added to
    /// Fouten and the remaining steps still run.
    /// </summary>
    private static void Exit(NativeWindow Window, IntPtr DC, IntPtr RC, List<string> Fouten)
    {
      if (Window == null)
        return;

      if (RC != IntPtr.Zero)
      {
        WGL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
        if (WGL.wglDeleteContext(RC) == WGL.FALSE)
          Fouten.Add(string.Format("Niet in staat de rendering context te wissen (error: {0}).", Marshal.GetLastWin32Error()));
        RC = IntPtr.Zero;
      }
      else if (DC != IntPtr.Zero)
      {
        if (WGL.ReleaseDC(Window.Handle, DC) == 0)
          Fouten.Add(string.Format("Niet in staat de device context vrij te geven (error: {0}).", Marshal.GetLastWin32Error()));
        DC = IntPtr.Zero;
      }
      else if (Window.Handle != IntPtr.Zero)
      {
        try
        {
          Window.DestroyHandle();
        }
        catch (Exception ex)
        {
          Fouten.Add(string.Format("Niet in staat de window te wissen (exception: {0}).", ex.Message));
        }
        Window = null;
      }

      Exit(Window, DC, RC, Fouten);
    }

    /// <summary>
    /// Needs a current rendering context, as every value comes from glGetString. A missing version
    /// string adds two errors, one for the text and one for the number, because NaarVersienummer
    /// also returns null for null input.
    /// </summary>
    private static void BepaalInfo(out string Versie, out Version Versienummer, out string VersieSL, out Version VersienummerSL, out string Vendor, out string Renderer, out List<string> Extensions, List<string> Fouten)
    {
      // Versie
      Versie = GL.glGetStringAnsi(GL.GL_VERSION);
      if (Versie == null)
        Fouten.Add("Versie van OpenGL kon niet bepaald worden.");
      Versienummer = NaarVersienummer(Versie);
      if (Versienummer == null)
        Fouten.Add("Versienummer van OpenGL kon niet bepaald worden.");

      VersieSL = GL.glGetStringAnsi(GL.GL_SHADING_LANGUAGE_VERSION);
      if (VersieSL == null)
        Fouten.Add("Versie van SL kon niet bepaald worden.");
      VersienummerSL = NaarVersienummer(VersieSL);
      if (VersienummerSL == null)
        Fouten.Add("Versienummer van SL kon niet bepaald worden.");

      // Vendor
      Vendor = GL.glGetStringAnsi(GL.GL_VENDOR);
      if (Vendor == null)
        Fouten.Add("Vendor kon niet bepaald worden.");

      // Renderer
      Renderer = GL.glGetStringAnsi(GL.GL_RENDERER);
      if (Renderer == null)
        Fouten.Add("Renderer kon niet bepaald worden.");

      // Extensions
      Extensions = null;
      string extensions = GL.glGetStringAnsi(GL.GL_EXTENSIONS);
      if (extensions == null)
        Fouten.Add("Extensions konden niet bepaald worden.");
      else
        Extensions = new List<string>(extensions.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

      // Negeer eventuele fout
      GL.glGetError();
    }

    /// <summary>
    /// Parses only the first space-separated token: "4.6.0 Build 27" gives 4.6.0. Null, blank or
    /// unparsable text gives null, as does a single number such as "4", since Version needs at
    /// least two parts.
    /// </summary>
    private static Version NaarVersienummer(string Versietekst)
    {
      if (string.IsNullOrWhiteSpace(Versietekst))
        return null;

      // Haal een evt rommel na de versie eraf
      Versietekst = Versietekst.Trim();
      int idx = Versietekst.IndexOf(' ');
      if (idx != -1)
        Versietekst = Versietekst.Substring(0, idx);

      Version result;
      if (!Version.TryParse(Versietekst, out result))
        return null;
      return result;
    }

    /// <summary>
    /// Lists every pixel format of the DC, one line per format as "Index: n, " plus the descriptor
    /// text, and caches it; on failure the cached text is the joined error messages, so the result
    /// is never null. No format is set, so only the window and DC are needed.
    /// </summary>
    public static string GeefPixelFormatInfo()
    {
      if (mPixelFormatsCache == null)
      {
        // Initialisatie
        NativeWindow window;
        IntPtr dc;
        List<string> fouten = new List<string>();
        if (Init(out window, out dc, out fouten))
        {
          // Enumereer de formaten
          WGL.PIXELFORMATDESCRIPTOR pfd = new WGL.PIXELFORMATDESCRIPTOR(0, 0, 0, 0);
          int idx = 0;
          string resultaat = string.Empty;
          // The pre-increment starts at index 1; the loop ends at the first index
          // DescribePixelFormat rejects.
          while (WGL.DescribePixelFormat(dc, ++idx, ref pfd) != WGL.FALSE)
            resultaat += "Index: " + idx + ", " + pfd.ToString() + Environment.NewLine;

          // Afsluiten
          Exit(window, dc, IntPtr.Zero, fouten);

          mPixelFormatsCache = resultaat;
        }
        else
          mPixelFormatsCache = string.Join(Environment.NewLine, fouten);
      }

      return mPixelFormatsCache;
    }

    #endregion Private methoden

    #region Nested type: OpenGLInfo

    /// <summary>
    /// Values are set only by the constructors, and any of them may be null when the driver did not
    /// report it.
    /// </summary>
    public class OpenGLInfo
    {
      #region Opslag

      private List<string> mExtensions;

      private List<string> mFouten = new List<string>();

      private string mRenderer;

      private string mVendor;

      private Version mVersienummer;

      private Version mVersienummerSL;

      private string mVersie;

      private string mVersieSL;

      #endregion Opslag

      #region Publieke eigenschappen

      public Version Versienummer
      {
        get { return mVersienummer; }
      }

      public string Versie
      {
        get { return mVersie; }
      }

      public Version VersienummerSL
      {
        get { return mVersienummerSL; }
      }

      public string VersieSL
      {
        get { return mVersieSL; }
      }

      public string Vendor
      {
        get { return mVendor; }
      }

      public string Renderer
      {
        get { return mRenderer; }
      }

      public ReadOnlyCollection<string> Extensions
      {
        // A null list is shown as empty, so an empty collection can mean no extensions or
        // extensions that could not be read.
        get { return (mExtensions ?? new List<string>()).AsReadOnly(); }
      }

      public ReadOnlyCollection<string> Fouten
      {
        get { return mFouten.AsReadOnly(); }
      }

      public bool IsFoutOpgetreden
      {
        get { return mFouten.Count > 0; }
      }

      #endregion Publieke eigenschappen

      #region Constructor

      internal OpenGLInfo(Version Versienummer, string Versie, Version VersienummerSL, string VersieSL, string Vendor, string Renderer, List<string> Extensions, List<string> Fouten)
        : this(Fouten)
      {
        mVersienummer = Versienummer;
        mVersie = Versie;
        mVersienummerSL = VersienummerSL;
        mVersieSL = VersieSL;
        mVendor = Vendor;
        mRenderer = Renderer;
        mExtensions = Extensions;
      }

      /// <summary>
      /// The errors are copied into a list of its own, so later additions to the passed list do not
      /// show here.
      /// </summary>
      internal OpenGLInfo(List<string> Fouten)
      {
        mFouten.AddRange(Fouten);
      }

      #endregion Constructor

      #region Publieke methoden

      /// <summary>
      /// Trims the name and compares it exactly and case-sensitively; false when the extensions
      /// could not be read. The name must not be null.
      /// </summary>
      public bool IsExtensionOndersteund(string ExtensionNaam)
      {
        if (mExtensions == null)
          return false;
        return mExtensions.Contains(ExtensionNaam.Trim());
      }

      public override string ToString()
      {
        return ToString((string)null);
      }

      /// <summary>
      /// "B" gives version, vendor and renderer only; "V" gives the full text with one extension
      /// per line; any other value, null included, gives the full text with extensions separated by
      /// spaces. A missing value prints as N/A, and version 4.6.0 read from "4.6.0 Build 27" prints
      /// as "4.6.0 (4.6.0 Build 27)". Errors are not included.
      /// </summary>
      public string ToString(string Format)
      {
        // Format message
        bool beknopt = Format == "B";
        StringBuilder info = new StringBuilder();
        info.AppendFormat("OpenGL versie:{0}{1} ({2}){0}", Environment.NewLine, mVersienummer != null ? mVersienummer.ToString() : "N/A", mVersie ?? "N/A");
        if (!beknopt)
          info.AppendFormat("{0}OpenGL SL versie:{0}{1} ({2}){0}", Environment.NewLine, mVersienummerSL != null ? mVersienummerSL.ToString() : "N/A", mVersieSL ?? "N/A");
        info.AppendFormat("{0}Vendor:{0}{1}{0}", Environment.NewLine, mVendor ?? "N/A");
        info.AppendFormat("{0}Renderer:{0}{1}{0}", Environment.NewLine, mRenderer ?? "N/A");
        if (!beknopt)
        {
          info.AppendFormat("{0}Extensions:{0}", Environment.NewLine);
          if (mExtensions == null)
            info.AppendLine("N/A");
          else
          {
            string sep = Format == "V" ? Environment.NewLine : " ";
            info.Append(string.Join(sep, mExtensions));
            info.AppendLine();
          }
        }

        return info.ToString();
      }

      #endregion Publieke methoden
    }

    #endregion Nested type: OpenGLInfo
  }
}
