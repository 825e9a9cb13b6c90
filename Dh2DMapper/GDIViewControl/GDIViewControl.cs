/*
 * Shows a 2D drawing of models in a WinForms control and turns mouse, wheel and key input into
 * selecting, zooming and panning. An Afbeeldingen object renders the models and keeps filters,
 * colours and the selection highlight. A Diensten object built around it holds the zoom scale, the
 * two shifts and the viewport/model transforms. Most view changes go through ZetBlikveld, which
 * updates Diensten and then re-renders Afbeeldingen; Refresh then repaints through OnPaint. A left
 * press stores the start point, moves draw a rubber band or pan, and the release applies the
 * current mouse mode. A selection change goes first to SelectieVeranderend listeners, which may
 * cancel or replace it, and is then committed and announced through SelectieVeranderd.
 */
#region Using

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

#endregion

namespace GDIViewControl
{
    internal class GDIViewControl : UserControl
    {
        #region Private verklaringen

        /// <summary>
        /// Each zoom step multiplies or divides the zoom scale by 1 + 0.25 = 1.25, so one step in
        /// followed by one step out returns to the same scale.
        /// </summary>
        private const double cZoomStap = 0.25;
        /// <summary>
        /// Amount added to or subtracted from a shift for each arrow-key press; ZetBlikveld
        /// receives it as is, with no conversion from pixels.
        /// </summary>
        private const double cVerschuifStap = 25;
        /// <summary>
        /// Pixel threshold between a click and a drag: a press and release less than 5 pixels apart
        /// on both axes counts as a click.
        /// </summary>
        private const int cKlikTolerantie = 5;
        /// <summary>
        /// Current mouse mode; assign it through MuisModus so that the cursor handler runs.
        /// </summary>
        private FenleRexToolControls.MuisModi mMuisModus;
        private bool mToonAssen;
        private bool mToonSchaalbalk;
        private bool mSelectieToestaan = true;
        private bool mMultiselectieToestaan = true;
        /// <summary>
        /// Set to true once the pointer has moved 5 or more pixels from the press point during the
        /// current left drag. It stays true even if the pointer comes back, and is reset on each
        /// left press.
        /// </summary>
        private bool mMuisIsGesleept;
        /// <summary>
        /// Client coordinates of the last left press; the fixed corner of the rubber band and the
        /// reference for the click/drag test.
        /// </summary>
        private Point mMuisNeerPositie = new Point(0, 0);
        /// <summary>
        /// Position from the previous move event. It gives the pan delta and the rectangle that the
        /// next XOR draw must erase.
        /// </summary>
        private Point mVorigeMuisPositie = new Point(0, 0);
        /// <summary>
        /// Clip rectangle saved before a drag confines the cursor to the control. It is put back on
        /// release or on a right click.
        /// </summary>
        private Rectangle mVorigeClipRect = Cursor.Clip;
        /// <summary>
        /// Committed selection. Afbeeldingen highlights it, and Ververs and GeefSelectie read it.
        /// </summary>
        private DhGeometrie.DhGeObjectIds mObjectenGeselecteerd = new DhGeometrie.DhGeObjectIds();
        /// <summary>
        /// Hit candidates from the last click or drag in Selecteren mode, in the order Selecteer
        /// returned them; Space cycles through them.
        /// </summary>
        private DhGeometrie.DhGeObjectIds mObjectenTeSelecteren = new DhGeometrie.DhGeObjectIds();
        /// <summary>
        /// Index in mObjectenTeSelecteren of the candidate added last; -1 means none, and Space
        /// moves on to the following index.
        /// </summary>
        private int mTeSelecterenHoeveelste = -1;
        /// <summary>
        /// Cursors indexed by mode value: the first half is used while idle and the second half
        /// while the left button is down, so the pressed cursor of a mode is at its value + 3.
        /// </summary>
        private Cursor[] mCursors;
        /// <summary>
        /// True when the last mouse selection took more than one candidate at once; the next Space
        /// then replaces that whole group with a single candidate.
        /// </summary>
        private bool mIsMultiselectie;
        /// <summary>
        /// Renderer for the models. It is created in the constructor before mViewportDiensten,
        /// which is built around it.
        /// </summary>
        private Afbeelden2D.Afbeeldingen mModelAfbeeldingen;
        /// <summary>
        /// Holds the zoom scale, the shifts, the pixel size and the transforms between viewport and
        /// model coordinates.
        /// </summary>
        private EvviFen.Diensten mViewportDiensten;
        private Container components;

        #endregion

        #region Eigenschappen

        /// <summary>
        /// Every property here is hidden from the designer's property grid and is not serialized by
        /// it. The setter raises MuisModusVeranderd even when the value does not change, so
        /// assigning Selecteren again still clears the Space candidates.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FenleRexToolControls.MuisModi MuisModus
        {
            get { return mMuisModus; }
            set
            {
                mMuisModus = value;
                OnMuisModusVeranderd(mMuisModus);
            }
        }

        /// <summary>
        /// Only OnPaint reads this flag; setting it does not repaint, so the caller must call
        /// Refresh.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ToonAssen
        {
            get { return mToonAssen; }
            set { mToonAssen = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ToonSchaalbalk
        {
            get { return mToonSchaalbalk; }
            set { mToonSchaalbalk = value; }
        }

        /// <summary>
        /// Passed straight through to Afbeeldingen; no rerender or repaint happens here.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FenleRex.ElementFilters ElementFilter
        {
            get { return mModelAfbeeldingen.ElementFilter; }
            set { mModelAfbeeldingen.ElementFilter = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FenleRex.WeergaveFilters WeergaveFilter
        {
            get { return mModelAfbeeldingen.WeergaveFilter; }
            set { mModelAfbeeldingen.WeergaveFilter = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<FenleRex.ElementFilters> OndersteundeElementTypen
        {
            get { return mModelAfbeeldingen.cOndersteundeElementTypen; }
        }

        /// <summary>
        /// Maps onto the RegenererenBijVerversen setting of Afbeeldingen.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool StandaardRegenereren
        {
            get { return mModelAfbeeldingen.RegenererenBijVerversen; }
            set { mModelAfbeeldingen.RegenererenBijVerversen = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color AchtergrondKleur
        {
            get { return mModelAfbeeldingen.AchtergrondKleur; }
            set
            {
                // BackColor gets the colour forced to alpha 255, because a WinForms control
                // rejects a transparent BackColor unless it supports one. Afbeeldingen still
                // receives the full ARGB value.
                BackColor = Color.FromArgb(255, value);
                mModelAfbeeldingen.AchtergrondKleur = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HulpKleur
        {
            get { return mModelAfbeeldingen.HulpKleur; }
            set { mModelAfbeeldingen.HulpKleur = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color SelectieKleur
        {
            get { return mModelAfbeeldingen.SelectieKleur; }
            set { mModelAfbeeldingen.SelectieKleur = value; }
        }

        /// <summary>
        /// When false, a left drag in Selecteren mode draws no rubber band and its release changes
        /// no selection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SelectieToestaan
        {
            get { return mSelectieToestaan; }
            set { mSelectieToestaan = value; }
        }

        /// <summary>
        /// Gates Ctrl-toggling on release and decides whether all hit candidates or only the first
        /// are taken.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MultiselectieToestaan
        {
            get { return mMultiselectieToestaan; }
            set { mMultiselectieToestaan = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SelectiePerElement
        {
            get { return mModelAfbeeldingen.SelectiePerElement; }
            set { mModelAfbeeldingen.SelectiePerElement = value; }
        }

        /// <summary>
        /// Read-only extent taken from Diensten.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DhGeometrie.DhGeBoundingBox ModelBlok
        {
            get { return mViewportDiensten.ModelBlok; }
        }

        /// <summary>
        /// Returns the list held by Afbeeldingen itself, so callers add and remove models on it
        /// directly.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FenleRex.INonNullList<EvviFen.DeelModel> Modellen
        {
            get { return mModelAfbeeldingen.Modellen; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DhGeometrie.DhGeDefinities AfbeeldDefinities
        {
            get { return mModelAfbeeldingen.AfbeeldDefinities; }
            set { mModelAfbeeldingen.AfbeeldDefinities = value; }
        }

        /// <summary>
        /// Integer scale kept by Afbeeldingen, separate from the double zoom scale in Diensten.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Schaal
        {
            get { return mModelAfbeeldingen.Schaal; }
            set { mModelAfbeeldingen.Schaal = value; }
        }

        /// <summary>
        /// Layers passed through to Afbeeldingen; LagenOmgekeerd belongs with it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DhGeometrie.DhGeLaag[] Lagen
        {
            get { return mModelAfbeeldingen.Lagen; }
            set { mModelAfbeeldingen.Lagen = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LagenOmgekeerd
        {
            get { return mModelAfbeeldingen.LagenOmgekeerd; }
            set { mModelAfbeeldingen.LagenOmgekeerd = value; }
        }

        /// <summary>
        /// Paths passed through to Afbeeldingen.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] Paden
        {
            get { return mModelAfbeeldingen.Paden; }
            set { mModelAfbeeldingen.Paden = value; }
        }

        #endregion

        #region Constructie en initialisatie

        public GDIViewControl()
        {
            // Dit is nodig voor Windows.Forms Designers.
            InitializeComponent();

            // Initialisatie van cursors.
            mCursors = new Cursor[6];
            // 6 / 2 = 3 cursors per state, so for example the pressed cursor of mode value 1 is at
            // index 4.
            int AantCursorsPerModus = mCursors.Length / 2;
            // The cursor files are embedded resources of the assembly that defines IToolControls,
            // not of this control's assembly.
            Assembly Assembly = Assembly.GetAssembly(typeof(FenleRexToolControls.IToolControls));  // Assembly waarin de cursors als bron zitten
            Cursor TempCursor = new Cursor(Assembly.GetManifestResourceStream("FenleRex.CursorSelecteren.cur"));
            mCursors[(int)FenleRexToolControls.MuisModi.Selecteren] = TempCursor;
            // Selecteren and Zoomen use one Cursor object for both idle and pressed; only
            // Verschuiven gets separate cursors for up and down.
            mCursors[(int)FenleRexToolControls.MuisModi.Selecteren + AantCursorsPerModus] = TempCursor;
            TempCursor = new Cursor(Assembly.GetManifestResourceStream("FenleRex.CursorZoomen.cur"));
            mCursors[(int)FenleRexToolControls.MuisModi.Zoomen] = TempCursor;
            mCursors[(int)FenleRexToolControls.MuisModi.Zoomen + AantCursorsPerModus] = TempCursor;
            TempCursor = new Cursor(Assembly.GetManifestResourceStream("FenleRex.CursorVerschuivenOp.cur"));
            mCursors[(int)FenleRexToolControls.MuisModi.Verschuiven] = TempCursor;
            TempCursor = new Cursor(Assembly.GetManifestResourceStream("FenleRex.CursorVerschuivenNeer.cur"));
            mCursors[(int)FenleRexToolControls.MuisModi.Verschuiven + AantCursorsPerModus] = TempCursor;

            // Maak view-objecten aan.
            mModelAfbeeldingen = new Afbeelden2D.Afbeeldingen();
            // Diensten is constructed with the Afbeeldingen instance, so the two must be created
            // in this order.
            mViewportDiensten = new EvviFen.Diensten(mModelAfbeeldingen);
            // Applies the default view of Diensten and renders it, so the first paint has content.
            ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog, true);

            // Wire events.
            MuisModusVeranderd += GDIViewControl_MuisModusVeranderd;
            // The control subscribes to its own event first, so each committed selection reaches
            // Afbeeldingen for highlighting before any outside handler runs.
            SelectieVeranderd += GDIViewControl_SelectieVeranderd;
            // Any model change clears the selection through OnModelVeranderd.
            mModelAfbeeldingen.ModelVeranderd += ModelAfbeeldingen_ModelVeranderd;

            // Turn on double buffering.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Together with OptimizedDoubleBuffer and UserPaint, this makes all painting happen in
            // OnPaint into an offscreen buffer, with no separate background erase, which avoids
            // flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Opruimen van gebruikte bronnen.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Components and Afbeeldingen are disposed only on an explicit Dispose, not from the
            // finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                mModelAfbeeldingen.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GDIViewControl
            // 
            this.MinimumSize = new System.Drawing.Size(1, 1);
            this.Name = "GDIViewControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Ignores the event arguments and pushes the field instead; every raiser sets
        /// mObjectenGeselecteerd before raising.
        /// </summary>
        private void GDIViewControl_SelectieVeranderd(object sender, FenleRex.SelectieVeranderdEventArgs args)
        {
            mModelAfbeeldingen.Selecteer(mObjectenGeselecteerd);
        }

        private void GDIViewControl_MuisModusVeranderd(object sender, FenleRexToolControls.MuisModi NieuweMuisModus)
        {
            // The range check keeps a mode value outside the array from indexing it.
            if ((int)NieuweMuisModus >= 0 && (int)NieuweMuisModus < mCursors.Length)
            {
                Cursor = mCursors[(int)NieuweMuisModus];
            }
            if (NieuweMuisModus == FenleRexToolControls.MuisModi.Selecteren)
            {
                // Entering Selecteren drops the candidates, so Space does nothing until the next
                // click.
                mObjectenTeSelecteren = new DhGeometrie.DhGeObjectIds();
            }
        }

        private void ModelAfbeeldingen_ModelVeranderd(object sender, EventArgs e)
        {
            OnModelVeranderd();
        }

        #endregion

        #region GUI mouse, keyboard events

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Bij de rechtermuisknop wordt het vastzetten van de cursor opgeheven.
            if (e.Button == MouseButtons.Right)
            {
                // A right click restores the clip saved at the last left press, releasing a
                // confinement that is still active. The Refresh repaints the whole view, which
                // also removes any XOR rubber band.
                Cursor.Clip = mVorigeClipRect;
                Refresh();
            }
            // Onderschep alleen linkermuisknopen hierna.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Records the start of a gesture; the click/drag state starts as false again.
            mMuisNeerPositie.X = e.X;
            mMuisNeerPositie.Y = e.Y;
            mVorigeMuisPositie = mMuisNeerPositie;
            mMuisIsGesleept = false;

            int AantCursorsPerModus = mCursors.Length / 2;
            switch (MuisModus)
            {
                case FenleRexToolControls.MuisModi.Selecteren:
                case FenleRexToolControls.MuisModi.Zoomen:
                    // Confines the cursor to the client area in screen coordinates, so a rubber
                    // band cannot leave the control; the old clip is saved for OnMouseUp.
                    mVorigeClipRect = Cursor.Clip;
                    Cursor.Clip = RectangleToScreen(ClientRectangle);
                    Cursor = mCursors[(int)MuisModus + AantCursorsPerModus];
                    break;
                case FenleRexToolControls.MuisModi.Verschuiven:
                case FenleRexToolControls.MuisModi.Draaien:
                    // Pan and rotate change only the cursor and do not confine it.
                    Cursor = mCursors[(int)MuisModus + AantCursorsPerModus];
                    break;
                // Any other mode value throws; OnMouseMove and OnMouseUp do the same.
                default: throw new Exception("Onbekende muismodus.");
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Works only while the left button is held and the control has mouse capture, which
            // WinForms takes on button down.
            if (e.Button != MouseButtons.Left || !Capture)
            {
                return;
            }

            DhGeometrie.DhGeRichting MuisVerplaatsingInModel;

            // Delta from the previous move event, not from the press, so successive pan steps add
            // up to the full drag.
            int MuisVerplaatsingX = e.X - mVorigeMuisPositie.X;
            int MuisVerplaatsingY = e.Y - mVorigeMuisPositie.Y;
            // Example: press at (100,100), move to (103,104): both differences are below 5, so it
            // stays false; move to (105,100): 5 >= 5 gives true.
            mMuisIsGesleept = mMuisIsGesleept
                || Math.Abs(e.X - mMuisNeerPositie.X) >= cKlikTolerantie
                || (Math.Abs(e.Y - mMuisNeerPositie.Y) >= cKlikTolerantie);
            switch (MuisModus)
            {
                case FenleRexToolControls.MuisModi.Selecteren:
                case FenleRexToolControls.MuisModi.Zoomen:
                    // Teken de sleeprechthoek opnieuw met een XOR-pen. In de standaardmodus alleen als SelectieToestaan.
                    if (MuisModus == FenleRexToolControls.MuisModi.Zoomen || SelectieToestaan)
                    {
                        // XOR drawing restores pixels when the same rectangle is drawn twice, so
                        // the first Rectangle call erases the band from the previous move and the
                        // second draws the new one. Example: press (10,50), previous (40,20) gives
                        // a box from (10,20) to (40,50).
                        Action<IntPtr> Tekenactie = GraphDC =>
                            {
                                Rectangle Rect = new Rectangle();
                                Rect.X = Math.Min(mMuisNeerPositie.X, mVorigeMuisPositie.X);
                                Rect.Y = Math.Min(mMuisNeerPositie.Y, mVorigeMuisPositie.Y);
                                Rect.Width = Math.Abs(mMuisNeerPositie.X - mVorigeMuisPositie.X);
                                Rect.Height = Math.Abs(mMuisNeerPositie.Y - mVorigeMuisPositie.Y);
                                Afbeelden2D.GDI.Rectangle(GraphDC, Rect.X, Rect.Y, Rect.X + Rect.Width, Rect.Y + Rect.Height);
                                Rect.X = Math.Min(mMuisNeerPositie.X, e.X);
                                Rect.Y = Math.Min(mMuisNeerPositie.Y, e.Y);
                                Rect.Width = Math.Abs(mMuisNeerPositie.X - e.X);
                                Rect.Height = Math.Abs(mMuisNeerPositie.Y - e.Y);
                                Afbeelden2D.GDI.Rectangle(GraphDC, Rect.X, Rect.Y, Rect.X + Rect.Width, Rect.Y + Rect.Height);
                            };
                        // Draws straight onto the window outside the paint cycle; the Graphics is
                        // disposed right after.
                        using (Graphics Graph = Graphics.FromHwnd(Handle))
                        {
                            Afbeelden2D.GDI.TekenXorPen(Graph, Tekenactie, true);
                        }
                    }
                    break;
                case FenleRexToolControls.MuisModi.Verschuiven:
                    // The pixel delta is converted to model units with the viewport-to-model
                    // transform and added to both shifts, and then the view is repainted on every
                    // move.
                    MuisVerplaatsingInModel = new DhGeometrie.DhGeRichting(MuisVerplaatsingX, MuisVerplaatsingY, 0);
                    mViewportDiensten.VanViewportNaarModel.Transformeer(MuisVerplaatsingInModel);
                    ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts + MuisVerplaatsingInModel.x, mViewportDiensten.VerschuivingOmhoog + MuisVerplaatsingInModel.y, true);
                    Refresh();
                    break;
                case FenleRexToolControls.MuisModi.Draaien:
                    break;
                default: throw new Exception("Onbekende muismodus.");
            }
            // Updated after the switch, so the next event's delta and XOR erase start from this
            // position.
            mVorigeMuisPositie.X = e.X;
            mVorigeMuisPositie.Y = e.Y;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Ctrl at release means toggle selection in Selecteren, zoom out in Zoomen, and centre
            // on the click in Verschuiven.
            bool IsMultiselectie = (ModifierKeys & Keys.Control) == Keys.Control;

            switch (MuisModus)
            {
                case FenleRexToolControls.MuisModi.Selecteren:
                    // Ends the cursor confinement set in OnMouseDown.
                    Cursor.Clip = mVorigeClipRect;
                    // Selectie is misschien helemaal niet toegestaan door een host.
                    if (SelectieToestaan)
                    {
                        // Works on a new set, so the committed selection stays as it is if a
                        // listener cancels.
                        DhGeometrie.DhGeObjectIds Selectie = new DhGeometrie.DhGeObjectIds(mObjectenGeselecteerd);
                        bool IsMultiselect = IsMultiselectie && MultiselectieToestaan;
                        // Candidates come from the press and release points, and the cycling index
                        // starts again at -1.
                        mObjectenTeSelecteren = Selecteer(mMuisNeerPositie, new Point(e.X, e.Y), out DhGeometrie.DhGeBoundingBox SelectieRechthoek, out bool IsPuntselectie);
                        mTeSelecterenHoeveelste = -1;
                        // Nothing hit: without Ctrl, an existing selection is cleared. With Ctrl,
                        // or with nothing selected, the view only repaints and no events are
                        // raised.
                        if (mObjectenTeSelecteren.Count == 0)
                        {
                            if (mObjectenGeselecteerd.Count != 0 && !IsMultiselect)
                            {
                                Selectie.Clear();
                            }
                            else
                            {
                                Refresh();
                                break;
                            }
                        }
                        else
                        {
                            // Teller is 1 when multiselection is not allowed, so only the first
                            // candidate is used; otherwise all candidates are used.
                            int Teller = 1;
                            if (MultiselectieToestaan == true)
                            {
                                Teller = mObjectenTeSelecteren.Count;
                            }
                            mIsMultiselectie = Teller > 1;
                            // Ctrl toggles each candidate. Example: candidates [A,B,C] and
                            // selection {B} give {A,C}, with the index at 2, the last one added.
                            if (IsMultiselect)
                            {
                                for (int i = 0; i < Teller; i++)
                                {
                                    if (Selectie.Contains(mObjectenTeSelecteren[i]))
                                    {
                                        Selectie.Remove(mObjectenTeSelecteren[i]);
                                    }
                                    else
                                    {
                                        Selectie.Add(mObjectenTeSelecteren[i]);
                                        mTeSelecterenHoeveelste = i;
                                    }
                                }
                            }
                            else
                            {
                                // Without Ctrl, the selection becomes exactly the candidates, and
                                // the index points at the last one taken.
                                Selectie.Clear();
                                for (int i = 0; i < Teller; i++)
                                {
                                    Selectie.Add(mObjectenTeSelecteren[i]);
                                    mTeSelecterenHoeveelste = Teller - 1;
                                }
                            }
                        }
                        // Listeners receive the proposed set, the selection box in model
                        // coordinates and whether it was a click.
                        FenleRex.SelectieVeranderendEventArgs args = new FenleRex.SelectieVeranderendEventArgs(Selectie, SelectieRechthoek, IsPuntselectie);
                        // On cancel nothing is committed and SelectieVeranderd is not raised, but
                        // the new candidates and index set above stay.
                        if (!OnSelectieVeranderend(args))
                        {
                            // If a listener changed the set, its set is committed and cycling is
                            // reset, since the candidates may no longer match it.
                            if (!args.Aangepast)
                            {
                                mObjectenGeselecteerd = Selectie;
                            }
                            else
                            {
                                mObjectenGeselecteerd = new DhGeometrie.DhGeObjectIds(args.Selectie);
                                mObjectenTeSelecteren = new DhGeometrie.DhGeObjectIds();
                                mTeSelecterenHoeveelste = -1;
                            }
                            // Raising this also runs the control's own handler, which passes the
                            // selection to Afbeeldingen for highlighting.
                            OnSelectieVeranderd(new FenleRex.SelectieVeranderdEventArgs(mObjectenGeselecteerd));
                        }
                        // Repaints even after a cancel, so the rubber band is removed.
                        Refresh();
                    }
                    break;

                case FenleRexToolControls.MuisModi.Zoomen:
                    Cursor.Clip = mVorigeClipRect;
                    // Size of the drag in pixels, used for the click test and the zoom ratios.
                    Size Afmeting = new Size(Math.Abs(e.X - mMuisNeerPositie.X), Math.Abs(e.Y - mMuisNeerPositie.Y));
                    // A click zooms one step about the clicked point: without Ctrl the scale is
                    // multiplied by 1.25, with Ctrl it is divided by 1.25.
                    if ((Afmeting.Width < cKlikTolerantie) && (Afmeting.Height < cKlikTolerantie))
                    {
                        // Rond de aangeklikte positie wordt ingezoomd, met een <Control> uitgezoomd.
                        DhGeometrie.DhGePunt MuisCentrumInModel = new DhGeometrie.DhGePunt(mMuisNeerPositie.X, mMuisNeerPositie.Y, 0);
                        // The clicked pixel is converted to model coordinates with the transform
                        // as it was before the zoom.
                        mViewportDiensten.VanViewportNaarModel.Transformeer(MuisCentrumInModel);
                        // The viewport rectangle's middle is used in model units, since it is
                        // compared with a model point.
                        DhGeometrie.DhGePunt Referentiepunt = mViewportDiensten.ViewportRechthoek.Midden;
                        double ZoomSchaal = 1;
                        if (!IsMultiselectie)
                        {
                            ZoomSchaal = mViewportDiensten.ZoomSchaal * (1 + cZoomStap);
                        }
                        else
                        {
                            ZoomSchaal = mViewportDiensten.ZoomSchaal / (1 + cZoomStap);
                        }
                        // The shifts are reduced by the clicked point's offset from the middle,
                        // with the same formula the Ctrl-click in pan mode uses to centre on a
                        // point.
                        ZetBlikveld(ZoomSchaal, mViewportDiensten.VerschuivingRechts - (MuisCentrumInModel.x - Referentiepunt.x), mViewportDiensten.VerschuivingOmhoog - (MuisCentrumInModel.y - Referentiepunt.y), true);
                    }
                    else if (!IsMultiselectie)
                    {
                        // Neem grootste van x en y want dan blijft de tekening altijd geheel zichtbaar.
                        double ZoomSchaal = mViewportDiensten.ZoomSchaal / Math.Max(Width == 0 ? 1 : (double)Afmeting.Width / (double)Width, Height == 0 ? 1 : (double)Afmeting.Height / (double)Height);
                        // Drag without Ctrl zooms in by the larger of the two size ratios, so the
                        // dragged box fits the view. Example: control 800x600, drag 200x100 gives
                        // ratios 0.25 and 0.167, and the scale is divided by 0.25, so x4. A zero
                        // control size counts as ratio 1. The drag midpoint, truncated to whole
                        // pixels, is then centred as for a click.
                        DhGeometrie.DhGePunt MuisCentrumInModel = new DhGeometrie.DhGePunt((int)((mMuisNeerPositie.X + e.X) / 2.0), (int)((mMuisNeerPositie.Y + e.Y) / 2.0), 0);
                        mViewportDiensten.VanViewportNaarModel.Transformeer(MuisCentrumInModel);
                        DhGeometrie.DhGePunt Referentiepunt = mViewportDiensten.ViewportRechthoek.Midden;
                        ZetBlikveld(ZoomSchaal, mViewportDiensten.VerschuivingRechts - (MuisCentrumInModel.x - Referentiepunt.x), mViewportDiensten.VerschuivingOmhoog - (MuisCentrumInModel.y - Referentiepunt.y), true);
                    }
                    else
                    {
                        // Neem de kleinste zodat de geselecteerde rechthoek in het beeld komt te passen.
                        double ZoomSchaal = mViewportDiensten.ZoomSchaal * Math.Min(Width == 0 ? 1 : (double)Afmeting.Width / (double)Width, Height == 0 ? 1 : (double)Afmeting.Height / (double)Height);
                        // Eerst opnieuw schalen om te kunnen omrekenen.
                        ZetBlikveld(ZoomSchaal, mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog, false);
                        // Ctrl-drag multiplies the scale by the smaller ratio (0.167 in the
                        // example above, so one sixth). It is applied first without rendering, so
                        // the midpoint is converted with the new transform; its offset is then
                        // added to the shifts rather than subtracted.
                        DhGeometrie.DhGePunt MuisCentrumInModel = new DhGeometrie.DhGePunt((int)((mMuisNeerPositie.X + e.X) / 2.0), (int)((mMuisNeerPositie.Y + e.Y) / 2.0), 0);
                        mViewportDiensten.VanViewportNaarModel.Transformeer(MuisCentrumInModel);
                        DhGeometrie.DhGePunt Referentiepunt = mViewportDiensten.ViewportRechthoek.Midden;
                        ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts + (MuisCentrumInModel.x - Referentiepunt.x), mViewportDiensten.VerschuivingOmhoog + (MuisCentrumInModel.y - Referentiepunt.y), true);
                    }
                    // Repaints once for any of the three zoom cases.
                    Refresh();
                    break;
                case FenleRexToolControls.MuisModi.Verschuiven:
                    // Only a Ctrl-click without dragging does anything here; a plain release
                    // leaves the panning already applied in OnMouseMove.
                    if (!mMuisIsGesleept && IsMultiselectie)
                    {
                        // Met een <Control> wordt er op de aangeklikte plek gecentreerd.
                        DhGeometrie.DhGePunt GekozenCentrumInModel = new DhGeometrie.DhGePunt(e.X, e.Y, 0);
                        mViewportDiensten.VanViewportNaarModel.Transformeer(GekozenCentrumInModel);
                        DhGeometrie.DhGePunt Referentiepunt = mViewportDiensten.ViewportRechthoek.Midden;
                        ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts - (GekozenCentrumInModel.x - Referentiepunt.x), mViewportDiensten.VerschuivingOmhoog - (GekozenCentrumInModel.y - Referentiepunt.y), true);
                        Refresh();
                    }
                    break;
                case FenleRexToolControls.MuisModi.Draaien:
                    break;
                default: throw new Exception("Onbekende muismodus.");
            }

            // Zet altijd de cursor terug.
            Cursor = mCursors[(int)MuisModus];
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Ignores the wheel when the pointer is outside the client area or a button drag holds
            // capture.
            if (!ClientRectangle.Contains(e.X, e.Y) || Capture)
            {
                return;
            }

            DhGeometrie.DhGeTransformatie VanNieuwViewportNaarModel;
            DhGeometrie.DhGeTransformatie VanModelNaarNieuwViewport;
            DhGeometrie.DhGeBoundingBox ModelViewport;
            double ZoomSchaal = 1;
            double VerschuivingOmhoog;
            double VerschuivingRechts;
            double SchaalFactor;

            // Only the sign of Delta counts: a positive value zooms in one step, zero or negative
            // zooms out one step.
            if (e.Delta > 0)
            {
                ZoomSchaal = mViewportDiensten.ZoomSchaal * (1 + cZoomStap);
            }
            else
            {
                ZoomSchaal = mViewportDiensten.ZoomSchaal / (1 + cZoomStap);
            }

            // Met <Control> wordt er gezoomd zonder de verschuiving aan te passen.
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                // With Ctrl only the scale changes; the three-argument call still renders.
                ZetBlikveld(ZoomSchaal, mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog);
            }
            else
            {
                // Het modelpunt onder de muis blijft op dezelfde plek staan.
                mViewportDiensten.BerekenConversie(ZoomSchaal, mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog,
                    out VanModelNaarNieuwViewport, out SchaalFactor, out VanNieuwViewportNaarModel, out _, out ModelViewport);
                // BerekenConversie computes, without applying them, the transforms the new scale
                // would give. The pointer pixel is converted with the current and the new
                // viewport-to-model transform, and the difference between the two model points
                // corrects the shifts, which the code's comment says keeps the model point under
                // the pointer in place.
                DhGeometrie.DhGePunt MuisPositieInModel = new DhGeometrie.DhGePunt(e.X, e.Y, 0);
                mViewportDiensten.VanViewportNaarModel.Transformeer(MuisPositieInModel);
                DhGeometrie.DhGePunt MuisPositieInNieuwModel = new DhGeometrie.DhGePunt(e.X, e.Y, 0);
                VanNieuwViewportNaarModel.Transformeer(MuisPositieInNieuwModel);
                DhGeometrie.DhGeRichting Herscaling = new DhGeometrie.DhGeRichting(MuisPositieInModel, MuisPositieInNieuwModel);
                VerschuivingRechts = mViewportDiensten.VerschuivingRechts + Herscaling.x;
                VerschuivingOmhoog = mViewportDiensten.VerschuivingOmhoog + Herscaling.y;
                ZetBlikveld(ZoomSchaal, VerschuivingRechts, VerschuivingOmhoog, true);
            }
            Refresh();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Keys are handled only while the pointer is over the control, whatever has the focus.
            if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                return;
            }

            switch (e.KeyCode)
            {
                // Selecteer ander element als <Space> wordt ingedrukt.
                case Keys.Space:
                    {
                        // Cycling needs at least two overlapping candidates.
                        if (mObjectenTeSelecteren.Count < 2)
                        {
                            return;
                        }
                        // Starting from -1 the next index is 0. Example with 3 candidates: index 2
                        // goes to (2 + 1) % 3 = 0, which wraps around.
                        int NieuweIndex = mTeSelecterenHoeveelste;
                        DhGeometrie.DhGeObjectIds Selectie = new DhGeometrie.DhGeObjectIds(mObjectenGeselecteerd);
                        // In losse select-modus vooraf teruggevonden id's weer vergeten.
                        DhGeometrie.DhGeObjectId MoetWeg = null;
                        // MoetWeg is the candidate currently shown, to be dropped; it stays null
                        // when no candidate has been added yet.
                        if (NieuweIndex != -1)
                        {
                            MoetWeg = mObjectenTeSelecteren[NieuweIndex];
                        }
                        NieuweIndex += 1;
                        NieuweIndex %= mObjectenTeSelecteren.Count;
                        DhGeometrie.DhGeObjectId MoetMeer = mObjectenTeSelecteren[NieuweIndex];
                        // After a group selection all candidates are removed and only the next one
                        // is kept; from then on cycling swaps one at a time.
                        if (mIsMultiselectie)
                        {
                            for (int i = 0; i < mObjectenTeSelecteren.Count; i++)
                            {
                                DhGeometrie.DhGeObjectId TempObjectID = mObjectenTeSelecteren[i];
                                if (Selectie.Contains(TempObjectID))
                                {
                                    Selectie.Remove(TempObjectID);
                                }
                            }
                            Selectie.Add(MoetMeer);
                            mIsMultiselectie = false;
                        }
                        else
                        {
                            // Single mode swaps the previous candidate for the next one, leaving
                            // other selected objects alone.
                            if (Selectie.Contains(MoetWeg))
                            {
                                Selectie.Remove(MoetWeg);
                            }
                            if (!Selectie.Contains(MoetMeer))
                            {
                                Selectie.Add(MoetMeer);
                            }
                        }
                        // This constructor is given no selection box or click flag, unlike the one
                        // used on mouse release.
                        FenleRex.SelectieVeranderendEventArgs args = new FenleRex.SelectieVeranderendEventArgs(Selectie);
                        if (!OnSelectieVeranderend(args))
                        {
                            if (!args.Aangepast)
                            {
                                // The cycling index moves on only when the selection is committed
                                // unchanged.
                                mObjectenGeselecteerd = Selectie;
                                mTeSelecterenHoeveelste = NieuweIndex;
                            }
                            else
                            {
                                mObjectenGeselecteerd = new DhGeometrie.DhGeObjectIds(args.Selectie);
                                mObjectenTeSelecteren = new DhGeometrie.DhGeObjectIds();
                                mTeSelecterenHoeveelste = -1;
                            }
                            OnSelectieVeranderd(new FenleRex.SelectieVeranderdEventArgs(mObjectenGeselecteerd));
                        }
                        break;
                    }

                // Inzoomen op elementen.
                case Keys.Prior:
                // PageUp and numeric plus zoom in one step and keep the current shifts.
                case Keys.Add:
                    ZetBlikveld(mViewportDiensten.ZoomSchaal * (1 + cZoomStap), mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog);
                    break;

                // Uitzoomen tot een redelijk beeld.
                case Keys.Next:
                // PageDown and numeric minus zoom out one step.
                case Keys.Subtract:
                    ZetBlikveld(mViewportDiensten.ZoomSchaal / (1 + cZoomStap), mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog);
                    break;

                // Uitzoomen tot alles in beeld is.
                case Keys.Home:
                    // ZetZoomGeheel only changes Diensten, so Ververs re-renders before the
                    // Refresh below.
                    ZetZoomGeheel();
                    Ververs();
                    break;

                // Verschuiven in vier richtingen.
                case Keys.Left:
                    // Each arrow moves one shift by cVerschuifStap; Left adds to the right shift
                    // and Up subtracts from the upward shift.
                    ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts + cVerschuifStap, mViewportDiensten.VerschuivingOmhoog);
                    break;
                case Keys.Right:
                    ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts - cVerschuifStap, mViewportDiensten.VerschuivingOmhoog);
                    break;
                case Keys.Up:
                    ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog - cVerschuifStap);
                    break;
                case Keys.Down:
                    ZetBlikveld(mViewportDiensten.ZoomSchaal, mViewportDiensten.VerschuivingRechts, mViewportDiensten.VerschuivingOmhoog + cVerschuifStap);
                    break;

                // Unhandled keys return early, so no repaint happens.
                default:
                    return;
            }
            // Repaints after any handled key, including a Space that a listener cancelled.
            Refresh();
        }

        #endregion

        #region Event initiated

        // Melden dat de muismodus is veranderd.
        private event FenleRexToolControls.MuisModusVeranderdDelegate MuisModusVeranderd;
        /// <summary>
        /// Raised on every MuisModus assignment; the control's own handler updates the cursor.
        /// </summary>
        private void OnMuisModusVeranderd(FenleRexToolControls.MuisModi NieuweMuisModus)
        {
            MuisModusVeranderd?.Invoke(this, NieuweMuisModus);
        }

        // Melden dat de selectie gaat veranderen; de ontvanger kan dit annuleren of de selectie aanpassen.
        internal event FenleRex.SelectieVeranderendDelegate SelectieVeranderend;
        /// <summary>
        /// Returns Cancel after all handlers have run; true makes the caller drop the proposed
        /// selection.
        /// </summary>
        private bool OnSelectieVeranderend(FenleRex.SelectieVeranderendEventArgs args)
        {
            SelectieVeranderend?.Invoke(this, args);
            return args.Cancel;
        }

        // Melden dat de selectie is veranderd.
        internal event FenleRex.SelectieVeranderdDelegate SelectieVeranderd;
        /// <summary>
        /// Raised only after a selection has been stored in mObjectenGeselecteerd.
        /// </summary>
        private void OnSelectieVeranderd(FenleRex.SelectieVeranderdEventArgs args)
        {
            SelectieVeranderd?.Invoke(this, args);
        }

        // Selectie wissen als het model verandert.
        private void OnModelVeranderd()
        {
            // A model change clears both the committed selection and the candidates, and announces
            // the empty selection without asking SelectieVeranderend.
            mObjectenGeselecteerd = new DhGeometrie.DhGeObjectIds();
            mObjectenTeSelecteren = new DhGeometrie.DhGeObjectIds();
            mTeSelecterenHoeveelste = -1;
            OnSelectieVeranderd(new FenleRex.SelectieVeranderdEventArgs(mObjectenGeselecteerd));
        }

        #endregion

        #region Graphics

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws axes, then the models, then the scale bar on top. base.OnPaint is not called,
            // so Paint event handlers are not raised.
            Graphics Graph = e.Graphics;

            if (ToonAssen)
            {
                mViewportDiensten.TekenAssen(Graph, mModelAfbeeldingen.AchtergrondKleur);
            }

            // Draws with the current viewport rectangle and the model-to-viewport transform of
            // Diensten.
            mModelAfbeeldingen.Teken(Graph, mViewportDiensten.ViewportRechthoek, mViewportDiensten.VanModelNaarViewport);

            if (ToonSchaalbalk)
            {
                mViewportDiensten.TekenSchaalbalk(Graph, mModelAfbeeldingen.AchtergrondKleur);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The new pixel size goes to Diensten, the transforms are recomputed, and the view is
            // rendered and repainted before base raises SizeChanged.
            mViewportDiensten.Breedte = Width;
            mViewportDiensten.Hoogte = Height;
            mViewportDiensten.BerekenConversie();
            Ververs();
            Refresh();
            base.OnSizeChanged(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Arrow keys are caught here, before WinForms uses them for focus navigation, and sent
            // to OnKeyDown; they are reported as handled even if OnKeyDown ignores them because
            // the pointer is outside.
            switch (keyData)
            {
                // Pijltoetsen worden hier zelf afgehandeld zodat de basis-klasse ze niet voor navigatie gebruikt.
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    KeyEventArgs e = new KeyEventArgs(keyData);
                    OnKeyDown(e);
                    return true;
            }
            // During a capture, other command keys are reported as not handled and skip the base
            // command-key processing.
            if (Capture)
            {
                return false;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region Publieke methodes

        /// <summary>
        /// Ververs de tekening zonder deze te regenereren
        /// </summary>
        public void Ververs()
        {
            // Same as Ververs(false): renders again without asking for regeneration.
            Ververs(false);
        }

        /// <summary>
        /// Ververs de tekening
        /// </summary>
        /// <param name="Regenereren"></param>
        public void Ververs(bool Regenereren)
        {
            // Regeneration is requested before rendering, so this render already uses it.
            if (Regenereren)
            {
                mModelAfbeeldingen.VerzoekGeneratie(true);
            }
            // Renders with the current viewport, scale factor and committed selection; it does not
            // repaint, so callers still need Refresh.
            mModelAfbeeldingen.Ververs(mViewportDiensten.ViewportRechthoek, mViewportDiensten.SchaalFactorVanModelNaarViewport, mObjectenGeselecteerd);
        }

        /// <summary>
        /// Zet het blikveld
        /// </summary>
        /// <param name="ZoomSchaal"></param>
        /// <param name="VerschuivingRechts"></param>
        /// <param name="VerschuivingOmhoog"></param>
        /// <param name="Verversen"></param>
        private void ZetBlikveld(double ZoomSchaal, double VerschuivingRechts, double VerschuivingOmhoog, bool Verversen = true)
        {
            // Diensten is updated first, so the render below uses the new viewport. Verversen
            // false is used by the Ctrl-drag zoom for its intermediate step.
            mViewportDiensten.ZetBlikveld(ZoomSchaal, VerschuivingRechts, VerschuivingOmhoog);
            if (Verversen)
            {
                mModelAfbeeldingen.Ververs(mViewportDiensten.ViewportRechthoek, mViewportDiensten.SchaalFactorVanModelNaarViewport, mObjectenGeselecteerd);
            }
        }

        /// <summary>
        /// Zet de selectie op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <param name="Ids"></param>
        public void ZetSelectie(DhGeometrie.DhGeObjectIds Ids)
        {
            // A null argument gives an empty selection. Listeners of SelectieVeranderend are not
            // asked, and candidates and cycling are reset.
            if (Ids == null)
            {
                mObjectenGeselecteerd = new DhGeometrie.DhGeObjectIds();
            }
            else
            {
                mObjectenGeselecteerd = new DhGeometrie.DhGeObjectIds(Ids);
            }
            mObjectenTeSelecteren = new DhGeometrie.DhGeObjectIds();
            mTeSelecterenHoeveelste = -1;
            OnSelectieVeranderd(new FenleRex.SelectieVeranderdEventArgs(mObjectenGeselecteerd));
        }

        /// <summary>
        /// Selectie ophalen op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <returns></returns>
        public DhGeometrie.DhGeObjectIds GeefSelectie()
        {
            // Returns a new DhGeObjectIds built from the committed selection, not the field
            // itself.
            return new DhGeometrie.DhGeObjectIds(mObjectenGeselecteerd);
        }

        /// <summary>
        /// Zet de weergavewijze voor alle ondersteunde elementtypen in ElementType bij de gegeven weergavestatus.
        /// </summary>
        /// <param name="ElementType"></param>
        /// <param name="WeergaveStatus"></param>
        /// <param name="WeergaveWz"></param>
        public void ZetWeergaveMapping(FenleRex.ElementFilters ElementType, DhGeometrie.WeergaveStatusType WeergaveStatus, FenleRex.WeergaveWijze WeergaveWz)
        {
            // ElementType may combine flags; each supported type wholly contained in it is
            // updated. Example: A|B updates A and B but not C.
            foreach (FenleRex.ElementFilters Type in mModelAfbeeldingen.cOndersteundeElementTypen)
            {
                if ((ElementType & Type) == Type && WeergaveWz != mModelAfbeeldingen.WeergaveMapping[Type][WeergaveStatus])
                {
                    mModelAfbeeldingen.WeergaveMapping[Type][WeergaveStatus] = WeergaveWz;
                    // Only a mapping that actually changes requests regeneration; the new look
                    // appears at the next Ververs.
                    mModelAfbeeldingen.VerzoekGeneratie(true);
                }
            }
        }

        /// <summary>
        /// Ophalen van weergave mappings
        /// </summary>
        /// <param name="ElementType"></param>
        /// <param name="WeergaveStatus"></param>
        /// <returns></returns>
        public FenleRex.WeergaveWijze GeefWeergaveMapping(FenleRex.ElementFilters ElementType, DhGeometrie.WeergaveStatusType WeergaveStatus)
        {
            // Only a single supported type is accepted; a combination of flags is not in the list
            // and throws.
            if (!mModelAfbeeldingen.cOndersteundeElementTypen.Contains(ElementType))
            {
                throw new ArgumentException($"Ongeldig elementtype: {ElementType}");
            }
            return mModelAfbeeldingen.WeergaveMapping[ElementType][WeergaveStatus];
        }

        /// <summary>
        /// Zet zoomoptie op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <param name="ZoomFactor"></param>
        public void ZetZoom(double ZoomFactor)
        {
            // These zoom pass-throughs only change Diensten; callers must call Ververs and Refresh
            // to see the result.
            mViewportDiensten.ZetZoom(ZoomFactor);
        }

        /// <summary>
        /// Zet zoomoptie op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <param name="Punten"></param>
        public void ZetZoom(DhGeometrie.DhGePunten Punten)
        {
            mViewportDiensten.ZetZoom(Punten);
        }

        /// <summary>
        /// Zet zoomoptie op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <param name="Blok"></param>
        public void ZetZoom(DhGeometrie.DhGeBoundingBox Blok)
        {
            mViewportDiensten.ZetZoom(Blok);
        }

        /// <summary>
        /// Zoom op het gehele model in op verzoek van een externe presentatie-entiteit
        /// </summary>
        public void ZetZoomGeheel()
        {
            // Like ZetZoom, this does not render; the Home key calls Ververs after it.
            mViewportDiensten.ZetZoomGeheel();
        }

        /// <summary>
        /// Vraag huidige zoomsituatie op op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <returns></returns>
        public double GeefZoom()
        {
            // Read straight from Diensten.
            return mViewportDiensten.GeefZoom();
        }

        /// <summary>
        /// Zet het centrum als het punt waar we de 2D view op willen zien
        /// </summary>
        /// <param name="Centrum"></param>
        public void ZetCentrum(DhGeometrie.DhGePunt Centrum)
        {
            // Changes Diensten only, with no render or repaint.
            mViewportDiensten.ZetCentrum(Centrum);
        }

        /// <summary>
        /// Vraag centrum van huidige beeld op op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <returns></returns>
        public DhGeometrie.DhGePunt GeefCentrum()
        {
            // Read straight from Diensten.
            return mViewportDiensten.GeefCentrum();
        }

        /// <summary>
        /// Teken components op verzoek van een externe presentatie-entiteit
        /// </summary>
        /// <param name="Graph"></param>
        public void Teken(Graphics Graph)
        {
            // Lets a host draw the view onto any Graphics, with the control's full size as clip,
            // by calling OnPaint directly.
            PaintEventArgs Args = new PaintEventArgs(Graph, new Rectangle(0, 0, Width, Height));
            OnPaint(Args);
        }

        /// <summary>
        /// Zoeken naar elementen in viewport.
        /// Klik: zoeken met een rechthoek van 5x5 pixels
        /// Slepen: zoeken met de gesleepte rechthoek
        /// </summary>
        /// <param name="MuisNeerPositie"></param>
        /// <param name="MuisOpPositie"></param>
        /// <param name="SelectieRechthoek"></param>
        /// <param name="IsPuntselectie"></param>
        /// <returns></returns>
        private DhGeometrie.DhGeObjectIds Selecteer(Point MuisNeerPositie, Point MuisOpPositie, out DhGeometrie.DhGeBoundingBox SelectieRechthoek, out bool IsPuntselectie)
        {
            // A click becomes a 5x5 box around the press point. Example: press (50,50) is offset
            // to (48,48), giving 48..53. Offset changes only the local copy of the Point.
            Rectangle SelectieRect = new Rectangle();
            Size Afmeting = new Size(Math.Abs(MuisNeerPositie.X - MuisOpPositie.X), Math.Abs(MuisNeerPositie.Y - MuisOpPositie.Y));
            if ((Afmeting.Width < cKlikTolerantie) && (Afmeting.Height < cKlikTolerantie))
            {
                MuisNeerPositie.Offset(-2, -2);
                SelectieRect.Location = MuisNeerPositie;
                SelectieRect.Size = new Size(5, 5);
                IsPuntselectie = true;
            }
            else
            {
                SelectieRect.Location = new Point(Math.Min(MuisNeerPositie.X, MuisOpPositie.X), Math.Min(MuisNeerPositie.Y, MuisOpPositie.Y));
                SelectieRect.Size = Afmeting;
                IsPuntselectie = false;
            }
            // In pixel coordinates Bottom is larger than Top because y grows downward; the box
            // spans depth -1 to 1.
            SelectieRechthoek = new DhGeometrie.DhGeBoundingBox(SelectieRect.Left, SelectieRect.Right, SelectieRect.Bottom, SelectieRect.Top, -1, 1);
            // The box is converted to model coordinates before the overlap test.
            SelectieRechthoek = SelectieRechthoek.Transformeer(mViewportDiensten.VanViewportNaarModel);
            DhGeometrie.DhGeObjectIds SelectieIds = mModelAfbeeldingen.Overlapt(SelectieRechthoek);
            // The order from Overlapt is reversed; a click without multiselection takes the first
            // entry, and Space cycles in this order.
            SelectieIds.Reverse();
            return SelectieIds;
        }

        #endregion

    }
}
