/*
 * Replaces the Windows calls that bind an OpenGL context to a window with GLX and Xlib calls under
 * the same names and return conventions, so calling code stays unchanged. A window handle serves
 * as its own device context. The window's X visual is looked up anew at each call from its
 * attributes and stands for the single pixel format 1, which DescribePixelFormat reports and
 * wglCreateContext uses to make a context. All calls share one X display connection that opens on
 * first use.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OpenGL
{
    /// <summary>
    /// De aanroepen van de 3D-code om een OpenGL-context aan een venster te koppelen (wgl, gdi32 en
    /// user32 onder Windows), hier over GLX van Mesa (libGL.so.1) en Xlib (libX11.so.6): onder Mono is de
    /// handle van een venster een X-venster, en dat is ook de "device context". Het pixelformaat is het
    /// visual van het venster (formaat 1); een context wordt met dat visual gemaakt.
    /// </summary>
    internal abstract class WGL
    {
        const string GLX = "libGL.so.1";
        const string X11 = "libX11.so.6";

        public const int FALSE = 0;
        /// <summary>
        /// The flags are bits combined with |: window drawing, OpenGL support and double buffering
        /// give 0x04 | 0x20 | 0x01 = 0x25, which ToString prints as Flags: 0x25.
        /// </summary>
        public const uint cPFD_DOUBLEBUFFER = PIXELFORMATDESCRIPTORFlags.PFD_DOUBLEBUFFER;
        public const uint cPFD_DRAW_TO_WINDOW = PIXELFORMATDESCRIPTORFlags.PFD_DRAW_TO_WINDOW;
        public const uint cPFD_SUPPORT_OPENGL = PIXELFORMATDESCRIPTORFlags.PFD_SUPPORT_OPENGL;
        /// <summary>
        /// SetWindowPos tests only SWP_NOSIZE and SWP_NOMOVE; the other flags are accepted and have
        /// no effect.
        /// </summary>
        public const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_NOREDRAW = 0x0008, SWP_NOACTIVATE = 0x0010, SWP_NOCOPYBITS = 0x0100;

        public static class PIXELFORMATDESCRIPTORFlags
        {
            public const uint PFD_DOUBLEBUFFER = 0x01, PFD_DRAW_TO_WINDOW = 0x04, PFD_SUPPORT_OPENGL = 0x20;
        }

        /// <summary>
        /// Holds only the fields this code fills; the constructor sets RGBA and the main plane, and
        /// DescribePixelFormat overrides the pixel type afterwards.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PIXELFORMATDESCRIPTOR
        {
            public enum ePixelType : byte { PFD_TYPE_RGBA = 0, PFD_TYPE_COLORINDEX = 1 }
            public enum eLayerType : byte { PFD_MAIN_PLANE = 0 }

            public uint dwFlags;
            public byte iPixelType, cColorBits, cAlphaBits, cDepthBits, iLayerType;

            public PIXELFORMATDESCRIPTOR(uint Flags, byte ColorBits, byte AlphaBits, byte DepthBits)
            {
                dwFlags = Flags;
                iPixelType = (byte)ePixelType.PFD_TYPE_RGBA;
                cColorBits = ColorBits;
                cAlphaBits = AlphaBits;
                cDepthBits = DepthBits;
                iLayerType = (byte)eLayerType.PFD_MAIN_PLANE;
            }

            public override string ToString()
            {
                return string.Format("Flags: 0x{0:X}, Type: {1}, Color: {2}, Alpha: {3}, Depth: {4}", dwFlags, (ePixelType)iPixelType, cColorBits, cAlphaBits, cDepthBits);
            }
        }

        private static IntPtr mDisplay;

        private static IntPtr Display
        {
            get
            {
                // A null name opens the default display; if that fails the field stays zero and
                // the next access tries again.
                if (mDisplay == IntPtr.Zero)
                    mDisplay = XOpenDisplay(IntPtr.Zero);
                return mDisplay;
            }
        }

        /// <summary>
        /// The X window handle doubles as the device context; it is zero when no display can be
        /// opened, so callers see the usual failure value.
        /// </summary>
        public static IntPtr GetDC(IntPtr hWnd) { return Display == IntPtr.Zero ? IntPtr.Zero : hWnd; }
        /// <summary>
        /// Nothing is held per device context, so releasing only reports 1 for a non-zero one and 0
        /// otherwise.
        /// </summary>
        public static int ReleaseDC(IntPtr hWnd, IntPtr hDC) { return hDC != IntPtr.Zero ? 1 : 0; }

        /// <summary>
        /// Het visual van het venster, of nul als het geen OpenGL kent.
        /// </summary>
        private static IntPtr GeefVisual(IntPtr hDC)
        {
            // Unmanaged buffers for the window attributes and a visual-info template, freed in
            // finally on every path.
            IntPtr Attributen = Marshal.AllocHGlobal(256), Sjabloon = Marshal.AllocHGlobal(128);
            try
            {
                if (XGetWindowAttributes(Display, hDC, Attributen) == 0) return IntPtr.Zero;
                // The pointer at 3 * IntPtr.Size in the attributes is passed to
                // XVisualIDFromVisual as the window's visual; its ID goes into the template field
                // after the first pointer, which VisualIDMask compares.
                Marshal.WriteIntPtr(Sjabloon, IntPtr.Size, XVisualIDFromVisual(Marshal.ReadIntPtr(Attributen, 3 * IntPtr.Size)));
                IntPtr Visual = XGetVisualInfo(Display, 1 /* VisualIDMask */, Sjabloon, out int Aantal);
                // The visual list is returned only when it supports GL, and the caller frees it
                // with XFree.
                return Visual != IntPtr.Zero && Config(Visual, 1 /* GLX_USE_GL */) == 1 ? Visual : IntPtr.Zero;
            }
            finally
            {
                Marshal.FreeHGlobal(Attributen);
                Marshal.FreeHGlobal(Sjabloon);
            }
        }

        private static int Config(IntPtr Visual, int Attribuut)
        {
            // glXGetConfig returns zero on success, so a failed query yields 0, which callers read
            // as unsupported or as zero bits.
            return glXGetConfig(Display, Visual, Attribuut, out int Waarde) == 0 ? Waarde : 0;
        }

        public static int DescribePixelFormat(IntPtr hDC, int iPixelFormat, ref PIXELFORMATDESCRIPTOR ppfd)
        {
            // Only format 1, the window's own visual, exists; any other number, or a window
            // without a GL visual, returns 0.
            IntPtr Visual = iPixelFormat == 1 ? GeefVisual(hDC) : IntPtr.Zero;
            if (Visual == IntPtr.Zero) return 0;
            // Bit counts are truncated to bytes, and the double-buffer flag is set when attribute
            // 5 reads 1.
            ppfd = new PIXELFORMATDESCRIPTOR(cPFD_DRAW_TO_WINDOW | cPFD_SUPPORT_OPENGL | (Config(Visual, 5) == 1 ? cPFD_DOUBLEBUFFER : 0),
                (byte)Config(Visual, 2 /* GLX_BUFFER_SIZE */), (byte)Config(Visual, 11 /* GLX_ALPHA_SIZE */), (byte)Config(Visual, 12 /* GLX_DEPTH_SIZE */));
            ppfd.iPixelType = (byte)(Config(Visual, 4 /* GLX_RGBA */) == 1 ? PIXELFORMATDESCRIPTOR.ePixelType.PFD_TYPE_RGBA : PIXELFORMATDESCRIPTOR.ePixelType.PFD_TYPE_COLORINDEX);
            XFree(Visual);
            return 1;
        }

        /// <summary>
        /// ppfd is not read: the only candidate is format 1, returned when the window's visual
        /// supports GL, else 0.
        /// </summary>
        public static int ChoosePixelFormat(IntPtr hDC, ref PIXELFORMATDESCRIPTOR ppfd)
        {
            PIXELFORMATDESCRIPTOR Formaat = new PIXELFORMATDESCRIPTOR();
            return DescribePixelFormat(hDC, 1, ref Formaat);
        }

        /// <summary>
        /// Nothing is set on X; only format 1 is accepted.
        /// </summary>
        public static uint SetPixelFormat(IntPtr hDC, int iPixelFormat, ref PIXELFORMATDESCRIPTOR ppfd)
        {
            return iPixelFormat == 1 ? 1u : 0u;
        }

        public static IntPtr wglCreateContext(IntPtr hDC)
        {
            IntPtr Visual = GeefVisual(hDC);
            if (Visual == IntPtr.Zero) return IntPtr.Zero;
            // Direct rendering with no shared context; the visual list is freed after use.
            IntPtr RC = glXCreateContext(Display, Visual, IntPtr.Zero, 1);
            XFree(Visual);
            return RC;
        }

        public static int wglMakeCurrent(IntPtr hDC, IntPtr hRC)
        {
            // A zero context also passes no drawable, which releases the current context; returns
            // 0 when there is no display.
            return Display == IntPtr.Zero ? 0 : glXMakeCurrent(Display, hRC == IntPtr.Zero ? IntPtr.Zero : hDC, hRC);
        }

        public static int wglDeleteContext(IntPtr hRC)
        {
            if (hRC == IntPtr.Zero) return 0;
            glXDestroyContext(Display, hRC);
            return 1;
        }

        public static IntPtr wglGetCurrentContext() { return glXGetCurrentContext(); }

        public static int SwapBuffers(IntPtr hDC)
        {
            glXSwapBuffers(Display, hDC);
            return 1;
        }

        /// <summary>
        /// De functies worden rechtstreeks uit libGL gehaald; er zijn geen adressen per context te vergeten.
        /// </summary>
        public static void PurgeProcAddresses(IntPtr hRC) { }

        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
        {
            // Sizes are clamped to at least 1 because X does not accept a zero width or height,
            // and the insert-after handle is ignored; XFlush sends the requests at once.
            if ((uFlags & SWP_NOSIZE) == 0) XResizeWindow(Display, hWnd, (uint)Math.Max(cx, 1), (uint)Math.Max(cy, 1));
            if ((uFlags & SWP_NOMOVE) == 0) XMoveWindow(Display, hWnd, X, Y);
            XFlush(Display);
            return true;
        }

        /// <summary>
        /// Hoog bit gezet als de toets ingedrukt is; X maakt voor Ctrl en Shift geen onderscheid tussen links en rechts.
        /// </summary>
        public static short GetKeyState(int nVirtKey)
        {
            // Only Ctrl, Shift and Alt are known, from Control.ModifierKeys, and every other key
            // reads as up. For example, LControlKey while either Ctrl is held gives 0x8000, which
            // as a short is -32768, so a test for a negative value sees the key pressed.
            Keys Toets = (Keys)nVirtKey, Gedrukt = Control.ModifierKeys;
            bool Neer = Toets == Keys.LControlKey || Toets == Keys.RControlKey || Toets == Keys.ControlKey ? (Gedrukt & Keys.Control) != 0
                : Toets == Keys.LShiftKey || Toets == Keys.RShiftKey || Toets == Keys.ShiftKey ? (Gedrukt & Keys.Shift) != 0
                : (Toets == Keys.Menu || Toets == Keys.LMenu || Toets == Keys.RMenu) && (Gedrukt & Keys.Alt) != 0;
            return (short)(Neer ? 0x8000 : 0);
        }

        [DllImport(X11)] static extern IntPtr XOpenDisplay(IntPtr display_name);
        [DllImport(X11)] static extern int XGetWindowAttributes(IntPtr display, IntPtr w, IntPtr window_attributes);
        [DllImport(X11)] static extern IntPtr XVisualIDFromVisual(IntPtr visual);
        [DllImport(X11)] static extern IntPtr XGetVisualInfo(IntPtr display, long vinfo_mask, IntPtr vinfo_template, out int nitems);
        [DllImport(X11)] static extern int XFree(IntPtr data);
        [DllImport(X11)] static extern int XResizeWindow(IntPtr display, IntPtr w, uint width, uint height);
        [DllImport(X11)] static extern int XMoveWindow(IntPtr display, IntPtr w, int x, int y);
        [DllImport(X11)] static extern int XFlush(IntPtr display);
        [DllImport(GLX)] static extern int glXGetConfig(IntPtr dpy, IntPtr vis, int attrib, out int value);
        [DllImport(GLX)] static extern IntPtr glXCreateContext(IntPtr dpy, IntPtr vis, IntPtr shareList, int direct);
        [DllImport(GLX)] static extern int glXMakeCurrent(IntPtr dpy, IntPtr drawable, IntPtr ctx);
        [DllImport(GLX)] static extern void glXDestroyContext(IntPtr dpy, IntPtr ctx);
        [DllImport(GLX)] static extern IntPtr glXGetCurrentContext();
        [DllImport(GLX)] static extern void glXSwapBuffers(IntPtr dpy, IntPtr drawable);
    }

    /// <summary>Vensterstijlen (CreateParams.Style) van de hulpvensters.</summary>
    [Flags]
    internal enum WindowStyles : uint
    {
        WS_POPUP = 0x80000000,
        WS_CLIPSIBLINGS = 0x04000000,
        WS_CLIPCHILDREN = 0x02000000
    }

    /// <summary>Klassestijlen (CreateParams.ClassStyle) van de hulpvensters.</summary>
    [Flags]
    internal enum ClassStyleFlags : uint
    {
        CS_VREDRAW = 0x0001,
        CS_HREDRAW = 0x0002,
        CS_OWNDC = 0x0020
    }
}
