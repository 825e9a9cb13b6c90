/*
 * Renders 3D models off screen with OpenGL and returns each frame as a GDI+ bitmap. The
 * constructor creates services and calls Initieer, which builds a hidden popup window, gets its
 * device context, sets a pixel format, makes a rendering context current and passes both to
 * Diensten. ToonModel then has Afbeeldingen generate its images and Teken clear, draw the scene
 * and read the pixels back. Selection and ghost id sets are held as private copies and pushed to
 * Afbeeldingen on each change. A static switch, captured once per instance, disables all of this:
 * getters return fresh defaults, setters do nothing and ToonModel draws a GDI notice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using OpenGL;

using Afbeelden3D;
using BelvoRia;
using DhGeometrie;
using TorleVel;
using FenleRex;

namespace Dh3DMapper
{
    public class Dh3DMapper : IDisposable, IFenleRexMapperViewer3D
    {
        #region constanten
        /// <summary>
        /// Lower bound for width and height; both setters clamp with Math.Max, so 0 or -5 becomes
        /// 1.
        /// </summary>
        private const        int             cMinAfmeting            = 1;

        /// <summary>
        /// Window class style flags passed through CreateParams.ClassStyle; CS_OWNDC gives the
        /// window its own device context, which keeps the DC from GetDC valid for the rendering
        /// context until ReleaseDC in Deinitieer.
        /// </summary>
        private const        int             CS_VREDRAW              = 0x0001;
        private const        int             CS_HREDRAW              = 0x0002;
        private const        int             CS_OWNDC                = 0x0020;

        /// <summary>
        /// unchecked is needed because 0x80000000 is larger than int.MaxValue; as an int this value
        /// is negative.
        /// </summary>
        private const        int             WS_POPUP                = unchecked((int)0x80000000);
        private const        int             WS_CLIPSIBLINGS         = 0x04000000;
        private const        int             WS_CLIPCHILDREN         = 0x02000000;
        #endregion

        #region aggregatieklassen
        /// <summary>
        /// Process-wide switch that each constructor reads only once, so changing it later does not
        /// affect mappers that already exist.
        /// </summary>
        private static       bool            mBuitenWerkingStellen   = false;
        /// <summary>
        /// Hidden window whose handle supplies the device context; it is null before Initieer and
        /// after Deinitieer, and Handle turns null into IntPtr.Zero.
        /// </summary>
        private              NativeWindow    mWindow                 = null;
        /// <summary>
        /// Index from Diensten.KiesPixelFormat, later handed to SetPixelFormat.
        /// </summary>
        private              int             mPixelFormatIndex       = 0;
        private              bool            mToonOrientatie         = false;
        private              bool            mToonAssen              = false;
        /// <summary>
        /// Snapshot of the static switch. In this mode mModelAfbeeldingen and mViewportDiensten
        /// stay null, so every member that uses them checks this flag first.
        /// </summary>
        private readonly     bool            mIsBuitenWerkingGesteld = false;
        /// <summary>
        /// OpenGL names of the offscreen framebuffer and its renderbuffers; only MaakRenderFBO
        /// fills them, in OpenGL33 mode. They are deleted and recreated on resize and deleted in
        /// Deinitieer.
        /// </summary>
        private              uint[]          mFramebufferNaam        = null;
        private              uint[]          mRenderbufferNamen      = null;
        private readonly     Afbeeldingen    mModelAfbeeldingen      = null;
        private readonly     Diensten        mViewportDiensten       = null;
        /// <summary>
        /// Makes the release work in Dispose run at most once.
        /// </summary>
        private              bool            mDisposed               = false;
        #endregion

        #region API
        #region attributen
        public  static       bool            BuitenWerkingStellen
        {
            get { return mBuitenWerkingStellen;  }
            set { mBuitenWerkingStellen = value; }
        }
        #endregion

        #region properties
        /// <summary>
        /// The setter clamps the value and reacts only to a real change; new Dh3DMapper(0, 300)
        /// gives width 1. When not disabled, the change is sent on through OnAfmetingenVeranderd.
        /// </summary>
        public int Breedte
        {
            get { return mBreedte; }

            set
            {
                value = Math.Max(value, cMinAfmeting);

                if (mBreedte != value)
                {
                    mBreedte = value;

                    if (!IsBuitenWerkingGesteld)
                    {
                        OnAfmetingenVeranderd();
                    }
                }
            }
        }

        /// <summary>
        /// Same behaviour as Breedte; setting width and then height calls OnAfmetingenVeranderd
        /// twice, so in OpenGL33 mode the framebuffer is rebuilt twice.
        /// </summary>
        public int Hoogte
        {
            get { return mHoogte; }

            set
            {
                value = Math.Max(value, cMinAfmeting);

                if (mHoogte != value)
                {
                    mHoogte = value;

                    if (!IsBuitenWerkingGesteld)
                    {
                        OnAfmetingenVeranderd();
                    }
                }
            }
        }

        private IntPtr                                          Handle
        {
            get { return ((mWindow == null) ? IntPtr.Zero : mWindow.Handle); }
        }

        /// <summary>
        /// Maps to slot 0 of Modellen. Setting null or an empty collection removes that slot, and
        /// any later models move up to index 0. Any other value replaces slot 0, or adds it if the
        /// list is empty.
        /// </summary>
        public ICollection<DhGeElement>                         Model
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return null;
                }

                if (mModelAfbeeldingen.Modellen.Count > 0)
                {
                    return mModelAfbeeldingen.Modellen[0].Model;
                }

                return null;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                if (value == null || value.Count == 0)
                {
                    if (mModelAfbeeldingen.Modellen.Count > 0)
                    {
                        mModelAfbeeldingen.Modellen.RemoveAt(0);
                    }
                }
                else
                {
                    // A DhGe3DModel goes to its own DeelModel constructor overload; any other
                    // collection uses the general one.
                    DeelModel       NieuwDeelModel  = ((value is DhGe3DModel) ? new DeelModel(value as DhGe3DModel)
                                                                              : new DeelModel(value));

                    if (mModelAfbeeldingen.Modellen.Count > 0)
                    {
                        mModelAfbeeldingen.Modellen[0] = NieuwDeelModel;
                    }
                    else
                    {
                        mModelAfbeeldingen.Modellen.Add(NieuwDeelModel);
                    }
                }
            }
        }

        /// <summary>
        /// In disabled mode each call returns a new empty list, so anything added to it is lost.
        /// </summary>
        public INonNullList<DeelModel>                          Modellen
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return new ObservableNonNullList<DeelModel>();
                }

                return mModelAfbeeldingen.Modellen;
            }
        }

        /// <summary>
        /// Like the pass-through properties that follow, it reads and writes mModelAfbeeldingen
        /// directly; in disabled mode the getter returns a new default and the setter ignores the
        /// value.
        /// </summary>
        public DhGeDefinities                                   AfbeeldDefinities
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return new DhGeDefinities();
                }

                return mModelAfbeeldingen.AfbeeldDefinities;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.AfbeeldDefinities = value;
            }
        }

        public int                                              Schaal
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return 0;
                }

                return mModelAfbeeldingen.Schaal;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.Schaal = value;
            }
        }

        public DhGeLaag[]                                       Lagen
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return new DhGeLaag[0];
                }

                return mModelAfbeeldingen.Lagen;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.Lagen = value;
            }
        }

        public bool                                             LagenOmgekeerd
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return false;
                }

                return mModelAfbeeldingen.LagenOmgekeerd;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.LagenOmgekeerd = value;
            }
        }

        public string[]                                         Paden
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return new string[0];
                }

                return mModelAfbeeldingen.Paden;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.Paden = value;
            }
        }

        /// <summary>
        /// The getter returns a copy from GeefSelectie, so callers that change the returned set do
        /// not change the stored selection.
        /// </summary>
        public DhGeObjectIds                                    Selectie
        {
            get { return ((IsBuitenWerkingGesteld) ? new DhGeObjectIds() : GeefSelectie()); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                ZetSelectie(value);
            }
        }

        /// <summary>
        /// Works like Selectie, but the setter also tells the viewport services that filtering
        /// changed.
        /// </summary>
        public DhGeObjectIds                                    Schimmen
        {
            get { return ((IsBuitenWerkingGesteld) ? new DhGeObjectIds() : GeefSchimmen()); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                ZetSchimmen(value);
            }
        }

        public  bool                                            ToonOrientatie
        {
            get { return ((IsBuitenWerkingGesteld) ? false : mToonOrientatie); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mToonOrientatie = value;
            }
        }

        public  bool                                            ToonAssen
        {
            get { return ((IsBuitenWerkingGesteld) ? false : mToonAssen); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mToonAssen = value;
            }
        }

        /// <summary>
        /// In disabled mode each read creates a new FirmamentCamera, so settings made on it have no
        /// effect.
        /// </summary>
        public  Camera                                          Camera
        {
            get { return ((IsBuitenWerkingGesteld) ? new FirmamentCamera() : mViewportDiensten.Camera); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mViewportDiensten.Camera = value;
            }
        }

        public  Belichting                                      Belichting
        {
            get { return ((IsBuitenWerkingGesteld) ? new Belichting() : mViewportDiensten.Belichting); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mViewportDiensten.Belichting = value;
            }
        }

        public  INonNullList<Lamp>                              Lampen
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return new ObservableNonNullList<Lamp>();
                }

                return mViewportDiensten.Lampen;
            }
        }

        public  Hemel                                           Hemel
        {
            // Read-only; in disabled mode it returns the shared BelvoRia.Hemel.Inactief instance.
            get { return ((IsBuitenWerkingGesteld) ? BelvoRia.Hemel.Inactief : mViewportDiensten.Hemel); }
        }

        public  double                                          YAsTovNoord
        {
            get { return ((IsBuitenWerkingGesteld) ? 0.0 : mViewportDiensten.YAsTovNoord); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mViewportDiensten.YAsTovNoord = value;
            }
        }

        public  ElementFilters                                  ElementFilter
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    // The zero value of the flags enum, meaning no element types at all.
                    return (ElementFilters)0;
                }

                return mModelAfbeeldingen.ElementFilter;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.ElementFilter = value;
            }
        }

        public  WeergaveFilters                                 WeergaveFilter
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return (WeergaveFilters)0;
                }

                return mModelAfbeeldingen.WeergaveFilter;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.WeergaveFilter = value;
            }
        }

        public  GedragFilters                                   GedragFilter
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return (GedragFilters)0;
                }

                return mModelAfbeeldingen.GedragFilter;
            }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.GedragFilter = value;
            }
        }

        /// <summary>
        /// In disabled mode this gives an empty read-only list instead of the supported element
        /// types.
        /// </summary>
        public  ReadOnlyCollection<ElementFilters>              OndersteundeElementTypen
        {
            get
            {
                if (IsBuitenWerkingGesteld)
                {
                    return new List<ElementFilters>().AsReadOnly();
                }

                return mModelAfbeeldingen.cOndersteundeElementTypen;
            }
        }

        /// <summary>
        /// The backing field is written even in disabled mode, because ToonModel's GDI fallback
        /// paints with this colour.
        /// </summary>
        public  Color                                           AchtergrondKleur
        {
            get { return mAchtergrondKleur; }

            set
            {
                // Alpha is forced to 255, so Color.FromArgb(0, 10, 20, 30) is stored as the opaque
                // (255, 10, 20, 30).
                mAchtergrondKleur  = Color.FromArgb(255, value);

                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.AchtergrondKleur = value;

                // The clear colour is state of the rendering context, so that context must be
                // current before glClearColor. Initieer relies on this by assigning the property
                // again once the context exists.
                mViewportDiensten.ActiveerRC();

                // Byte channels are scaled to the 0 to 1 range OpenGL expects; R = 128 becomes
                // about 0.502.
                GL.glClearColor(mAchtergrondKleur.R / 255.0f,
                                mAchtergrondKleur.G / 255.0f, 
                                mAchtergrondKleur.B / 255.0f,
                                1.0f);
            }
        }

        public  Color                                           HulpKleur
        {
            get { return ((IsBuitenWerkingGesteld) ? Color.Empty : mModelAfbeeldingen.HulpKleur); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.HulpKleur = value;
            }
        }

        public  Color                                           SchimKleur
        {
            get { return ((IsBuitenWerkingGesteld) ? Color.Empty : mModelAfbeeldingen.SchimKleur); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.SchimKleur = value;
            }
        }

        public  Color                                           SelectieKleur
        {
            get { return ((IsBuitenWerkingGesteld) ? Color.Empty : mModelAfbeeldingen.SelectieKleur); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.SelectieKleur = value;
            }
        }

        public  bool                                            SelectiePerElement
        {
            get { return ((IsBuitenWerkingGesteld) ? false : mModelAfbeeldingen.SelectiePerElement); }

            set
            {
                if (IsBuitenWerkingGesteld)
                {
                    return;
                }

                mModelAfbeeldingen.SelectiePerElement = value;
            }
        }

        /// <summary>
        /// Wraps the global Debug.ActiefAssertieNiveau, so it is shared by every instance and is
        /// not blocked in disabled mode.
        /// </summary>
        public  Debug.AssertieNiveau                            AssertieNiveau
        {
            get { return Debug.ActiefAssertieNiveau;  }
            set { Debug.ActiefAssertieNiveau = value; }
        }

        public  bool                                            IsBuitenWerkingGesteld
        {
            get { return mIsBuitenWerkingGesteld; }
        }
        #endregion

        #region velden (alfabetische volgorde)
        private int                 mBreedte                        = cMinAfmeting;
        private int                 mHoogte                         = cMinAfmeting;
        private Color               mAchtergrondKleur               = Color.Black;
        private DhGeObjectIds       mObjectenGeselecteerd           = new DhGeObjectIds();
        private DhGeObjectIds       mObjectenSchimmig               = new DhGeObjectIds();
        #endregion

        #region constructor/destructor
        /// <summary>
        /// Uses a default 512 by 512 surface.
        /// </summary>
        public Dh3DMapper()
            : this(512, 512)
        {}

        public Dh3DMapper(int Breedte, int Hoogte)
        {
            mIsBuitenWerkingGesteld = BuitenWerkingStellen;

            // Only the sizes are stored here; the setters skip OnAfmetingenVeranderd because the
            // disabled flag is already set.
            if (IsBuitenWerkingGesteld)
            {
                this.Breedte = Breedte;
                this.Hoogte  = Hoogte;
            }
            else
            {
                // The services must exist before the sizes are set, because the size setters write
                // into mViewportDiensten. Initieer then uses the final Breedte and Hoogte for the
                // window and the viewport.
                mModelAfbeeldingen  = new Afbeeldingen(Afbeeldingen.AfbeeldModi.Default);
                mViewportDiensten   = new Diensten(mModelAfbeeldingen);

                this.Breedte = Breedte;
                this.Hoogte  = Hoogte;

                Initieer();

                // Subscribed only after Initieer succeeds; from then on every model change clears
                // the selection.
                mModelAfbeeldingen.ModelVeranderd += ModelAfbeeldingen_ModelVeranderd;
            }
        }

        /// <summary>
        /// This instance's context is made current first, so the OpenGL deletions in the services
        /// and in Deinitieer act on it. DC and RC are read before the services are disposed,
        /// because Deinitieer still needs them afterwards. A disabled instance has nothing to
        /// release.
        /// </summary>
        public void Dispose()
        {
            if (!mDisposed && !IsBuitenWerkingGesteld)
            {
                mViewportDiensten.ActiveerRC();

                IntPtr  DC = mViewportDiensten.DC,
                        RC = mViewportDiensten.RC;

                mViewportDiensten.Dispose();
                mModelAfbeeldingen.Dispose();

                Deinitieer(DC, RC);

                mDisposed = true;

                GC.SuppressFinalize(this);
            }
        }
        #endregion

        #region methoden (alfabetische volgorde)
        /// <summary>
        /// Empties the stored selection and pushes it, so ids from the old model do not stay
        /// selected. The ghost set is left as it is.
        /// </summary>
        private void ModelAfbeeldingen_ModelVeranderd(object sender, EventArgs e)
        {
            mObjectenGeselecteerd.Clear();

            mModelAfbeeldingen.ZetSelectie(mObjectenGeselecteerd);
        }

        /// <summary>
        /// Clearing the lowest set bit leaves zero only for powers of two: 8 &amp; 7 = 0 gives
        /// true, 6 &amp; 5 = 4 gives false. For 0, Waarde - 1 wraps to 0xFFFFFFFF and 0 &amp; that
        /// is 0, so 0 also returns true.
        /// </summary>
        public static bool      IsMachtVanTwee                  (uint Waarde)
        {
            return ((Waarde & (Waarde - 1)) == 0);
        }

        /// <summary>
        /// Copies the highest set bit of Waarde - 1 into every lower bit, then adds one. For 100:
        /// 99 = 1100011b, which spreads to 127, so the result is 128. An exact power such as 64
        /// gives 63, then 64. 0 wraps to 0xFFFFFFFF and returns 0, and so does any value above
        /// 2^31.
        /// </summary>
        public static uint      GeefEerstvolgendeMachtVanTwee   (uint Waarde)
        {
            Waarde--;

            // i takes the values 1, 2, 4, 8 and 16, which is enough to fill all 32 bits below the
            // top one.
            for (int i = 1; i < sizeof(uint) * 8; i <<= 1)
            {
                Waarde |= (Waarde >> i);
            }

            return ++Waarde;
        }

        /// <summary>
        /// The bitmap is always a new object owned by the caller. In normal mode it is null if no
        /// rendering context exists, because Teken returns early.
        /// </summary>
        public void             ToonModel(out Bitmap NieuweBitmap)
        {
            if (IsBuitenWerkingGesteld)
            {
                NieuweBitmap = new Bitmap(Breedte, Hoogte, PixelFormat.Format24bppRgb);

                using (Graphics Gfx = Graphics.FromImage(NieuweBitmap))
                {
                    Diensten.TekenBuitenWerkingGesteldMeldingGDI(Gfx, new Rectangle(Point.Empty, NieuweBitmap.Size), AchtergrondKleur);
                }
            }
            else
            {
                GenereerAfbeeldingen();
                Teken(out NieuweBitmap);
            }
        }

        /// <summary>
        /// OpenGL work happens only when both the window and the context exist. During
        /// construction, before Initieer, only the service sizes are updated. OpenGL33 mode needs a
        /// new framebuffer at the new size. Other non-Default modes resize the hidden window so its
        /// own surface matches. Default mode changes only the viewport.
        /// </summary>
        private void    OnAfmetingenVeranderd()
        {
            mViewportDiensten.Breedte = Breedte;
            mViewportDiensten.Hoogte  = Hoogte;

            if (Handle != IntPtr.Zero && mViewportDiensten.RC != IntPtr.Zero)
            {
                mViewportDiensten.ActiveerRC();

                if (mModelAfbeeldingen.AfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33)
                {
                    // Wis framebuffer en renderbuffers
                    GL.glBindFramebuffer(GL.GL_FRAMEBUFFER,  0);
                    // Unbinding before deleting keeps the context from holding the deleted objects
                    // as its current bindings.
                    GL.glBindRenderbuffer(GL.GL_RENDERBUFFER, 0);
                    GL.glDeleteRenderbuffers(mRenderbufferNamen);
                    GL.glDeleteFramebuffers(mFramebufferNaam);

                    // Maak nieuwe framebuffer voor hardwarematig renderen
                    Diensten.MaakRenderFBO(Breedte, Hoogte, out mFramebufferNaam, out mRenderbufferNamen);
                }
                else if (mModelAfbeeldingen.AfbeeldModus != Afbeeldingen.AfbeeldModi.Default)
                {
                    // The flags keep the position, z-order and activation unchanged and suppress
                    // redraw, so only the size changes.
                    WGL.SetWindowPos(Handle, IntPtr.Zero, 0, 0, Breedte, Hoogte, WGL.SWP_NOMOVE |
                                                                                 WGL.SWP_NOZORDER |
                                                                                 WGL.SWP_NOREDRAW |
                                                                                 WGL.SWP_NOACTIVATE |
                                                                                 WGL.SWP_NOCOPYBITS);
                }

                // The viewport has to match the new size, or the drawing would cover only part of
                // the bitmap that is read back.
                GL.glViewport(0, 0, Breedte, Hoogte);
            }
        }

        /// <summary>
        /// The drawing order matters: clear, decor first as the background, optional axes, the
        /// model at the camera's zoom scale, and the orientation indicator last so it lies on top.
        /// The frame is then read back from the current framebuffer.
        /// </summary>
        private void    Teken(out Bitmap NieuweBitmap)
        {
            NieuweBitmap = null;

            if (mViewportDiensten.RC == IntPtr.Zero)
            {
                return;
            }

            mViewportDiensten.ActiveerRC();

            // Wis het renderoppervlak
            GL.glClear(GL.GL_COLOR_BUFFER_BIT | GL.GL_DEPTH_BUFFER_BIT);

            // Teken het decor
            mViewportDiensten.TekenDecor();

            if (ToonAssen)
            {
                mViewportDiensten.TekenAssen();
            }

            // Teken het model
            mModelAfbeeldingen.Teken(mViewportDiensten.Camera.ZoomSchaal);

            if (ToonOrientatie)
            {
                mViewportDiensten.TekenOrientatie();
            }

            // Format24bppRgb stores each pixel as blue, green, red bytes, which matches the
            // GL_BGR_EXT and unsigned byte request below, so the pixels are copied straight in.
            Bitmap  Plaatje = new Bitmap(Breedte, Hoogte, PixelFormat.Format24bppRgb);
            BitmapData      DpBelang = Plaatje.LockBits(new Rectangle(0, 0, Breedte, Hoogte),
                                                        ImageLockMode.WriteOnly,
                                                        Plaatje.PixelFormat);

            // With OpenGL's default pack alignment of 4, each row is padded like GDI+'s Stride:
            // width 5 gives 15 bytes padded to 16.
            GL.glReadPixels( 0, 0, Breedte, Hoogte, GL.GL_BGR_EXT, GL.GL_UNSIGNED_BYTE, DpBelang.Scan0);

            Plaatje.UnlockBits(DpBelang);
            // OpenGL returns the bottom row first. Rotate180FlipX is the same as a vertical flip,
            // which puts the top row first as GDI+ expects.
            Plaatje.RotateFlip(RotateFlipType.Rotate180FlipX);

            NieuweBitmap = Plaatje;
        }

        /// <summary>
        /// Generation runs with this context current, using the current selection and ghost sets.
        /// The services are notified only when Genereer returns zero or more.
        /// </summary>
        private void    GenereerAfbeeldingen()
        {
            mViewportDiensten.ActiveerRC();

            if (mModelAfbeeldingen.Genereer(mObjectenGeselecteerd,
                                            mObjectenSchimmig) >= 0)
            {
                mViewportDiensten.OnAfbeeldingenGegenereerd();
            }
        }

        private void    Initieer()
        {
        #region setup winproper
            // Describes a borderless popup window at the current size; it is never shown and only
            // provides a drawing surface.
            CreateParams    ParamsCreatie = new CreateParams();

            ParamsCreatie.ClassName  = null;
            ParamsCreatie.Caption    = string.Empty;    // Mono (X11) geeft een venster altijd een titel.
            ParamsCreatie.ClassStyle = CS_OWNDC | CS_HREDRAW | CS_VREDRAW;
            ParamsCreatie.Style      = WS_CLIPSIBLINGS | WS_CLIPCHILDREN |  // Voor het OpenGL-window.
                                       WS_POPUP;
            ParamsCreatie.ExStyle    = 0;
            ParamsCreatie.X          = 0;      // Uitlijnings-x.
            ParamsCreatie.Y          = 0;      // Uitlijnings-y.
            ParamsCreatie.Width      = Breedte;
            ParamsCreatie.Height     = Hoogte;
        #endregion

            try
            {
                // Only the message of the inner exception is kept in the new exception.
                mWindow = new NativeWindow();
                mWindow.CreateHandle(ParamsCreatie);
            }
            catch (Exception Error)
            {
                throw new Exception(String.Format("Niet in staat een window te maken (exception: {0})",
                                                                                     Error.Message));
            }

            // A zero handle without an exception is also treated as failure and reported with the
            // last Win32 error code.
            if (Handle == IntPtr.Zero)
            {
                throw new Exception(String.Format("Niet in staat een window te maken (error: {0})",
                                                                                     Marshal.GetLastWin32Error()));
            }

            // Because of CS_OWNDC this DC belongs to the window and stays in use until ReleaseDC
            // in Deinitieer.
            IntPtr  DC  = WGL.GetDC(Handle);          // De actieve device context.

            if (DC == IntPtr.Zero)
            {
                throw new Exception(String.Format("Niet in staat een device context te maken (error: {0})",
                                                                                     Marshal.GetLastWin32Error()));
            }

            // Any context that is current on this thread is released before this window's pixel
            // format and context are set up.
            WGL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);

            // Kies pixelformaat om in te stellen.
            mPixelFormatIndex = Diensten.KiesPixelFormat(DC);

            // Selecteer het gevonden pixelformaat.
            WGL.PIXELFORMATDESCRIPTOR   pfdUitvoer = new WGL.PIXELFORMATDESCRIPTOR(0, 0,
                                                                                   0, 0);

            // A window's pixel format can be set only once, which is why each mapper creates its
            // own hidden window.
            if (WGL.SetPixelFormat(DC, mPixelFormatIndex, ref pfdUitvoer) == 0)
            {
                throw new Exception(String.Format("Niet in staat het pixel format in te stellen (error: {0})",
                                                                                         Marshal.GetLastWin32Error()));
            }

            // Maak OpenGLRC.
            IntPtr  RC = WGL.wglCreateContext(DC);

            if (RC == IntPtr.Zero)
            {
                throw new Exception(String.Format("Niet in staat de rendering context te maken (error: {0})",
                                                                                         Marshal.GetLastWin32Error()));
            }

            // Maak van RC de actieve rendering context.
            if (WGL.wglMakeCurrent(DC, RC) == 0)
            {
                RC = IntPtr.Zero;

                throw new Exception(String.Format("Niet in staat de rendering context te activeren (error: {0})",
                                                                                         Marshal.GetLastWin32Error()));
            }

            // At this point Breedte and Hoogte hold the constructor values.
            GL.glViewport(0, 0, Breedte, Hoogte);

            // Stel OpenGLRC in.
            mViewportDiensten.Initieer(DC, RC);

            // Stel achtergrondkleur in
            AchtergrondKleur = AchtergrondKleur;

            // Stel framebuffer en renderbuffers in indien nodig
            if (mModelAfbeeldingen.AfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33)
            {
                Diensten.MaakRenderFBO(Breedte, Hoogte,
                                       out mFramebufferNaam, out mRenderbufferNamen);
            }
        }

        /// <summary>
        /// Releases resources in the reverse order of Initieer: framebuffer objects while the
        /// context is still current, then the context, the DC and the window. A failed Win32 call
        /// throws with the last error and skips the remaining steps. Nothing happens when RC is
        /// zero.
        /// </summary>
        private void    Deinitieer(IntPtr DC, IntPtr RC)
        {
            if (RC != IntPtr.Zero)
            {
                // Wis framebuffer en renderbuffers
                if (mModelAfbeeldingen.AfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33)
                {
                    GL.glBindFramebuffer(GL.GL_FRAMEBUFFER,  0);
                    GL.glBindRenderbuffer(GL.GL_RENDERBUFFER, 0);
                    GL.glDeleteRenderbuffers(mRenderbufferNamen);
                    GL.glDeleteFramebuffers(mFramebufferNaam);
                }

                // Schakel huidige RC uit.
                WGL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);

                // Wis RC.
                if (WGL.wglDeleteContext(RC) == 0)
                {
                    throw new Exception(String.Format("Niet in staat de rendering context te wissen (error: {0})",
                                                                                             Marshal.GetLastWin32Error()));
                }

                WGL.PurgeProcAddresses(RC);

                RC = IntPtr.Zero;

                // Laat DC vrij.
                if (WGL.ReleaseDC(Handle, DC) == 0)
                {
                    throw new Exception(String.Format("Niet in staat de device context vrij te geven (error: {0})",
                                                                                         Marshal.GetLastWin32Error()));
                }

                DC = IntPtr.Zero;

                // Wis window.
                try
                {
                    mWindow.DestroyHandle();
                }
                catch (InvalidCastException)
                {
                    // Mono (X11) kan een venster zonder control niet wissen; het blijft verborgen
                    // bestaan tot het einde van het programma.
                }
                catch (Exception Err)
                {
                    throw new Exception(String.Format("Niet in staat om de window te wissen (exception: {0})",
                                                                                         Err.Message));
                }

                mWindow = null;
            }
        }

        /// <summary>
        /// Resets the camera view through the Camera property; disabled mode does nothing.
        /// </summary>
        public void                     ZetZichtStandaard()
        {
            if (IsBuitenWerkingGesteld)
            {
                return;
            }

            Camera.ZetZichtStandaard();
        }

        /// <summary>
        /// Null clears the stored set in place. Any other value replaces it with a copy, so the
        /// caller keeps no reference to the internal set. Either way the result is passed to
        /// mModelAfbeeldingen.
        /// </summary>
        private void ZetSelectie(DhGeObjectIds Ids)
        {
        #region voorwaarden
        // Geen
        #endregion

            if (ReferenceEquals(Ids, null))
            {
                mObjectenGeselecteerd.Clear();
            }
            else
            {
                // Maak nieuwe, schone object-id's collectie aan zonder referentie naar een eventuele
                // buitenwereldse instantie hiervan. 
                mObjectenGeselecteerd = new DhGeObjectIds(Ids);
            }

            mModelAfbeeldingen.ZetSelectie(mObjectenGeselecteerd);
        }

        /// <summary>
        /// Returns a copy, so the internal set cannot be changed from outside.
        /// </summary>
        private DhGeObjectIds GeefSelectie()
        {
            return new DhGeObjectIds(mObjectenGeselecteerd);
        }

        /// <summary>
        /// Same copy-or-clear rule as ZetSelectie. The services are also told that filtering
        /// changed, because ghosted objects affect what is shown.
        /// </summary>
        private void ZetSchimmen(DhGeObjectIds Ids)
        {
        #region voorwaarden
        // Geen
        #endregion

            if (ReferenceEquals(Ids, null))
            {
                mObjectenSchimmig.Clear();
            }
            else
            {
                mObjectenSchimmig = new DhGeObjectIds(Ids);
            }

            mModelAfbeeldingen.ZetSchimmen(mObjectenSchimmig);

            mViewportDiensten.OnFilteringVeranderd();
        }

        private DhGeObjectIds GeefSchimmen()
        {
            return new DhGeObjectIds(mObjectenSchimmig);
        }

        /// <summary>
        /// ElementType is used as a bit mask: each supported type whose bits are all in the mask is
        /// updated. With A | B, the entries for A and B both change. Generation is requested only
        /// for entries whose value actually differs.
        /// </summary>
        public void                     ZetWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus, WeergaveWijze WeergaveWz)
        {
            if (IsBuitenWerkingGesteld)
            {
                return;
            }

            foreach (ElementFilters CurrentElementType in mModelAfbeeldingen.cOndersteundeElementTypen)
            {
                if ((ElementType      & CurrentElementType) == CurrentElementType &&
                    WeergaveWz        !=                     mModelAfbeeldingen.WeergaveMapping[CurrentElementType][WeergaveStatus])
                {
                    mModelAfbeeldingen.WeergaveMapping[CurrentElementType][WeergaveStatus] = WeergaveWz;

                    mModelAfbeeldingen.VerzoekGeneratie(true);
                }
            }
        }

        /// <summary>
        /// This needs exactly one listed type, because Contains compares the whole value; a
        /// combined mask such as A | B throws unless that combination is itself listed. Disabled
        /// mode returns Negeren.
        /// </summary>
        public WeergaveWijze            GeefWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus)
        {
            if (IsBuitenWerkingGesteld)
            {
                return WeergaveWijze.Negeren;
            }

            if (!mModelAfbeeldingen.cOndersteundeElementTypen.Contains(ElementType))
            {
                throw new ArgumentException("Ongeldig elementtype: " + ElementType.ToString());
            }

            return mModelAfbeeldingen.WeergaveMapping[ElementType][WeergaveStatus];
        }
        #endregion
        #endregion
    }
}
