/*
 * Hosts an OpenGL (WGL) rendering context inside a WinForms control and draws 3D models through an
 * Afbeeldingen object, with a Diensten object owning the device and rendering contexts, the camera
 * and the lights. The context is created in OnHandleCreated and torn down in OnHandleDestroyed,
 * and the GL calls in between first make it current through ActiveerRC. Mouse and keyboard
 * handlers turn input into camera pans, rotations, walks and zooms, or into hit-test selection. A
 * click selection first raises the cancellable SelectieVeranderend, then commits and raises
 * SelectieVeranderd, whose internal subscriber pushes the selection into the drawing object.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using OpenGL;
using FenleRex;
using FenleRexToolControls;
using DhGeometrie;
using BelvoRia;
using Afbeelden3D;

namespace OGLViewControl
{
	/// <summary>
	/// Most properties only forward to mModelAfbeeldingen or mViewportDiensten. This class itself
	/// stores just the mouse mode, the axis and orientation flags, the background colour, the
	/// selection permissions and the selection and ghost id sets.
	/// </summary>
	internal class OGLViewControl: UserControl
	{
		#region Constanten

		/// <summary>
		/// Step handed to Camera.Zoom and Camera.ZoomOp by the wheel, the zoom keys and click-zoom;
		/// its sign picks the direction.
		/// </summary>
		private const double	cZoomStap = 0.2;
		/// <summary>
		/// Fraction passed to Camera.VerschuifNaarRato by the arrow keys when the camera is a
		/// FirmamentCamera.
		/// </summary>
		private const double	cVerschuifStap = 0.1;
		/// <summary>
		/// Amount added to or subtracted from Richting, Helling or Rolhoek on each rotation key
		/// press.
		/// </summary>
		private const double	cDraaiStap = 5.0;
		/// <summary>
		/// Base distance for Camera.Wandel; Shift doubles it and the sideways keys A and D use half
		/// of it.
		/// </summary>
		private const double	cWandelStap = 250.0;
		/// <summary>
		/// Pixel threshold: a move of 5 or more from the press point on either axis counts as a
		/// drag, and a zoom rectangle with both sides under 5 is treated as a click.
		/// </summary>
		private const int		cKlikTolerantie = 5;

		#endregion

		#region Eigenschappen
		/// <summary>
		/// Set from Diensten.KiesPixelFormat in OnHandleCreated and read again by ToonInfo to
		/// describe the format.
		/// </summary>
		int mPixelFormatIndex;

		public Afbeeldingen.AfbeeldModi AfbeeldModus { get { return mModelAfbeeldingen.AfbeeldModus; }}

		/// <summary>
		/// The setter raises MuisModusVeranderd on every assignment, even when the value does not
		/// change, so the idle cursor is reapplied.
		/// </summary>
		private MuisModi mMuisModus;
		/// <summary>
		/// Browsable(false) together with Hidden serialization keeps these runtime-only properties
		/// out of the designer's property grid and out of generated designer code.
		/// </summary>
		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public MuisModi MuisModus { 
			get { return mMuisModus; }
			set
			{
				mMuisModus = value;
				OnMuisModusVeranderd(mMuisModus);
			}
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public INonNullList<DeelModel> Modellen { get { return mModelAfbeeldingen.Modellen; }}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public DhGeDefinities AfbeeldDefinities
		{
			get { return mModelAfbeeldingen.AfbeeldDefinities; }
			set { mModelAfbeeldingen.AfbeeldDefinities = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public int Schaal
		{
			get { return mModelAfbeeldingen.Schaal; }
			set { mModelAfbeeldingen.Schaal = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public DhGeLaag[] Lagen
		{
			get { return mModelAfbeeldingen.Lagen; }
			set { mModelAfbeeldingen.Lagen = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public bool LagenOmgekeerd
		{
			get { return mModelAfbeeldingen.LagenOmgekeerd; }
			set { mModelAfbeeldingen.LagenOmgekeerd = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public string[] Paden
		{
			get { return mModelAfbeeldingen.Paden; }
			set { mModelAfbeeldingen.Paden = value; }
		}

		/// <summary>
		/// Read by OnPaint on each frame; setting it does not repaint, so the caller must Refresh.
		/// </summary>
		bool mToonOrientatie = false;
		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public bool ToonOrientatie
		{
			get { return mToonOrientatie; }
			set { mToonOrientatie = value; }
		}

		bool mToonAssen = false;
		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public bool ToonAssen
		{
			get { return mToonAssen; }
			set { mToonAssen = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public Camera Camera
		{
			get { return mViewportDiensten.Camera; }
			set { mViewportDiensten.Camera = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public Belichting Belichting
		{
			get { return mViewportDiensten.Belichting; }
			set { mViewportDiensten.Belichting = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public INonNullList<Lamp> Lampen { get { return mViewportDiensten.Lampen; }}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public Hemel Hemel { get { return mViewportDiensten.Hemel; }}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public double YAsTovNoord
		{
			get { return mViewportDiensten.YAsTovNoord; }
			set { mViewportDiensten.YAsTovNoord = value; }
		}

		[ System.ComponentModel.Browsable(false) ]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public ElementFilters ElementFilter
		{
			get { return mModelAfbeeldingen.ElementFilter; }
			set { mModelAfbeeldingen.ElementFilter = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public WeergaveFilters WeergaveFilter
		{
			get { return mModelAfbeeldingen.WeergaveFilter; }
			set { mModelAfbeeldingen.WeergaveFilter = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public GedragFilters GedragFilter
		{
			get { return mModelAfbeeldingen.GedragFilter; }
			set { mModelAfbeeldingen.GedragFilter = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public ReadOnlyCollection<ElementFilters> OndersteundeElementTypen
		{
			// Also drives the flag matching in ZetWeergaveMapping and the membership check in
			// GeefWeergaveMapping.
			get { return mModelAfbeeldingen.cOndersteundeElementTypen; }
		}

		private Color mAchtergrondKleur = Color.Black;
		[ System.ComponentModel.Browsable(false) ]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public Color AchtergrondKleur
		{
			get { return mAchtergrondKleur; }
			set
			{
				// Alpha is forced to 255 for the GL clear colour, while the unmodified value goes
				// to the drawing object.
				mAchtergrondKleur = Color.FromArgb(255, value);
				mModelAfbeeldingen.AchtergrondKleur = value;
				// Without an active context the colour is only stored; OnHandleCreated later
				// assigns the property to itself so glClearColor is applied once the context
				// exists.
				if(mViewportDiensten.ActiveerRC())
					OpenGL.GL.glClearColor(mAchtergrondKleur.R/255.0f, mAchtergrondKleur.G/255.0f, mAchtergrondKleur.B/255.0f, 1.0f);
			}
		}

		[ System.ComponentModel.Browsable(false) ]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public Color HulpKleur
		{
			get { return mModelAfbeeldingen.HulpKleur; }
			set { mModelAfbeeldingen.HulpKleur = value; }
		}

		[ System.ComponentModel.Browsable(false) ]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public Color SchimKleur
		{
			get { return mModelAfbeeldingen.SchimKleur; }
			set { mModelAfbeeldingen.SchimKleur = value; }
		}

		[ System.ComponentModel.Browsable(false) ]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public Color SelectieKleur
		{
			get { return mModelAfbeeldingen.SelectieKleur; }
			set { mModelAfbeeldingen.SelectieKleur = value; }
		}

		/// <summary>
		/// Checked on left-button release in Selecteren mode; when false, the click only restores
		/// the idle cursor.
		/// </summary>
		private bool mSelectieToestaan = true;
		[ System.ComponentModel.Browsable(false) ]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public bool SelectieToestaan
		{
			get { return mSelectieToestaan; }
			set { mSelectieToestaan = value; }
		}

		/// <summary>
		/// Multi-selection also needs Ctrl held on release; otherwise a click replaces the
		/// selection.
		/// </summary>
		private bool mMultiselectieToestaan = true;
		[ System.ComponentModel.Browsable(false) ]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public bool MultiselectieToestaan
		{
			get { return mMultiselectieToestaan; }
			set { mMultiselectieToestaan = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public bool SelectiePerElement
		{
			get { return mModelAfbeeldingen.SelectiePerElement; }
			set { mModelAfbeeldingen.SelectiePerElement = value; }
		}

		[ System.ComponentModel.Browsable(false)]
		[ System.ComponentModel.DesignerSerializationVisibility
			  (System.ComponentModel.DesignerSerializationVisibility.Hidden) ]
		public DhGeBoundingBox ModelBlok { get { return mViewportDiensten.ModelBlok; }}

		#endregion Eigenschappen

		#region Evenementen

		/// <summary>
		/// Private and subscribed only in the constructor, where its handler swaps the cursor to
		/// match the new mode.
		/// </summary>
		private event MuisModusVeranderdDelegate MuisModusVeranderd;
		/// <summary>
		/// Raised before a click selection is committed; a handler may set Cancel to reject it, or
		/// mark the arguments as adjusted to substitute its own Selectie.
		/// </summary>
		internal event SelectieVeranderendDelegate SelectieVeranderend;
		/// <summary>
		/// Raised after commit, by ZetSelectie and on model change; the constructor subscribes
		/// OGLViewControl_SelectieVeranderd so the drawing object always follows.
		/// </summary>
		internal event SelectieVeranderdDelegate SelectieVeranderd;

		#endregion Evenementen

		#region Interne en private variabelen

		/// <summary>
		/// Ten cursors: index MuisModi holds the idle cursor and index MuisModi + 5 the cursor
		/// shown while the left button is down, so every mode value must stay below 5.
		/// </summary>
		Cursor[]				mCursors;
		/// <summary>
		/// Client coordinates of the last left-button press; reference point for the drag
		/// threshold, the zoom rectangle and click-to-centre.
		/// </summary>
		Point					mMuisNeerPositie = new Point(0, 0);
		/// <summary>
		/// Position of the previously handled move; dx and dy are measured from it, and in zoom
		/// mode it is the corner of the frame that must be erased.
		/// </summary>
		Point					mVorigeMuisPositie = new Point(0, 0);
		/// <summary>
		/// Clip rectangle saved before a zoom drag confines the cursor, restored on release or on a
		/// right-button press.
		/// </summary>
		Rectangle				mVorigeClipRect = Cursor.Clip;
		/// <summary>
		/// Current selection; it is replaced rather than changed in place, and the public getter
		/// returns a copy.
		/// </summary>
		DhGeObjectIds			mObjectenGeselecteerd = new DhGeObjectIds();
		DhGeObjectIds			mObjectenSchimmig = new DhGeObjectIds();
		/// <summary>
		/// Sticky once the threshold is crossed during a press and reset on each new left press;
		/// lets Ctrl-click actions in Verschuiven and Draaien ignore drags.
		/// </summary>
		bool					mMuisIsGesleept = false;
		/// <summary>
		/// True while a Shift-drag rotation about a picked point is running; the pivot is picked
		/// only on the first move of such a run.
		/// </summary>
		bool					mIsDraaienOmPuntBezig = false;
		/// <summary>
		/// Makes OnPaint copy the frame into a bitmap instead of swapping buffers; it is set only
		/// for the duration of Teken.
		/// </summary>
		bool					mTekenenInBitmap = false;

		Afbeelden3D.Afbeeldingen	mModelAfbeeldingen;
		BelvoRia.Diensten		mViewportDiensten;
		private bool				mDisposed = false;
		private System.ComponentModel.Container components;

		#endregion Interne en private variabelen

		public OGLViewControl()
		{
			InitializeComponent();
			SetStyle(ControlStyles.Opaque, true);

			// With ten slots n2 is 5, so for example Zoomen's pressed cursor sits at
			// (int)MuisModi.Zoomen + 5.
			mCursors = new Cursor[10];
			int n2 = mCursors.Length/2;
			// Cursor resources are read from the assembly that defines IToolControls.
			Assembly assembly = Assembly.GetAssembly(typeof(IToolControls));

			// Selecteren
			Cursor cur = new Cursor(assembly.GetManifestResourceStream("FenleRex.CursorSelecteren.cur"));
			// Selecteren, Zoomen and Wandelen use one cursor for both states, while Verschuiven
			// and Draaien load separate resources for idle and pressed.
			mCursors[(int)MuisModi.Selecteren] = cur;
			mCursors[(int)MuisModi.Selecteren + n2] = cur;

			// Zoomen
			cur = new Cursor(assembly.GetManifestResourceStream("FenleRex.CursorZoomen.cur"));
			mCursors[(int)MuisModi.Zoomen] = cur;
			mCursors[(int)MuisModi.Zoomen + n2] = cur;

			// Verschuiven
			cur = new Cursor(assembly.GetManifestResourceStream("FenleRex.CursorVerschuivenOp.cur"));
			mCursors[(int)MuisModi.Verschuiven] = cur;
			cur = new Cursor(assembly.GetManifestResourceStream("FenleRex.CursorVerschuivenNeer.cur"));
			mCursors[(int)MuisModi.Verschuiven + n2] = cur;

			// Draaien
			cur = new Cursor(assembly.GetManifestResourceStream("FenleRex.CursorDraaienOp.cur"));
			mCursors[(int)MuisModi.Draaien] = cur;
			cur = new Cursor(assembly.GetManifestResourceStream("FenleRex.CursorDraaienNeer.cur"));
			mCursors[(int)MuisModi.Draaien + n2] = cur;

			// Wandelen
			cur = new Cursor(assembly.GetManifestResourceStream("FenleRex.CursorWandelen.cur"));
			mCursors[(int)MuisModi.Wandelen] = cur;
			mCursors[(int)MuisModi.Wandelen + n2] = cur;

			// Modellen
			mModelAfbeeldingen = new Afbeelden3D.Afbeeldingen(Afbeeldingen.AfbeeldModi.Default);
			mViewportDiensten = new BelvoRia.Diensten(mModelAfbeeldingen);

			// Evenementen
			MuisModusVeranderd		+= new MuisModusVeranderdDelegate(OGLViewControl_MuisModusVeranderd);
			SelectieVeranderd		+= new SelectieVeranderdDelegate(OGLViewControl_SelectieVeranderd);
			mModelAfbeeldingen.ModelVeranderd += new EventHandler(ModelAfbeeldingen_ModelVeranderd);
		}

		#region Opruimen

		protected override void Dispose(bool disposing)
		{
			// The flag makes a second Dispose call return without touching components or the base
			// class again.
			if(mDisposed) return;
			mDisposed = true;
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion Opruimen

		#region Ontwerper-logica

		private void InitializeComponent()
		{
			Name = "OGLViewControl";
			Size = new System.Drawing.Size(300, 300);
		}

		#endregion Ontwerper-logica

		#region Event handling

		void OGLViewControl_MuisModusVeranderd(object sender, MuisModi NieuweMuisModus)
		{
			// Only the idle half of the table can be chosen here; a value outside the array leaves
			// the cursor unchanged.
			if((int)NieuweMuisModus >= 0 && (int)NieuweMuisModus < mCursors.Length)
				Cursor = mCursors[(int)NieuweMuisModus];
		}

		void OGLViewControl_SelectieVeranderd(object sender, SelectieVeranderdEventArgs args)
		{
			// As a subscriber of SelectieVeranderd this runs for every raise, whether from a
			// click, ZetSelectie or a model change.
			mModelAfbeeldingen.ZetSelectie(mObjectenGeselecteerd);
		}

		void ModelAfbeeldingen_ModelVeranderd(object sender, EventArgs e)
		{
			// A changed model empties the selection and announces it, so the old ids are not
			// carried over to the new model.
			mObjectenGeselecteerd = new DhGeObjectIds();
			OnSelectieVeranderd(new SelectieVeranderdEventArgs(mObjectenGeselecteerd));
		}

		/// <summary>
		/// Steps must run in order: get the DC, drop any context current on this thread, set the
		/// chosen pixel format, create the context, make it current, set the viewport, hand DC and
		/// RC to Diensten, then apply the background colour. Each failure throws with the Win32
		/// error code.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			IntPtr DC = WGL.GetDC(Handle);
			if (DC == IntPtr.Zero) throw new Exception(String.Format("Niet in staat een device context te maken (error: {0})",
			Marshal.GetLastWin32Error()));

			WGL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
			mPixelFormatIndex = Diensten.KiesPixelFormat(DC);

			// The descriptor is built from zero arguments; the format itself is selected by the
			// index returned from KiesPixelFormat.
			WGL.PIXELFORMATDESCRIPTOR pfd = new WGL.PIXELFORMATDESCRIPTOR(0, 0, 0, 0);
			uint result = WGL.SetPixelFormat(DC, mPixelFormatIndex, ref pfd);
			if (result == 0) throw new Exception(String.Format("Niet in staat het pixel format in te stellen (error: {0})",
				Marshal.GetLastWin32Error()));

			IntPtr RC = WGL.wglCreateContext(DC);
			if (RC == IntPtr.Zero) throw new Exception(String.Format("Niet in staat de rendering context te maken (error: {0})",
				Marshal.GetLastWin32Error()));

			int ret = WGL.wglMakeCurrent(DC, RC);
			if (ret == 0) { RC = IntPtr.Zero; throw new Exception(String.Format("Niet in staat de rendering context te activeren (error: {0})", Marshal.GetLastWin32Error()));
			}
			// The viewport spans the whole client area; OnSizeChanged updates it again on resize.
			OpenGL.GL.glViewport(0, 0, Width, Height);

			// From here on Diensten holds DC and RC, and every RC check and ActiveerRC call
			// elsewhere depends on this.
			mViewportDiensten.Initieer(DC, RC);
			// Self-assignment reruns the setter, which now finds an active context and calls
			// glClearColor.
			AchtergrondKleur = AchtergrondKleur;	// Na activeren RC, om de kleur te zetten
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			// Teardown runs only when a context exists. The context is made current first so
			// Diensten and the drawing object can release their GL resources before the context is
			// unbound and deleted, and the DC is released last.
			if (mViewportDiensten.RC != IntPtr.Zero)
			{
				mViewportDiensten.ActiveerRC();
				IntPtr DC = mViewportDiensten.DC;
				IntPtr RC = mViewportDiensten.RC;

				mViewportDiensten.Dispose();
				mModelAfbeeldingen.Dispose();

				WGL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);

				if (WGL.wglDeleteContext(RC) == 0) throw new Exception(String.Format("Niet in staat de rendering context te wissen (error: {0})",
					Marshal.GetLastWin32Error()));

				// Cached function addresses tied to this context are dropped once it is deleted.
				WGL.PurgeProcAddresses(RC);
				RC = IntPtr.Zero;

				if (WGL.ReleaseDC(Handle, DC) == 0)
					throw new Exception(String.Format("Niet in staat de device context vrij te geven (error: {0})",
				Marshal.GetLastWin32Error()));
				DC = IntPtr.Zero;
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Width and height are clamped to at least one pixel before the viewport is set.
			Width = Math.Max(Width, 1);
			Height = Math.Max(Height, 1);
			// The size is stored in Diensten even when no context exists yet, so the camera has
			// current dimensions when OnHandleCreated runs.
			if (null == mViewportDiensten) return;

			mViewportDiensten.Breedte = Width;
			mViewportDiensten.Hoogte = Height;
			if (mViewportDiensten.RC == IntPtr.Zero)
				return;

			mViewportDiensten.ActiveerRC();
			OpenGL.GL.glViewport(0, 0, Width, Height);
			Refresh();

			base.OnSizeChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Opaque style means Windows does not erase the background, so nothing is drawn until
			// a context exists.
			if (mViewportDiensten.RC == IntPtr.Zero) return;

			mViewportDiensten.ActiveerRC();
			// Order matters: clear colour and depth, draw the backdrop, optionally the axes, then
			// the models at the camera's zoom scale, with the orientation marker drawn last on
			// top.
			OpenGL.GL.glClear(OpenGL.GL.GL_COLOR_BUFFER_BIT | OpenGL.GL.GL_DEPTH_BUFFER_BIT);

			mViewportDiensten.TekenDecor();

			if (ToonAssen) mViewportDiensten.TekenAssen();
			mModelAfbeeldingen.Teken(mViewportDiensten.Camera.ZoomSchaal);

			if (ToonOrientatie) mViewportDiensten.TekenOrientatie();

			if (!mTekenenInBitmap)
				WGL.SwapBuffers(mViewportDiensten.DC);
			else
			{
				// Bitmap path used by Teken: GL_BGR_EXT matches the byte order of 24bpp GDI+
				// bitmaps, and because glReadPixels returns rows bottom-up, Rotate180FlipX (a
				// vertical flip) puts the image upright before it is drawn onto the supplied
				// Graphics.
				Bitmap bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Width, Height),
					System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
				OpenGL.GL.glReadPixels(0, 0, Width, Height, OpenGL.GL.GL_BGR_EXT,
					OpenGL.GL.GL_UNSIGNED_BYTE, data.Scan0);
				bitmap.UnlockBits(data);
				bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
				e.Graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// A right-button press restores the saved clip rectangle, which ends the cursor
			// confinement of a zoom drag.
			if (e.Button == MouseButtons.Right)
				{ Cursor.Clip = mVorigeClipRect; Refresh(); }

			if (e.Button != MouseButtons.Left) return;

			// Each left press restarts drag detection and ends any running pivot rotation.
			mMuisNeerPositie.X = e.X; mMuisNeerPositie.Y = e.Y;
			mVorigeMuisPositie = mMuisNeerPositie;
			mMuisIsGesleept = false;
			mIsDraaienOmPuntBezig = false;
			switch (MuisModus)
			{
				case MuisModi.Zoomen:
					// In zoom mode the cursor is confined to the control's screen rectangle so the
					// rubber-band frame cannot leave the view.
					mVorigeClipRect = Cursor.Clip;
					Cursor.Clip = RectangleToScreen(ClientRectangle);
					goto case MuisModi.Selecteren;
				default:
					throw new Exception("Onbekende muismodus");
				case MuisModi.Selecteren:
				case MuisModi.Verschuiven:
				case MuisModi.Draaien:
				case MuisModi.Wandelen:
					// Every known mode ends here and shows its pressed cursor at index mode + 5;
					// an unknown mode throws.
					int n2 = mCursors.Length/2;
					Cursor = mCursors[(int)MuisModus + n2];
					return;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Only left-button drags that hold the mouse capture move the camera; WinForms
			// captures the mouse on a button press.
			if (e.Button != MouseButtons.Left || !Capture) return;

			int dx = e.X - mVorigeMuisPositie.X;
			// dy is reversed so upward motion is positive: moving from y=120 to y=100 gives
			// dy=+20.
			int dy = mVorigeMuisPositie.Y - e.Y;
			bool bControlDown = (ModifierKeys & Keys.Control) == Keys.Control;
			bool bShiftDown = (ModifierKeys & Keys.Shift) == Keys.Shift;

			// Example: pressed at (50,50), a move to (53,54) is still a click, while (55,50) marks
			// a drag for the rest of the press.
			mMuisIsGesleept =	mMuisIsGesleept ||
								Math.Abs(e.X - mMuisNeerPositie.X) >= cKlikTolerantie ||
								Math.Abs(e.Y - mMuisNeerPositie.Y) >= cKlikTolerantie;
			bool bVorigIsDraaienOmPuntBezig = mIsDraaienOmPuntBezig;
			// Reset on every move and set again only in the Shift pivot branch, so releasing Shift
			// ends the pivot run and pressing it again picks a new pivot.
			mIsDraaienOmPuntBezig = false;
			switch (MuisModus)
			{
				case MuisModi.Zoomen:
					Rectangle rect;

					// Vorige rechthoek wissen
					rect = new System.Drawing.Rectangle();
					// DrawReversibleFrame inverts pixels, so redrawing the previous frame erases
					// it before the new one is drawn; the first move draws a zero-size frame at
					// the press point.
					rect.X = Math.Min(mMuisNeerPositie.X, mVorigeMuisPositie.X);
					rect.Y = Math.Min(mMuisNeerPositie.Y, mVorigeMuisPositie.Y);
					rect.Width = Math.Abs(mMuisNeerPositie.X - mVorigeMuisPositie.X);
					rect.Height = Math.Abs(mMuisNeerPositie.Y - mVorigeMuisPositie.Y);
					rect = RectangleToScreen(rect);
					System.Windows.Forms.ControlPaint.DrawReversibleFrame(rect, AchtergrondKleur, FrameStyle.Dashed);

					// Rechthoek tekenen
					rect.X = Math.Min(mMuisNeerPositie.X, e.X);
					rect.Y = Math.Min(mMuisNeerPositie.Y, e.Y);
					rect.Width = Math.Abs(mMuisNeerPositie.X - e.X);
					rect.Height = Math.Abs(mMuisNeerPositie.Y - e.Y);
					rect = RectangleToScreen(rect);
					System.Windows.Forms.ControlPaint.DrawReversibleFrame(rect, AchtergrondKleur, FrameStyle.Dashed);
					goto case MuisModi.Selecteren;

				case MuisModi.Verschuiven:
					// Ctrl swaps Verschuiven and Draaien. The MuisModus check keeps the two gotos
					// from bouncing back and forth: after a jump from Verschuiven the Draaien
					// branch sees a different mode and rotates.
					if (MuisModus == MuisModi.Verschuiven && bControlDown)
						goto case MuisModi.Draaien;
					Camera.Verschuif(dx, dy);
					Refresh();
					goto case MuisModi.Selecteren;

				case MuisModi.Draaien:
					if (MuisModus == MuisModi.Draaien && bControlDown)
						goto case MuisModi.Verschuiven;

					// Shift with a FirmamentCamera rotates about a picked model point rather than
					// with Camera.Draai.
					if (bShiftDown && Camera is FirmamentCamera)
					{
						FirmamentCamera cam = Camera as FirmamentCamera;
						mIsDraaienOmPuntBezig = true;
						if (!bVorigIsDraaienOmPuntBezig)
						{
							int xscherm = mVorigeMuisPositie.X;
							// Screen y is converted to GL rows, which count from the bottom: with
							// Height 300, y=10 becomes row 289.
							int yscherm = Height-1 - mVorigeMuisPositie.Y;
							double zscherm = mViewportDiensten.LeesZBuffer(xscherm, yscherm);
							DhGePunt pmodel;
							// A depth of exactly 1.0 is treated as empty background, so the search
							// looks for the nearest drawn pixel in the same column.
							if (zscherm == 1.0)
							{
								double[] zbuffers = mViewportDiensten.LeesZBuffer(
									xscherm, 0, xscherm, Height-1);
								// The downward search sets the distance to the first hit below;
								// the upward search may only replace it with a strictly closer
								// hit. Example: at row 100 with hits at 97 and 102, verschil
								// becomes -3, then +2 takes over at row 102; with hits at 97 and
								// 103 it stays -3.
								int verschil = 0;
								for (int y = yscherm-1; y >= 0; y--)
								{
									if (zbuffers[y] != 1.0)
										{ verschil = y-yscherm; break; }
								}
								for (int y = yscherm+1; y < Height; y++)
								{
									if (verschil != 0 && y-yscherm >= Math.Abs(verschil)) break;
									if (zbuffers[y] != 1.0)
										{ verschil = y-yscherm; break; }
								}
								if (verschil != 0) zscherm = zbuffers[yscherm+verschil];
							}
							// If the column holds no drawn pixel, the pivot falls back to the
							// model centre.
							if (zscherm != 1.0)
								cam.ConverteerVanSchermNaarModel(xscherm, yscherm, zscherm, out pmodel);
							else
								pmodel = new DhGePunt(mViewportDiensten.ModelCentrum);
							cam.InitDraaiOm(pmodel);
						}
						// DraaiOm runs on each move of the run, with InitDraaiOm called only when
						// the run starts.
						cam.DraaiOm(dx, dy, 100.0);
					}
					else
						Camera.Draai(dx, dy, 100.0);
					Refresh();
					goto case MuisModi.Selecteren;

				case MuisModi.Wandelen:
					// Wandelen rotates with 50.0 where Draaien passes 100.0.
					Camera.Draai(dx, dy, 50.0);
					Refresh();
					goto case MuisModi.Selecteren;

				default:
					throw new Exception("Onbekende muismodus");
				case MuisModi.Selecteren:
					// Every handled mode ends here, storing the position so the next move's delta
					// starts from it.
					mVorigeMuisPositie.X = e.X;
					mVorigeMuisPositie.Y = e.Y;
					return;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button != MouseButtons.Left) return;

			bool bControlDown = (ModifierKeys & Keys.Control) == Keys.Control;

			switch (MuisModus)
			{
				case MuisModi.Selecteren:
					if (!SelectieToestaan) goto case MuisModi.Wandelen;

					DhGeObjectIds nieuweIds;
					// The candidate starts as a copy of the current selection, so a cancelled
					// change leaves mObjectenGeselecteerd untouched.
					nieuweIds = new DhGeObjectIds(mObjectenGeselecteerd);
					bool in_hetgeval_van_multiselectie =
						bControlDown && MultiselectieToestaan;
					DhGeObjectId id;
					id = HitTest(e.X, e.Y);
					// A click on empty space changes nothing when the selection is already empty
					// or Ctrl multi-select is active; otherwise it clears the selection.
					if (id == null)
					{
						if (mObjectenGeselecteerd.Count == 0 || in_hetgeval_van_multiselectie)
							goto case MuisModi.Wandelen;
						nieuweIds.Clear();
					}
					else
					{
						// Ctrl-click toggles the hit object in and out of the selection; a plain
						// click makes it the only selected object.
						if (in_hetgeval_van_multiselectie)
						{
							if (nieuweIds.Contains(id)) nieuweIds.Remove(id);
							else nieuweIds.Add(id);
						}
						else
						{
							nieuweIds.Clear();
							nieuweIds.Add(id);
						}
					}

					SelectieVeranderendEventArgs wijzig_args;
					wijzig_args = new SelectieVeranderendEventArgs(nieuweIds);
					// If no handler cancels, either the candidate or the handler's adjusted
					// selection (copied) is committed and SelectieVeranderd follows; this also
					// happens when the result equals the old selection.
					if (!OnSelectieVeranderend(wijzig_args))
					{
						if (!wijzig_args.Aangepast)
							mObjectenGeselecteerd = nieuweIds;

						// Bij aanpassing van de selectie door de afhandeling van SelectieVeranderend
						// de aangepaste selectie gebruiken
						else
							mObjectenGeselecteerd = new DhGeObjectIds(wijzig_args.Selectie);

						OnSelectieVeranderd(new SelectieVeranderdEventArgs(mObjectenGeselecteerd));
					}
					Refresh();

					goto case MuisModi.Wandelen;

				case MuisModi.Zoomen:
				{
					Cursor.Clip = mVorigeClipRect;
					// SuspendUpdate and ResumeUpdate bracket the shift and scale change so the
					// camera takes them together.
					Camera.SuspendUpdate();
					Size schermAfmeting = new Size(Math.Abs(e.X - mMuisNeerPositie.X),
												 Math.Abs(e.Y - mMuisNeerPositie.Y));
					// A click smaller than the tolerance centres the view on the press point and
					// zooms one step, in without Ctrl and out with Ctrl.
					if (schermAfmeting.Width < cKlikTolerantie &&
						schermAfmeting.Height < cKlikTolerantie)
					{
						Camera.VerschuifNaarCentrum(mMuisNeerPositie.X, Height-1 - mMuisNeerPositie.Y);
						if (!bControlDown)
							Camera.Zoom(cZoomStap);
						else
							Camera.Zoom(-cZoomStap);
					}
					else if (!bControlDown)
					{
						// The shift is the offset from the control centre to the rectangle centre.
						// Example: 400x300 control, drag from (0,0) to (100,60): Verschuif(150,
						// -120); ratios 0.25 and 0.2 give s=0.25, so ZoomSchaal is multiplied by
						// 4.
						Camera.Verschuif(-0.5*(mMuisNeerPositie.X + e.X - Width),
										 +0.5*(mMuisNeerPositie.Y + e.Y - Height));

						double s = Math.Max((double)schermAfmeting.Width / Width,
											(double)schermAfmeting.Height / Height);
						Camera.ZoomSchaal = Camera.ZoomSchaal / s;
					}
					else
					{
						// Ctrl-drag zooms out: the scale shrinks by the smaller ratio (a side
						// within the click tolerance is left out), and the shift has the
						// opposite sign.
						double rb = (double)schermAfmeting.Width / Width;
						double rh = (double)schermAfmeting.Height / Height;
						// Example: in a 400x300 control a 100x3 drag has a height below tolerance,
						// so s = rb = 0.25 and ZoomSchaal is multiplied by 0.25.
						double s = schermAfmeting.Width < cKlikTolerantie ? rh :
								   schermAfmeting.Height < cKlikTolerantie ? rb : Math.Min(rb, rh);
						Camera.ZoomSchaal = Camera.ZoomSchaal * s;

						Camera.Verschuif(+0.5*(mMuisNeerPositie.X + e.X - Width),
										 -0.5*(mMuisNeerPositie.Y + e.Y - Height));
					}
					Camera.ResumeUpdate();
					Refresh();
					goto case MuisModi.Wandelen;
				}
				case MuisModi.Verschuiven:
					// Only a Ctrl-click without dragging recentres the view on the press point;
					// drags have already panned in OnMouseMove.
					if (mMuisIsGesleept || !bControlDown) goto case MuisModi.Wandelen;
					Camera.VerschuifNaarCentrum(mMuisNeerPositie.X, Height-1 - mMuisNeerPositie.Y);
					Refresh();
					goto case MuisModi.Wandelen;

				case MuisModi.Draaien:		// Bladzij/hemellichaam op noord richten
				{
					// Ctrl-click without a drag snaps the camera to the nearest quarter turn:
					// Helling 130 gives (175/90) truncated to 1, so 90.
					if (mMuisIsGesleept || !bControlDown) goto case MuisModi.Wandelen;
					double nh = Math.Truncate(((Camera.Helling + 45.0) % 360)/ 90) * 90;

					double marge = 0.001;
					double nr;
					// When Helling snaps to 90 or 270, Richting is forced to 90; otherwise it
					// snaps the same way, for example 200 gives 180.
					if (Math.Abs(nh % 180) > 90 - marge && Math.Abs(nh % 180) < 90 + marge)
						nr = 90;
					else
						nr = Math.Truncate(((Camera.Richting + 45.0) % 360) / 90) * 90;
					Camera.SuspendUpdate();
					Camera.Helling = nh;
					Camera.Richting = nr;
					Camera.ResumeUpdate();
					Refresh();

					goto case MuisModi.Wandelen;
				}
				default:
					throw new Exception("Onbekende muismodus");
				case MuisModi.Wandelen:
					// Every mode ends here and restores its idle cursor.
					Cursor = mCursors[(int)MuisModus];
					return;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			// Wheel events outside the client area, or during a drag that holds capture, are
			// ignored.
			if (!ClientRectangle.Contains(e.X, e.Y) || Capture) return;

			bool bControlDown = (ModifierKeys & Keys.Control) == Keys.Control;

			// Only the sign of Delta counts, so a delta of 240 zooms by the same 0.2 as a delta of
			// 120.
			double zoomDelta = Math.Sign(e.Delta)*cZoomStap;

			if (!bControlDown)
				Camera.ZoomOp(zoomDelta, e.X, Height-1 - e.Y);
			else
				Camera.Zoom(zoomDelta);
			Refresh();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// Keys act only while the mouse pointer is over the control.
			if(!ClientRectangle.Contains(PointToClient(Cursor.Position))) return;

			bool bControlDown = (ModifierKeys & Keys.Control) == Keys.Control;
			bool bShiftDown = (ModifierKeys & Keys.Shift) == Keys.Shift;
			bool bKeyInGeldig = false;
			// A FirmamentCamera pans with the arrows, while other cameras walk with them. Ctrl on
			// an arrow redirects to the matching numpad rotation, and the signs of the Richting
			// and Helling steps are reversed between the two tables.
			if(Camera is FirmamentCamera)
			{
				switch(e.KeyCode)
				{
				case Keys.Left:			// Verschuif
					if(bControlDown) goto case Keys.NumPad4;
					Camera.VerschuifNaarRato(+cVerschuifStap, 0);
					break;
				case Keys.Right:		// Verschuif
					if(bControlDown) goto case Keys.NumPad6;
					Camera.VerschuifNaarRato(-cVerschuifStap, 0);
					break;
				case Keys.Up:			// Verschuif
					if(bControlDown) goto case Keys.NumPad8;
					Camera.VerschuifNaarRato(0, -cVerschuifStap);
					break;
				case Keys.Down:			// Verschuif
					if(bControlDown) goto case Keys.NumPad2;
					Camera.VerschuifNaarRato(0, +cVerschuifStap);
					break;
				case Keys.NumPad4:		// Draai azimutaal
					Camera.Richting -= cDraaiStap;
					break;
				case Keys.NumPad6:		// Draai azimutaal
					Camera.Richting += cDraaiStap;
					break;
				case Keys.NumPad8:		// Draai oost-west-as
					Camera.Helling += cDraaiStap;
					break;
				case Keys.NumPad2:		// Draai oost-west-as
					Camera.Helling -= cDraaiStap;
					break;
				case Keys.NumPad7:		// Draai rol-as
					Camera.Rolhoek -= cDraaiStap;
					break;
				case Keys.NumPad9:		// Draai rol-as
					Camera.Rolhoek += cDraaiStap;
					break;
				case Keys.NumPad5:		// Rechtzetten
					Camera.Rolhoek = 0.0;
					break;
				default:
					// An unknown key is remembered so that, if the shared table below does not
					// handle it either, no repaint happens.
					bKeyInGeldig = true;
					break;
				}
			}
			else
			{
				switch(e.KeyCode)
				{
				case Keys.NumPad4:		// Draai azimutaal
					Camera.Richting += cDraaiStap;
					break;
				case Keys.NumPad6:		// Draai azimutaal
					Camera.Richting -= cDraaiStap;
					break;
				case Keys.NumPad8:		// Draai oost-west-as
					Camera.Helling -= cDraaiStap;
					break;
				case Keys.NumPad2:		// Draai oost-west-as
					Camera.Helling += cDraaiStap;
					break;
				case Keys.NumPad7:		// Draai rol-as
					Camera.Rolhoek -= cDraaiStap;
					break;
				case Keys.NumPad9:		// Draai rol-as
					Camera.Rolhoek += cDraaiStap;
					break;
				case Keys.NumPad5:		// Rechtzetten
					Camera.Rolhoek = 0.0;
					break;
				case Keys.Left:			// Wandel
					if(bControlDown) goto case Keys.NumPad4;
					goto case Keys.A;
				case Keys.Right:		// Wandel
					if(bControlDown) goto case Keys.NumPad6;
					goto case Keys.D;
				case Keys.Up:			// Wandel
					if(bControlDown) goto case Keys.NumPad8;
					goto case Keys.W;
				case Keys.Down:			// Wandel
					if(bControlDown) goto case Keys.NumPad2;
					goto case Keys.S;
				case Keys.W:			// Wandel
					// Shift doubles each walk step; A and D move sideways at half the base
					// distance and Q and E use the third axis.
					Camera.Wandel(1, 0, 0, (bShiftDown ? 2 : 1)*cWandelStap);
					break;
				case Keys.A:			// Wandel
					Camera.Wandel(0, -1, 0, (bShiftDown ? 2 : 1)*cWandelStap*0.5);
					break;
				case Keys.S:			// Wandel
					Camera.Wandel(-1, 0, 0, (bShiftDown ? 2 : 1)*cWandelStap);
					break;
				case Keys.D:			// Wandel
					Camera.Wandel(0, 1, 0, (bShiftDown ? 2 : 1)*cWandelStap*0.5);
					break;
				case Keys.Q:			// Wandel
					Camera.Wandel(0, 0, -1, (bShiftDown ? 2 : 1)*cWandelStap);
					break;
				case Keys.E:			// Wandel
					Camera.Wandel(0, 0, 1, (bShiftDown ? 2 : 1)*cWandelStap);
					break;
				default:
					bKeyInGeldig = true;
					break;
				}
			}

			// Shared keys work with either camera kind; every path except an unknown key ends in
			// Refresh.
			switch(e.KeyCode)
			{
			case Keys.Prior:		// Zoom
			case Keys.Add:			// Zoom
				Camera.Zoom(cZoomStap);
				break;
			case Keys.Next:			// Zoom
			case Keys.Subtract:		// Zoom
				Camera.Zoom(-cZoomStap);
				break;
			case Keys.Home:			// Uitgangssituatie
				Camera.ZetZichtStandaard();
				break;
			case Keys.I:			// Informatie
			{
				// GetKeyState sets the high bit while a key is down, which tells left and right
				// keys apart where ModifierKeys cannot; the info box opens only with left Ctrl and
				// both Shift keys held.
				bool ctrlKey = (WGL.GetKeyState((int)Keys.LControlKey) & 0x8000) != 0;
				bool key4 = (WGL.GetKeyState((int)Keys.LShiftKey) & 0x8000) != 0;
				bool key5 = (WGL.GetKeyState((int)Keys.RShiftKey) & 0x8000) != 0;
				if (ctrlKey && key4 && key5)
					ToonInfo();
			}	break;
			case Keys.F:
				if (bControlDown)
				{
					// With Ctrl+Shift+F under an attached debugger, polygon drawing toggles
					// between filled and wireframe for front and back faces, based on the current
					// mode.
					if (bShiftDown && Debugger.IsAttached)
					{
						int[] currentmodevarying = new int[1];
						GL.glGetIntegerv(GL.GL_POLYGON_MODE, currentmodevarying);

						uint newmodevarying;
						if (currentmodevarying[0] == GL.GL_FILL)
							newmodevarying = GL.GL_LINE;
						else
							newmodevarying = GL.GL_FILL;
						GL.glPolygonMode(GL.GL_FRONT_AND_BACK, newmodevarying);
					}
				}
				break;
			default:
				if (bKeyInGeldig) return;
				break;
			}
			Refresh();
		}

		private void OnMuisModusVeranderd(MuisModi NieuweMuisModus)
		{
			if(MuisModusVeranderd != null)
				MuisModusVeranderd(this, NieuweMuisModus);
		}

		/// <summary>
		/// Returns true only when a subscriber set Cancel; with no subscribers the change proceeds.
		/// </summary>
		private bool OnSelectieVeranderend(SelectieVeranderendEventArgs args)
		{
			if (SelectieVeranderend != null)
			{
				SelectieVeranderend(this, args);
				if (args.Cancel) return true;
			}
			return false;	// Default gedrag
		}

		private void OnSelectieVeranderd(SelectieVeranderdEventArgs args)
		{
			if(SelectieVeranderd != null)
				SelectieVeranderd(this, args);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Bare arrow keys would normally be used for focus navigation, so they are sent to
			// OnKeyDown and reported as handled; arrows with modifiers give a different keyData
			// and skip this case.
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					// Pijltjestoetsen ook normaal verwerken (ipv als verplaats-commando's)

					KeyEventArgs	e = new KeyEventArgs(keyData);
					OnKeyDown(e);
					return true;
			}

			// While the mouse is captured by a drag, other command keys are left unprocessed here.
			if (Capture) return false;

			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion Event handling

		#region Modelverwerking

		/// <summary>
		/// Returns null when there is no context or the model box is empty. The y coordinate is
		/// flipped to GL rows, and any exception is rethrown wrapped with the original as its inner
		/// exception.
		/// </summary>
		private DhGeObjectId HitTest(int X, int Y)
		{
			if (mViewportDiensten.RC == IntPtr.Zero) return null;

			try
			{
				if (ModelBlok.Empty) return null;
				mViewportDiensten.ActiveerRC();
				return mModelAfbeeldingen.HitTest(X, Height-1 - Y, mViewportDiensten.Camera.ZoomSchaal);
			}
			catch (Exception fout)
			{
				throw new Exception("Selectie kon niet uitgevoerd worden", fout);
			}
		}

		#region Publieke methoden

		public void ZetSelectie(DhGeObjectIds Ids)
		{
			// Stores a copy so later changes to the caller's set have no effect; null means an
			// empty selection. Only SelectieVeranderd is raised, so this cannot be cancelled, and
			// it does not call Refresh.
			if (Ids == null) mObjectenGeselecteerd = new DhGeObjectIds();
			else mObjectenGeselecteerd = new DhGeObjectIds( Ids);
			OnSelectieVeranderd(new SelectieVeranderdEventArgs(mObjectenGeselecteerd));
		}

		public DhGeObjectIds GeefSelectie()
		{
			return new DhGeObjectIds(mObjectenGeselecteerd);
		}

		public void ZetSchimmen(DhGeObjectIds Ids)
		{
			// Stores a copy (null gives an empty set), hands it to the drawing object and tells
			// Diensten that filtering changed.
			if (Ids == null) mObjectenSchimmig = new DhGeObjectIds();
			else mObjectenSchimmig = new DhGeObjectIds(Ids);
			mModelAfbeeldingen.ZetSchimmen(mObjectenSchimmig);
			mViewportDiensten.OnFilteringVeranderd();
		}

		public DhGeObjectIds GeefSchimmen()
		{
			return new DhGeObjectIds(mObjectenSchimmig);
		}

		public void ZetWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus,
				WeergaveWijze WeergaveWz)
		{
			// ElementType is treated as a flag mask: every supported type fully contained in it is
			// updated, and regeneration is requested only for entries whose mode actually changes.
			foreach (ElementFilters ondersteundElementType in mModelAfbeeldingen.cOndersteundeElementTypen)
				if ((ElementType & ondersteundElementType) == ondersteundElementType)
				{
					if (WeergaveWz != mModelAfbeeldingen.WeergaveMapping[ondersteundElementType][WeergaveStatus])
					{
						mModelAfbeeldingen.WeergaveMapping[ondersteundElementType][WeergaveStatus] = WeergaveWz;
						mModelAfbeeldingen.VerzoekGeneratie(true);
					}
				}
		}

		public WeergaveWijze GeefWeergaveMapping(ElementFilters ElementType,
				WeergaveStatusType WeergaveStatus)
		{
			// Contains compares whole values, so a mask combining several supported types is
			// rejected here even though the setter accepts it.
			if (!mModelAfbeeldingen.cOndersteundeElementTypen.Contains(ElementType))
				throw new ArgumentException("Ongeldig elementtype: " + ElementType.ToString());
			return mModelAfbeeldingen.WeergaveMapping[ElementType][WeergaveStatus];
		}

		public void GenereerAfbeeldingen()
		{
			// The context must be current before generating; Diensten is notified only when
			// Genereer returns zero or more.
			mViewportDiensten.ActiveerRC();
			if (mModelAfbeeldingen.Genereer(mObjectenGeselecteerd, mObjectenSchimmig) >= 0)
				mViewportDiensten.OnAfbeeldingenGegenereerd();
		}

		public void Teken(out Bitmap NieuweBitmap)
		{
			// Renders through OnPaint into a new bitmap of the control's size; without a context
			// OnPaint returns early and the bitmap stays as created.
			NieuweBitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			using (Graphics gr = Graphics.FromImage(NieuweBitmap))
			{
				mTekenenInBitmap = true;
				PaintEventArgs pea = new PaintEventArgs(gr, new Rectangle(0, 0, Width, Height));
				OnPaint(pea);
				mTekenenInBitmap = false;
			}
		}

		#endregion Publieke methoden
		#endregion Modelverwerking

		#region Diagnostiek

		private void ToonInfo()
		{
			// Collects the user, the time, the name, version, architecture and GAC status of four
			// assemblies, the pixel format description and the GL information, then shows them in
			// a message box.
			StringBuilder info = new StringBuilder();
			info.AppendFormat("Gebruiker:{0}{1}{0}{0}", Environment.NewLine, Environment.UserName);
			info.AppendFormat("Tijd:{0}{1}{0}{0}", Environment.NewLine, DateTime.Now);
			info.AppendFormat("BELTEDOR versie:{0}", Environment.NewLine);

			WGL.PIXELFORMATDESCRIPTOR pfd;
			Type[] typen = new Type[] { typeof(Dh3DViewer.Dh3DViewer), typeof(BelvoRia.Matrix4x4),
				typeof(IFenleRexKern), typeof(DhGeGeometrie) };
			foreach (Type type in typen)
			{
				Assembly assembly = Assembly.GetAssembly(type);
				AssemblyName naam = assembly.GetName();
				info.AppendFormat("{1} ({2}, {3}{4}){0}", Environment.NewLine, naam.Version.ToString(), naam.Name,
					naam.ProcessorArchitecture.ToString(), assembly.GlobalAssemblyCache ? string.Empty : ", niet uit GAC");
			}
			info.AppendLine();

			pfd = new WGL.PIXELFORMATDESCRIPTOR(0, 0, 0, 0);
			// DescribePixelFormat returns 0 on failure, for example when no DC or format is set
			// yet.
			if (WGL.DescribePixelFormat(mViewportDiensten.DC, mPixelFormatIndex, ref pfd) == 0)
				info.AppendFormat("De control heeft geen pixel format.{0}{0}", Environment.NewLine);
			else
				info.AppendFormat("DC pixel format:{0}Index: {1}, {2}{0}{0}", Environment.NewLine, mPixelFormatIndex, pfd.ToString());

			if (mViewportDiensten.RC == IntPtr.Zero)
				info.AppendLine("De control heeft geen rendering context.");
			else
				info.Append(OpenGL.Diagnostiek.GeefOpenGLInfo(mViewportDiensten.RC).ToString());

			MessageBox.Show(this, info.ToString(), "Viewer informatie");
		}

		#endregion Diagnostiek
	}
}
