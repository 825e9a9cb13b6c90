using DhGeometrie;
using TelroRix;

namespace TelroRixUI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Informatieknop vormt een combobox replacement door profielen of inbouwelementen te visualiseren.
    /// </summary>
    public class ProfielGroepInfoControl : UserControl
    {
        /// <summary>
        /// de huidige selectie in de profielen combobox.
        /// </summary>
        private DhKozijnProfielSet mProfiel;

        /// <summary>
        /// bereik van de preview
        /// </summary>
        private DhGeBoundingBox mMaximaleAfmetingen;

        /// <summary>
        /// profielvarianten lijstje
        /// </summary>
        private List<DhKozijnProfielSet> mVarianten = new List<DhKozijnProfielSet>();

        /// <summary>
        ///  de huidige selectie in de inbouwelementen combobox.
        /// </summary>
        private DhKozijnInbouwElementPlaat mInbouwElement;

        /// <summary>
        /// Geeft aan of de muis de knop heeft gevangen.
        /// </summary>
        private bool mMuisGevangen;

        /// <summary>
        /// Geeft aan of de profielen een kwartslag gedraaid moeten worden.
        /// </summary>
        private bool mKwartSlagDraaien;

        /// <summary>
        /// Geeft aan of de profielen gespiegeld moeten worden.
        /// </summary>
        private bool mSpiegelen;

        /// <summary>
        /// Geeft aan dat de profielenkeuze getoond wordt.
        /// </summary>
        private bool mModusProfielen = true;

        /// <summary>
        ///  Geeft aan dat de glasselectie getoond wordt.
        /// </summary>
        private bool mModusGlas = true;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private PictureBox pictProfiel;

        private GroepSubHeader groepProfiel;

        private Panel panMain;

        private Label lblNaam;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfielGroepInfoControl" /> class. 
        /// </summary>
        public ProfielGroepInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event dat afgevuurd wordt wanneer er een andere selectie komt als inbouwelement of profiel
        /// </summary>
        public static event KeuzeVeranderdDelegate KeuzeVeranderd;

        /// <summary>
        /// Gets de geselecteerde inbouwelement
        /// </summary>
        public DhKozijnInbouwElementPlaat InbouwElement => mInbouwElement;

        /// <summary>
        /// Gets de geselecteerde profiel
        /// </summary>
        public DhKozijnProfielSet Profiel => mProfiel;

        /// <summary>
        /// Gets de beschikbaar profielen zonder het geselecteerde profiel
        /// </summary>
        public List<DhKozijnProfielSet> Varianten => mVarianten;

        /// <summary>
        /// Gets de sleutel van het profiel
        /// </summary>
        public string Sleutel => groepProfiel.Text;

        /// <summary>
        /// Gets or sets Deze bounding box geeft aan hoe groot het profiel aan op het scherm getoond mag worden
        /// </summary>
        public DhGeBoundingBox PreviewBoundingBox
        {
            get
            {
                return mMaximaleAfmetingen;
            }

            set
            {
                mMaximaleAfmetingen = value;
            }
        }
        /// <summary>
        /// Initialiseert de maximale bounding box.
        /// </summary>
        /// <param name="alles">alles</param>
        /// <returns>bereik</returns>
        private static DhGeBoundingBox BepaalPreviewMaximaleMaten(List<DhKozijnProfielSet> alles)
        {
            // Only the maxima are searched; the minima stay 0, so the preview range always starts
            // at the origin.
            double xMin = 0.0;
            double xMax = 0.0;
            double yMin = 0.0;
            double yMax = 0.0;

            // The first set fills the maxima directly and later sets can only enlarge them. An
            // empty list leaves every bound at 0.
            bool initialised = false;
            foreach (DhKozijnProfielSet set in alles)
            {
                DhGeBoundingBox thisBox = set.Bounds2D;
                if (!initialised)
                {
                    xMax = thisBox.Lengte;
                    yMax = thisBox.Hoogte;
                    initialised = true;
                }
                else
                {
                    if (thisBox.Lengte > xMax)
                    {
                        xMax = thisBox.Lengte;
                    }

                    if (thisBox.Hoogte > yMax)
                    {
                        yMax = thisBox.Hoogte;
                    }
                }
            }

            // Adds a 10% margin to each bound. For example, widths 50 and 70 give xMax 70, scaled
            // to 77.
            return new DhGeBoundingBox(xMin * 1.1, xMax * 1.1, yMin * 1.1, yMax * 1.1, 0, 0);
        }

        /// <summary>
        /// Initialiseert het profielgroep info control
        /// </summary>
        /// <param name="groep">naam van de groep</param>
        /// <param name="profiel">het geselecteerde profiel</param>
        /// <param name="varianten">list met profielen van deze serie zonder het geselecteerde profiel</param>
        /// <param name="kwartslagDraaien">moeten de profielen wel of niet gekantelt worden</param>
        /// <param name="spiegelen">moeten de profielen wel of niet gespiegeld worden</param>
        public void Init(string groep, DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, bool kwartslagDraaien = false, bool spiegelen = false)
        {
            // Profile mode. The glass flag is only used in inbouwelement mode, so it is switched
            // off here.
            mModusProfielen = true;
            mModusGlas = false;
            mProfiel = profiel;
            // The caller's list is kept by reference and is later handed to the picker as-is.
            mVarianten = varianten;

            mVarianten.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);
            mKwartSlagDraaien = kwartslagDraaien;
            mSpiegelen = spiegelen;

            groepProfiel.Text = groep;
            // The bounds come from the variants only; the selected profile's own size is not
            // included. They must be set before ToonProfiel, which copies them onto the profile
            // before its section image is taken.
            PreviewBoundingBox = BepaalPreviewMaximaleMaten(varianten);

            ToonProfiel();
        }

        /// <summary>
        /// Initialiseert het profielgroep info control
        /// </summary>
        /// <param name="groep">naam van de groep</param>
        /// <param name="inbouwElement">het geselecteerde inbouwelement</param>
        public void Init(string groep, DhKozijnInbouwElementPlaat inbouwElement)
        {
            // mModusGlas follows the element's transparency and is passed to the search form. The
            // rotation flags keep the values from any earlier profile Init.
            mModusProfielen = false;
            mModusGlas = inbouwElement.IsDoorzichtig;
            groepProfiel.Text = groep;
            // mProfiel must be null, because ToonProfiel checks it first and would otherwise keep
            // showing the profile.
            mProfiel = null;
            mVarianten = null;
            mInbouwElement = inbouwElement;

            ToonProfiel();
        }

        /// <summary>
        /// Selecteer inbouwelement
        /// </summary>
        private void SelecteerInbouwelement()
        {
            // The owner keeps the search form above the wizard form.
            FormZoeken form = new FormZoeken { Owner = ParentForm };
            List<CYMELIA.ISel> zoekwaarden = new List<CYMELIA.ISel>();
            string msg = "Selecteer glas";
            // Both ref arguments may be replaced before the search runs.
            form.VerwerkSelectieVoorZoeken(ref zoekwaarden, ref msg, mModusGlas);
            // A cancelled search or an empty result leaves the current element unchanged and
            // raises no event.
            if (form.Zoek(msg, zoekwaarden, Guid.Empty, null) && form.Resultaat != null)
            {
                mInbouwElement = new DhKozijnInbouwElementPlaat(form.Resultaat);
                ToonProfiel();
                if (KeuzeVeranderd != null)
                {
                    // KeuzeVeranderd is static, so every handler hears every tile; the sender
                    // tells them apart.
                    KeuzeVeranderd(this, new KeuzeVeranderdEventArgs(mInbouwElement));
                }
            }
        }

        /// <summary>
        /// render het geselecteerde profiel of inbouwelement
        /// </summary>
        private void ToonProfiel()
        {
            // The profile takes precedence. The profile Init does not clear mInbouwElement, so the
            // order of these checks decides the mode.
            if (mProfiel != null)
            {
                mProfiel.PreviewBoundingBox = PreviewBoundingBox;
                // The bitmap is a copy, so RotateFlip never alters the profile's own section
                // image.
                Image img = new Bitmap(mProfiel.Snede);
                // A quarter turn wins over mirroring; when both are set, only the rotation is
                // applied.
                if (mKwartSlagDraaien)
                {
                    img.RotateFlip(RotateFlipType.Rotate270FlipX);
                }
                else if (mSpiegelen)
                {
                    img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                pictProfiel.Image = img;
                lblNaam.Text = mProfiel.Naam;
            }
            else if (mInbouwElement != null)
            {
                // The element is also copied before rotating; it is turned with Rotate270FlipNone
                // where profiles use Rotate270FlipX.
                Image img = new Bitmap(mInbouwElement.Snede);
                if (mKwartSlagDraaien)
                {
                    img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                }
                else if (mSpiegelen)
                {
                    img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                pictProfiel.Image = img;
                // Thickness comes first, e.g. Dikte 24 gives "24mm " followed by the name.
                lblNaam.Text = $"{mInbouwElement.Dikte}mm {mInbouwElement.Naam}";
            }
            else
            {
                // With neither a profile nor an element set, the tile shows no image and no text.
                pictProfiel.Image = null;
                lblNaam.Text = string.Empty;
            }
        }

        /// <summary>
        /// paint het label
        /// </summary>
        private void lblNaam_Paint(object sender, PaintEventArgs e)
        {
            // Draws a highlight tint at alpha 100 of 255 over the label's own drawing while the
            // mouse is over the tile.
            if (mMuisGevangen)
            {
                var myCol = SystemColors.Highlight;
                myCol = Color.FromArgb(100, myCol);
                var r = new Rectangle(new Point(0, 0), lblNaam.Size);
                Brush hoverBrush = new SolidBrush(myCol);
                e.Graphics.FillRectangle(hoverBrush, r);
            }
        }

        /// <summary>
        /// Toon de inbouwelementenpopup of de profielenpopup
        /// </summary>
        private void panMain_Click(object sender, EventArgs e)
        {
            // The mode is fixed by whichever Init ran last; clicks on the panel, picture and label
            // all land here.
            if (mModusProfielen)
            {
                FormProfielSetKeuze form = new FormProfielSetKeuze();
                form.KwartSlagDraaien = mKwartSlagDraaien;
                form.Spiegelen = mSpiegelen;
                form.Profielen = mVarianten;
                form.Selectie = mProfiel;

                // Modal, owned by the wizard form.
                var doGet = form.ShowDialog(ParentForm);
                // Only OK changes the selection; any other result leaves it and raises no event.
                if (doGet == DialogResult.OK)
                {
                    mProfiel = form.Selectie;
                    ToonProfiel();
                    KeuzeVeranderd?.Invoke(this, new KeuzeVeranderdEventArgs(mProfiel));
                }
            }
            else
            {
                SelecteerInbouwelement();
            }
        }

        /// <summary>
        /// fancy maken van de control: hover effect
        /// </summary>
        private void panMain_MouseEnter(object sender, EventArgs e)
        {
            mMuisGevangen = true;
            this.Cursor = Cursors.Hand;
            panMain.Invalidate();
        }

        /// <summary>
        /// fancy maken van de control: hover effect
        /// </summary>
        private void panMain_MouseLeave(object sender, EventArgs e)
        {
            mMuisGevangen = false;
            this.Cursor = Cursors.Default;
            panMain.Invalidate();
        }

        /// <summary>
        /// tekenen van de achtergrond.
        /// </summary>
        private void panMain_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// tekenen van de image-controle als selectie
        /// </summary>
        private void pictProfiel_Paint(object sender, PaintEventArgs e)
        {
            // Same hover tint as on the label. The Paint event runs after the image is drawn, so
            // the tint lies on top of it.
            if (mMuisGevangen)
            {
                var myCol = SystemColors.Highlight;
                myCol = Color.FromArgb(100, myCol);
                var r = new Rectangle(new Point(0, 0), pictProfiel.Size);
                Brush hoverBrush = new SolidBrush(myCol);
                e.Graphics.FillRectangle(hoverBrush, r);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictProfiel = new System.Windows.Forms.PictureBox();
            this.panMain = new System.Windows.Forms.Panel();
            this.lblNaam = new System.Windows.Forms.Label();
            this.groepProfiel = new GroepSubHeader(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictProfiel)).BeginInit();
            this.panMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictProfiel
            // 
            this.pictProfiel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictProfiel.BackColor = System.Drawing.Color.Transparent;
            this.pictProfiel.Location = new System.Drawing.Point(0, 0);
            this.pictProfiel.Name = "pictProfiel";
            this.pictProfiel.Size = new System.Drawing.Size(128, 128);
            this.pictProfiel.TabIndex = 1;
            this.pictProfiel.TabStop = false;
            this.pictProfiel.Click += new System.EventHandler(this.panMain_Click);
            this.pictProfiel.Paint += new System.Windows.Forms.PaintEventHandler(this.pictProfiel_Paint);
            this.pictProfiel.MouseEnter += new System.EventHandler(this.panMain_MouseEnter);
            this.pictProfiel.MouseLeave += new System.EventHandler(this.panMain_MouseLeave);
            // 
            // panMain
            // 
            this.panMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panMain.Controls.Add(this.lblNaam);
            this.panMain.Controls.Add(this.pictProfiel);
            this.panMain.Location = new System.Drawing.Point(0, 24);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(128, 158);
            this.panMain.TabIndex = 2;
            this.panMain.Click += new System.EventHandler(this.panMain_Click);
            this.panMain.Paint += new System.Windows.Forms.PaintEventHandler(this.panMain_Paint);
            this.panMain.MouseEnter += new System.EventHandler(this.panMain_MouseEnter);
            this.panMain.MouseLeave += new System.EventHandler(this.panMain_MouseLeave);
            // 
            // lblNaam
            // 
            this.lblNaam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNaam.AutoEllipsis = true;
            this.lblNaam.BackColor = System.Drawing.Color.Transparent;
            this.lblNaam.Location = new System.Drawing.Point(0, 128);
            this.lblNaam.Name = "lblNaam";
            this.lblNaam.Size = new System.Drawing.Size(128, 32);
            this.lblNaam.TabIndex = 2;
            this.lblNaam.Text = "label1";
            this.lblNaam.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblNaam.Click += new System.EventHandler(this.panMain_Click);
            this.lblNaam.Paint += new System.Windows.Forms.PaintEventHandler(this.lblNaam_Paint);
            this.lblNaam.MouseEnter += new System.EventHandler(this.panMain_MouseEnter);
            this.lblNaam.MouseLeave += new System.EventHandler(this.panMain_MouseLeave);
            // 
            // groepProfiel
            // 
            this.groepProfiel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groepProfiel.BackColor = System.Drawing.Color.Transparent;
            this.groepProfiel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepProfiel.Location = new System.Drawing.Point(0, 0);
            this.groepProfiel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groepProfiel.Name = "groepProfiel";
            this.groepProfiel.Size = new System.Drawing.Size(129, 23);
            this.groepProfiel.TabIndex = 0;
            this.groepProfiel.Text = "groepHeader1";
            this.groepProfiel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ProfielGroepInfoControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.groepProfiel);
            this.Name = "ProfielGroepInfoControl";
            this.Size = new System.Drawing.Size(130, 187);
            ((System.ComponentModel.ISupportInitialize)(this.pictProfiel)).EndInit();
            this.panMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Delegate wat afgevuurd wordt bij een veranderende keuze in de combobox
        /// </summary>
        public delegate void KeuzeVeranderdDelegate(object sender, KeuzeVeranderdEventArgs e);
    }

    /// <summary>
    /// ModusProfiel tells which property is filled; the other one stays null.
    /// </summary>
    public class KeuzeVeranderdEventArgs : EventArgs
    {
        public KeuzeVeranderdEventArgs(DhKozijnProfielSet profiel)
        {
            ModusProfiel = true;
            Profiel = profiel;
        }

        public KeuzeVeranderdEventArgs(DhKozijnInbouwElementPlaat inbouwElement)
        {
            ModusProfiel = false;
            InbouwElement = inbouwElement;
        }

        public bool ModusProfiel { get; private set; }
        public DhKozijnProfielSet Profiel { get; private set; }
        public DhKozijnInbouwElementPlaat InbouwElement { get; private set; }
    }
}
