/*
 * Connects an Afbeelden3D.Afbeeldingen model to an OpenGL window. It picks a pixel format, sets up
 * the render context, keeps the camera, lighting and lamps in step with the model, and draws the
 * axes cross, an orientation gizmo and the sky. Changes arrive as events: model and scale changes
 * recompute the bounding box, centre and radii and pass them to the camera, while camera, lighting
 * and lamp changes upload the matrices and light settings again. Each GL setting has a
 * shader-uniform path for OpenGL 3.3 and a fixed-function path for the older modes, and shadow
 * maps exist only on the 3.3 path. Initieer must run while its context is current and before any
 * drawing, and Dispose releases the GL objects while that context can still be made current.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using OpenGL;
using DhGeometrie;
using Afbeelden3D;

namespace BelvoRia
{

    #region Diensten

    /// <summary>
    /// Diensten (rendercontext, camera, belichting, en enkele andere) voor het tonen van Afbeelden3D.Afbeeldingen
    /// </summary>
    internal class Diensten : IDisposable
    {

        #region Constanten en statische functies

        /// <summary>
        /// Degrees-to-radians factor. TekenOrientatie applies it to the camera angles, which this
        /// class compares against degree limits such as 90 and 270, before rotating the gizmo
        /// matrices.
        /// </summary>
        public static readonly double cVanDegNaarRad = 0.017453292519943295;
        public static readonly double cVanRadNaarDeg = 57.29577951308232;

        /// <summary>
        /// Written as the outer-cone cosine for lamp slots that are switched off or unused. At 2 it
        /// lies outside the −1..1 range that any real cosine can take.
        /// </summary>
        private const float cUitgeschakeldeLampCosWaarde = 2f;

        #endregion

        #region Instantiëring en afhechting

        /// <summary>
        /// Field initializers run before this body, so mCamera, mBelichting and mLampen already
        /// exist when their events are hooked. Until the model raises ModelVeranderd or
        /// SchaalVeranderd, the box stays zero and both radii keep their default of 1.
        /// </summary>
        public Diensten(Afbeelden3D.Afbeeldingen ModelAfbeeldingen) {
            if (ModelAfbeeldingen == null) throw new ArgumentNullException("Geen modelafbeeldingen aangeleverd.");
            mModelAfbeeldingenImpl = ModelAfbeeldingen;

            // The sky gets a back reference to this instance, and Dispose disposes it.
            mHemel = new Hemel(mModelAfbeeldingenImpl, this);

            // Both dimension events lead to the same recomputation, because the bounding boxes are
            // read at the current Schaal.
            mModelAfbeeldingenImpl.ModelVeranderd += ModelAfbeeldingen_ModelVeranderd;
            mModelAfbeeldingenImpl.SchaalVeranderd += ModelAfbeeldingen_SchaalVeranderd;
            mModelAfbeeldingenImpl.FilteringVeranderd += ModelAfbeeldingen_FilteringVeranderd;

            mCamera.CameraVeranderd += Camera_CameraVeranderd;
            mBelichting.BelichtingVeranderd += Belichting_BelichtingVeranderd;
            mLampen.CollectionChanged += Lampen_CollectionChanged;
        }

        /// <summary>
        /// Handles a model change by recomputing the box, centre and radii, which also wipes the
        /// shadow maps and informs the camera.
        /// </summary>
        private void ModelAfbeeldingen_ModelVeranderd (object sender, EventArgs e) {
            OnDimensiesVeranderd();
        }

        private void ModelAfbeeldingen_SchaalVeranderd (object sender, EventArgs e) {
            OnDimensiesVeranderd();
        }

        /// <summary>
        /// Filtering changes only invalidate the shadow maps. The light setup methods rebuild them
        /// on their next call.
        /// </summary>
        private void ModelAfbeeldingen_FilteringVeranderd (object sender, EventArgs e) {
            OnFilteringVeranderd();
        }

        /// <summary>
        /// The camera matrices go first. The volatile light step then reads the new camera angles,
        /// both for the shadow-map check in the 3.3 path and for the light direction rotated by the
        /// camera in the older path.
        /// </summary>
        private void Camera_CameraVeranderd() {
            StelCameraIn();
            StelLichtbronIn_VluchtigeInstellingen();
        }

        private void Belichting_BelichtingVeranderd() {
            StelLichtbronIn_BestendigeInstellingen(); // BELANGRIJK, WANT BELICHTING HEEFT TWEE TYPES VERANDERINGEN!!!
            StelLichtbronIn_VluchtigeInstellingen();
        }

        /// <summary>
        /// Also called directly by Lampen_CollectionChanged after lamps are added, removed or
        /// replaced, so all lamp uniforms and lamp shadow maps are rebuilt from the current list.
        /// </summary>
        private void Lamp_LampVeranderd() {
            StelLichtbronIn_BestendigeInstellingen(); // BELANGRIJK, WANT Lamp HEEFT TWEE TYPES VERANDERINGEN!!!
            StelLichtbronIn_VluchtigeInstellingen();
        }

        /// <summary>
        /// Only Add, Remove and Replace are handled. Other actions, such as Move or Reset, fall
        /// through with no hooks changed and no refresh.
        /// </summary>
        private void Lampen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    // Departing lamps are unhooked so they no longer trigger refreshes, and their
                    // shadow-map textures are deleted at once, because the dictionary entry is
                    // keyed by the lamp instance.
                    if (e.OldItems != null)
                        foreach (Lamp L in e.OldItems) {
                            L.LampVeranderd -= Lamp_LampVeranderd;
                            WisLampShadowMap(L);
                        }
                    if (e.NewItems != null)
                        foreach (Lamp L in e.NewItems) {
                            L.LampVeranderd += Lamp_LampVeranderd;
                        }
                    // During Dispose the lamps are cleared through this handler, and skipping the
                    // refresh here avoids uploading light settings for a view that is being torn
                    // down.
                    if (!mDisposing) Lamp_LampVeranderd();
                    break;
            }
        }

        /// <summary>
        /// Safe to call again: a second call returns at once through mDisposed. mDisposing stays
        /// true only while the teardown runs.
        /// </summary>
        public void Dispose() {
            if (mDisposed) return;
            mDisposing = true;

            // The context is made current first so that the buffer and texture deletions below act
            // on this view's context.
            ActiveerRC();

            // The list is cleared while its handler is still attached, so any Remove notifications
            // it raises unhook the lamps and delete their shadow maps. After that the handler is
            // removed.
            mLampen.Clear();
            mLampen.CollectionChanged -= Lampen_CollectionChanged;

            mModelAfbeeldingenImpl.ModelVeranderd -= ModelAfbeeldingen_ModelVeranderd;
            mModelAfbeeldingenImpl.SchaalVeranderd -= ModelAfbeeldingen_SchaalVeranderd;
            mModelAfbeeldingenImpl.FilteringVeranderd -= ModelAfbeeldingen_FilteringVeranderd;
            mCamera.CameraVeranderd -= Camera_CameraVeranderd;
            mBelichting.BelichtingVeranderd -= Belichting_BelichtingVeranderd;

            // The gizmo buffers exist only once TekenOrientatie has run in OpenGL 3.3 mode, so
            // null is the normal case.
            if (mOrientatieBufferNamen != null && mOrientatieBufferNamen.Length > 0) {
                GL.glDeleteBuffers(mOrientatieBufferNamen);
                mOrientatieBufferNamen = null;
            }

            // Deletes the shadow map of the main light and any lamp shadow maps still listed.
            WisShadowMaps();

            mHemel.Dispose();

            // Only the handles are cleared; this method does not delete the context itself. With
            // mRC at zero, later ActiveerRC calls return false and LeesZBuffer returns only 1s.
            mDC = IntPtr.Zero;
            mRC = IntPtr.Zero;
            mDisposing = false;
            mDisposed = true;
        }

        #endregion

        #region Render context en deelobjecten

        /// <summary>
        /// Device context
        /// </summary>
        public IntPtr DC { get { return mDC; } }
        /// <summary>
        /// Set by Initieer. ActiveerRC needs it to make the context current.
        /// </summary>
        private IntPtr mDC = IntPtr.Zero;

        /// <summary>
        /// Render context
        /// </summary>
        public IntPtr RC { get { return mRC; } }
        private IntPtr mRC = IntPtr.Zero;

        private readonly Hemel mHemel;
        /// <summary>
        /// Kept normalised to the range [0, 360) by the YAsTovNoord setter.
        /// </summary>
        private double mYAsTovNoord = 0;

        private readonly Afbeelden3D.Afbeeldingen mModelAfbeeldingenImpl;

        #endregion

        #region Toestand

        /// <summary>
        /// Two vertex buffer names for the orientation gizmo: the arrow shaft and the arrow head.
        /// They are created lazily on the first OpenGL 3.3 draw.
        /// </summary>
        private uint[] mOrientatieBufferNamen = null;

        /// <summary>
        /// Texture name of the main light's shadow map. Null means no map exists, and
        /// StelLichtbronIn_VluchtigeInstellingen takes that as the signal to build one.
        /// </summary>
        private uint[] mShadowMapTextureNaam = null;

        /// <summary>
        /// Set only while OnDimensiesVeranderd updates the camera, so any camera-change refresh in
        /// that window skips the volatile light step.
        /// </summary>
        private bool mSuspendVluchtigeInstellingenLichtbron = false;

        /// <summary>
        /// mDisposing keeps lamp removal during Dispose from triggering light refreshes. mDisposed
        /// makes Dispose run once.
        /// </summary>
        private bool mDisposing = false;
        private bool mDisposed = false;

        #endregion

        #region Eigenschappen

        /// <summary>
        /// Deel model afbeeldingen
        /// </summary>
        public Afbeelden3D.Afbeeldingen ModelAfbeeldingen { get { return mModelAfbeeldingenImpl; } }

        /// <summary>
        /// Breedte in pixels
        /// </summary>
        public int Breedte {
            get { return mBreedteImpl; }
            // Each size change is passed straight on to the camera, which needs it for its
            // projection.
            set {
                mBreedteImpl = value;
                mCamera.Breedte = value;
            }
        }
        /// <summary>
        /// Width and height start at 1, so the width/height ratios in TekenOrientatie stay finite
        /// before the first real size arrives.
        /// </summary>
        private int mBreedteImpl = 1;

        /// <summary>
        /// Hoogte in pixels
        /// </summary>
        public int Hoogte { 
            get { return mHoogte; }
            set {
                mHoogte = value;
                mCamera.Hoogte = value;
            }
        }
        private int mHoogte = 1;

        /// <summary>
        /// Stelselstraal
        /// </summary>
        public double StelselStraal { get { return mStelselStraal; } }
        /// <summary>
        /// Distance from the origin to the farthest extent of the model box. It is 1 until computed
        /// and is never below the 1e-3 threshold, and it scales the axes cross.
        /// </summary>
        private double mStelselStraal = 1;

        /// <summary>
        /// Modelstraal
        /// </summary>
        public double ModelStraal { get { return mModelStraal; } }
        /// <summary>
        /// Half the diagonal of the model box, with the same default and floor as StelselStraal. It
        /// sizes the shadow-map views.
        /// </summary>
        private double mModelStraal = 1;

        /// <summary>
        /// Modelcentrum
        /// </summary>
        public DhGePunt ModelCentrum { get { return mModelCentrum; } }
        private DhGePunt mModelCentrum = new DhGePunt(0, 0, 0);

        /// <summary>
        /// BoundingBox van het model
        /// </summary>
        public DhGeBoundingBox ModelBlok { get { return mModelBlok; } }
        /// <summary>
        /// An all-zero box until the first dimension recomputation replaces it.
        /// </summary>
        private DhGeBoundingBox mModelBlok = new DhGeBoundingBox(0, 0, 0, 0, 0, 0);

        /// <summary>
        /// Camera
        /// </summary>
        public Camera Camera {
            get { return mCamera; }
            // Assigning null installs a fresh FirmamentCamera, so the property never returns null.
            // The handler moves to the new instance, so events from the replaced camera no longer
            // reach this view.
            set {
                if ((object)value != (object)mCamera) {
                    mCamera.CameraVeranderd -= Camera_CameraVeranderd;
                    mCamera = value != null ? value : new FirmamentCamera();
                    mCamera.CameraVeranderd += Camera_CameraVeranderd;
                }
                // Runs even when the same camera is assigned again, so that assignment also
                // resyncs the camera with the current pixel size and model dimensions.
                mCamera.SuspendUpdate();
                mCamera.Breedte = mBreedteImpl;
                mCamera.Hoogte = mHoogte;
                mCamera.OnDimensiesVeranderd(mModelBlok, mModelCentrum, mModelStraal, mStelselStraal);
                mCamera.ResumeUpdate();
                StelLichtbronIn_BestendigeInstellingen(); // In principe niet nodig, maar toch ook gedaan
                StelLichtbronIn_VluchtigeInstellingen(); // Wordt ook gedaan in Camera_CameraVeranderd
            }
        }
        private Camera mCamera = new FirmamentCamera();

        /// <summary>
        /// Belichting
        /// </summary>
        public Belichting Belichting {
            get { return mBelichting; }
            // Null is replaced by a default Belichting. As with Camera, assigning the same object
            // again still pushes both kinds of light settings.
            set {
                if ((object)value != (object)mBelichting) {
                    mBelichting.BelichtingVeranderd -= Belichting_BelichtingVeranderd;
                    mBelichting = value != null ? value : new Belichting();
                    mBelichting.BelichtingVeranderd += Belichting_BelichtingVeranderd;
                }
                StelLichtbronIn_BestendigeInstellingen();
                StelLichtbronIn_VluchtigeInstellingen();
            }
        }
        private Belichting mBelichting = new Belichting();

        /// <summary>
        /// Lampen
        /// </summary>
        public FenleRex.ObservableNonNullList<Lamp> Lampen { get { return mLampen; } }
        readonly private FenleRex.ObservableNonNullList<Lamp> mLampen = new FenleRex.ObservableNonNullList<Lamp>();
        /// <summary>
        /// Shadow-map texture names per lamp, keyed by instance. MaakLampShadowMap adds an entry
        /// and WisLampShadowMap removes it, so each lamp has at most one entry.
        /// </summary>
        readonly private Dictionary<Lamp, uint[]> mLampShadowMapTextureNamen = new Dictionary<Lamp, uint[]>();

        /// <summary>
        /// The camera angles at which the camera-light shadow map was last built. NaN never
        /// compares equal, so before the first build the angle check always asks for a rebuild.
        /// </summary>
        private double mShadowMapKijkrichtingRichting = double.NaN;
        private double mShadowMapKijkrichtingHelling = double.NaN;
        private double mShadowMapKijkrichtingRolhoek = double.NaN;

        public Hemel Hemel { get { return mHemel; } }

        /// <summary>
        /// Y-as oriëntatie is zuidwaarts. Dit geeft de hoek aan tussen Y-as en noord.
        /// </summary>
        public double YAsTovNoord {
            get { return mYAsTovNoord; }
            // C# % keeps the sign of the dividend, so adding 360 before a second modulo folds
            // negatives in. For example, −30 gives (−30 + 360) % 360 = 330, and 725 gives (5 +
            // 360) % 360 = 5.
            set { mYAsTovNoord = (value % 360 + 360) % 360; }
        }

        #endregion

        #region OpenGL beheer

        /// <summary>
        /// Bepaal het pixel formaat voor het rendervenster
        /// </summary>
        public static int KiesPixelFormat(IntPtr GebruikteDC) {
            // Walks every pixel format the device context describes and scores the ones that fit,
            // falling back to ChoosePixelFormat when none fits. It returns a 1-based format index,
            // or throws when even the fallback returns 0.
            WGL.PIXELFORMATDESCRIPTOR PFD = new WGL.PIXELFORMATDESCRIPTOR(0, 0, 0, 0);
            int Afmeting = 0;
            int Gekozen = 0;

            uint kFlags = WGL.cPFD_DRAW_TO_WINDOW | WGL.cPFD_SUPPORT_OPENGL | WGL.cPFD_DOUBLEBUFFER;
            byte kColorBits = 32;
            byte kAlphaBits = 8;
            byte kDepthBits = 24;
            uint kNotFlags = 0x40; // PFD_GENERIC_FORMAT

            int FormaatIndex = 0;
            // Format indices start at 1. The pre-increment makes index 1 the first one asked for,
            // and a return of 0 ends the walk after the last format.
            while (WGL.DescribePixelFormat(GebruikteDC, ++FormaatIndex, ref PFD) != 0) {
                // Rejects any format that is not RGBA on the main plane, lacks window drawing,
                // OpenGL or double buffering, is a generic format, does not have exactly 32 colour
                // and 8 alpha bits, or has no depth buffer.
                if (PFD.iPixelType != (byte)WGL.PIXELFORMATDESCRIPTOR.ePixelType.PFD_TYPE_RGBA || PFD.iLayerType != (byte)WGL.PIXELFORMATDESCRIPTOR.eLayerType.PFD_MAIN_PLANE || (PFD.dwFlags & kFlags) != kFlags || (PFD.dwFlags & kNotFlags) != 0 || PFD.cColorBits != kColorBits || PFD.cAlphaBits != kAlphaBits || PFD.cDepthBits == 0) continue;
                int Prioriteit = 1;

                // Scores by depth bits: more than 24 scores 4, exactly 24 scores 2, fewer scores
                // 1. With formats at 16, 24 and 32 depth bits, the 32-bit one wins.
                if (PFD.cDepthBits == kDepthBits)
                    Prioriteit *= 2;
                else if (PFD.cDepthBits > kDepthBits)
                    Prioriteit *= 4;
                else if (PFD.cDepthBits < kDepthBits)
                    Prioriteit *= 1;

                // The comparison is strict, so on equal scores the lowest index wins. Afmeting
                // holds the best score so far and starts at 0, so any accepted format beats it.
                if (Prioriteit > Afmeting) {
                    Afmeting = Prioriteit;
                    Gekozen = FormaatIndex;
                }
            }
            // Only reached when no format passed the filter. The same wishes are then handed to
            // the system's own matcher.
            if (Gekozen == 0) {
                PFD = new WGL.PIXELFORMATDESCRIPTOR(kFlags, kColorBits, kAlphaBits, kDepthBits);
                Gekozen = WGL.ChoosePixelFormat(GebruikteDC, ref PFD);
                if (Gekozen == 0) throw new System.Exception("Niet in staat het pixel format op te vragen.");
                return Gekozen;
            }
            return Gekozen;
        }

        /// <summary>
        /// Maak een render elementen buffer object - het frame buffer object wordt gelinkt aan de huidige render context
        /// </summary>
        public static void MaakRenderFBO(int Breedte, int Hoogte, out uint[] FramebufferNaam, out uint[] RenderbufferNamen) {
            // Creates a framebuffer with an RGB colour renderbuffer and a depth renderbuffer of
            // the given size. On success the framebuffer stays bound and the caller owns both name
            // arrays and must delete them.
            FramebufferNaam = new uint[1];
            GL.glGenFramebuffers(FramebufferNaam);
            uint FBNaam = FramebufferNaam[0];
            GL.glBindFramebuffer(GL.GL_FRAMEBUFFER, FBNaam);

            RenderbufferNamen = new uint[2];
            GL.glGenRenderbuffers(RenderbufferNamen);

            uint Cle1Naam = RenderbufferNamen[0];
            GL.glBindRenderbuffer(GL.GL_RENDERBUFFER, Cle1Naam);
            GL.glRenderbufferStorage(GL.GL_RENDERBUFFER, GL.GL_RGB, Breedte, Hoogte);
            GL.glFramebufferRenderbuffer(GL.GL_FRAMEBUFFER, GL.GL_COLOR_ATTACHMENT0, GL.GL_RENDERBUFFER, Cle1Naam);

            uint Cle2Naam = RenderbufferNamen[1];
            GL.glBindRenderbuffer(GL.GL_RENDERBUFFER, Cle2Naam);
            GL.glRenderbufferStorage(GL.GL_RENDERBUFFER, GL.GL_DEPTH_COMPONENT, Breedte, Hoogte);
            GL.glFramebufferRenderbuffer(GL.GL_FRAMEBUFFER, GL.GL_DEPTH_ATTACHMENT, GL.GL_RENDERBUFFER, Cle2Naam);

            uint Status = GL.glCheckFramebufferStatus(GL.GL_FRAMEBUFFER);
            // On an incomplete framebuffer the default bindings are restored and all three objects
            // are deleted before throwing, so nothing is left behind.
            if (Status != GL.GL_FRAMEBUFFER_COMPLETE) {
                GL.glBindFramebuffer(GL.GL_FRAMEBUFFER, 0);
                GL.glBindRenderbuffer(GL.GL_RENDERBUFFER, 0);
                GL.glDeleteRenderbuffers(RenderbufferNamen);
                GL.glDeleteFramebuffers(FramebufferNaam);
                throw new Exception("Framebuffer kon niet gemaakt worden: " + Status);
            }

        }

        /// <summary>
        /// Maak een diepte buffer object - het frame buffer object wordt gelinkt aan de huidige render context
        /// </summary>
        private static void MaakDiepteFBO(int Breedte, int Hoogte, out uint[] FramebufferNaam, out uint[] TextureNaam) {
            // Builds a framebuffer whose only attachment is a 32-bit float depth texture. Nearest
            // filtering and edge clamping keep the stored depths unblended at the borders. The
            // framebuffer stays bound on return.
            FramebufferNaam = new uint[1];
            GL.glGenFramebuffers(FramebufferNaam);
            uint FBNaam = FramebufferNaam[0];
            GL.glBindFramebuffer(GL.GL_FRAMEBUFFER, FBNaam);

            TextureNaam = new uint[1];
            GL.glGenTextures(TextureNaam);
            uint TexNaam = TextureNaam[0];
            // This switches the active texture unit to 0 as a side effect. Callers that bind the
            // finished texture select their own unit afterwards.
            GL.glActiveTexture(GL.GL_TEXTURE0);
            GL.glBindTexture(GL.GL_TEXTURE_2D, TexNaam);
            GL.glTexImage2D(GL.GL_TEXTURE_2D, 0, GL.GL_DEPTH_COMPONENT32, Breedte, Hoogte, 0, GL.GL_DEPTH_COMPONENT, GL.GL_FLOAT, IntPtr.Zero);
            GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MIN_FILTER, GL.GL_NEAREST);
            GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MAG_FILTER, GL.GL_NEAREST);
            GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_WRAP_S, GL.GL_CLAMP_TO_EDGE);
            GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_WRAP_T, GL.GL_CLAMP_TO_EDGE);
            GL.glFramebufferTexture2D(GL.GL_FRAMEBUFFER, GL.GL_DEPTH_ATTACHMENT, GL.GL_TEXTURE_2D, TexNaam, 0);
            GL.glBindTexture(GL.GL_TEXTURE_2D, 0);
            // The framebuffer has no colour attachment, and without turning off the draw buffer it
            // can be reported incomplete.
            GL.glDrawBuffer(GL.GL_NONE);

            uint Status = GL.glCheckFramebufferStatus(GL.GL_FRAMEBUFFER);
            if (Status != GL.GL_FRAMEBUFFER_COMPLETE) {
                GL.glBindFramebuffer(GL.GL_FRAMEBUFFER, 0);
                GL.glBindTexture(GL.GL_TEXTURE_2D, 0);
                GL.glDeleteTextures(TextureNaam);
                GL.glDeleteFramebuffers(FramebufferNaam);
                throw new Exception("Framebuffer kon niet gemaakt worden: " + Status);
            }

        }

        /// <summary>
        /// 3D tekenvenster is buiten werking gesteld
        /// </summary>
        public static void TekenBuitenWerkingGesteldMeldingGDI(Graphics Graph, Rectangle ClipRectangle, Color Achtergrondkleur) {
            // Drawn with GDI instead of OpenGL: the background is cleared and a disabled-style
            // message is centred in the clip rectangle.
            Graph.Clear(Achtergrondkleur);
            Graph.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            StringFormat Formaat = new StringFormat();
            Formaat.Alignment = StringAlignment.Center;
            Formaat.LineAlignment = StringAlignment.Center;
            ControlPaint.DrawStringDisabled(Graph, "Deze 3D weergave is buiten werking gesteld.", SystemFonts.MessageBoxFont, Achtergrondkleur, ClipRectangle, Formaat);
        }

        /// <summary>
        /// Expects the given context to be current already, because the GL state calls below run
        /// before any ActiveerRC. It also fixes the drawing mode that every other method branches
        /// on.
        /// </summary>
        public void Initieer(IntPtr DC, IntPtr RC) {
            mDC = DC;
            mRC = RC;

            // A depth test with GL_LESS keeps the nearest fragment. Back faces are culled, with
            // counter-clockwise winding counted as front.
            GL.glEnable(GL.GL_DEPTH_TEST);
            GL.glDepthFunc(GL.GL_LESS);

            GL.glEnable(GL.GL_CULL_FACE);
            GL.glCullFace(GL.GL_BACK);
            GL.glFrontFace(GL.GL_CCW);

            GL.glShadeModel(GL.GL_SMOOTH);
            // Standard alpha blending: the new colour is weighted by its alpha and the old one by
            // one minus that alpha.
            GL.glEnable(GL.GL_BLEND);
            GL.glBlendFunc(GL.GL_SRC_ALPHA, GL.GL_ONE_MINUS_SRC_ALPHA);

            GL.glHint(GL.GL_LINE_SMOOTH_HINT, GL.GL_NICEST);
            GL.glHint(GL.GL_PERSPECTIVE_CORRECTION_HINT, GL.GL_NICEST);

            GL.glEnable(GL.GL_TEXTURE_2D);

            // The version sets the mode: 3.3 and up gives OpenGL33, 1.5 to below 3.3 gives
            // OpenGL15, and 1.1 to below 1.5 gives OpenGL11. For example, version 2.1 selects
            // OpenGL15, and anything below 1.1 throws.
            Diagnostiek.OpenGLInfo Info = Diagnostiek.GeefOpenGLInfo(mRC);
            if (Info.Versienummer >= new Version(3, 3))
                mModelAfbeeldingenImpl.AfbeeldModus = Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33;
            else if (Info.Versienummer >= new Version(1, 5))
                mModelAfbeeldingenImpl.AfbeeldModus = Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL15;
            else if (Info.Versienummer >= new Version(1, 1))
                mModelAfbeeldingenImpl.AfbeeldModus = Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL11;
            else
                throw new Exception(String.Format("Niet ondersteunde OpenGL versie \"{0}\" aangetroffen", Info.Versienummer != null ? Info.Versienummer.ToString() : "N/A"));

            // Shaders are needed only for the 3.3 path. The older modes set fixed-function
            // material and lighting state instead.
            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33) {
                if (!SP.InitShaders()) {
                    throw new Exception("Niet in staat om de shaders te initiëren");
                }
            } else if (mModelAfbeeldingenImpl.AfbeeldModus != Afbeelden3D.Afbeeldingen.AfbeeldModi.ZonderRC) {
                float[] GlintNatuurlijkWit4 = new float[] { 1.0f, 1.0f, 1.0f, 1.0f };
                GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_AMBIENT, GlintNatuurlijkWit4); // Omgevingslicht weerkaatsing
                GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_DIFFUSE, GlintNatuurlijkWit4); // Diffuse lichtweerkaatsing
                GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SPECULAR, GlintNatuurlijkWit4); // Spiegelende lichtweerkaatsing
                float[] GlintAanWeerkaatsing1 = new float[] { 50 }; // Hoe glimmend oppervlak
                GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SHININESS, GlintAanWeerkaatsing1);

                GL.glEnable(GL.GL_COLOR_MATERIAL); // Hierdoor worden bovenstaande niet gebruikt, maar wordt het materiaal bepaald door de vertex kleur
                GL.glEnable(GL.GL_NORMALIZE);

                // The fixed-function path uses a single light, LIGHT0, which the light setup
                // methods configure.
                GL.glEnable(GL.GL_LIGHT0);
                GL.glEnable(GL.GL_LIGHTING);
            }

            // The camera and both light steps run once here, after the mode is known, because each
            // of them branches on that mode.
            StelCameraIn();
            StelLichtbronIn_BestendigeInstellingen();
            StelLichtbronIn_VluchtigeInstellingen();
        }

        /// <summary>
        /// Maak de render context van dit tekenvenster actief
        /// </summary>
        public bool ActiveerRC() {
            // Returns false when Initieer has not run or Dispose has cleared the handles.
            // wglMakeCurrent is skipped when the context is already current.
            if (mRC == IntPtr.Zero) return false;
            return WGL.wglGetCurrentContext() == mRC || WGL.wglMakeCurrent(mDC, mRC) != 0;
        }

        /// <summary>
        /// De diepte (0 nabij, 1 veraf of niets getekend) van pixel (X, Y), met Y vanaf de onderkant.
        /// </summary>
        public double LeesZBuffer(int X, int Y) {
            // Reads one pixel as a one-by-one rectangle and returns its only value.
            return LeesZBuffer(X, Y, X, Y)[0];
        }

        /// <summary>
        /// De diepten van de pixels van (X0, Y0) tot en met (X1, Y1), rij na rij vanaf Y0.
        /// </summary>
        public double[] LeesZBuffer(int X0, int Y0, int X1, int Y1) {
            // Both corners are inclusive. For example, (10, 20) to (12, 21) gives 3 × 2 = 6
            // values: first the three pixels of row 20, then those of row 21.
            float[] Diepten = new float[(X1 - X0 + 1) * (Y1 - Y0 + 1)];
            // Filled with 1 in advance, so if the context cannot be activated every pixel reads as
            // far away or empty.
            for (int i = 0; i < Diepten.Length; i++) Diepten[i] = 1;
            if (ActiveerRC()) GL.glReadPixels(X0, Y0, X1 - X0 + 1, Y1 - Y0 + 1, GL.GL_DEPTH_COMPONENT, GL.GL_FLOAT, Diepten);
            return Array.ConvertAll(Diepten, Diepte => (double)Diepte);
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Recomputes the box as the union of every model's box at the current scale, derives the
        /// centre and two radii, wipes all shadow maps, and passes the new dimensions to the
        /// camera.
        /// </summary>
        private void OnDimensiesVeranderd() {
            mModelBlok = new DhGeBoundingBox();
            foreach (DeelModel EenDeelModel in mModelAfbeeldingenImpl.Modellen)
                mModelBlok.Verenig(EenDeelModel.GeefBoundingBox(mModelAfbeeldingenImpl.Schaal, false));

            // With no models, or only empty boxes, the centre falls back to the origin.
            if (!mModelBlok.Empty)
                mModelCentrum = mModelBlok.Midden;
            else
                mModelCentrum = new DhGePunt(0, 0, 0);

            // Takes the largest absolute coordinate per axis and returns the length of that
            // vector. For example, X −2..1, Y 0..3 and Z 0..4 give (2, 3, 4), whose length is √29
            // ≈ 5.39.
            double ModelBreedte = new DhGeRichting() { x = Math.Max(Math.Abs(mModelBlok.XMin), Math.Abs(mModelBlok.XMax)), y = Math.Max(Math.Abs(mModelBlok.YMin), Math.Abs(mModelBlok.YMax)), z = Math.Max(Math.Abs(mModelBlok.ZMin), Math.Abs(mModelBlok.ZMax)) }.Lengte();
            double kMilliMeter = 1e-3;
            if (ModelBreedte < kMilliMeter) ModelBreedte = 1;
            mStelselStraal = ModelBreedte;

            // Half the length of the vector formed by Lengte, Hoogte and Diepte. For example,
            // sizes 3, 3 and 4 give √34 / 2 ≈ 2.92. Values below 1e-3 become 1.
            double ModelBreedte2 = new DhGeRichting(mModelBlok.Lengte, mModelBlok.Hoogte, mModelBlok.Diepte).Lengte() / 2;
            if (ModelBreedte2 < kMilliMeter) ModelBreedte2 = 1;
            mModelStraal = ModelBreedte2;

            // Shadow maps depend on the model extent, so every map is dropped. They are rebuilt on
            // the next call of the light setup methods.
            WisShadowMaps();

            // While the camera takes the new dimensions, any camera-change refresh updates the
            // matrices but skips the volatile light step, including any shadow-map rebuild.
            mSuspendVluchtigeInstellingenLichtbron = true;
            mCamera.OnDimensiesVeranderd(mModelBlok, mModelCentrum, mModelStraal, mStelselStraal);
            mSuspendVluchtigeInstellingenLichtbron = false;
        }

        /// <summary>
        /// Only invalidates the shadow maps. Nothing is rebuilt until a light setup method runs.
        /// </summary>
        public void OnFilteringVeranderd() {
            WisShadowMaps();
        }

        /// <summary>
        /// Oproep bij het genereren van een of meer afbeeldingen
        /// </summary>
        public void OnAfbeeldingenGegenereerd() {
            // Both light steps run again after models are generated. In the 3.3 path this also
            // rebuilds the shadow maps from the new geometry.
            StelLichtbronIn_BestendigeInstellingen();
            StelLichtbronIn_VluchtigeInstellingen();
        }

        #endregion

        #region Tekenen

        /// <summary>
        /// Teken stelselassenkruis
        /// </summary>
        public void TekenAssen () {
            // Draws the three axes from the origin, with the positive halves solid and the
            // negative halves stippled, in red, green and blue for X, Y and Z.
            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33) {
                GL.glUniform1i(SP.ElemTypeUniform, 1);

                GL.glEnable(GL.GL_LINE_SMOOTH);
                GL.glLineWidth(2.5f);
                GL.glLineStipple(2, 0xAAAA);

                // Ten times the system radius, so the axes reach well past the model. With
                // StelselStraal 5.39 each half-axis is about 53.9 long.
                float lengte = (float)(10 * mStelselStraal);

                float[] assen = new float[] {
                    0, 0, 0, lengte, 0, 0,
                    0, 0, 0, -lengte, 0, 0,
                    0, 0, 0, 0, lengte, 0,
                    0, 0, 0, 0, -lengte, 0,
                    0, 0, 0, 0, 0, lengte,
                    0, 0, 0, 0, 0, -lengte
                };
                // With no array buffer bound, the vertex pointer below reads straight from the
                // managed array. It holds six line segments of two vertices each.
                GL.glBindBuffer(GL.GL_ARRAY_BUFFER, 0);
                GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, assen);
                // Colours here are given on a 0–255 scale, as TekenOrientatie also does for the
                // 3.3 path. Each draw takes two vertices at offsets 0, 2, 4 and onward.
                GL.glVertexAttrib4f(SP.KleurAttribute, 128f, 0f, 0f, 255f); GL.glDrawArrays(GL.GL_LINES, 0, 2);
                GL.glEnable(GL.GL_LINE_STIPPLE); GL.glDrawArrays(GL.GL_LINES, 2, 2); GL.glDisable(GL.GL_LINE_STIPPLE);
                GL.glVertexAttrib4f(SP.KleurAttribute, 0f, 128f, 0f, 255f); GL.glDrawArrays(GL.GL_LINES, 4, 2);
                GL.glEnable(GL.GL_LINE_STIPPLE); GL.glDrawArrays(GL.GL_LINES, 6, 2); GL.glDisable(GL.GL_LINE_STIPPLE);
                GL.glVertexAttrib4f(SP.KleurAttribute, 0f, 0f, 128f, 255f); GL.glDrawArrays(GL.GL_LINES, 8, 2);
                GL.glEnable(GL.GL_LINE_STIPPLE); GL.glDrawArrays(GL.GL_LINES, 10, 2); GL.glDisable(GL.GL_LINE_STIPPLE);
                GL.glDisable(GL.GL_LINE_SMOOTH);
            } else if (mModelAfbeeldingenImpl.AfbeeldModus != Afbeelden3D.Afbeeldingen.AfbeeldModi.ZonderRC) {

                // The fixed-function branch draws the solid positive halves first, then the three
                // negative halves with stippling turned on.
                float lengte = (float)(10 * mStelselStraal);

                // Lighting is turned off so the glColor values appear unshaded. It is turned back
                // on at the end of the branch.
                GL.glDisable(GL.GL_LIGHTING);

                GL.glEnable(GL.GL_LINE_SMOOTH);
                GL.glLineWidth(2.5f);
                GL.glBegin(GL.GL_LINES);
                GL.glColor3f(0.5f, 0.0f, 0.0f); GL.glVertex3f(0.0f, 0.0f, 0.0f); GL.glVertex3f(lengte, 0.0f, 0.0f);
                GL.glColor3f(0.0f, 0.5f, 0.0f); GL.glVertex3f(0.0f, 0.0f, 0.0f); GL.glVertex3f(0.0f, lengte, 0.0f);
                GL.glColor3f(0.0f, 0.0f, 0.5f); GL.glVertex3f(0.0f, 0.0f, 0.0f); GL.glVertex3f(0.0f, 0.0f, lengte);
                GL.glEnd();

                GL.glLineStipple(2, 0xAAAA);
                GL.glEnable(GL.GL_LINE_STIPPLE);
                GL.glBegin(GL.GL_LINES);
                GL.glColor3f(0.5f, 0.0f, 0.0f); GL.glVertex3f(0.0f, 0.0f, 0.0f); GL.glVertex3f(-lengte, 0.0f, 0.0f);
                GL.glColor3f(0.0f, 0.5f, 0.0f); GL.glVertex3f(0.0f, 0.0f, 0.0f); GL.glVertex3f(0.0f, -lengte, 0.0f);
                GL.glColor3f(0.0f, 0.0f, 0.5f); GL.glVertex3f(0.0f, 0.0f, 0.0f); GL.glVertex3f(0.0f, 0.0f, -lengte);
                GL.glEnd();
                GL.glDisable(GL.GL_LINE_STIPPLE);

                GL.glDisable(GL.GL_LINE_SMOOTH);

                GL.glEnable(GL.GL_LIGHTING);
            }
        }

        /// <summary>
        /// Teken orientatieaanduiding
        /// </summary>
        public void TekenOrientatie () {
            // Draws a small XYZ arrow gizmo near the lower right corner that turns with the camera
            // angles. Depth testing is off while it is drawn, so the arrows are ordered back to
            // front by the flags computed below.
            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.ZonderRC) return;

            // Colour components are pre-multiplied by 255, so the shader path gets the same 0–255
            // scale that TekenAssen uses.
            float[] Rood = new float[] { 1f * 255, 0f * 255, 0f * 255, 1f * 255 }, Groen = new float[] { 0f * 255, 1f * 255, 0f * 255, 1f * 255 }, Blauw = new float[] { 0f * 255, 0f * 255, 1f * 255, 1f * 255 };

            double Rj = this.Camera.Richting, Hk = this.Camera.Helling;
            // rc is true when the camera angle Hk lies between 90 and 270 degrees, exclusive. In
            // that range both drawing-order flags are inverted.
            bool rc = Hk > 90 && Hk < 270;
            // The Z arrow counts as behind when Rj lies strictly between 135 and 315. For example,
            // Rj 200 with Hk 30 gives true, so blue is drawn first. Within 10 degrees of Hk 90 or
            // 270 the flag is fixed whatever Rj is.
            bool ZAsAchterXY = Rj > (90 + 45) && Rj < (360 - 45); if (rc) ZAsAchterXY = !ZAsAchterXY;
            if (Hk > (90 - 10) && Hk < (90 + 10)) ZAsAchterXY = false; // Precies voor de X-Y as

            else if (Hk > (270 - 10) && Hk < (270 + 10)) ZAsAchterXY = true; // Precies achter de X-Y as
            // The Y arrow counts as behind X when Rj lies strictly between 45 and 225, and rc
            // inverts that, too.
            bool YAsAchterXas = Rj > 45 && Rj < (180 + 45); if (rc) YAsAchterXas = !YAsAchterXas;

            Matrix4x4 MtrxXAs = new Matrix4x4(); MtrxXAs.LoadIdentity();
            // The orthographic view spans 0..1 across the width, so scaling by 300 / width gives
            // the gizmo a fixed pixel size. At a width of 1200 the factor is 0.25, and the 0.05
            // shaft is always 15 pixels long.
            float SchermVerhoudingPas = (float)300 / mBreedteImpl;
            MtrxXAs.Translate(1 - 0.125f * SchermVerhoudingPas, 0.125f * SchermVerhoudingPas, 0);
            MtrxXAs.Scale(SchermVerhoudingPas, SchermVerhoudingPas, 1);
            MtrxXAs.RotateY(1);
            MtrxXAs.RotateX(3);
            // The camera angles are applied with reversed sign, so the arrows show the world axes
            // as seen from the camera.
            MtrxXAs.RotateX((float)(-mCamera.Rolhoek * cVanDegNaarRad));
            MtrxXAs.RotateY((float)(-mCamera.Helling * cVanDegNaarRad));
            MtrxXAs.RotateZ((float)(-mCamera.Richting * cVanDegNaarRad));
            // The Y and Z matrices copy the finished X matrix and add one more rotation each, so
            // all three arrows share placement, scale and camera rotation.
            Matrix4x4 MtrxYAs = new Matrix4x4(MtrxXAs);
            MtrxYAs.RotateZ(1);
            Matrix4x4 MtrxZAs = new Matrix4x4(MtrxXAs);
            MtrxZAs.RotateY(3);

            // Teken asje
            Action<Action<float[], float[]>> TekenAsje = (TekenPijl) => {
                if (ZAsAchterXY) TekenPijl(Blauw, MtrxZAs.Raw);
                if (YAsAchterXas) {
                    TekenPijl(Groen, MtrxYAs.Raw);
                    TekenPijl(Rood, MtrxXAs.Raw);
                } else {
                    TekenPijl(Rood, MtrxXAs.Raw);
                    TekenPijl(Groen, MtrxYAs.Raw);
                }
                if (!ZAsAchterXY) TekenPijl(Blauw, MtrxZAs.Raw);
            };

            // Arrow sizes are in the gizmo's own units before the 300 / width scaling. The head is
            // a cone with six sides.
            float SchachtLengte = 0.05f, PijlpuntHoogte = 0.04f, PijlpuntRadius = 0.0125f;
            int AantalSegmenten = 6;

            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33) {

                // Built once and reused until Dispose deletes the buffers. Buffer 0 holds the two
                // shaft vertices and buffer 1 the head triangles.
                if (mOrientatieBufferNamen == null) {
                    mOrientatieBufferNamen = new uint[2];
                    GL.glGenBuffers(mOrientatieBufferNamen);

                    float[] OndersteHelft = new float[] {
                        0.0f, 0.0f, 0.0f, SchachtLengte, 0.0f, 0.0f
                    };
                    GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mOrientatieBufferNamen[0]);
                    GL.glBufferData(GL.GL_ARRAY_BUFFER, OndersteHelft, GL.GL_STATIC_DRAW);

                    // Each segment adds one triangle: the tip at 0.09 on X and two rim points one
                    // sixth of a turn apart. That gives 6 × 3 = 18 vertices, the count drawn
                    // later. For example, segment 0 runs from rim (0.05, 0.0125, 0) to (0.05,
                    // 0.00625, ≈0.01083).
                    List<float> BovensteHelft = new List<float>();
                    float CosTheta1 = 1, SinTheta1 = 0;
                    for (int Segment = 0; Segment < AantalSegmenten; ++Segment) {
                        BovensteHelft.AddRange(new float[] { SchachtLengte + PijlpuntHoogte, 0.0f, 0.0f });
                        BovensteHelft.AddRange(new float[] { SchachtLengte, (CosTheta1 * PijlpuntRadius), (SinTheta1 * PijlpuntRadius) });
                        double Theta2Rad = (Segment + 1) * Math.PI * 2.0f / AantalSegmenten;
                        CosTheta1 = (float)Math.Cos(Theta2Rad);
                        SinTheta1 = (float)Math.Sin(Theta2Rad);
                        BovensteHelft.AddRange(new float[] { SchachtLengte, (CosTheta1 * PijlpuntRadius), (SinTheta1 * PijlpuntRadius) });
                    }

                    GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mOrientatieBufferNamen[1]);
                    GL.glBufferData(GL.GL_ARRAY_BUFFER, BovensteHelft.ToArray(), GL.GL_STATIC_DRAW);
                    GL.glBindBuffer(GL.GL_ARRAY_BUFFER, 0);
                }

                // The current projection and modelview uniforms are read back so they can be
                // restored after the gizmo has overwritten them.
                float[] ProjectieMatrixBewaard = new float[16]; GL.glGetUniformfv(SP.ShaderProgram, SP.ProjectieMatrixUniform, ProjectieMatrixBewaard);
                float[] ModelviewMatrixBewaard = new float[16]; GL.glGetUniformfv(SP.ShaderProgram, SP.ModelviewMatrixUniform, ModelviewMatrixBewaard);

                GL.glUniform1i(SP.VloedlichtUniform, 1); // Vloedlicht

                Matrix4x4 CameraMatrix = new Matrix4x4();
                float SchermVerhouding = (float)mBreedteImpl / mHoogte;
                // The vertical range 0..height/width makes one unit equal the window width on both
                // axes, which keeps the arrows from being stretched.
                CameraMatrix.LoadOrtho(0, 1, 0, 1 / SchermVerhouding, -1, 1);
                GL.glUniformMatrix4fv(SP.ProjectieMatrixUniform, 1, false, CameraMatrix.Raw);

                // Without depth testing the gizmo cannot be hidden by the model. That is why the
                // drawing order above matters.
                GL.glDisable(GL.GL_DEPTH_TEST);

                GL.glEnable(GL.GL_LINE_SMOOTH);
                GL.glLineWidth(2.0f);
                // Culling is turned off inside the saved polygon state so the open cone stays
                // visible from every side. The pop below restores it.
                GL.glPushAttrib(GL.GL_POLYGON_BIT);
                GL.glDisable(GL.GL_CULL_FACE);

                Action<float[], float[]> TekenPijl = (float[] PijlKleur, float[] PijlModelviewMtrx) => {
                    GL.glVertexAttrib4fv(SP.KleurAttribute, PijlKleur);
                    GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, PijlModelviewMtrx);

                    GL.glUniform1i(SP.ElemTypeUniform, 1); // Lijn

                    GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mOrientatieBufferNamen[0]);
                    GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, 0);
                    GL.glDrawArrays(GL.GL_LINES, 0, 2);

                    GL.glUniform1i(SP.ElemTypeUniform, 3); // Driehoek op schijf

                    GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mOrientatieBufferNamen[1]);
                    // A stride of 12 bytes is three floats per vertex, the same as a tightly
                    // packed buffer.
                    GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 12, 0);
                    GL.glDrawArrays(GL.GL_TRIANGLES, 0, 18);
                };

                TekenAsje(TekenPijl);

                GL.glPopAttrib();
                GL.glDisable(GL.GL_LINE_SMOOTH);
                GL.glEnable(GL.GL_DEPTH_TEST);
                
                GL.glUniformMatrix4fv(SP.ProjectieMatrixUniform, 1, false, ProjectieMatrixBewaard); // Herstel
                GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, ModelviewMatrixBewaard); // Herstel

                GL.glUniform1i(SP.VloedlichtUniform, 0); // Herstel: Voer laatste verlichtingsberekeningen uit
            } else if (mModelAfbeeldingenImpl.AfbeeldModus != Afbeelden3D.Afbeeldingen.AfbeeldModi.ZonderRC) {
                // The fixed-function branch pushes both matrix stacks and three attribute groups.
                // Each is popped in reverse at the end, so the caller's state comes back
                // unchanged.
                GL.glMatrixMode(GL.GL_PROJECTION);
                GL.glPushMatrix(); // Push de huidige project (kijk) matrix - zodat bij pop de matrix hersteld wordt
                GL.glLoadIdentity(); // Stel een vrije matrix in waarin nieuwe wereld coordinaten ingesteld gaan worden
                double SchermVerhouding = (double)mBreedteImpl / mHoogte;
                GL.glOrtho(0, 1, 0, 1 / SchermVerhouding, -1, 1);

                GL.glMatrixMode(GL.GL_MODELVIEW);
                GL.glPushMatrix(); // Push de huidige modelview (object positionering) matrix - zodat bij pop de matrix hersteld wordt
                GL.glLoadIdentity(); // Stel een vrije matrix in waarin nieuwe modelview coordinaten ingesteld gaan worden

                GL.glDisable(GL.GL_DEPTH_TEST);

                // The lighting, polygon and line groups are saved so that the culling and line
                // changes below last only for the gizmo.
                GL.glPushAttrib(GL.GL_LIGHTING_BIT);
                GL.glPushAttrib(GL.GL_POLYGON_BIT);
                GL.glDisable(GL.GL_CULL_FACE);

                GL.glPushAttrib(GL.GL_LINE_BIT);
                GL.glEnable(GL.GL_LINE_SMOOTH);
                GL.glLineWidth(2.0f);

                // A quadric object is created for each call and deleted after the three arrows are
                // drawn.
                IntPtr Conus = IntPtr.Zero; GLU.gluNewQuadric(ref Conus);

                Action<float[], float[]> TekenPijl = (float[] PijlKleur, float[] PijlModelviewMtrx) => {
                    GL.glColor4fv(PijlKleur);

                    GL.glPushMatrix();
                    GL.glMultMatrixf(PijlModelviewMtrx);

                    GL.glBegin(GL.GL_LINES);
                    GL.glVertex3f(0.0f, 0.0f, 0.0f); GL.glVertex3f(SchachtLengte, 0.0f, 0.0f);
                    GL.glEnd();

                    // Teken pijlpunt (een conus) - moet na de begin-end gesloten aanroep!!!
                    GL.glTranslatef(SchachtLengte, 0.0f, 0.0f);
                    // gluCylinder builds along its local +Z axis, and a quarter turn about Y
                    // points it along +X, the shaft direction. A top radius of 0 turns it into a
                    // cone.
                    GL.glRotatef(90, 0.0f, 1.0f, 0.0f);
                    GLU.gluCylinder(Conus, PijlpuntRadius, 0.0f, PijlpuntHoogte, AantalSegmenten, 2);

                    GL.glPopMatrix();
                };

                TekenAsje(TekenPijl);

                // The three attribute pops below match the three pushes in the same branch.
                GLU.gluDeleteQuadric(Conus);

                GL.glPopAttrib();
                GL.glPopAttrib();
                GL.glPopAttrib();
                GL.glEnable(GL.GL_DEPTH_TEST);

                GL.glMatrixMode(GL.GL_PROJECTION); GL.glPopMatrix(); // Terug naar vorige projectie matrix ...
                GL.glMatrixMode(GL.GL_MODELVIEW); GL.glPopMatrix(); // Terug naar vorige modelview matrix ...
            }
        }

        /// <summary>
        /// Teken hemel
        /// </summary>
        public void TekenDecor() {
            // Drawing of the sky is handed entirely to the Hemel object.
            mHemel.Teken();
        }

        #endregion

        #region Camera, belichting en lampen


        /// <summary>
        /// Stel camera in
        /// </summary>
        private void StelCameraIn() {
            // Uploads the camera matrices either as shader uniforms or into the fixed-function
            // stacks, and leaves the matrix mode on MODELVIEW. The ZonderRC mode uploads nothing.
            ActiveerRC();

            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33) {
                GL.glUniformMatrix4fv(SP.ProjectieMatrixUniform, 1, false, mCamera.ProjectieMatrix.Raw);
                GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, mCamera.ModelviewMatrix.Raw);
                GL.glUniformMatrix3fv(SP.RotatieMatrixUniform, 1, false, mCamera.RotatieMatrix.Raw);
            } else if (mModelAfbeeldingenImpl.AfbeeldModus != Afbeelden3D.Afbeeldingen.AfbeeldModi.ZonderRC) {
                GL.glMatrixMode(GL.GL_PROJECTION);
                GL.glLoadMatrixf(mCamera.ProjectieMatrix.Raw);
                GL.glMatrixMode(GL.GL_MODELVIEW);
                GL.glLoadMatrixf(mCamera.ModelviewMatrix.Raw);
            }
        }

        /// <summary>
        /// Stel belichting in (beperkt tot bestendige waarden)
        /// </summary>
        private void StelLichtbronIn_BestendigeInstellingen() {
            // Uploads the light values that stay fixed while the camera moves. In the 3.3 path
            // this wipes all shadow maps and rebuilds only the lamp maps, so the main light map is
            // missing until StelLichtbronIn_VluchtigeInstellingen runs. That is why callers always
            // run both in this order.
            ActiveerRC();

            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33) {
                WisShadowMaps();

                GL.glUniform4fv(SP.LichtvalUniform, 1, mBelichting.LichtvalF);
                GL.glUniform1f(SP.OmgevingLichtNiveauUniform, mBelichting.OmgevingLichtNiveau);
                GL.glUniform1f(SP.DiffuusLichtNiveauUniform, mBelichting.DiffuusLichtNiveau);
                GL.glUniform1f(SP.SchitteringLichtNiveauUniform, mBelichting.SchitteringLichtNiveau);
                GL.glUniform1i(SP.ToonSlagschaduwUniform, mBelichting.ToonSlagschaduw ? 1 : 0);
                GL.glUniform1f(SP.SlagschaduwVerzadigingUniform, (float)mBelichting.SlagschaduwVerzadiging);

                bool AanwezigeAangeschakeldeLamp = false;
                // Lamps beyond Lamp.MaxAantal are ignored. Each lamp uses the uniform slot with
                // its own index in the list.
                int AantalLampen = Math.Min(mLampen.Count, Lamp.MaxAantal);
                for (int Lampnr = 0; Lampnr < AantalLampen; ++Lampnr) {
                    Lamp L = mLampen[Lampnr];
                    if (L.IsAan) {
                        GL.glUniform4fv(SP.LampenUniforms[Lampnr].PositieUniform, 1, L.PositieF);
                        GL.glUniform3fv(SP.LampenUniforms[Lampnr].RichtingUniform, 1, L.RichtingF);
                        GL.glUniform1f(SP.LampenUniforms[Lampnr].CosBuitenHoekUniform, L.CosBuitenHoek);
                        GL.glUniform1f(SP.LampenUniforms[Lampnr].CosBinnenHoekUniform, L.CosBinnenHoek);
                        GL.glUniform1f(SP.LampenUniforms[Lampnr].DiffuusLichtNiveauUniform, L.DiffuusLichtNiveau);
                        GL.glUniform1f(SP.LampenUniforms[Lampnr].SchitteringLichtNiveauUniform, L.SchitteringLichtNiveau);
                        GL.glUniform3fv(SP.LampenUniforms[Lampnr].KleurUniform, 1, L.KleurF);

                        MaakLampShadowMap(L, SP.LampenUniforms[Lampnr]);

                        AanwezigeAangeschakeldeLamp = true;
                    } else {
                        // Switched-off lamps upload only the out-of-range cosine. Their other
                        // uniforms and any earlier shadow map are left as they are.
                        GL.glUniform1f(SP.LampenUniforms[Lampnr].CosBuitenHoekUniform, cUitgeschakeldeLampCosWaarde);
                    }
                }
                // When no lamp is on, only the attenuation distance of −1 is sent. Unused slots
                // are filled only when at least one lamp is on. For example, 3 lamps with lamp 1
                // off gives slot 1 and slots 3 and up the value 2.
                if (AanwezigeAangeschakeldeLamp) {
                    for (int Lampnr = AantalLampen; Lampnr < Lamp.MaxAantal; ++Lampnr)
                        GL.glUniform1f(SP.LampenUniforms[Lampnr].CosBuitenHoekUniform, cUitgeschakeldeLampCosWaarde);

                    // The lamp distance is turned into modelview units by the camera, so it has to
                    // be uploaded again whenever this method runs after a change.
                    float AfstandNaarModelviewSchaal = (float)mCamera.SchaalNaarModelview(Lamp.LichtAttenuatieAfstand);
                    GL.glUniform1f(SP.LichtAttenuatieAfstandUniform, AfstandNaarModelviewSchaal);
                } else
                    GL.glUniform1f(SP.LichtAttenuatieAfstandUniform, -1); // -1 is uitgeschakeld

            } else if (mModelAfbeeldingenImpl.AfbeeldModus != Afbeelden3D.Afbeeldingen.AfbeeldModi.ZonderRC) {
                // A camera-bound light is placed with an identity modelview, so its direction
                // stays fixed to the eye. The unfilled fourth component 0 makes it a directional
                // light in OpenGL.
                if (mBelichting.IsCameraLicht) {
                    GL.glMatrixMode(GL.GL_MODELVIEW);
                    GL.glPushMatrix();
                    GL.glLoadIdentity();
                    float[] LichtvalCHF = new float[4]; Array.Copy(mBelichting.LichtvalF, LichtvalCHF, 3); // 4D vector
                    GL.glLightfv(GL.GL_LIGHT0, GL.GL_POSITION, LichtvalCHF);
                    GL.glPopMatrix();
                }

                float LichtNiveau;
                LichtNiveau = mBelichting.OmgevingLichtNiveau;
                // The ambient level goes into the global light model. Diffuse and specular go onto
                // LIGHT0, each as an equal grey with alpha 1.
                GL.glLightModelfv(GL.GL_LIGHT_MODEL_AMBIENT, new float[] { LichtNiveau, LichtNiveau, LichtNiveau, 1.0f });
                LichtNiveau = mBelichting.DiffuusLichtNiveau;
                GL.glLightfv(GL.GL_LIGHT0, GL.GL_DIFFUSE, new float[] { LichtNiveau, LichtNiveau, LichtNiveau, 1.0f });
                LichtNiveau = mBelichting.SchitteringLichtNiveau;
                GL.glLightfv(GL.GL_LIGHT0, GL.GL_SPECULAR, new float[] { LichtNiveau, LichtNiveau, LichtNiveau, 1.0f });
            }
        }

        /// <summary>
        /// Handles the light state that depends on the camera: the main light shadow map in the 3.3
        /// path, and a world-fixed light direction in the older modes. A camera-bound legacy light
        /// is placed in StelLichtbronIn_BestendigeInstellingen instead.
        /// </summary>
        private void StelLichtbronIn_VluchtigeInstellingen() {
            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.ZonderRC) return;
            // Set during OnDimensiesVeranderd, so the camera update there does not rebuild shadow
            // maps for dimensions that are still changing.
            if (mSuspendVluchtigeInstellingenLichtbron) return;

            ActiveerRC();

            if (mModelAfbeeldingenImpl.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33) {
                if (mBelichting.ToonSlagschaduw) {
                    if (mBelichting.IsCameraLicht) {
                        // A camera-bound light moves with the view, so its shadow map is rebuilt
                        // whenever any of the three camera angles has changed since the last
                        // build. Camera changes that leave those angles the same do not cause a
                        // rebuild.
                        if (mShadowMapTextureNaam == null || mShadowMapKijkrichtingRichting != mCamera.Richting || mShadowMapKijkrichtingHelling != mCamera.Helling || mShadowMapKijkrichtingRolhoek != mCamera.Rolhoek) {
                            MaakBelichtingShadowMap();
                            mShadowMapKijkrichtingRichting = mCamera.Richting;
                            mShadowMapKijkrichtingHelling = mCamera.Helling;
                            mShadowMapKijkrichtingRolhoek = mCamera.Rolhoek;
                        }
                    } else {
                        // A world-fixed light needs a new map only when the previous one was
                        // wiped.
                        if (mShadowMapTextureNaam == null)
                            MaakBelichtingShadowMap();
                        // else: ongewijzigd
                    }
                }
            } else if (!mBelichting.IsCameraLicht) {
                // The fixed light direction is rotated by the camera rotation and loaded with an
                // identity modelview. The fourth component, 0 after the resize, keeps it
                // directional.
                GL.glMatrixMode(GL.GL_MODELVIEW);
                GL.glPushMatrix();
                GL.glLoadIdentity();
                float[] Lichtval3 = new float[3]; Array.Copy(mBelichting.LichtvalF, Lichtval3, 3);
                Lichtval3 = mCamera.RotatieMatrix.Multiply(Lichtval3);
                Array.Resize(ref Lichtval3, 4);
                GL.glLightfv(GL.GL_LIGHT0, GL.GL_POSITION, Lichtval3);
                GL.glPopMatrix();
            }
        }

        /// <summary>
        /// Renders the main light's 2048 × 2048 shadow map with an orthographic view along the
        /// light direction, then binds it and uploads its depth matrix for the shader.
        /// </summary>
        private void MaakBelichtingShadowMap() {
            ActiveerRC();

            // Deletes the old texture first, because the new name below overwrites
            // mShadowMapTextureNaam.
            WisBelichtingShadowMap(); // Vorige wissen

            DhGeRichting Lichtval = mBelichting.Lichtval;

            // For a camera-bound light, the direction is turned back into world space with the
            // inverse camera rotation, so the shadow view follows what the viewer sees.
            if (mBelichting.IsCameraLicht) {
                float[] GlobalLight = new float[] { -(float)Lichtval.y, (float)Lichtval.z, -(float)Lichtval.x };
                Matrix3x3 MtrxRotateCam = new Matrix3x3(mCamera.RotatieMatrix);
                MtrxRotateCam.Inverse();
                float[] CameraLight = MtrxRotateCam.Multiply(GlobalLight);
                Lichtval = new DhGeRichting(CameraLight[0], CameraLight[1], CameraLight[2]);
            }

            // Reduces the direction to a Richting and Helling, the angles FirmamentCamera needs to
            // build a view matrix.
            Belichting.ConverteerLichtval(Lichtval, out double Richting, out double Helling);

            Matrix4x4 ProjectieMatrix = new Matrix4x4();
            // The view box spans −1..1 sideways, and its near and far planes lie one unit either
            // side of FirmamentCamera.cAfstand.
            ProjectieMatrix.LoadOrtho(-1, 1, -1, 1, FirmamentCamera.cAfstand - 1, FirmamentCamera.cAfstand + 1);
            Matrix4x4 ModelviewMatrix = new Matrix4x4();
            Matrix3x3 RotatieMatrix = new Matrix3x3(); // Niet gebruikt
            FirmamentCamera.MaakModelviewMatrix(Richting, Helling, 0, mModelStraal, mModelCentrum, ModelviewMatrix, RotatieMatrix);

            int ShadowMapAfmeting = 2048;
            MaakShadowMap(ShadowMapAfmeting, ModelviewMatrix, ProjectieMatrix, out mShadowMapTextureNaam, out Matrix4x4 DiepteMatrix);
            GL.glActiveTexture(SP.DiepteTextureUnit);
            GL.glBindTexture(GL.GL_TEXTURE_2D, mShadowMapTextureNaam[0]);
            GL.glUniformMatrix4fv(SP.DiepteMatrixUniform, 1, false, DiepteMatrix.Raw);
        }

        /// <summary>
        /// Always leaves the field null, even when nothing was allocated. The next volatile light
        /// step takes that as the signal to rebuild.
        /// </summary>
        private void WisBelichtingShadowMap() {
            if (mShadowMapTextureNaam != null && mShadowMapTextureNaam.Length > 0) {
                ActiveerRC();
                GL.glDeleteTextures(mShadowMapTextureNaam);
            }
            mShadowMapTextureNaam = null;
        }

        /// <summary>
        /// Renders one lamp's shadow map with a perspective view from the lamp's position along its
        /// direction, stores the texture under the lamp, and binds it to that lamp's own unit and
        /// depth-matrix uniform.
        /// </summary>
        private void MaakLampShadowMap(Lamp EenLamp, SP.LampUniformsStruct LampUniforms) {
            ActiveerRC();
            // Dictionary.Add below throws on a duplicate key, so any earlier map of this lamp is
            // removed first.
            WisLampShadowMap(EenLamp);

            Belichting.ConverteerLichtval(EenLamp.Richting, out double Richting, out double Helling);

            // The field of view is twice the lamp's radius angle. The far plane is 15 × the
            // attenuation distance / ModelStraal. For example, a distance of 10 with ModelStraal 5
            // gives 30.
            float FOW = (float)(2.0 * EenLamp.RadiusHoek);
            float AfstandNaarProjectieSchaal = (float)(15 * Lamp.LichtAttenuatieAfstand / mModelStraal); // Voor wat meer compensatie

            Matrix4x4 ProjectieMatrix = new Matrix4x4();
            ProjectieMatrix.LoadPerspective(FOW, 1, 0.001f, AfstandNaarProjectieSchaal);
            Matrix4x4 ModelviewMatrix = new Matrix4x4();
            Matrix3x3 RotatieMatrix = new Matrix3x3(); // Niet gebruikt
            TerreinCamera.MaakModelviewMatrix(Richting, Helling, 0, new DhGePunt(0, 0, 0), ModelviewMatrix, RotatieMatrix);
            // The scale by 1 / ModelStraal puts the scene in the same reduced units as the far
            // plane above.
            ModelviewMatrix.Scale((float)(1.0 / mModelStraal));
            ModelviewMatrix.Translate(-(float)EenLamp.Positie.x, -(float)EenLamp.Positie.y, -(float)EenLamp.Positie.z);

            int ShadowMapAfmeting = 2048;
            MaakShadowMap(ShadowMapAfmeting, ModelviewMatrix, ProjectieMatrix, out uint[] ShadowMapTextureNaam, out Matrix4x4 DiepteMatrix);
            mLampShadowMapTextureNamen.Add(EenLamp, ShadowMapTextureNaam);
            GL.glActiveTexture(LampUniforms.DiepteTextureUnit);
            GL.glBindTexture(GL.GL_TEXTURE_2D, ShadowMapTextureNaam[0]);
            GL.glUniformMatrix4fv(LampUniforms.DiepteMatrixUniform, 1, false, DiepteMatrix.Raw);
        }

        /// <summary>
        /// Does nothing for a lamp without an entry. Otherwise the textures are deleted and the
        /// entry removed.
        /// </summary>
        private void WisLampShadowMap(Lamp EenLamp) {
            if (mLampShadowMapTextureNamen.TryGetValue(EenLamp, out uint[] ShadowMapNamen)) {
                if (ShadowMapNamen != null && ShadowMapNamen.Length > 0) {
                    ActiveerRC();
                    GL.glDeleteTextures(ShadowMapNamen);
                }
                mLampShadowMapTextureNamen.Remove(EenLamp);
            }
        }
        /// <summary>
        /// Shared by both kinds of shadow map. It renders the scene's depth from the given view
        /// into a new texture of Afmeting × Afmeting and returns that texture and the matrix that
        /// maps world points into it. The caller's framebuffer, viewport and matrices are all
        /// restored.
        /// </summary>
        private void MaakShadowMap(int Afmeting, Matrix4x4 ModelviewMatrix, Matrix4x4 ProjectieMatrix, out uint[] ShadowMapTextureNaam, out Matrix4x4 DiepteMatrix) {
            ActiveerRC();

            // The current framebuffer binding is saved, because MaakDiepteFBO binds its own
            // framebuffer and the caller may be rendering into another one.
            int[] Waarde1 = new int[1]; GL.glGetIntegerv(GL.GL_FRAMEBUFFER_BINDING_EXT, Waarde1); uint EerdereFramebufferBinding = (uint)Waarde1[0];
            MaakDiepteFBO(Afmeting, Afmeting, out uint[] ShadowMapFramebufferNaam, out ShadowMapTextureNaam);

            // The projection and modelview uniforms are swapped for the light's view and put back
            // after the depth pass, so the normal camera stays in effect.
            float[] ProjectieMatrixBewaard = new float[16]; GL.glGetUniformfv(SP.ShaderProgram, SP.ProjectieMatrixUniform, ProjectieMatrixBewaard);
            GL.glUniformMatrix4fv(SP.ProjectieMatrixUniform, 1, false, ProjectieMatrix.Raw);
            float[] ModelviewMatrixBewaard = new float[16]; GL.glGetUniformfv(SP.ShaderProgram, SP.ModelviewMatrixUniform, ModelviewMatrixBewaard);
            GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, ModelviewMatrix.Raw);

            // The shadow-mapping flag and the viewport change last only for the depth pass.
            // TekenDiepte draws into the whole square map.
            GL.glUniform1i(SP.ShadowMappingUniform, 1); // Open het shadowmapping flag
            int[] Viewport = new int[4]; GL.glGetIntegerv(GL.GL_VIEWPORT, Viewport);
            GL.glViewport(0, 0, Afmeting, Afmeting);
            GL.glClear(GL.GL_DEPTH_BUFFER_BIT);
            mModelAfbeeldingenImpl.TekenDiepte(1.0);
            GL.glViewport(Viewport[0], Viewport[1], Viewport[2], Viewport[3]);
            GL.glUniform1i(SP.ShadowMappingUniform, 0); // Sluit het shadowmapping flag (weer)

            GL.glUniformMatrix4fv(SP.ProjectieMatrixUniform, 1, false, ProjectieMatrixBewaard);
            GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, ModelviewMatrixBewaard);

            GL.glBindFramebuffer(GL.GL_FRAMEBUFFER, 0);
            // Only the framebuffer is deleted. The depth texture is a separate object and keeps
            // the rendered depths.
            GL.glDeleteFramebuffers(ShadowMapFramebufferNaam);
            GL.glBindFramebuffer(GL.GL_FRAMEBUFFER, EerdereFramebufferBinding);

            // The result is bias × projection × modelview.
            Matrix4x4 DiepteMVPMatrix = new Matrix4x4(ProjectieMatrix);
            DiepteMVPMatrix.Multiply(ModelviewMatrix);
            // Maps clip coordinates from −1..1 onto texture coordinates 0..1 with 0.5·v + 0.5. For
            // example, −1 → 0, 0 → 0.5 and 1 → 1. In this column-major layout the last four values
            // hold the translation.
            Matrix4x4 DiepteBiasMatrix = new Matrix4x4(
                new float[] {0.5f, 0.0f, 0.0f, 0.0f,
                            0.0f, 0.5f, 0.0f, 0.0f,
                            0.0f, 0.0f, 0.5f, 0.0f,
                            0.5f, 0.5f, 0.5f, 1.0f});
            DiepteBiasMatrix.Multiply(DiepteMVPMatrix);
            DiepteMatrix = DiepteBiasMatrix;
        }

        /// <summary>
        /// Drops the main light map and every lamp map. Nothing is rebuilt here.
        /// </summary>
        private void WisShadowMaps() {

            WisBelichtingShadowMap();

            // The keys are copied first, because WisLampShadowMap removes entries from the
            // dictionary, and removing from it while looping over its key collection would throw.
            List<Lamp> LampenLijst;
            if (mLampShadowMapTextureNamen.Count > 0) {
                LampenLijst = new List<Lamp>(mLampShadowMapTextureNamen.Keys);
            } else
                LampenLijst = new List<Lamp>();

            foreach (Lamp EenLamp in LampenLijst) {
                WisLampShadowMap(EenLamp);
            }

        }

        #endregion
    }

    #endregion
}
