/*
 * Shows a variable-name label above three text boxes for the X, Y and Z values, each with a small
 * button beside it, plus one button for the variable itself. The private change and click handlers
 * turn each box or button into the matching event through the protected On methods, tagging it
 * with the X, Y or Z constant. The indexer, ZetTeksten and GeefTeksten read and write the three
 * boxes. The boolean properties switch visibility, enabled or read-only state on the child
 * controls, and ProcessDialogKey makes Enter step through the boxes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelnoNor
{
    /// <summary>
    /// Every property and method reads a child control, so the constructor must run
    /// InitializeComponent before any of them is used.
    /// </summary>
    public class TextCoorControl : UserControl
    {
        /// <summary>
        /// Carries which coordinate is meant, as one of the X, Y or Z constants.
        /// </summary>
        public class CoordinaatEventArgs : EventArgs
        {
            /// <summary>
            /// There is no setter, so the coordinate is fixed once the args object is built.
            /// </summary>
            private int mCoordinaat;

            public int Coordinaat
            {
                get { return this.mCoordinaat; }
            }

            /// <summary>
            /// Any int is accepted without a check. This control itself only passes X, Y or Z.
            /// </summary>
            public CoordinaatEventArgs(int Coordinaat)
                : base()
            {
                this.mCoordinaat = Coordinaat;
            }
        }

        /// <summary>
        /// Text and text-button events carry the coordinate. The variable button is single, so its
        /// event uses plain EventArgs.
        /// </summary>
        public delegate void TekstVeranderdEventHandler(object sender, CoordinaatEventArgs e);
        public delegate void VarKnopIngedruktEventHandler(object sender, EventArgs e);
        public delegate void TekstKnopIngedruktEventHandler(object sender, CoordinaatEventArgs e);

        /// <summary>
        /// Index values for the indexer and event data. Var names the variable button and is never
        /// passed by this control's events.
        /// </summary>
        public const int X = 0;
        public const int Y = 1;
        public const int Z = 2;
        public const int Var = 3;

        /// <summary>
        /// The panel holds the three boxes and four buttons. It is anchored left and right so the
        /// boxes stretch with the control's width while the buttons stay pinned to its right edge.
        /// </summary>
        private Panel pnInvoer;
        private Label lVarNaam;
        private System.Windows.Forms.Button btnVar;
        private System.Windows.Forms.Button btnTekstX;
        private System.Windows.Forms.Button btnTekstY;
        private System.Windows.Forms.Button btnTekstZ;
        private TextBox tbTekstZ;
        private TextBox tbTekstY;
        private TextBox tbTekstX;
        private Label lTekstX;
        private Label lTekstY;
        private Label lTekstZ;
        private System.ComponentModel.Container components;

        /// <summary>
        /// The label has AutoSize set, so its width follows the text assigned here.
        /// </summary>
        [Category("Extra")]
        [Description("De naam van de variabele.")]
        public string VarNaam
        {
            get { return this.lVarNaam.Text; }
            set { this.lVarNaam.Text = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string this[int Coordinaat]
        {
            // Example: this[1] returns the Y box text. this[3], the Var constant, falls outside
            // the X..Z range and returns an empty string.
            get
            {
                // Indexes outside X..Z read as empty, and writes to them are ignored, with no
                // exception.
                if (Coordinaat >= X && Coordinaat <= Z)
                {
                    switch (Coordinaat)
                    {
                        case X: return this.tbTekstX.Text;
                        case Y: return this.tbTekstY.Text;
                        case Z: return this.tbTekstZ.Text;
                        default: return string.Empty;
                    }
                }
                return string.Empty;
            }
            set
            {
                if (Coordinaat >= X && Coordinaat <= Z)
                {
                    switch (Coordinaat)
                    {
                        case X: this.tbTekstX.Text = value; break;
                        case Y: this.tbTekstY.Text = value; break;
                        case Z: this.tbTekstZ.Text = value; break;
                    }
                }
            }
        }
        [Category("Extra")]
        [DefaultValue(true)]
        [Description("Geeft aan of de naam van de variabele zichtbaar is.")]
        public bool VarNaamZichtbaar
        {
            get { return this.lVarNaam.Visible; }
            set { this.lVarNaam.Visible = value; }
        }
        /// <summary>
        /// Read-only boxes still leave the text buttons usable; this property does not touch
        /// TekstKnoppenAan.
        /// </summary>
        [Category("Extra")]
        [DefaultValue(false)]
        [Description("Geeft aan of de teksten door de gebruiker te veranderen zijn.")]
        public bool TekstenAlleenLezen
        {
            // Reports only the X box. It matches Y and Z only when they were set through this
            // property.
            get { return this.tbTekstX.ReadOnly; }
            set
            {
                this.tbTekstX.ReadOnly = value;
                this.tbTekstY.ReadOnly = value;
                this.tbTekstZ.ReadOnly = value;
            }
        }
        [Category("Extra")]
        [DefaultValue(true)]
        [Description("Geeft aan of de knop van de variabele zichtbaar is.")]
        public bool VarKnopZichtbaar
        {
            get { return this.btnVar.Visible; }
            set { this.btnVar.Visible = value; }
        }
        [Category("Extra")]
        [DefaultValue(true)]
        [Description("Geeft aan of de knop van de variabele ingeschakeld is.")]
        public bool VarKnopAan
        {
            get { return this.btnVar.Enabled; }
            set { this.btnVar.Enabled = value; }
        }
        [Category("Extra")]
        [DefaultValue(true)]
        [Description("Geeft aan of de knoppen van de teksten zichtbaar zijn.")]
        public bool TekstKnoppenZichtbaar
        {
            // Reports only the X button; the setter keeps all three in step.
            get { return this.btnTekstX.Visible; }
            set
            {
                this.btnTekstX.Visible = value;
                this.btnTekstY.Visible = value;
                this.btnTekstZ.Visible = value;
            }
        }
        [Category("Extra")]
        [DefaultValue(true)]
        [Description("Geeft aan of de knoppen van de teksten ingeschakeld zijn.")]
        public bool TekstKnoppenAan
        {
            // Reports only the X button; the setter keeps all three in step.
            get { return this.btnTekstX.Enabled; }
            set
            {
                this.btnTekstX.Enabled = value;
                this.btnTekstY.Enabled = value;
                this.btnTekstZ.Enabled = value;
            }
        }
        /// <summary>
        /// Handlers receive the control as sender and can read the new text with
        /// this[e.Coordinaat].
        /// </summary>
        [Category("Extra")]
        [Description("Vindt plaats wanneer een tekst veranderd is.")]
        public event TekstVeranderdEventHandler TekstVeranderd;
        [Category("Extra")]
        [Description("Vindt plaats wanneer de knop van de variabele ingedrukt wordt.")]
        public event VarKnopIngedruktEventHandler VarKnopIngedrukt;
        [Category("Extra")]
        [Description("Vindt plaats wanneer een knop van de teksten ingedrukt wordt.")]
        public event TekstKnopIngedruktEventHandler TekstKnopIngedrukt;

        public TextCoorControl()
        {
            this.InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            // Non-short-circuit &: components is checked even when disposing is false. The null
            // check still guards the call.
            if (disposing & this.components != null)
                this.components.Dispose();
            // The base class is disposed whatever the value of disposing.
            base.Dispose(disposing);
        }
        /// <summary>
        /// SuspendLayout and ResumeLayout bracket the setup so layout is computed once at the end.
        /// The panel's tab indexes put the boxes first (1 to 3), then btnVar (4) and the text
        /// buttons (5 to 7), so Tab visits X, Y, Z before any button. The boxes sit 21 pixels
        /// apart, on the same rows as the X, Y and Z labels.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnVar = new System.Windows.Forms.Button();
            this.btnTekstX = new System.Windows.Forms.Button();
            this.btnTekstY = new System.Windows.Forms.Button();
            this.btnTekstZ = new System.Windows.Forms.Button();
            this.pnInvoer = new System.Windows.Forms.Panel();
            this.tbTekstZ = new System.Windows.Forms.TextBox();
            this.tbTekstY = new System.Windows.Forms.TextBox();
            this.tbTekstX = new System.Windows.Forms.TextBox();
            this.lVarNaam = new System.Windows.Forms.Label();
            this.lTekstX = new System.Windows.Forms.Label();
            this.lTekstY = new System.Windows.Forms.Label();
            this.lTekstZ = new System.Windows.Forms.Label();
            this.pnInvoer.SuspendLayout();
            this.SuspendLayout();
            //
            //btnVar
            //
            this.btnVar.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnVar.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnVar.Location = new System.Drawing.Point(65, 0);
            this.btnVar.Name = "btnVar";
            this.btnVar.Size = new System.Drawing.Size(20, 20);
            this.btnVar.TabIndex = 4;
            this.btnVar.Text = "…";
            this.btnVar.Click += new System.EventHandler(this.btnVar_Click);
            //
            //btnTekstX
            //
            this.btnTekstX.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnTekstX.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTekstX.Location = new System.Drawing.Point(65, 21);
            this.btnTekstX.Name = "btnTekstX";
            this.btnTekstX.Size = new System.Drawing.Size(20, 20);
            this.btnTekstX.TabIndex = 5;
            this.btnTekstX.Text = "…";
            this.btnTekstX.Click += new System.EventHandler(this.btnTekstX_Click);
            //
            //btnTekstY
            //
            this.btnTekstY.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnTekstY.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTekstY.Location = new System.Drawing.Point(65, 42);
            this.btnTekstY.Name = "btnTekstY";
            this.btnTekstY.Size = new System.Drawing.Size(20, 20);
            this.btnTekstY.TabIndex = 6;
            this.btnTekstY.Text = "…";
            this.btnTekstY.Click += new System.EventHandler(this.btnTekstY_Click);
            //
            //btnTekstZ
            //
            this.btnTekstZ.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnTekstZ.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTekstZ.Location = new System.Drawing.Point(65, 63);
            this.btnTekstZ.Name = "btnTekstZ";
            this.btnTekstZ.Size = new System.Drawing.Size(20, 20);
            this.btnTekstZ.TabIndex = 7;
            this.btnTekstZ.Text = "…";
            this.btnTekstZ.Click += new System.EventHandler(this.btnTekstZ_Click);
            //
            //pnInvoer
            //
            this.pnInvoer.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.pnInvoer.Controls.Add(this.tbTekstZ);
            this.pnInvoer.Controls.Add(this.tbTekstY);
            this.pnInvoer.Controls.Add(this.tbTekstX);
            this.pnInvoer.Controls.Add(this.btnVar);
            this.pnInvoer.Controls.Add(this.btnTekstX);
            this.pnInvoer.Controls.Add(this.btnTekstY);
            this.pnInvoer.Controls.Add(this.btnTekstZ);
            this.pnInvoer.Location = new System.Drawing.Point(32, 0);
            this.pnInvoer.Name = "pnInvoer";
            this.pnInvoer.Size = new System.Drawing.Size(85, 88);
            this.pnInvoer.TabIndex = 12;
            //
            //tbTekstZ
            //
            this.tbTekstZ.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.tbTekstZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTekstZ.Location = new System.Drawing.Point(0, 63);
            this.tbTekstZ.Name = "tbTekstZ";
            this.tbTekstZ.Size = new System.Drawing.Size(64, 20);
            this.tbTekstZ.TabIndex = 3;
            this.tbTekstZ.TextChanged += new System.EventHandler(this.tbTekstZ_TextChanged);
            //
            //tbTekstY
            //
            this.tbTekstY.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.tbTekstY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTekstY.Location = new System.Drawing.Point(0, 42);
            this.tbTekstY.Name = "tbTekstY";
            this.tbTekstY.Size = new System.Drawing.Size(64, 20);
            this.tbTekstY.TabIndex = 2;
            this.tbTekstY.TextChanged += new System.EventHandler(this.tbTekstY_TextChanged);
            //
            //tbTekstX
            //
            this.tbTekstX.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.tbTekstX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTekstX.Location = new System.Drawing.Point(0, 21);
            this.tbTekstX.Name = "tbTekstX";
            this.tbTekstX.Size = new System.Drawing.Size(64, 20);
            this.tbTekstX.TabIndex = 1;
            this.tbTekstX.TextChanged += new System.EventHandler(this.tbTekstX_TextChanged);
            //
            //lVarNaam
            //
            this.lVarNaam.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lVarNaam.AutoSize = true;
            this.lVarNaam.Location = new System.Drawing.Point(0, 0);
            this.lVarNaam.Name = "lVarNaam";
            this.lVarNaam.Size = new System.Drawing.Size(35, 13);
            this.lVarNaam.TabIndex = 0;
            this.lVarNaam.Text = "Naam";
            this.lVarNaam.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //lTekstX
            //
            this.lTekstX.Location = new System.Drawing.Point(8, 21);
            this.lTekstX.Name = "lTekstX";
            this.lTekstX.Size = new System.Drawing.Size(16, 20);
            this.lTekstX.TabIndex = 0;
            this.lTekstX.Text = "X";
            this.lTekstX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //lTekstY
            //
            this.lTekstY.Location = new System.Drawing.Point(8, 42);
            this.lTekstY.Name = "lTekstY";
            this.lTekstY.Size = new System.Drawing.Size(16, 20);
            this.lTekstY.TabIndex = 0;
            this.lTekstY.Text = "Y";
            this.lTekstY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //lTekstZ
            //
            this.lTekstZ.Location = new System.Drawing.Point(8, 63);
            this.lTekstZ.Name = "lTekstZ";
            this.lTekstZ.Size = new System.Drawing.Size(16, 20);
            this.lTekstZ.TabIndex = 0;
            this.lTekstZ.Text = "Z";
            this.lTekstZ.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //TextCoorControl
            //
            this.Controls.Add(this.lVarNaam);
            this.Controls.Add(this.pnInvoer);
            this.Controls.Add(this.lTekstY);
            this.Controls.Add(this.lTekstX);
            this.Controls.Add(this.lTekstZ);
            this.Name = "TextCoorControl";
            this.Size = new System.Drawing.Size(120, 88);
            this.pnInvoer.ResumeLayout(false);
            this.pnInvoer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void tbTekstX_TextChanged(object sender, EventArgs e)
        {
            // Raised for every text change, including changes made in code through the indexer or
            // ZetTeksten.
            this.OnTekstVeranderd(new CoordinaatEventArgs(X));
        }
        private void tbTekstY_TextChanged(object sender, EventArgs e)
        {
            this.OnTekstVeranderd(new CoordinaatEventArgs(Y));
        }
        private void tbTekstZ_TextChanged(object sender, EventArgs e)
        {
            this.OnTekstVeranderd(new CoordinaatEventArgs(Z));
        }
        /// <summary>
        /// The variable button has no coordinate, so no CoordinaatEventArgs is built.
        /// </summary>
        private void btnVar_Click(object sender, EventArgs e)
        {
            this.OnVarKnopIngedrukt();
        }
        private void btnTekstX_Click(object sender, EventArgs e)
        {
            this.OnTekstKnopIngedrukt(new CoordinaatEventArgs(X));
        }
        private void btnTekstY_Click(object sender, EventArgs e)
        {
            this.OnTekstKnopIngedrukt(new CoordinaatEventArgs(Y));
        }
        private void btnTekstZ_Click(object sender, EventArgs e)
        {
            this.OnTekstKnopIngedrukt(new CoordinaatEventArgs(Z));
        }

        /// <summary>
        /// With no subscribers the event field is null and nothing is raised. The same pattern
        /// guards the two other On methods.
        /// </summary>
        protected void OnTekstVeranderd(CoordinaatEventArgs e)
        {
            if (this.TekstVeranderd != null)
                this.TekstVeranderd(this, e);
        }
        protected void OnVarKnopIngedrukt()
        {
            if (this.VarKnopIngedrukt != null)
                this.VarKnopIngedrukt(this, EventArgs.Empty);
        }
        protected void OnTekstKnopIngedrukt(CoordinaatEventArgs e)
        {
            if (this.TekstKnopIngedrukt != null)
                this.TekstKnopIngedrukt(this, e);
        }

        /// <summary>
        /// Each assignment raises TekstVeranderd separately, so handlers may see X updated before Y
        /// and Z.
        /// </summary>
        public void ZetTeksten(string TekstX, string TekstY, string TekstZ)
        {
            // Control.Text turns a null argument into an empty string, so GeefTeksten never
            // returns null entries afterwards.
            this.tbTekstX.Text = TekstX;
            this.tbTekstY.Text = TekstY;
            this.tbTekstZ.Text = TekstZ;
        }
        /// <summary>
        /// Always three entries, in X, Y, Z order.
        /// </summary>
        public string[] GeefTeksten()
        {
            // The array holds the strings as they are now; later edits to the boxes do not change
            // it.
            return new string[] { this.tbTekstX.Text, this.tbTekstY.Text, this.tbTekstZ.Text };
        }
        /// <summary>
        /// Out-of-range values, including Var, do nothing. Focus comes before SelectAll so that
        /// typing replaces the whole value.
        /// </summary>
        public void SelecteerWaarde(int Coordinaat)
        {
            if (Coordinaat >= X && Coordinaat <= Z)
            {
                switch (Coordinaat)
                {
                    case X: this.tbTekstX.Focus(); this.tbTekstX.SelectAll(); break;
                    case Y: this.tbTekstY.Focus(); this.tbTekstY.SelectAll(); break;
                    case Z: this.tbTekstZ.Focus(); this.tbTekstZ.SelectAll(); break;
                }
            }
        }
        /// <summary>
        /// Enter moves through the boxes in X, Y, Z order instead of reaching the form's default
        /// button.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // keyData includes modifier bits, so Shift+Enter or Ctrl+Enter does not match here and
            // goes to the base handling.
            if (keyData == Keys.Enter)
            {
                // Enter in any other child, such as a button, goes to the base handling and keeps
                // its normal behaviour.
                if (this.ActiveControl is TextBox)
                {
                    if (this.ActiveControl == this.tbTekstX)
                        this.tbTekstY.Focus();
                    else if (this.ActiveControl == this.tbTekstY)
                        this.tbTekstZ.Focus();
                    else if (this.ActiveControl == this.tbTekstZ)
                    {
                        // From Z, focus goes to the Z button, and a Tab is sent so that focus
                        // moves on past the control.
                        this.ActiveControl = btnTekstZ;
                        // SendKeys queues the Tab, so it is processed after this method returns.
                        // Tab order from btnTekstZ, the last stop in the panel, carries focus out
                        // of the control.
                        SendKeys.Send("{TAB}");
                    }
                    // Enter is consumed in any text box so that the form's AcceptButton does not
                    // fire.
                    return true;
                }
                else
                    return base.ProcessDialogKey(keyData);
            }
            else
                return base.ProcessDialogKey(keyData);
        }
    }
}
