/*
 * Collects a PAT file to import plus the line width, line colour, scale range and scaling factor
 * to apply to it. OnLoad fills the controls from the fields: standard widths, colour, factor,
 * scale headers and the scales already set in mSchaalSet. The WaardeVeranderd handlers only
 * recolour controls. btnOK_Click checks the input, rewrites mSchaalSet and, if no error is found,
 * copies the colour, width and factor into the fields, which the caller reads through the
 * properties after ShowDialog returns OK.
 */
using BelnoNor;
using DhGeometrie;
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;

namespace DhAfbeeldstijlUI
{
    // WAARSCHUWING:
    // Deze code werkt niet goed als de vensters interactief worden gemaakt (ook niet met het Designer-bestand) en bovendien
    // max. en min. window-size ongelijk aan elkaar zijn gemaakt.
    // Oplossing: Het Form-ontwerp opnieuw samenstellen met de Designer (Kies de juiste Properties).
    // 
    public class FormImporterenPAT : Form
    {
        /// <summary>
        /// Pairs of description|pattern separated by '|'; the first pair, PAT files, is the one the
        /// open dialog starts on.
        /// </summary>
        private readonly string cFilter = "Hatch pattern bestanden (*.pat)|*.pat|Alle bestanden (*.*)|*.*";

        /// <summary>
        /// Set only in btnOK_Click, either to the combo box value or to the first standard width.
        /// </summary>
        private double mLijndikte;
        /// <summary>
        /// This default colour is shown on kbtnLijnkleur at load and is used again on OK when the
        /// button holds no colour.
        /// </summary>
        private System.Drawing.Color mLijnkleur = DhOpmaakElementControl<DhGeVlakArcering>.cStdLijnkleur;
        /// <summary>
        /// OnLoad reads this set to preselect columns and btnOK_Click overwrites its entries, so it
        /// carries the scale range between showings of the same instance.
        /// </summary>
        private DhGeSchaalSet mSchaalSet = new DhGeSchaalSet(true);
        /// <summary>
        /// This starting factor is shown in rbFactor at load. The fields keep their values, so
        /// showing the same instance again shows the last accepted input.
        /// </summary>
        private double mFactor = 1.0;

        private TextBox tbBestandsnaam;
        private Button btnBladeren;
        /// <summary>
        /// Filled with cStdLijndikten in OnLoad, but the user can also type a value, which is
        /// judged by DhLijnstijlControl.IsLijndikteGeldig.
        /// </summary>
        private RealComboBox rcbLijndikte;
        /// <summary>
        /// Has a single row (RowCount = 1), and column i stands for scale index i, so row 0 is the
        /// one read and written.
        /// </summary>
        private HeaderScopeControl hscSchaalbereik;
        private TorleVel.Controls.KleurButton kbtnLijnkleur;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Judged by IsFactorGeldig both while typing and on OK.
        /// </summary>
        private RealBox rbFactor;

        private System.ComponentModel.IContainer components = null;

        // =============================================================

        public FormImporterenPAT()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the text box directly, unlike the other properties, so it shows the last picked
        /// path even after Cancel or a rejected OK.
        /// </summary>
        public string Bestandsnaam
        {
            get { return tbBestandsnaam.Text; }
        }

        /// <summary>
        /// These properties hold the dialog's input only after OK passed validation. Before that,
        /// Lijndikte is 0.
        /// </summary>
        public double Lijndikte
        {
            get { return mLijndikte; }
        }

        public System.Drawing.Color Lijnkleur
        {
            get { return mLijnkleur; }
        }

        /// <summary>
        /// Returns the field itself, so changes made by btnOK_Click are seen through any reference
        /// the caller already holds.
        /// </summary>
        public DhGeSchaalSet SchaalSet
        {
            get { return mSchaalSet; }
        }

        public double Factor
        {
            get { return mFactor; }
        }

        // ==========================================================
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

private void InitializeComponent()
{
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormImporterenPAT));
    tbBestandsnaam = new System.Windows.Forms.TextBox();
    btnBladeren = new System.Windows.Forms.Button();
    kbtnLijnkleur = new TorleVel.Controls.KleurButton();
    btnOK = new System.Windows.Forms.Button();
    btnCancel = new System.Windows.Forms.Button();
    rcbLijndikte = new BelnoNor.RealComboBox();
    hscSchaalbereik = new BelnoNor.HeaderScopeControl();
    rbFactor = new BelnoNor.RealBox();
    System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
    SuspendLayout();
    // 
    // label1
    // 
    label1.AutoSize = true;
    label1.Location = new System.Drawing.Point(12, 15);
    label1.Name = "label1";
    label1.Size = new System.Drawing.Size(49, 13);
    label1.TabIndex = 0;
    label1.Text = "Bestand:";
    // 
    // label2
    // 
    label2.AutoSize = true;
    label2.Location = new System.Drawing.Point(12, 54);
    label2.Name = "label2";
    label2.Size = new System.Drawing.Size(49, 13);
    label2.TabIndex = 0;
    label2.Text = "Lijndikte:";
    // 
    // label3
    // 
    label3.AutoSize = true;
    label3.Location = new System.Drawing.Point(154, 54);
    label3.Name = "label3";
    label3.Size = new System.Drawing.Size(23, 13);
    label3.TabIndex = 0;
    label3.Text = "mm";
    // 
    // label4
    // 
    label4.AutoSize = true;
    label4.Location = new System.Drawing.Point(12, 93);
    label4.Name = "label4";
    label4.Size = new System.Drawing.Size(49, 13);
    label4.TabIndex = 0;
    label4.Text = "Lijnkleur:";
    // 
    // label5
    // 
    label5.AutoSize = true;
    label5.Location = new System.Drawing.Point(187, 54);
    label5.Name = "label5";
    label5.Size = new System.Drawing.Size(72, 13);
    label5.TabIndex = 0;
    label5.Text = "Schaalbereik:";
    // 
    // label6
    // 
    label6.AutoSize = true;
    label6.Location = new System.Drawing.Point(12, 132);
    label6.Name = "label6";
    label6.Size = new System.Drawing.Size(40, 13);
    label6.TabIndex = 0;
    label6.Text = "Factor:";
    // 
    // tbBestandsnaam
    // 
    tbBestandsnaam.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
    tbBestandsnaam.Location = new System.Drawing.Point(68, 13);
    tbBestandsnaam.Name = "tbBestandsnaam";
    tbBestandsnaam.ReadOnly = true;
    tbBestandsnaam.Size = new System.Drawing.Size(384, 20);
    tbBestandsnaam.TabIndex = 0;
    tbBestandsnaam.TabStop = false;
    // 
    // btnBladeren
    // 
    btnBladeren.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    btnBladeren.Location = new System.Drawing.Point(458, 10);
    btnBladeren.Name = "btnBladeren";
    btnBladeren.Size = new System.Drawing.Size(75, 23);
    btnBladeren.TabIndex = 1;
    btnBladeren.Text = "Bladeren...";
    btnBladeren.UseVisualStyleBackColor = true;
    btnBladeren.Click += new System.EventHandler(btnBladeren_Click);
    // 
    // kbtnLijnkleur
    // 
    kbtnLijnkleur.Location = new System.Drawing.Point(68, 89);
    kbtnLijnkleur.Name = "kbtnLijnkleur";
    kbtnLijnkleur.Size = new System.Drawing.Size(80, 23);
    kbtnLijnkleur.TabIndex = 3;
    kbtnLijnkleur.UseVisualStyleBackColor = true;
    kbtnLijnkleur.Click += new System.EventHandler(kbtnLijnkleur_Click);
    // 
    // btnOK
    // 
    btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
    btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
    btnOK.Location = new System.Drawing.Point(377, 135);
    btnOK.Name = "btnOK";
    btnOK.Size = new System.Drawing.Size(75, 23);
    btnOK.TabIndex = 5;
    btnOK.Text = "OK";
    btnOK.UseVisualStyleBackColor = true;
    btnOK.Click += new System.EventHandler(btnOK_Click);
    // 
    // btnCancel
    // 
    btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
    btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    btnCancel.Location = new System.Drawing.Point(458, 135);
    btnCancel.Name = "btnCancel";
    btnCancel.Size = new System.Drawing.Size(75, 23);
    btnCancel.TabIndex = 6;
    btnCancel.Text = "Annuleren";
    btnCancel.UseVisualStyleBackColor = true;
    // 
    // rcbLijndikte
    // 
    rcbLijndikte.FormattingEnabled = true;
    rcbLijndikte.Location = new System.Drawing.Point(68, 51);
    rcbLijndikte.Name = "rcbLijndikte";
    rcbLijndikte.Size = new System.Drawing.Size(80, 21);
    rcbLijndikte.TabIndex = 2;
    rcbLijndikte.WaardeVeranderd += new BelnoNor.RealComboBox.WaardeVeranderdEventHandler(rcbLijndikte_WaardeVeranderd);
    // 
    // hscSchaalbereik
    // 
    hscSchaalbereik.ExclusiveMode = false;
    hscSchaalbereik.Font = new System.Drawing.Font("Arial", 8F);
    hscSchaalbereik.HeaderColour = System.Drawing.Color.NavajoWhite;
    hscSchaalbereik.Location = new System.Drawing.Point(266, 51);
    hscSchaalbereik.Name = "hscSchaalbereik";
    hscSchaalbereik.RowCount = 1;
    hscSchaalbereik.Size = new System.Drawing.Size(268, 72);
    hscSchaalbereik.TabIndex = 4;
    // 
    // rbFactor
    // 
    rbFactor.Location = new System.Drawing.Point(68, 130);
    rbFactor.Name = "rbFactor";
    rbFactor.Size = new System.Drawing.Size(80, 20);
    rbFactor.TabIndex = 7;
    rbFactor.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(rbFactor_WaardeVeranderd);
    // 
    // FormImporterenPAT
    // 
    AcceptButton = btnOK;
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
    CancelButton = btnCancel;
    ClientSize = new System.Drawing.Size(545, 170);
    Controls.Add(rbFactor);
    Controls.Add(btnCancel);
    Controls.Add(btnOK);
    Controls.Add(rcbLijndikte);
    Controls.Add(kbtnLijnkleur);
    Controls.Add(label3);
    Controls.Add(label4);
    Controls.Add(label6);
    Controls.Add(label5);
    Controls.Add(label2);
    Controls.Add(btnBladeren);
    Controls.Add(label1);
    Controls.Add(tbBestandsnaam);
    Controls.Add(hscSchaalbereik);
    FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
    MaximumSize = new System.Drawing.Size(1500, 204);
    MinimumSize = new System.Drawing.Size(561, 204);
    Name = "FormImporterenPAT";
    ShowIcon = false;
    ShowInTaskbar = false;
    SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
    Text = "Vlakarceringen van PAT-bestand importeren";
    ResumeLayout(false);
    PerformLayout();
}

        private void btnBladeren_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = cFilter;
                // The dialog itself refuses a name that does not exist, so normally only existing
                // files reach tbBestandsnaam.
                dlg.CheckFileExists = true;
                dlg.DefaultExt = ".pat";
                dlg.Title = "Importeren";
                dlg.Multiselect = false;
                // Prefilling with the current text reopens the dialog on the last picked file.
                dlg.FileName = tbBestandsnaam.Text;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    tbBestandsnaam.Text = dlg.FileName;
                    // Moving the caret to the end scrolls the read-only box to the file name
                    // instead of the start of a long path.
                    tbBestandsnaam.SelectionStart = tbBestandsnaam.Text.Length;
                    tbBestandsnaam.ScrollToCaret();
                    tbBestandsnaam.Refresh();
                }
            }
        }

        /// <summary>
        /// This only colours the box. An invalid width never blocks OK; it is replaced there by the
        /// first standard width.
        /// </summary>
        private void rcbLijndikte_WaardeVeranderd(object sender, RealComboBox.WaardeEventArgs e)
        {
            RealComboBox lbx = sender as RealComboBox;
            // This is the same rule btnOK_Click uses, so a red box matches the case where OK falls
            // back to the standard width.
            if (!DhLijnstijlControl.IsLijndikteGeldig(lbx))
            {
                lbx.BackColor = DhOpmaakElementControl<DhGeVlakArcering>.cFouteInvoer;
            }
            else
            {
                lbx.BackColor = SystemColors.Window;
            }
        }

        private void kbtnLijnkleur_Click(object sender, EventArgs e)
        {
            TorleVel.Controls.KleurButton btn = sender as TorleVel.Controls.KleurButton;

            using (TorleVel.RGBADialoog dlg = TorleVel.DhKleurenManager.RGBDialoog)
            {
                // Because null is disallowed, dlg.Kleur is read with .Value on OK without a null
                // check.
                dlg.NullToestaan = false;
                // The dialog starts on the button's colour, which OnLoad set from mLijnkleur.
                dlg.Kleur = btn.RGBA;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The picked colour stays only on the button until an accepted OK copies it
                    // into mLijnkleur.
                    btn.RGBA = dlg.Kleur.Value;
                }
            }
        }

        private void rbFactor_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
        {
            RealBox rbx = sender as RealBox;
            if (!IsFactorGeldig(rbx))
            {
                rbx.BackColor = DhOpmaakElementControl<DhGeVlakArcering>.cFouteInvoer;
            }
            else
            {
                rbx.BackColor = SystemColors.Window;
            }
        }


        /// <summary>
        /// btnOK has DialogResult.OK, so the form closes unless an error resets DialogResult to
        /// None. Checks run in the order file, scale range, factor, and only the first error is
        /// shown.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Holds the first message found; each later check runs only while it is still null.
            string error = null;

            string file = tbBestandsnaam.Text;
            if (string.IsNullOrWhiteSpace(file))
            {
                error = "Er is geen bestandsnaam ingevoerd.";
            }
            else if (!File.Exists(file))
            {
                // The path is checked again because the file can be removed after it was picked.
                error = "Het bestand met de ingevoerde bestandsnaam bestaat niet.";
            }

            if (error == null)
            {
                // Selected columns map one-to-one to scale indices, because OnLoad adds the
                // headers in index order.
                int[] schaalIndexes = hscSchaalbereik.GetSelectedColumns(0);
                // A null result and an empty array both count as an empty scale range.
                if (schaalIndexes != null && schaalIndexes.Length > 0)
                {
                    // The set is rewritten here, before the factor is checked, so a later factor
                    // error still leaves the new selection in mSchaalSet.
                    for (int i = 0; i < mSchaalSet.Count; i++)
                    {
                        // All entries are cleared first so that scales the user deselected become
                        // false; only the selected indices are set back to true below.
                        mSchaalSet[i] = false;
                    }

                    for (int i = 0; i < schaalIndexes.Length; i++)
                    {
                        int idx = schaalIndexes[i];
                        // Indices outside 0 to MaxAantal-1 are skipped rather than stored.
                        if (idx >= 0 && idx < DhGeSchaalSet.MaxAantal)
                        {
                            mSchaalSet[idx] = true;
                        }
                    }
                }
                else
                {
                    // In this case mSchaalSet is left unchanged.
                    error = "Het ingestelde schaalbereik is leeg.";
                }
            }

            if (error == null)
            {
                RealBox rbx = rbFactor;
                if (!IsFactorGeldig(rbx))
                {
                    // Example: a valid number 0.0005 is below the minimum 0.001 and gives this
                    // message; 0.001 itself is accepted.
                    error = "De schalingsfactor is ongeldig of te klein.";
                }
            }

            if (error != null)
            {
                MessageBox.Show(this, error, "Invoerfout", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // mLijnkleur, mLijndikte and mFactor keep their previous values.
                DialogResult = DialogResult.None;

            }
            else
            {
                // Bepaal Lijnkleur als geen fout
                if (kbtnLijnkleur.RGBA != null)
                {
                    // RGBA is nullable, so .Value is read only after the null check.
                    mLijnkleur = kbtnLijnkleur.RGBA.Value;
                }
                else
                {
                    mLijnkleur = DhOpmaakElementControl<DhGeVlakArcering>.cStdLijnkleur;
                }

                // Bepaal Lijndikte als geen fout
                RealComboBox lbx = rcbLijndikte;
                if (DhLijnstijlControl.IsLijndikteGeldig(lbx))
                {
                    // Waarde is read only after the width has been judged valid.
                    mLijndikte = lbx.Waarde;
                }
                else
                {
                    mLijndikte = DhOpmaakElementControl<DhGeVlakArcering>.cStdLijndikten[0];
                }

                // Bepaal Factor als geen fout
                mFactor = rbFactor.Waarde;
            }

        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Items are added in the order of cStdLijndikten, so index 0 is the first standard
            // width, the same one used as the OK fallback.
            foreach (double value in DhOpmaakElementControl<DhGeVlakArcering>.cStdLijndikten)
            {
                rcbLijndikte.Items.Add(value);
            }

            // The items are added first, because index 0 must exist when it is selected.
            rcbLijndikte.SelectedIndex = 0;

            // On the first showing this is cStdLijnkleur; after an accepted OK it is the last
            // chosen colour.
            kbtnLijnkleur.RGBA = mLijnkleur;

            rbFactor.Waarde = mFactor;

            // One header per scale index from 0 to MaxAantal-1, named by GeefSchaalNaam.
            StringCollection headers = new StringCollection();
            for (int i = 0; i < DhGeSchaalSet.MaxAantal; i++)
            {
                headers.Add(DhGeSchaalSet.GeefSchaalNaam(i));
            }
            // Headers are set before the selection is restored, so column i stands for scale i of
            // DhGeSchaalSet.
            hscSchaalbereik.Headers = headers;

            // Collects the indices of the true entries; for example, with only entries 1 and 3
            // true the list is {1, 3}, which selects columns 1 and 3.
            System.Collections.Generic.List<int> schaalSetLijst = new System.Collections.Generic.List<int>();
            for (int i = 0; i < mSchaalSet.Count; i++)
            {
                if (mSchaalSet[i])
                {
                    schaalSetLijst.Add(i);
                }
            }
            // Row 0 is the control's only row.
            hscSchaalbereik.SetSelectedColumns(0, schaalSetLijst.ToArray());
        }

        // ======================================================================

        private bool IsFactorGeldig(RealBox Getalveld)
        {
            double value = Getalveld.Waarde;
            // Inclusive lower bound for the factor.
            double cMinValue = 0.001;

            // Both parts must hold: Geldigheid false gives false whatever the value; a valid
            // 0.0005 gives false; a valid 2.5 gives true.
            return ((Getalveld.Geldigheid) && (value >= cMinValue));
        }
    }
}
