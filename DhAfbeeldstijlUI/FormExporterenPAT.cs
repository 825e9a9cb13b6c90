/*
 * A dialog that collects a target .pat file path, a hatch name, a description and a scale index
 * for exporting area hatches. The browse button fills the read-only path box through a save
 * dialog. The name and description boxes are re-validated on every keystroke and turn the error
 * colour when invalid. OK checks path, name and description in that order through one shared
 * validator. On the first failure it shows a warning and clears DialogResult so the form stays
 * open. The values are exposed through read-only properties.
 */
using DhBasisUI;
using DhGeometrie;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DhAfbeeldstijlUI
{
    // WAARSCHUWING:
    // Deze code werkt niet goed als de vensters interactief worden gemaakt (ook niet met het Designer-bestand) en bovendien
    // max. en min. window-size ongelijk aan elkaar zijn gemaakt.
    // Oplossing: Het Form-ontwerp opnieuw samenstellen met de Designer (Kies de juiste Properties).
    // 
    public class FormExporterenPAT : Form
    {
        private Button btnOK;
        private Button btnCancel;
        private Button btnBladeren;
        private TextBox tbBestandsnaam;
        private TextBox tbNaam;
        private TextBox tbBeschrijving;
        private SchaalKeuze skSchaal;
        /// <summary>
        /// Two filter entries: .pat files first, then all files.
        /// </summary>
        private readonly string cFilter = "Hatch pattern bestanden (*.pat)|*.pat|Alle bestanden (*.*)|*.*";

        /// <summary>
        /// Rejected anywhere in the name through IndexOfAny; the array order is also the order
        /// listed in the error message.
        /// </summary>
        private readonly char[] cOngeldigeNaamChars = new char[] { '*', ' ', ',', ';' };        // voorkom: ';', ',', ' ', '*'
        /// <summary>
        /// Checked as prefixes with StartsWith, so "_abc" fails while "a_bc" passes.
        /// </summary>
        private readonly string[] cOngeldigeNaamStartChars = new string[] { "_" };              // voorkom start met: '_' in verband met sitering bij export
        private readonly char[] cOngeldigeBeschrijvingChars = new char[] { '*', ';' };          // voorkom: ';' '*' 
        /// <summary>
        /// Spaces and commas are allowed inside the description but not at its start: " tekst"
        /// fails, "tekst, meer" passes.
        /// </summary>
        private readonly string[] cOngeldigeBeschrijvingStartChars = new string[] { " ", "," }; // voorkom: "," " " in verband met sitering bij export en inlezen w-patroon.

        /// <summary>
        /// Compared against string.Length, so 30 characters pass and 31 fail.
        /// </summary>
        private const int cMaxNaamLengte = 30;
        private const int cMaxBeschrijvingLengte = 100;

        private System.ComponentModel.IContainer components = null;

        public FormExporterenPAT()
        {
            InitializeComponent();
        }

        public string Bestandsnaam
        {
            get { return tbBestandsnaam.Text; }
        }

        public string Naam
        {
            get { return tbNaam.Text; }
        }

        public string Beschrijving
        {
            get { return tbBeschrijving.Text; }
        }

        /// <summary>
        /// Returns a position in the scale list built in OnLoad, not a scale value itself.
        /// </summary>
        public int Schaal
        {
            get { return skSchaal.SchaalIndex; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

/// <summary>
/// Both MinimumSize and MaximumSize have height 204, so the form can only be resized horizontally.
/// The path box, the description box and the buttons are anchored to follow the width. Enter
/// triggers OK and Esc triggers Cancel.
/// </summary>
private void InitializeComponent()
{
    btnOK = new System.Windows.Forms.Button();
    btnCancel = new System.Windows.Forms.Button();
    btnBladeren = new System.Windows.Forms.Button();
    tbBestandsnaam = new System.Windows.Forms.TextBox();
    tbNaam = new System.Windows.Forms.TextBox();
    tbBeschrijving = new System.Windows.Forms.TextBox();
    skSchaal = new SchaalKeuze();
    System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
    SuspendLayout();
    // 
    // label1
    // 
    label1.AutoSize = true;
    label1.Location = new System.Drawing.Point(12, 49);
    label1.Name = "label1";
    label1.Size = new System.Drawing.Size(38, 13);
    label1.TabIndex = 0;
    label1.Text = "Naam:";
    // 
    // label2
    // 
    label2.AutoSize = true;
    label2.Location = new System.Drawing.Point(12, 81);
    label2.Name = "label2";
    label2.Size = new System.Drawing.Size(67, 13);
    label2.TabIndex = 0;
    label2.Text = "Beschrijving:";
    // 
    // label3
    // 
    label3.AutoSize = true;
    label3.Location = new System.Drawing.Point(12, 114);
    label3.Name = "label3";
    label3.Size = new System.Drawing.Size(43, 13);
    label3.TabIndex = 0;
    label3.Text = "Schaal:";
    // 
    // btnOK
    // 
    btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
    btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
    btnOK.Location = new System.Drawing.Point(377, 135);
    btnOK.Name = "btnOK";
    btnOK.Size = new System.Drawing.Size(75, 23);
    btnOK.TabIndex = 4;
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
    btnCancel.TabIndex = 5;
    btnCancel.Text = "Annuleren";
    btnCancel.UseVisualStyleBackColor = true;
    // 
    // btnBladeren
    // 
    btnBladeren.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    btnBladeren.Location = new System.Drawing.Point(458, 12);
    btnBladeren.Name = "btnBladeren";
    btnBladeren.Size = new System.Drawing.Size(75, 23);
    btnBladeren.TabIndex = 0;
    btnBladeren.Text = "Bladeren...";
    btnBladeren.UseVisualStyleBackColor = true;
    btnBladeren.Click += new System.EventHandler(btnBladeren_Click);
    // 
    // tbBestandsnaam
    // 
    tbBestandsnaam.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
    tbBestandsnaam.Location = new System.Drawing.Point(13, 14);
    tbBestandsnaam.Name = "tbBestandsnaam";
    tbBestandsnaam.ReadOnly = true;
    tbBestandsnaam.Size = new System.Drawing.Size(439, 20);
    tbBestandsnaam.TabIndex = 0;
    tbBestandsnaam.TabStop = false;
    // 
    // tbNaam
    // 
    tbNaam.Location = new System.Drawing.Point(85, 46);
    tbNaam.Name = "tbNaam";
    tbNaam.Size = new System.Drawing.Size(180, 20);
    tbNaam.TabIndex = 1;
    tbNaam.TextChanged += new System.EventHandler(tbNaam_TextChanged);
    // 
    // tbBeschrijving
    // 
    tbBeschrijving.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
    tbBeschrijving.Location = new System.Drawing.Point(85, 78);
    tbBeschrijving.Name = "tbBeschrijving";
    tbBeschrijving.Size = new System.Drawing.Size(367, 20);
    tbBeschrijving.TabIndex = 2;
    tbBeschrijving.TextChanged += new System.EventHandler(tbBeschrijving_TextChanged);
    // 
    // skSchaal
    // 
    skSchaal.Location = new System.Drawing.Point(85, 114);
    skSchaal.Name = "skSchaal";
    skSchaal.Size = new System.Drawing.Size(95, 26);
    skSchaal.TabIndex = 3;
    // 
    // FormExporterenPAT
    // 
    AcceptButton = btnOK;
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
    CancelButton = btnCancel;
    ClientSize = new System.Drawing.Size(545, 170);
    Controls.Add(skSchaal);
    Controls.Add(label3);
    Controls.Add(label2);
    Controls.Add(label1);
    Controls.Add(tbBeschrijving);
    Controls.Add(tbNaam);
    Controls.Add(tbBestandsnaam);
    Controls.Add(btnBladeren);
    Controls.Add(btnCancel);
    Controls.Add(btnOK);
    FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
    MaximumSize = new System.Drawing.Size(1500, 204);
    MinimumSize = new System.Drawing.Size(561, 204);
    Name = "FormExporterenPAT";
    ShowIcon = false;
    ShowInTaskbar = false;
    SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
    Text = "Vlakarceringen naar PAT-bestand exporteren";
    ResumeLayout(false);
    PerformLayout();
}

        private void btnBladeren_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = cFilter;
                // Asks for confirmation when the chosen file already exists.
                dlg.OverwritePrompt = true;
                dlg.DefaultExt = ".pat";
                dlg.Title = "Exporteren";
                // Seeds the dialog with the current path, so a second browse starts from the
                // previous choice.
                dlg.FileName = tbBestandsnaam.Text;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    tbBestandsnaam.Text = dlg.FileName;
                    // Puts the caret at the end and scrolls there, so the file-name part of a long
                    // path is visible in the narrow read-only box.
                    tbBestandsnaam.SelectionStart = tbBestandsnaam.Text.Length;
                    tbBestandsnaam.ScrollToCaret();
                    tbBestandsnaam.Refresh();
                }
            }
        }

        private void tbNaam_TextChanged(object sender, EventArgs e)
        {
            string melding;
            // The message is discarded here; while typing the user gets only colour feedback, and
            // the text is shown on OK.
            if (!IsNaamGeldig(tbNaam.Text, out melding))
            {
                tbNaam.BackColor = DhOpmaakElementControl<DhGeVlakArcering>.cFouteInvoer;
            }
            else
            {
                tbNaam.BackColor = SystemColors.Window;
            }
        }

        private void tbBeschrijving_TextChanged(object sender, EventArgs e)
        {
            string melding;
            if (!IsBeschrijvingGeldig(tbBeschrijving.Text, out melding))
            {
                tbBeschrijving.BackColor = DhOpmaakElementControl<DhGeVlakArcering>.cFouteInvoer;
            }
            else
            {
                tbBeschrijving.BackColor = SystemColors.Window;
            }
        }

        /// <summary>
        /// btnOK has DialogResult.OK from the designer, so a click closes the form unless this
        /// handler resets it. Only the first error found is reported.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string error = null;

            if (string.IsNullOrWhiteSpace(tbBestandsnaam.Text))
            {
                error = "Er is geen bestandsnaam ingevoerd.";
            }

            string foutNaam;
            if (error == null && !IsNaamGeldig(tbNaam.Text, out foutNaam))
            {
                error = foutNaam;
            }

            string foutBeschrijving;
            if (error == null && !IsBeschrijvingGeldig(tbBeschrijving.Text, out foutBeschrijving))
            {
                error = foutBeschrijving;
            }

            if (error != null)
            {
                MessageBox.Show(this, error, "Invoerfout", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Resetting to None cancels the close that the button's DialogResult would
                // otherwise cause.
                DialogResult = DialogResult.None;
                return;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ArrayList schaalNamenList = new ArrayList();
            // Adds one name per index from 0 to MaxAantal-1, so the selected SchaalIndex lines up
            // with the index passed to GeefSchaalNaam.
            for (int i = 0; i < DhGeSchaalSet.MaxAantal; i++)
            {
                schaalNamenList.Add(DhGeSchaalSet.GeefSchaalNaam(i));
            }
            skSchaal.SchaalNamen = schaalNamenList;
        }

        // Naam van vlakarcering. 30 tekens, geen spaties, geen kommas, geen puntkomma's, geen asterisk ('*')
        // Niet mogen beginnen met een underscore ('_') want dit karakter wordt bij export toegevoegd voor sitering van de naam.
        private bool IsNaamGeldig(string Naam, out string Melding)
        {
            Melding = string.Empty;

            return IsHeaderInvoerGeldig(Naam, "naam", cMaxNaamLengte,
                                        cOngeldigeNaamChars, cOngeldigeNaamStartChars, out Melding);
        }

        // Beschrijving van vlakarcering. 100 tekens, geen puntkomma's, geen asterisk ('*')
        // Niet mogen beginnen met een komma of spatie.
        private bool IsBeschrijvingGeldig(string Beschrijving, out string Melding)
        {
            Melding = string.Empty;

            return IsHeaderInvoerGeldig(Beschrijving, "beschrijving", cMaxBeschrijvingLengte, 
                                        cOngeldigeBeschrijvingChars, cOngeldigeBeschrijvingStartChars, out Melding);
        }

        /// <summary>
        /// Checks run in a fixed order (length, forbidden characters anywhere, forbidden prefixes)
        /// and return at the first failure. For example, "_a b" passes the length check but fails
        /// on the space, so the message names the invalid characters rather than the underscore
        /// prefix. An empty string passes every check.
        /// </summary>
        private bool IsHeaderInvoerGeldig
                (
                string HeaderInvoer,
                string Omschrijving,
                int MaxLengte,
                char[] OngeldigeChars,
                string[] OngeldigeStartChars,
                out string Melding
                )
        {
            Melding = string.Empty;

            if (HeaderInvoer.Length > MaxLengte)
            {
                Melding = string.Format("De {0} is te lang. Gebruik maximaal {1} karakters.", Omschrijving, MaxLengte);
                return false;
            }

            if (HeaderInvoer.IndexOfAny(OngeldigeChars) != -1)
            {
                Melding = string.Format("De {1} bevat ongeldige karakters. Vermijd de volgende karakters:{0}{0}{2}", Environment.NewLine, Omschrijving, NaarKarakterLijst(OngeldigeChars));
                return false;
            }

            foreach (string val in OngeldigeStartChars)
            {
                if (HeaderInvoer.StartsWith(val))
                {
                    Melding = string.Format("De {1} begint met ongeldige karakters. Vermijd de volgende karakters:{0}{0}{2}", Environment.NewLine, Omschrijving, NaarKarakterLijst(OngeldigeStartChars));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Takes Array so that both char[] and string[] fit; each element is quoted and the results
        /// are joined by three spaces, e.g. {'*', ';'} gives "'*'   ';'".
        /// </summary>
        private string NaarKarakterLijst(Array Karakters)
        {
            List<string> list = new List<string>();

            foreach (object ongeldig in Karakters)
            {
                list.Add(string.Format("'{0}'", ongeldig.ToString()));
            }

            return string.Join("   ", list);
        }
    }
}
