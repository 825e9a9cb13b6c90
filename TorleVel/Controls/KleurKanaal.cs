/*
 * A numeric box stacked above a thin bar that edits one colour channel value between 0 and
 * MaxWaarde. The value can change in four ways: through the Waarde property, through the spinner,
 * by typing, or by clicking and dragging on the bar. Each path clamps the value, stores it in
 * mWaarde, recomputes mWaardeRatio and repaints the bar. WaardeVeranderd is raised only for
 * changes made in the control itself, because each handler first compares the incoming value
 * against mWaarde and does nothing when they match.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TorleVel.Controls
{
    internal class KleurKanaal : UserControl
    {
        /// <summary>
        /// Subscribers receive the clamped new value, also readable as Waarde.
        /// </summary>
        public delegate void WaardeVeranderdDelegate(object sender, int NieuweWaarde);
        [System.ComponentModel.Category("Extra")]
        public event WaardeVeranderdDelegate WaardeVeranderd;

        private int mWaarde = 0;
        /// <summary>
        /// Fraction of the bar drawn in the channel colour, kept equal to mWaarde / mMaxWaarde.
        /// </summary>
        private float mWaardeRatio = 0;
        private readonly int mMinWaarde = 0;
        /// <summary>
        /// Kept at 1 or more by the MaxWaarde setter, so the ratio divisions never divide by zero.
        /// </summary>
        private int mMaxWaarde = 255;

        private Color mKanaalKleur = Color.White;
        private SolidBrush mKanaalKwast = new SolidBrush(Color.White);
        private Color mComplimentKleur = Color.Black;
        private SolidBrush mComplimentKwast = new SolidBrush(Color.Black);

        public KleurKanaal()
        {
            InitializeComponent();
            nudWaarde.TextChanged += new EventHandler(nudWaarde_TextChanged);
        }

        #region Eigenschappen

        [System.ComponentModel.Category("Extra")]
        [System.ComponentModel.DefaultValue(0)]
        public int Waarde
        {
            get {
                return mWaarde;
            }
            set {
                int NieuweWaarde = Clamp(value);
                if (NieuweWaarde != mWaarde) {
                    // mWaarde is updated before nudWaarde.Value, so the ValueChanged handler then
                    // sees equal values and raises no WaardeVeranderd for a programmatic set.
                    mWaarde = NieuweWaarde;
                    nudWaarde.Value = (decimal)mWaarde;
                    
                    mWaardeRatio = (float)mWaarde / (float)mMaxWaarde;
                    pnWaarde.Invalidate();
                }
            }
        }

        [System.ComponentModel.Category("Extra")]
        [System.ComponentModel.DefaultValue(0)]
        public int MinWaarde
        {
            get {
                return mMinWaarde;
            }
        }

        [System.ComponentModel.Category("Extra")]
        [System.ComponentModel.DefaultValue(255)]
        public int MaxWaarde
        {
            get {
                return mMaxWaarde;
            }
            set {
                // A value of 0 or below becomes 1, which keeps mWaardeRatio finite.
                mMaxWaarde = Math.Max(value, 1);
                // Lowering the box value runs nudWaarde_ValueChanged, so mWaarde and the bar
                // follow the new limit before Maximum is narrowed.
                if (nudWaarde.Value > (decimal)mMaxWaarde) {
                    nudWaarde.Value = (decimal)mMaxWaarde;
                }
                nudWaarde.Maximum = (decimal)mMaxWaarde;
            }
        }

        [System.ComponentModel.Category("Extra")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Hexadecimaal
        {
            get {
                return nudWaarde.Hexadecimal;
            }
            set {
                nudWaarde.Hexadecimal = value;
            }
        }

        [System.ComponentModel.Category("Extra")]
        [System.ComponentModel.DefaultValue(typeof(Color), "White")]
        public Color KanaalKleur
        {
            get {
                return mKanaalKleur;
            }
            set {
                mKanaalKleur = value;
                mKanaalKwast.Dispose();
                // The old brush is disposed as soon as it is replaced; pnWaarde_Paint always uses
                // the current one.
                mKanaalKwast = new SolidBrush(mKanaalKleur);
            }
        }

        [System.ComponentModel.Category("Extra")]
        [System.ComponentModel.DefaultValue(typeof(Color), "Black")]
        public Color ComplimentKleur
        {
            get {
                return mComplimentKleur;
            }
            set {
                mComplimentKleur = value;
                mComplimentKwast.Dispose();
                mComplimentKwast = new SolidBrush(mComplimentKleur);
            }
        }

        #endregion // Eigenschappen

        #region Interne gebeurtenissen
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
                mComplimentKwast.Dispose();
                mKanaalKwast.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion // Interne gebeurtenissen

        private System.Windows.Forms.NumericUpDown nudWaarde;
        private System.Windows.Forms.Panel pnWaarde;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The box is 20 pixels high and the bar fills the remaining 6 of the fixed 26-pixel
        /// height; Maximum 255 matches the default mMaxWaarde.
        /// </summary>
        private void InitializeComponent()
        {
            this.nudWaarde = new System.Windows.Forms.NumericUpDown();
            this.pnWaarde = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.nudWaarde)).BeginInit();
            this.SuspendLayout();
            // 
            // nudWaarde
            // 
            this.nudWaarde.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nudWaarde.Dock = System.Windows.Forms.DockStyle.Top;
            this.nudWaarde.Location = new System.Drawing.Point(0, 0);
            this.nudWaarde.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nudWaarde.Name = "nudWaarde";
            this.nudWaarde.Size = new System.Drawing.Size(55, 20);
            this.nudWaarde.TabIndex = 0;
            this.nudWaarde.ValueChanged += new System.EventHandler(this.nudWaarde_ValueChanged);
            this.nudWaarde.Validating += new System.ComponentModel.CancelEventHandler(this.nudWaarde_Validating);
            this.nudWaarde.Enter += new System.EventHandler(this.nudWaarde_Enter);
            // 
            // pnWaarde
            // 
            this.pnWaarde.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnWaarde.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnWaarde.Location = new System.Drawing.Point(0, 20);
            this.pnWaarde.Name = "pnWaarde";
            this.pnWaarde.Size = new System.Drawing.Size(55, 6);
            this.pnWaarde.TabIndex = 1;
            this.pnWaarde.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnWaarde_MouseDown);
            this.pnWaarde.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnWaarde_MouseMove);
            this.pnWaarde.Paint += new System.Windows.Forms.PaintEventHandler(this.pnWaarde_Paint);
            this.pnWaarde.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnWaarde_MouseUp);
            // 
            // KleurKanaal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.pnWaarde);
            this.Controls.Add(this.nudWaarde);
            this.MaximumSize = new System.Drawing.Size(100, 26);
            this.MinimumSize = new System.Drawing.Size(55, 26);
            this.Name = "KleurKanaal";
            this.Size = new System.Drawing.Size(55, 26);
            ((System.ComponentModel.ISupportInitialize)(this.nudWaarde)).EndInit();
            this.ResumeLayout(false);
        }

        #region Interne gebeurtenissen
        /// <summary>
        /// Sends mWaarde, so callers must store the new value before calling this; the null check
        /// covers the case of no subscribers.
        /// </summary>
        protected void BijWaardeVeranderd()
        {
            if (WaardeVeranderd != null) {
                WaardeVeranderd(this, mWaarde);
            }
        }

        /// <summary>
        /// Runs for spinner clicks, for bar clicks through nudWaarde.Value, and for programmatic
        /// sets, where the equality check stops a second event.
        /// </summary>
        private void nudWaarde_ValueChanged(object sender, EventArgs e)
        {
            if (mWaarde != (int)nudWaarde.Value) {
                mWaarde = (int)nudWaarde.Value;

                mWaardeRatio = (float)mWaarde / (float)mMaxWaarde;
                pnWaarde.Invalidate();

                BijWaardeVeranderd();
            }
        }

        /// <summary>
        /// Reacts on every keystroke, before the box commits its Value, so the bar follows typing
        /// directly; mWaarde can briefly differ from nudWaarde.Value here.
        /// </summary>
        private void nudWaarde_TextChanged(object sender, EventArgs e)
        {
            // An emptied box counts as the minimum, 0, until nudWaarde_Validating writes that
            // value back into the text.
            if (string.IsNullOrEmpty(nudWaarde.Text)) {
                if (mWaarde != mMinWaarde) {
                    mWaarde = mMinWaarde;

                    mWaardeRatio = (float)mWaarde / (float)mMaxWaarde;
                    pnWaarde.Invalidate();

                    BijWaardeVeranderd();
                }
                return;
            }

            int NieuweWaarde;
            if (this.Hexadecimaal) {
                // In hexadecimal mode "FF" parses to 255; text that does not parse is ignored and
                // the previous value stays.
                if (!int.TryParse(nudWaarde.Text, NumberStyles.HexNumber, null, out NieuweWaarde)) {
                    return;
                }
            }
            else {
                if (!int.TryParse(nudWaarde.Text, out NieuweWaarde)) {
                    return;
                }
            }
            // Typing 300 with a maximum of 255 stores 255 here, even though the box still shows
            // 300 until it commits.
            NieuweWaarde = Clamp(NieuweWaarde);

            if (mWaarde != NieuweWaarde) {
                mWaarde = NieuweWaarde;

                mWaardeRatio = (float)mWaarde / (float)mMaxWaarde;
                pnWaarde.Invalidate();

                BijWaardeVeranderd();
            }
        }

        private void nudWaarde_Enter(object sender, EventArgs e)
        {
            // Selecting the whole text lets the first keystroke replace the old number.
            nudWaarde.Select(0, nudWaarde.Text.Length);
        }

        private void nudWaarde_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (string.IsNullOrEmpty(nudWaarde.Text)) {
                // Writes the minimum back as "00" in hexadecimal mode or "0" otherwise, so the box
                // never loses focus while empty.
                nudWaarde.Text = (this.Hexadecimaal) ? mMinWaarde.ToString("X2") : mMinWaarde.ToString();
            }
        }

        private void pnWaarde_Paint(object sender, PaintEventArgs e)
        {
            // Met de compliment-kleur worden alle pixels even opgevrold.
            e.Graphics.FillRectangle(mComplimentKwast, e.ClipRectangle);

            // Nu kijken we hoe de kleur van het te controleren kanaal er bij staat.
            Rectangle waardeKader = pnWaarde.ClientRectangle;
            // With a client width of 100 and a value of 128 out of 255 (ratio ≈0.502), the channel
            // part is 50 pixels wide.
            waardeKader.Width = (int)Math.Round(waardeKader.Width * mWaardeRatio);
            e.Graphics.FillRectangle(mKanaalKwast, waardeKader);
        }

        private void pnWaarde_MouseDown(object sender, MouseEventArgs e)
        {
            // Capture keeps MouseMove events coming while dragging past the bar's edges, where
            // BepaalWaardeUitPositie clamps.
            pnWaarde.Capture = true;
            // Setting the box value routes through nudWaarde_ValueChanged, which updates the bar
            // and raises WaardeVeranderd.
            nudWaarde.Value = (decimal)BepaalWaardeUitPositie(e.X);
        }

        private void pnWaarde_MouseMove(object sender, MouseEventArgs e)
        {
            if (pnWaarde.Capture) {
                nudWaarde.Value = (decimal)BepaalWaardeUitPositie(e.X);
            }
        }

        private void pnWaarde_MouseUp(object sender, MouseEventArgs e)
        {
            pnWaarde.Capture = false;
        }
        #endregion // Interne gebeurtenissen

        #region Hulpmethoden
        /// <summary>
        /// Limits the value to the range mMinWaarde..mMaxWaarde, for example -5 to 0 and 300 to 255
        /// with the defaults.
        /// </summary>
        private int Clamp(int EenWaarde)
        {
            EenWaarde = Math.Max(EenWaarde, mMinWaarde);
            EenWaarde = Math.Min(EenWaarde, mMaxWaarde);
            return EenWaarde;
        }

        private int BepaalWaardeUitPositie(int X)
        {
            // Maps pixel 0 to 0 and the last pixel (width - 1) to the maximum; with width 53 and
            // max 255, X = 26 gives 255*26/52 = 127.5, which is truncated to 127.
            return Clamp((int)((float)((int)mMaxWaarde * X) / (float)(pnWaarde.ClientRectangle.Width - 1)));
        }
        #endregion // Hulpmethoden
    }
}
