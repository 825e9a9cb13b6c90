using System;
using System.Windows.Forms;
using TelroRix;
using System.Drawing;
using System.ComponentModel;
using DBBCommonUI;

namespace TelroRixUI
{
    /// <summary>
    /// Summary description for SerieKeuzeControl.
    /// </summary>
    public class SerieKeuzeControl : System.Windows.Forms.UserControl
    {
        #region Delegates

        /// <summary>
        /// Delegate voor het vastleggen van de losse formulieren
        /// </summary>
        public delegate void SelectedItemChangedDelegate(object sender, DhKozijnSerieInlezenEventArgs e);

        #endregion Delegates

        #region Private members
        private DhKozijnSerie mSerie = null;
        /// <summary>
        /// Tekst in het label als er nog geen serie is aangegeven
        /// </summary>
        private string mWatermerk = "Kies een kozijnserie";
        private System.Windows.Forms.Form meldingDialoog;
        private System.Windows.Forms.Label serieKeuzeControl1;
        private DBBTextButton btn_kies;
        private System.ComponentModel.IContainer components;
        private string mPrefix = string.Empty;

        #endregion

        public SerieKeuzeControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #region Public interface
        public string InfoPrefix
        {
            get { return mPrefix; }
            // Does not refresh the label either. It applies on the next ToonSelectedItem or
            // completed load.
            set { mPrefix = value; }
        }

        [Browsable(true), Category("Extra"), DefaultValue("Kies")]
        public string KnopTekst
        {
            get { return this.btn_kies.Text; }
            set { this.btn_kies.Text = value; }
        }

        [Browsable(true), Category("Extra"), DefaultValue(true)]
        public bool MagSerieWisselen
        {
            // This disables the button. The label's Click is wired to the same handler, which
            // ignores it while switching is not allowed.
            get { return this.btn_kies.Enabled; }
            set { this.btn_kies.Enabled = value; }
        }

        /// <summary>
        /// Geref seie in het control
        /// </summary>
        [Browsable(false)]
        public DhKozijnSerie SelectedItem
        {
            get { return this.mSerie; }
            // Setting the value in code updates the label but never raises SelectedItemChanged.
            set
            {
                this.mSerie = value;
                this.ToonSelectedItem();
            }
        }

        /// <summary>
        /// Tekst in het label als er nog geen serie is aangegeven
        /// </summary>
        [Browsable(true), Category("Extra"), DefaultValue("Kies een kozijnserie")]
        public String Watermerk
        {
            get { return this.mWatermerk; }
            // Does not refresh the label, so it only shows on the next ToonSelectedItem while
            // nothing is selected.
            set { this.mWatermerk = value; }
        }

        /// <summary>
        /// Returns true only when the dialog confirms a choice.
        /// </summary>
        public bool DwingSelectieAf()
        {
            return this.SelecteerSerie();
        }

        /// <summary>
        /// Speciale init van het control zelf
        /// In OnLoad worden nog niet alle properties op het control gevonden als
        /// ze developer-configurabel zijn. In Init wel.
        /// </summary>
        public void Init()
        {
            // The events are static, so each subscription keeps this control reachable and its
            // handlers running until Exit removes them. Calling Init twice makes every handler run
            // twice.
            DhKozijnSerie.SerieInlezenStarted += new DhKozijnSerie.SerieInlezenStartedDelegate(this.OnSerieInlezenStarted);
            DhKozijnSerie.SerieInlezenCompleted += new DhKozijnSerie.SerieInlezenCompletedDelegate(this.OnSerieInlezenCompleted);
            DhKozijnSerie.SerieInlezenFailed += new DhKozijnSerie.SerieInlezenFailedDelegate(this.OnSerieInlezenFailed);
        }

        public void Exit()
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method. Without Exit, the handlers still fire after the control is disposed.
            DhKozijnSerie.SerieInlezenStarted -= new DhKozijnSerie.SerieInlezenStartedDelegate(this.OnSerieInlezenStarted);
            DhKozijnSerie.SerieInlezenCompleted -= new DhKozijnSerie.SerieInlezenCompletedDelegate(this.OnSerieInlezenCompleted);
            DhKozijnSerie.SerieInlezenFailed -= new DhKozijnSerie.SerieInlezenFailedDelegate(this.OnSerieInlezenFailed);
        }

        #endregion Public interface

        #region - UserControl Events

        /// <summary>
        /// Raised only after a choice is confirmed in the dialog.
        /// </summary>
        [Category("Action")]
        public event SelectedItemChangedDelegate SelectedItemChanged;
        #endregion Events


        #region Private interface
        /// <summary>
        /// Anker het knopje in een uiterste
        /// </summary>
        private void AnchorButton()
        {
            // Stel de breedte van de knop in o.b.v. de tekst, dit hoeft niet invloed te hebben op de breedte
            // van het label control
            var s = TextRenderer.MeasureText(this.KnopTekst, this.btn_kies.Font);
            // The width follows only the measured text, so a longer KnopTekst widens the button
            // and shrinks the label.
            this.btn_kies.Width = s.Width;

            // Puts the button at the right edge, centred vertically with integer division. With
            // the designer sizes (560x31 control, 75x23 button) this gives X = 485 and Y = 15 - 11
            // = 4.
            Point btnLoc = new System.Drawing.Point(this.Width - this.btn_kies.Width, this.Height/2-this.btn_kies.Height/2);
            this.btn_kies.Location = btnLoc;

            // Zeker nog het label "wegduwen"
            // 17-10-2011 in ieder geval het label ruimte voor het knopje geven.
            this.serieKeuzeControl1.Width = btnLoc.X;
        }

        /// <summary>
        /// Plaats de juiste waarde in het label
        ///   Kozijnserie hier en de Watermerk (of het prefix met kozijserie)
        /// </summary>
        private void ToonSelectedItem()
        {
            string seriesatekst = string.Empty;
            if (this.SelectedItem != null)
            {
                // Uses the same prefix-space-name rule as OnSerieInlezenCompleted, so change both
                // together.
                if (!string.IsNullOrEmpty(mPrefix))
                {
                    seriesatekst = this.InfoPrefix + " " + this.SelectedItem.Naam;
                }
                else
                {
                    seriesatekst = this.SelectedItem.Naam;
                }
            }
            else
            {
                seriesatekst = this.Watermerk;
            }
            this.serieKeuzeControl1.Text = seriesatekst;
        }

        /// <summary>
        /// Maakt in het juiste dialoog een nieuwe keuze en deelt deze mede in het control
        /// </summary>
        private bool SelecteerSerie()
        {
            FormSerieKeuze dialog = new FormSerieKeuze();

            // Met het modal parent venster, wordt ook de Finder gebruikt indien deze aanwezig is
            // Als de finder eenmaal gebruikt is, is dit niet arg via de this.FindForm, dan
            // zet de app zijn ouder op niets wat het resultaat te gronde richt.
            //
            // Later komt dit venster wel goed.
            dialog.Owner = this.ParentForm;

            DhKozijnSerie selectedserie = this.SelectedItem;

            if (selectedserie == null)
            {
                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                // Exact, case-sensitive name match. If no series matches, the dialog opens with no
                // preselection.
                var match = sessie.KozijnSeries.Find(kzseries => kzseries.Naam == sessie.GebruikerInstellingen.ActieveSerie);
                if (match != null)
                {
                    selectedserie = match;
                }
            }

            if (dialog.Selecteer(this.ParentForm, selectedserie))
            {
                // The setter refreshes the label before SelectedItemChanged fires, so handlers
                // already see the new SelectedItem.
                this.SelectedItem = dialog.SelectedItem;

                if (this.SelectedItemChanged != null)
                    this.SelectedItemChanged(this, new DhKozijnSerieInlezenEventArgs(this.SelectedItem));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Het laden van het control is gelukt, in principe is er dus een geldig venster te benaderen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SerieKeuzeControl_Load(object sender, System.EventArgs e)
        {
            // Replaces the designer text "label1" with the series name or the watermark.
            this.ToonSelectedItem();
        }

        /// <summary>
        /// Besloten om bij verandering van de breedte het label weer nieuw te positioneren
        /// </summary>
        private void SerieKeuzeControl_Resize(object sender, System.EventArgs e)
        {
            this.AnchorButton();
        }

        #endregion

        #region - Private events

        private void btn_kies_Click(object sender, System.EventArgs e)
        {
            if (!this.MagSerieWisselen)
                return;
            this.SelecteerSerie();
        }

        private void OnSerieInlezenStarted(object sender, DhKozijnSerieInlezenEventArgs e)
        {
            this.meldingDialoog = new System.Windows.Forms.Form
            {
                Owner = this.ParentForm,
                Text = "Even geduld...",
                MinimumSize = new System.Drawing.Size(230, 70),
                MaximumSize = new System.Drawing.Size(230, 75),
                MinimizeBox = false,
                MaximizeBox = false,
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide
            };

            System.Windows.Forms.Label lbl_content = new System.Windows.Forms.Label()
            {
                Text = @"Bezig met het inlezen van serie " + e.Serie.Naam,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                AutoSize = false
            };

            this.meldingDialoog.Controls.Add(lbl_content);
            this.meldingDialoog.Show(this);

            serieKeuzeControl1.Text = @"Bezig met het inlezen van serie " + e.Serie.Naam;

            // ParentForm is null while the control is not placed on a form.
            if (this.ParentForm != null)
            {
                this.ParentForm.Cursor = Cursors.WaitCursor;
            }

            // Pumps the message queue so the dialog, label text and wait cursor are drawn before
            // the handler returns.
            Application.DoEvents();
        }

        private void OnSerieInlezenCompleted(object sender, DhKozijnSerieInlezenEventArgs e)
        {
            // Assumes OnSerieInlezenStarted ran first for this load and set meldingDialoog.
            this.meldingDialoog.Close();
            this.meldingDialoog = null;

            // Bij controllen van de instellingen de prefix niet vergeten
            string tekst = e.Serie.Naam;
            if (!string.IsNullOrEmpty(this.InfoPrefix))
            {
                tekst = this.InfoPrefix + " " + tekst;
            }

            // Shows the loaded series but leaves SelectedItem unchanged.
            serieKeuzeControl1.Text = tekst;
            
            if (this.ParentForm != null)
            {
                this.ParentForm.Cursor = Cursors.Default;
            }

            Application.DoEvents();
        }

        private void OnSerieInlezenFailed(object sender, DhKozijnSerieInlezenEventArgs e)
        {
            if (this.meldingDialoog != null)
            {
                this.meldingDialoog.Close();
                this.meldingDialoog = null;
            }

            // The failure text stays until the label is rewritten. SelectedItem keeps its earlier
            // value.
            this.serieKeuzeControl1.Text = @"Niet gelukt om serie " + e.Serie.Naam + @" in te lezen.";

            if (this.ParentForm != null)
            {
                this.ParentForm.Cursor = Cursors.Default;
            }

            Application.DoEvents();
        }

        #endregion - Private events

        protected override void OnPaint(PaintEventArgs e)
        {
            // Runs on every paint, so a changed KnopTekst or size is laid out by the next paint
            // even without a Resize.
            this.AnchorButton();

            base.OnPaint(e);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serieKeuzeControl1 = new System.Windows.Forms.Label();
            this.btn_kies = new DBBCommonUI.DBBTextButton();
            this.SuspendLayout();
            // 
            // serieKeuzeControl1
            // 
            this.serieKeuzeControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.serieKeuzeControl1.Location = new System.Drawing.Point(0, 0);
            this.serieKeuzeControl1.Name = "serieKeuzeControl1";
            this.serieKeuzeControl1.Size = new System.Drawing.Size(472, 32);
            this.serieKeuzeControl1.TabIndex = 4;
            this.serieKeuzeControl1.Text = "label1";
            this.serieKeuzeControl1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.serieKeuzeControl1.Click += btn_kies_Click;
            // 
            // btn_kies
            // 
            this.btn_kies.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btn_kies.Location = new System.Drawing.Point(480, 1);
            this.btn_kies.Name = "btn_kies";
            this.btn_kies.Size = new System.Drawing.Size(75, 23);
            this.btn_kies.TabIndex = 3;
            this.btn_kies.Text = "Kies serie";
            this.btn_kies.UseVisualStyleBackColor = true;
            this.btn_kies.Click += btn_kies_Click;
            // 
            // SerieKeuzeControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.serieKeuzeControl1);
            this.Controls.Add(this.btn_kies);
            this.Name = "SerieKeuzeControl";
            this.Size = new System.Drawing.Size(560, 31);
            this.Load += SerieKeuzeControl_Load;
            this.Resize += SerieKeuzeControl_Resize;
            this.ResumeLayout(false);
        }

        #endregion

    }
}
