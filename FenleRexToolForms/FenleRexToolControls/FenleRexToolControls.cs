using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace FenleRexToolControls
{
    /// <summary>
    /// The first five buttons (indices 0 to 4) are the fixed mouse-mode buttons and always come
    /// first. Host buttons are appended after them. A button's Tag is either a MuisModi or an
    /// EventHandler, and the rest of the class relies on that split.
    /// </summary>
    public class Tool3DControl : UserControl, IToolControls
    {
        private static readonly ReadOnlyCollection<MuisModi> cMaxMuisModi = Array.AsReadOnly(new[] { MuisModi.Selecteren, MuisModi.Zoomen, MuisModi.Verschuiven, MuisModi.Draaien, MuisModi.Wandelen });
        private ReadOnlyCollection<MuisModi> mBeschikbareMuisModi = cMaxMuisModi;
        private static readonly ReadOnlyCollection<MuisModi> cMinMuisModi = Array.AsReadOnly(new[] { MuisModi.Selecteren });

        private ToolBar tbTools;
        private IContainer components;
        private ToolBarButton tbbSelecteren;
        private ToolBarButton tbbZoomen;
        private ToolBarButton tbbVerschuiven;
        private ToolBarButton tbbDraaien;
        private ToolBarButton tbbWandelen;
        #region Interface members

        /// <summary>
        /// Hides rather than overrides, so the toolbar is resized only when this is called through
        /// a Tool3DControl reference.
        /// </summary>
        public new int Width
        {
            get { return base.Width; }
            set { base.Width = value; tbTools.Width = value; }
        }

        public new int Height
        {
            get { return base.Height; }
            set { base.Height = value; tbTools.Height = value; }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Formaat { get { return mFormaat; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MuisModi MuisModus
        {
            get { return mMuisModus; }
            set
            {
                // Only modes in the available set are accepted, and the event fires even when the
                // value is unchanged. Known modes that are currently hidden are silently ignored.
                if (mBeschikbareMuisModi.Contains(value))
                {
                    this.mMuisModus = value;
                    if (MuisModusVeranderd != null) MuisModusVeranderd(this, mMuisModus);
                }
                else if (cMaxMuisModi.Contains(value))
                    return;//deze conditie tolereren we #16028. Voor programmeurs is deze conditie beetje onhandig, maar in de viewer onderhevig aan threading
                else
                    throw new InvalidEnumArgumentException("Onbekende muismodus aangetroffen.");
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<MuisModi> BeschikbareMuisModi
        {
            get { return mBeschikbareMuisModi; }
            set
            {
                // Null restores the full set. Entries not in cMaxMuisModi are dropped and
                // duplicates are kept. For example, {Zoomen, unknown} becomes {Zoomen}, and a list
                // with only unknown entries falls back to cMinMuisModi.
                if (value == null)
                    mBeschikbareMuisModi = cMaxMuisModi;
                else
                {
                    // Copied so that later changes to the caller's underlying list cannot alter
                    // the stored set.
                    List<MuisModi> nieuwMuisModi = new List<MuisModi>(value);
                    nieuwMuisModi.RemoveAll(delegate(MuisModi Modus) { return !cMaxMuisModi.Contains(Modus); });
                    if (nieuwMuisModi.Count == 0) mBeschikbareMuisModi = cMinMuisModi;
                    else mBeschikbareMuisModi = nieuwMuisModi.AsReadOnly();
                }

                // Fires on every assignment, even when nothing changed.
                if (BeschikbareMuisModiVeranderd != null) BeschikbareMuisModiVeranderd(this, mBeschikbareMuisModi);
            }
        }

        public event MuisModusVeranderdDelegate MuisModusVeranderd;
        public event BeschikbareMuisModiVeranderdDelegate BeschikbareMuisModiVeranderd;
        #endregion

        public Tool3DControl()
        {
            InitializeComponent();
            
            //1493 Scroll buttons for Win2K and XP 2002 Server, remove hover tooltips for XP
            OperatingSystem OsInfo = System.Environment.OSVersion;
            // Matches OS versions 5.1 and 5.2 only.
            bool Is2KORXP = (OsInfo.Platform == PlatformID.Win32NT) && (OsInfo.Version.Major == 5) &&
                (OsInfo.Version.Minor == 1 || OsInfo.Version.Minor == 2);
            if (Application.RenderWithVisualStyles)
                if (Is2KORXP)
                {
                    tbTools.ShowToolTips = false;
                }

            ImageList listImage = new ImageList();
            listImage.ColorDepth = ColorDepth.Depth8Bit;
            listImage.ImageSize = new Size(25, 25);
            listImage.TransparentColor = Color.Magenta;

            // Bitmaps come from the assembly that defines IToolControls. An unknown resource name
            // gives a null stream, and the Bitmap constructor then throws.
            Assembly myAssembly = Assembly.GetAssembly(typeof(IToolControls));

            Bitmap bm = new Bitmap(myAssembly.GetManifestResourceStream("FenleRex.BitmapSelecteren.bmp"));
            listImage.Images.Add(bm);
            // Each ImageIndex points at the image just added, so the add order and the index
            // assignment must stay paired.
            tbbSelecteren.ImageIndex = listImage.Images.Count - 1;

            bm = new Bitmap(myAssembly.GetManifestResourceStream("FenleRex.BitmapZoomen.bmp"));
            listImage.Images.Add(bm);
            tbbZoomen.ImageIndex = listImage.Images.Count - 1;

            bm = new Bitmap(myAssembly.GetManifestResourceStream("FenleRex.BitmapVerschuiven.bmp"));
            listImage.Images.Add(bm);
            tbbVerschuiven.ImageIndex = listImage.Images.Count - 1;

            bm = new Bitmap(myAssembly.GetManifestResourceStream("FenleRex.BitmapDraaien.bmp"));
            listImage.Images.Add(bm);
            tbbDraaien.ImageIndex = listImage.Images.Count - 1;

            bm = new Bitmap(myAssembly.GetManifestResourceStream("FenleRex.BitmapWandelen.bmp"));
            listImage.Images.Add(bm);
            tbbWandelen.ImageIndex = listImage.Images.Count - 1;
            
            this.tbTools.ImageList = listImage;

            this.tbbSelecteren.Tag = MuisModi.Selecteren;
            this.tbbZoomen.Tag = MuisModi.Zoomen;
            this.tbbVerschuiven.Tag = MuisModi.Verschuiven;
            this.tbbDraaien.Tag = MuisModi.Draaien;
            this.tbbWandelen.Tag = MuisModi.Wandelen;

            // Captured once at construction. Later resizes do not change Formaat.
            mFormaat = Width;

            // This clears every subscriber, including any outside ones, before attaching the
            // internal handlers. Callers must subscribe again afterwards.
            HerstelEventHandlers();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
                if( components != null )
                    components.Dispose();

            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tbTools = new System.Windows.Forms.ToolBar();
            this.tbbSelecteren = new System.Windows.Forms.ToolBarButton();
            this.tbbZoomen = new System.Windows.Forms.ToolBarButton();
            this.tbbVerschuiven = new System.Windows.Forms.ToolBarButton();
            this.tbbDraaien = new System.Windows.Forms.ToolBarButton();
            this.tbbWandelen = new System.Windows.Forms.ToolBarButton();
            this.SuspendLayout();
            //
            // tbTools
            //
            this.tbTools.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbTools.AutoSize = false;
            this.tbTools.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                       this.tbbSelecteren,
                                                                                       this.tbbZoomen,
                                                                                       this.tbbVerschuiven,
                                                                                       this.tbbDraaien,
                                                                                       this.tbbWandelen});
            this.tbTools.ButtonSize = new System.Drawing.Size(32, 31);
            this.tbTools.Divider = false;
            this.tbTools.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbTools.DropDownArrows = true;
            this.tbTools.Location = new System.Drawing.Point(0, 0);
            this.tbTools.Name = "tbTools";
            this.tbTools.ShowToolTips = true;
            this.tbTools.Size = new System.Drawing.Size(33, 300);
            this.tbTools.TabIndex = 1;
            this.tbTools.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbTools_ButtonClick);
            this.tbTools.Click += new System.EventHandler(this.tbTools_Click);
            //
            // tbbSelecteren
            //
            this.tbbSelecteren.Name = "tbbSelecteren";
            this.tbbSelecteren.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbSelecteren.ToolTipText = "Selecteren";
            //
            // tbbZoomen
            //
            this.tbbZoomen.Name = "tbbZoomen";
            this.tbbZoomen.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbZoomen.ToolTipText = "Zoomen";
            //
            // tbbVerschuiven
            //
            this.tbbVerschuiven.Name = "tbbVerschuiven";
            this.tbbVerschuiven.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbVerschuiven.ToolTipText = "Verschuiven";
            //
            // tbbDraaien
            //
            this.tbbDraaien.Name = "tbbDraaien";
            this.tbbDraaien.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbDraaien.ToolTipText = "Draaien";
            //
            // tbbWandelen
            //
            this.tbbWandelen.Name = "tbbWandelen";
            this.tbbWandelen.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbWandelen.ToolTipText = "Wandelen";
            //
            // Tool3DControl
            //
            this.Controls.Add(this.tbTools);
            this.Name = "Tool3DControl";
            this.Size = new System.Drawing.Size(33, 300);
            this.ResumeLayout(false);

        }
        #endregion

        #region Private methods
        /// <summary>
        /// Statuswijziging in de applicatie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="NieuweMuisModus"></param>
        private void Tool3DControl_MuisModusVeranderd(object sender, MuisModi NieuweMuisModus)
        {
            //Werkbalk synchroniseren met nieuwe muismodus
            for (int i = 0; i <= 4; i++)
            {
                // Only the five mode buttons are synced. Host buttons keep their own Pushed state.
                tbTools.Buttons[i].Pushed = object.Equals(tbTools.Buttons[i].Tag, NieuweMuisModus);
            }
        }

        /// <summary>
        /// Beschikbare muismodi zijn gereset. Nieuwe formaat toepassen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="BeschikbareMuisModi"></param>
        private void Tool3DControl_BeschikbareMuisModiVeranderd(object sender, ReadOnlyCollection<MuisModi> BeschikbareMuisModi)
        {
            //Selecteren zetten als huidige muismodus niet beschikbaar is
            if (!BeschikbareMuisModi.Contains(mMuisModus))
                MuisModus = BeschikbareMuisModi[0];
            //knoppen verbergen
            for (int i = 0; i <= 4; i++)
            {
                // The cast holds only for indices 0 to 4, which carry MuisModi tags.
                tbTools.Buttons[i].Visible = BeschikbareMuisModi.Contains((MuisModi)tbTools.Buttons[i].Tag);
            }
        }

        /// <summary>
        /// gebruiker heeft op een werkbalkknop geklikt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbTools_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // A host button added with a null ClickHandler has a null Tag, so clicking it reaches
            // the throw.
            if (e.Button.Tag is MuisModi)
                MuisModus = (MuisModi)e.Button.Tag;
            else if (e.Button.Tag is EventHandler)
                (e.Button.Tag as EventHandler)?.Invoke(e.Button, EventArgs.Empty);
            else
                throw new Exception("Onbekende knoppenbalkkeuze");
        }

        /// <summary>
        /// als je een pushbutton indrukt, wordt de focus naar deze control verplaatst
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbTools_Click(object sender, EventArgs e)
        {
            var OuderContainer = Parent;
            // Focus moves only when the parent is a Dh3DViewer.
            if (OuderContainer != null && OuderContainer is Dh3DViewer.Dh3DViewer)
                OuderContainer.Select();
        }
        #endregion
        /// <summary>
        /// Gebeurtenissen herstellen voor afhandeling. 
        /// Als de Viewer3D wordt ge-clone'd wordt (IClonebaar), dan moeten de evenementhandlers handmatig
        /// worden aangemaakt. Hiertoe wordt deze methode gebruikt.
        /// </summary>
        public void HerstelEventHandlers()
        {
            MuisModusVeranderd = null;
            BeschikbareMuisModiVeranderd = null;

            MuisModusVeranderd += Tool3DControl_MuisModusVeranderd;
            BeschikbareMuisModiVeranderd += Tool3DControl_BeschikbareMuisModiVeranderd;
        }

        private readonly int mFormaat;
        private MuisModi mMuisModus;

        #region IToolControls Members

        /// <summary> Voegt een nieuwe knop toe aan de toolbar
        /// </summary>
        /// <param name="Knop">De knop die aan de tools moet worden toegevoegd.
        /// Leeg maken voordat hij aan het werkbalkje worden toegevoegd en pushed leeg maken.</param>
        /// <param name="ClickHandler"></param>
        /// <param name="Icoon"></param>
        /// <returns></returns>
        public int AddButton(ToolBarButton Knop, EventHandler ClickHandler, Image Icoon)
        {
            // Any Tag the caller set is overwritten by the click handler.
            Knop.Tag = ClickHandler;

            //Een plaatje voor dit knopje instellen?
            if (Icoon != null)
            {
                // A fresh GUID key keeps host images from colliding, and RemoveButton uses it to
                // drop the image again.
                string Bestandsnaam = Guid.NewGuid().ToString();
                Knop.ImageKey = Bestandsnaam;

                tbTools.ImageList.Images.Add( Bestandsnaam, Icoon);
            }

            //De nieuwe knop aan de gereedschapsbalk toevoegen.
            return tbTools.Buttons.Add(Knop);
        }

        /// <summary>
        /// Verwijdert de knop op de opgegeven positie
        /// </summary>
        /// <param name="Index"></param>
        public void RemoveButtonAt(int Index)
        {
            // Indices of the five fixed mode buttons, or past the end, are ignored without error.
            if (Index < 5 || Index > tbTools.Buttons.Count - 1)
                return;

            var Knop = tbTools.Buttons[Index];
            RemoveButton(Knop);
        }

        /// <summary>
        ///  Verwijdert het object uit de knoppencollectie
        /// </summary>
        /// <param name="Knop"></param>
        public void RemoveButton(ToolBarButton Knop)
        {
            //Huidige button verwijderen
            if (tbTools.Buttons.Contains(Knop))
            {
                // Only images added with a key are removed. Buttons not in the toolbar are
                // ignored.
                if (!string.IsNullOrEmpty(Knop.ImageKey))
                    //We verwijderen de plaatjes eerst.
                    //Die plaatjes doorlopen en de naam verwijderen.
                    tbTools.ImageList.Images.RemoveByKey(Knop.ImageKey);

                tbTools.Buttons.Remove(Knop);
            }
        }

        /// <summary>
        /// Verwijdert alle knoppen die behoren bij werkbalk die geen muismodus instelt.
        /// De knoppen die horen bij muismodusinstellingen blijven intact.
        /// </summary>
        public void RemoveAllButtons()
        {
            //Hulpknoppen eerst, zodat de plaatjes ook netjes worden verwijderd.
            for (int i = tbTools.Buttons.Count - 1; i >= 5; i--)
                RemoveButtonAt(i);
        }

        /// <summary>
        /// Geeft het aantal knoppen van deze werkbalk terug, bij behoren bij werkbalk die geen muismodus instelt.
        /// </summary>
        public int CountButtons() => tbTools.Buttons.Count - 5;

        #endregion
    }

    /// <summary>
    /// Class om de conditie implementatie van de tool controll gebruiken
    /// </summary>
    /// <remarks>
    /// Ik wil de assembly niet onnodig veel verwijzingen geven naar de windows.forms
    /// Daarom deze fake-class.
    /// </remarks>
    internal class Tool3DSimulant:IToolControls
    {

        #region IToolControls Members

        public MuisModi MuisModus
        {
            get
            {
                return MuisModi.Selecteren;
            }
            set
            {
               
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<MuisModi> BeschikbareMuisModi
        {
            get
            {
                // Returns a new empty list on every call.
                return new List<MuisModi>().AsReadOnly();
            }
            set
            {
               
            }
        }

        /// <summary>
        /// Subscribers are dropped, so these events never fire.
        /// </summary>
        public event MuisModusVeranderdDelegate MuisModusVeranderd
        {
            add{}
            remove{}
        }

        public event BeschikbareMuisModiVeranderdDelegate BeschikbareMuisModiVeranderd
        {
            add{}
            remove{}
        }

        #endregion
    }
}
