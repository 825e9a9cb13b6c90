/*
 * Shows a grid of scaled line styles, one row per scale range, with columns for thickness, colour,
 * colour property, line type, line pattern and an absolute-distance flag. Each row's controls sit
 * at the same index in six parallel lists, so a row number picks one control from every list.
 * Edited values are kept either in the controls or in their Tag (the chosen Color on the colour
 * button, the parsed double[] pattern on the pattern box). VulWaarden writes a DhGeSchaalLijnStijl
 * into a row and LeesWaarden reads one back. Every edit ends in OnWaardeGewijzigd.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;

using DhGeometrie;
using DhAfbeeldstijl;
using BelnoNor;

namespace DhAfbeeldstijlUI
{
    /// <summary>
    /// Row editor for DhGeSchaalLijnStijl values; the row mechanics come from the generic base
    /// class through the overrides below.
    /// </summary>
    internal class DhLijnstijlControl : DhOpmaakElementControl<DhGeSchaalLijnStijl>
    {
        /// <summary>
        /// Column headers; row controls are placed under these labels by the base helpers in
        /// VoegRegelToe.
        /// </summary>
        private System.Windows.Forms.Label lDikte;
        private System.Windows.Forms.Label lKleur;
        private System.Windows.Forms.Label lEigenschapKleur;
        private System.Windows.Forms.Label lLijntype;
        private System.Windows.Forms.Label lLijnpatroon;
        private System.Windows.Forms.Label lAfstAbsoluut;

        /// <summary>
        /// Parallel lists indexed by row number; VoegRegelToe adds exactly one entry to each and
        /// Wis empties all six, so the indexes stay aligned.
        /// </summary>
        private List<RealComboBox> mCtrlsDikte = new List<RealComboBox>();
        private List<Button> mCtrlsKleur = new List<Button>();
        private List<TextBox> mCtrlsEigenschapKleur = new List<TextBox>();
        private List<ComboBox> mCtrlsLijntype = new List<ComboBox>();
        private List<TextBox> mCtrlsLijnpatroon = new List<TextBox>();
        private List<CheckBox> mCtrlsAfstAbsoluut = new List<CheckBox>();
        
        public DhLijnstijlControl()
        {
            InitializeComponent();

            // The order of this array matches the left-to-right header positions: 0, 81, 147, 218,
            // 304 and 417.
            mHeaderLabels = new Label[] { lDikte, lKleur, lEigenschapKleur, lLijntype, lLijnpatroon, lAfstAbsoluut };
        }

        /// <summary>
        /// Lays out only the six header labels, each 50 pixels high at the top of the control; the
        /// row controls are added later per row.
        /// </summary>
        private void InitializeComponent()
        {
            this.lLijntype = new System.Windows.Forms.Label();
            this.lKleur = new System.Windows.Forms.Label();
            this.lEigenschapKleur = new System.Windows.Forms.Label();
            this.lDikte = new System.Windows.Forms.Label();
            this.lLijnpatroon = new System.Windows.Forms.Label();
            this.lAfstAbsoluut = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lLijntype
            // 
            this.lLijntype.BackColor = System.Drawing.Color.NavajoWhite;
            this.lLijntype.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lLijntype.Location = new System.Drawing.Point(218, 0);
            this.lLijntype.Name = "lLijntype";
            this.lLijntype.Size = new System.Drawing.Size(85, 50);
            this.lLijntype.TabIndex = 0;
            this.lLijntype.Text = "Lijntype";
            this.lLijntype.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lKleur
            // 
            this.lKleur.BackColor = System.Drawing.Color.NavajoWhite;
            this.lKleur.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lKleur.Location = new System.Drawing.Point(81, 0);
            this.lKleur.Name = "lKleur";
            this.lKleur.Size = new System.Drawing.Size(65, 50);
            this.lKleur.TabIndex = 0;
            this.lKleur.Text = "Kleur";
            this.lKleur.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lEigenschapKleur
            // 
            this.lEigenschapKleur.BackColor = System.Drawing.Color.NavajoWhite;
            this.lEigenschapKleur.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lEigenschapKleur.Location = new System.Drawing.Point(147, 0);
            this.lEigenschapKleur.Name = "lEigenschapKleur";
            this.lEigenschapKleur.Size = new System.Drawing.Size(70, 50);
            this.lEigenschapKleur.TabIndex = 0;
            this.lEigenschapKleur.Text = "Kleur Eigenschap";
            this.lEigenschapKleur.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lDikte
            // 
            this.lDikte.BackColor = System.Drawing.Color.NavajoWhite;
            this.lDikte.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lDikte.Location = new System.Drawing.Point(0, 0);
            this.lDikte.Name = "lDikte";
            this.lDikte.Size = new System.Drawing.Size(80, 50);
            this.lDikte.TabIndex = 0;
            this.lDikte.Text = "Dikte";
            this.lDikte.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lLijnpatroon
            // 
            this.lLijnpatroon.BackColor = System.Drawing.Color.NavajoWhite;
            this.lLijnpatroon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lLijnpatroon.Location = new System.Drawing.Point(304, 0);
            this.lLijnpatroon.Name = "lLijnpatroon";
            this.lLijnpatroon.Size = new System.Drawing.Size(112, 50);
            this.lLijnpatroon.TabIndex = 0;
            this.lLijnpatroon.Text = "Lijnpatroon";
            this.lLijnpatroon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lAfstAbsoluut
            // 
            this.lAfstAbsoluut.BackColor = System.Drawing.Color.NavajoWhite;
            this.lAfstAbsoluut.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lAfstAbsoluut.Location = new System.Drawing.Point(417, 0);
            this.lAfstAbsoluut.Name = "lAfstAbsoluut";
            this.lAfstAbsoluut.Size = new System.Drawing.Size(60, 50);
            this.lAfstAbsoluut.TabIndex = 0;
            this.lAfstAbsoluut.Text = "Afstand Absoluut";
            this.lAfstAbsoluut.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DhLijnstijlControl
            // 
            this.Controls.Add(this.lAfstAbsoluut);
            this.Controls.Add(this.lLijnpatroon);
            this.Controls.Add(this.lLijntype);
            this.Controls.Add(this.lEigenschapKleur);
            this.Controls.Add(this.lKleur);
            this.Controls.Add(this.lDikte);
            this.Name = "DhLijnstijlControl";
            this.Size = new System.Drawing.Size(733, 137);
            this.Controls.SetChildIndex(this.lDikte, 0);
            this.Controls.SetChildIndex(this.lKleur, 0);
            this.Controls.SetChildIndex(this.lEigenschapKleur, 0);
            this.Controls.SetChildIndex(this.lLijntype, 0);
            this.Controls.SetChildIndex(this.lLijnpatroon, 0);
            this.Controls.SetChildIndex(this.lAfstAbsoluut, 0);
            this.ResumeLayout(false);

        }

        #region Event handlers

        private void Invoerveld_LostFocus(object sender, EventArgs e)
        {
            // Text fields commit on leaving the field rather than on each keystroke.
            OnWaardeGewijzigd();
        }

        private void Vink_CheckChanged(object sender, EventArgs e)
        {
            OnWaardeGewijzigd();
        }

        private void Kleur_Click(object sender, EventArgs e)
        {
            // Tag must already hold a Color, which HerstelBeginwaarden or VulWaarden set, or the
            // cast below fails.
            Button Invoerveld = sender as Button;
            using (TorleVel.RGBADialoog RGBAD = TorleVel.DhKleurenManager.RGBDialoog) {
                // A null colour is not allowed, so LeesWaarden can always cast the Tag back to
                // Color.
                RGBAD.NullToestaan = false;
                RGBAD.Kleur = (Color)Invoerveld.Tag;
                if (RGBAD.ShowDialog(this) == DialogResult.OK) {
                    if (RGBAD.Kleur.HasValue) {
                        Invoerveld.BackColor = RGBAD.Kleur.Value;
                        Invoerveld.Tag = RGBAD.Kleur.Value;
                        ttTip.SetToolTip(Invoerveld, NaarTekst(RGBAD.Kleur.Value));
                    }
                    // Raised on every OK, even when the dialog gives back no value and the button
                    // is left unchanged.
                    OnWaardeGewijzigd();
                }
            }
        }

        private void Dikte_WaardeVeranderd(object sender, RealComboBox.WaardeEventArgs e)
        {
            RealComboBox Invoerveld = sender as RealComboBox;
            // An out-of-range thickness is only marked with the error colour here; the change is
            // still reported and LeesWaarden rejects it.
            if (!IsLijndikteGeldig(Invoerveld))
            {
                Invoerveld.BackColor = cFouteInvoer;
            }
            else
            {
                Invoerveld.BackColor = System.Drawing.SystemColors.Window;
            }
            OnWaardeGewijzigd();
        }

        private void Lijntype_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox Invoerveld = sender as ComboBox;
            int i = mCtrlsLijntype.IndexOf(Invoerveld);
            // Relies on the list index equalling the DashStyle value, so cSymbLijntypen must
            // follow the DashStyle order; only the Custom entry enables the pattern and flag
            // fields.
            bool isCustom = Invoerveld.SelectedIndex == (int)DashStyle.Custom;
            mCtrlsLijnpatroon[i].Enabled = isCustom;
            mCtrlsAfstAbsoluut[i].Enabled = isCustom;
            // Recolours the pattern box for its new enabled state without reparsing its text.
            UpdateLijnpatroonInvoer(mCtrlsLijnpatroon[i]);
            OnWaardeGewijzigd();
        }

        private void Lijnpatroon_TextChanged(object sender, EventArgs e)
        {
            // Live parsing while typing; only subscribed while the box has focus.
            ParseLijnpatroonInvoer(sender as TextBox);
        }

        /// <summary>
        /// Subscribing only on focus keeps programmatic Text changes in VulWaarden,
        /// HerstelBeginwaarden and LostFocus from reparsing the field.
        /// </summary>
        private void Lijnpatroon_GotFocus(object sender, EventArgs e)
        {
            (sender as TextBox).TextChanged += new System.EventHandler(Lijnpatroon_TextChanged);
        }

        private void Lijnpatroon_LostFocus(object sender, EventArgs e)
        {
            (sender as TextBox).TextChanged -= new System.EventHandler(Lijnpatroon_TextChanged);
            // The handler is removed first, so rewriting Text below does not reparse; the text
            // becomes the normalised form of Tag, or empty if Tag is null.
            TextBox Invoerveld = sender as TextBox;
            double[] Lijnpatroon = Invoerveld.Tag as double[];
            Invoerveld.Text = NaarTekst(Lijnpatroon);
            CheckLijnpatroonInvoer(Invoerveld);
            OnWaardeGewijzigd();
        }

        /// <summary>
        /// Builds the pattern from the text: tokens split on ';' or space, unparsable tokens are
        /// silently dropped, and the rest go through CorrigeerLijnPatroon. Example: "2; 1 x 3"
        /// gives {2, 1, 3} before correction.
        /// </summary>
        internal static void ParseLijnpatroonInvoer(TextBox LijnpatroonInvoerveld)
        {
            // Handmatig ingetypte lijnpatroon omzetten naar array.
            // Ook het standaard Lijnstroomformat (in DhLijnstijlDialoog) is te gebruiken!
            string[] tokens = LijnpatroonInvoerveld.Text.Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            List<double> invoer = new List<double>();
            foreach (string token in tokens)
            {
                double waarde;
                NumberStyles stijl = System.Globalization.NumberStyles.Number; // Num incl. komma, min.
                // Without thousands separators, "1,5" in a comma-decimal culture reads as 1.5 and
                // not as 15.
                stijl &= ~NumberStyles.AllowThousands;

                if (double.TryParse(token, stijl,
                                    System.Windows.Forms.Application.CurrentCulture.NumberFormat, out waarde))
                {
                    invoer.Add(waarde);
                }
            }

            // A null result leaves Tag null, which UpdateLijnpatroonInvoer shows in the error
            // colour and LeesWaarden stores as a null pattern.
            double[] Lijnpatroon = DhGeometrie.DhGeSchaalLijnStijl.CorrigeerLijnPatroon(invoer.ToArray());
            if (Lijnpatroon != null)
            {
                LijnpatroonInvoerveld.Tag = Lijnpatroon; // Maak opgeslagen waarden toegankelijk via "Tag".
            }
            else
            {
                LijnpatroonInvoerveld.Tag = null;
            }
            UpdateLijnpatroonInvoer(LijnpatroonInvoerveld);
        }

        /// <summary>
        /// Three states: a disabled box gets the control colour, an enabled box with a parsed Tag
        /// gets the window colour, and an enabled box without one gets the error colour.
        /// </summary>
        internal static void UpdateLijnpatroonInvoer(TextBox LijnpatroonInvoerveld)
        {
            if (LijnpatroonInvoerveld.Enabled)
            {
                if (LijnpatroonInvoerveld.Tag != null)
                {
                    LijnpatroonInvoerveld.BackColor = System.Drawing.SystemColors.Window;
                }
                else
                {
                    LijnpatroonInvoerveld.BackColor = cFouteInvoer;
                }
            }
            else
            {
                LijnpatroonInvoerveld.BackColor = System.Drawing.SystemColors.Control;
            }
        }

        /// <summary>
        /// Only warns; the pattern in Tag is kept either way.
        /// </summary>
        internal static void CheckLijnpatroonInvoer(TextBox LijnpatroonInvoerveld)
        {
            double[] Lijnpatroon = LijnpatroonInvoerveld.Tag as double[];
            if (Lijnpatroon != null)
            {
                bool HeeftLijnstuk = Math.Sign(Lijnpatroon[0]) == -1; // Begint met lijnstuk?

                int lNrParen = Lijnpatroon.Length / 2;
                // A negative first value allows five pairs, otherwise six. Example: twelve values
                // starting with -2 make 6 pairs and warn, and the same twelve starting with 2 do
                // not; an odd count rounds down, so 7 values make 3 pairs.
                int MaximaalAantalParen = HeeftLijnstuk ? 5 : 6; // 5, want alleen bij begin met lijnstuk worden negatieve toegevoegd bij oblero en op die manier kan er sprake zijn van 6 positieve waarden in het oblero patroon.
                if (lNrParen > MaximaalAantalParen)
                {
                    string Bericht = "Indien het lijnpatroon \"{1}\" bestemd is voor Oblero/SOLRADEX, dan is deze te lang.{0}{0}" +
                    "Een lijnpatroon mag voor Oblero/SOLRADEX uit maximaal zes getalparen bestaan wanneer het met een lijnstuk begint,{0}" +
                    "en uit maximaal vijf getalparen wanneer het met een gat begint.";
                    Bericht = string.Format(Bericht, Environment.NewLine, NaarTekst(Lijnpatroon));
                    MessageBox.Show(LijnpatroonInvoerveld.Parent, Bericht, "Lijnpatroon mogelijk te lang", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        internal static string NaarTekst(double[] Lijnpatroon)
        {
            if (Lijnpatroon == null) return string.Empty;
            // The "; " separator is one ParseLijnpatroonInvoer splits on, so the text parses back
            // to the same values.
            return string.Join("; ", Lijnpatroon);
        }

        internal static bool IsLijndikteGeldig(RealComboBox Getallijstveld)
        {
            double waarde = Getallijstveld.Waarde;
            // Valid means the box reports a parsable value between 0.01 and 10 inclusive.
            return Getallijstveld.Geldigheid && waarde >= 0.01 && waarde <= 10;
        }

        #endregion

        protected override void Wis()
        {
            // Row controls are gathered and the lists are cleared before disposal; the header
            // labels are not touched.
            List<Control> Ctrls = new List<Control>();

            Ctrls.AddRange(mCtrlsDikte); mCtrlsDikte.Clear();
            Ctrls.AddRange(mCtrlsKleur); mCtrlsKleur.Clear();
            Ctrls.AddRange(mCtrlsEigenschapKleur); mCtrlsEigenschapKleur.Clear();
            Ctrls.AddRange(mCtrlsLijntype); mCtrlsLijntype.Clear();
            Ctrls.AddRange(mCtrlsLijnpatroon); mCtrlsLijnpatroon.Clear();
            Ctrls.AddRange(mCtrlsAfstAbsoluut); mCtrlsAfstAbsoluut.Clear();
            this.SuspendLayout();
            foreach (Control Ctrl in Ctrls)
            {
                this.Controls.Remove(Ctrl);
                Ctrl.Dispose();
            }
            this.ResumeLayout(false);
        }

        protected override void VoegRegelToe(int RegelTop, int RegelHoogte)
        {
            // Voeg invoervelden toe voor een schaalbereik. Dit zijn de invoercontrols.
            mCtrlsDikte.Add(VoegGetallijstveldToe(RegelTop, RegelHoogte, lDikte, Dikte_WaardeVeranderd));
            // The colour button has no Tag yet; HerstelBeginwaarden or VulWaarden must fill it
            // before it is clicked.
            mCtrlsKleur.Add(VoegKnopToe(RegelTop, RegelHoogte, lKleur, Kleur_Click, null));
            mCtrlsEigenschapKleur.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapKleur, Invoerveld_LostFocus));
            ComboBox CBLijnType = VoegTekstlijstveldToe(RegelTop, RegelHoogte, lLijntype, Lijntype_SelectedIndexChanged);
            CBLijnType.Font = new Font(FontFamily.GenericMonospace, CBLijnType.Font.Size); // Lijntypes in een monospace-lettertype laten zien, dus elk teken even breed.
            mCtrlsLijntype.Add(CBLijnType);
            // The pattern box commits on LostFocus and parses live only between GotFocus and
            // LostFocus.
            TextBox LijnpatroonInvoerveld = VoegTekstveldToe(RegelTop, RegelHoogte, lLijnpatroon, Lijnpatroon_LostFocus);
            LijnpatroonInvoerveld.GotFocus += new EventHandler(Lijnpatroon_GotFocus);
            mCtrlsLijnpatroon.Add(LijnpatroonInvoerveld);
            mCtrlsAfstAbsoluut.Add(VoegVinkToe(RegelTop, RegelHoogte, lAfstAbsoluut, Vink_CheckChanged));
        }

        protected override void HerstelBeginwaarden(int RegelNr)
        {
            // Geef de invoervelden aan een schaalbereik hun standaardwaarden.
            RealComboBox RCB = mCtrlsDikte[RegelNr];
            RCB.Items.Clear();
            foreach (double resdikte in cStdLijndikten)
            {
                RCB.Items.Add(resdikte);
            }
            // Picks the first standard thickness from cStdLijndikten.
            RCB.SelectedIndex = 0;

            Button Btn = mCtrlsKleur[RegelNr];
            Btn.BackColor = cStdLijnkleur;
            Btn.Tag = cStdLijnkleur;
            ttTip.SetToolTip(Btn, NaarTekst(cStdLijnkleur));

            mCtrlsEigenschapKleur[RegelNr].Text = string.Empty;

            ComboBox CB = mCtrlsLijntype[RegelNr];
            CB.Items.Clear();
            CB.Items.AddRange(cSymbLijntypen);
            // Index 0 stands for DashStyle value 0, which is Solid, so the pattern and flag fields
            // are disabled by Lijntype_SelectedIndexChanged.
            CB.SelectedIndex = 0;

            mCtrlsLijnpatroon[RegelNr].Text = string.Empty;
            mCtrlsLijnpatroon[RegelNr].Tag = null;
            // Done after the line type is set, so the colour reflects the box's current enabled
            // state.
            UpdateLijnpatroonInvoer(mCtrlsLijnpatroon[RegelNr]);

            mCtrlsAfstAbsoluut[RegelNr].Checked = false;
        }

        protected override void VulWaarden(int RegelNr, DhGeSchaalLijnStijl SchaalLijnStijl)
        {
            // Geef de invoervelden aan een schaalbereik hun waarden.
            hscSchaalbereiken.SetSelectedColumns(RegelNr, LeesSchaalSet(SchaalLijnStijl.SchaalSet));

            mCtrlsDikte[RegelNr].Waarde = SchaalLijnStijl.Dikte;

            Button Btn = mCtrlsKleur[RegelNr];
            Btn.BackColor = SchaalLijnStijl.Kleur;
            Btn.Tag = SchaalLijnStijl.Kleur;
            ttTip.SetToolTip(Btn, NaarTekst(SchaalLijnStijl.Kleur));

            mCtrlsEigenschapKleur[RegelNr].Text = SchaalLijnStijl.EigenschapKleur;

            // The enum value is used directly as the list index, the reverse of the cast in
            // LeesWaarden.
            mCtrlsLijntype[RegelNr].SelectedIndex = (int)SchaalLijnStijl.LijnType;
            mCtrlsLijnpatroon[RegelNr].Text = NaarTekst(SchaalLijnStijl.LijnPatroon);
            // Tag holds the same array the text was built from, so LeesWaarden returns it unless
            // the user edits the field.
            mCtrlsLijnpatroon[RegelNr].Tag = SchaalLijnStijl.LijnPatroon;
            UpdateLijnpatroonInvoer(mCtrlsLijnpatroon[RegelNr]);

            mCtrlsAfstAbsoluut[RegelNr].Checked = SchaalLijnStijl.AfstandAbsoluut;
        }

        protected override DhGeSchaalLijnStijl LeesWaarden(int RegelNr, out bool Geldigheid)
        {
            // Initialisatie van het data-dictionary object.
            DhGeSchaalLijnStijl SchaalLijnStijl = new DhGeSchaalLijnStijl();

            int[] iColumns = hscSchaalbereiken.GetSelectedColumns(RegelNr);
            // A row with no scale range selected counts as valid but empty and yields null.
            if (iColumns == null || iColumns.Length == 0)
            {
                Geldigheid = true;
                return null;
            }

            // Haal de waarde per invoerveld en plaats deze in het dictionary object.
            VulSchaalSet(SchaalLijnStijl.SchaalSet, iColumns);

            // Set before the thickness check so the early return reports the row as invalid.
            Geldigheid = false;

            var dikte = mCtrlsDikte[RegelNr];
            if (!IsLijndikteGeldig(dikte))
                return null;
            SchaalLijnStijl.Dikte = dikte.Waarde;

            SchaalLijnStijl.Kleur = (Color)mCtrlsKleur[RegelNr].Tag;

            SchaalLijnStijl.EigenschapKleur = mCtrlsEigenschapKleur[RegelNr].Text;

            var lStyle = (DashStyle)mCtrlsLijntype[RegelNr].SelectedIndex;
            // Only one of the two is filled: a standard style sets LijnType, and Custom sets only
            // the pattern from Tag, which may be null.
            if (lStyle != DashStyle.Custom)
            {
                SchaalLijnStijl.LijnType = lStyle;
            }
            else
            {
                SchaalLijnStijl.LijnPatroon = mCtrlsLijnpatroon[RegelNr].Tag as double[];
            }
            SchaalLijnStijl.AfstandAbsoluut = mCtrlsAfstAbsoluut[RegelNr].Checked;

            Geldigheid = true;
            return SchaalLijnStijl;
        }
    }
}
