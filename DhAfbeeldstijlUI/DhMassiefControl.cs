/*
 * Provides the editor for solid surface styles, where each row edits one DhGeVlakMassief: colour,
 * colour transparency, reflection factor, metalness and an optional emission colour, each paired
 * with a property-name text box. The base class drives the rows. VoegRegelToe appends one control
 * per column, HerstelBeginwaarden resets a row, VulWaarden loads a model into a row and
 * LeesWaarden builds a model back from it. Nine parallel lists hold the row controls, so the same
 * row number indexes the same row in each list. The colour buttons keep their current value in
 * Tag, and the click handlers and LeesWaarden read it from there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TorleVel;
using DhGeometrie;

namespace DhAfbeeldstijlUI
{
    internal class DhMassiefControl : DhOpmaakElementControl<DhGeVlakMassief>
    {
        /// <summary>
        /// Default transparency, used both when a row is reset and when a transparency box is left
        /// empty.
        /// </summary>
        private static readonly int cStdKleurTransparantiePercentage = 0;

        /// <summary>
        /// Entry i in each of these lists belongs to row i. VoegRegelToe appends to all of them
        /// together and Wis empties all of them, so the lists must always stay the same length.
        /// </summary>
        private List<Button> mCtrlsKleur = new List<Button>();
        private List<TextBox> mCtrlsEigenschapKleur = new List<TextBox>();
        private List<NumericUpDown> mCtrlsKleurTransparantie = new List<NumericUpDown>();
        private List<TextBox> mCtrlsEigenschapKleurTransparantie = new List<TextBox>();
        private List<NumericUpDown> mCtrlsWeerschijnFactor = new List<NumericUpDown>();
        private List<NumericUpDown> mCtrlsMetalness = new List<NumericUpDown>();
        private List<TextBox> mCtrlsEigenschapMetalness = new List<TextBox>();
        private List<Button> mCtrlsEmission = new List<Button>();
        private List<TextBox> mCtrlsEigenschapEmission = new List<TextBox>();

        private Label lKleur;
        private Label lEigenschapKleur;
        private Label lKleurTransparantie;
        private Label lEigenschapKleurTransparantie;
        private Label lWeerschijnFactor;
        private Label lMetalness;
        private Label lEigenschapMetalness;
        private Label lEmission;
        private Label lEigenschapEmission;

        public DhMassiefControl()
        {
            InitializeComponent();

            // Assigned only after InitializeComponent, because that is where these labels are
            // created.
            mHeaderLabels = new Label[] { lKleur, lEigenschapKleur, lKleurTransparantie, lEigenschapKleurTransparantie,
                                          lWeerschijnFactor, lMetalness, lEigenschapMetalness, lEmission, lEigenschapEmission };
        }

        /// <summary>
        /// Creates the nine column header labels. Each SetChildIndex(…, 0) brings its label to the
        /// front, so the label handled last ends up at index 0.
        /// </summary>
        private void InitializeComponent()
        {
            lKleur = new Label();
            lEigenschapKleur = new Label();
            lKleurTransparantie = new Label();
            lEigenschapKleurTransparantie = new Label();
            lWeerschijnFactor = new Label();
            lMetalness = new Label();
            lEigenschapMetalness = new Label();
            lEmission = new Label();
            lEigenschapEmission = new Label();
            SuspendLayout();
            // 
            // lKleur
            // 
            lKleur.BackColor = Color.NavajoWhite;
            lKleur.BorderStyle = BorderStyle.FixedSingle;
            lKleur.Location = new Point(0, 0);
            lKleur.Name = "lKleur";
            lKleur.Size = new Size(72, 50);
            lKleur.TabIndex = 0;
            lKleur.Text = "Kleur";
            lKleur.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lEigenschapKleur
            // 
            lEigenschapKleur.BackColor = Color.NavajoWhite;
            lEigenschapKleur.BorderStyle = BorderStyle.FixedSingle;
            lEigenschapKleur.Location = new Point(73, 0);
            lEigenschapKleur.Name = "lEigenschapKleur";
            lEigenschapKleur.Size = new Size(72, 50);
            lEigenschapKleur.TabIndex = 2;
            lEigenschapKleur.Text = "Kleur Eigenschap";
            lEigenschapKleur.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lKleurTransparantie
            // 
            lKleurTransparantie.BackColor = Color.NavajoWhite;
            lKleurTransparantie.BorderStyle = BorderStyle.FixedSingle;
            lKleurTransparantie.Location = new Point(146, 0);
            lKleurTransparantie.Name = "lKleurTransparantie";
            lKleurTransparantie.Size = new Size(72, 50);
            lKleurTransparantie.TabIndex = 0;
            lKleurTransparantie.Text = "Kleur transpa- rantie";
            lKleurTransparantie.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lEigenschapKleurTransparantie
            // 
            lEigenschapKleurTransparantie.BackColor = Color.NavajoWhite;
            lEigenschapKleurTransparantie.BorderStyle = BorderStyle.FixedSingle;
            lEigenschapKleurTransparantie.Location = new Point(219, 0);
            lEigenschapKleurTransparantie.Name = "lEigenschapKleurTransparantie";
            lEigenschapKleurTransparantie.Size = new Size(72, 50);
            lEigenschapKleurTransparantie.TabIndex = 2;
            lEigenschapKleurTransparantie.Text = "Kleur transp. Eigenschap";
            lEigenschapKleurTransparantie.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lWeerschijnFactor
            // 
            lWeerschijnFactor.BackColor = Color.NavajoWhite;
            lWeerschijnFactor.BorderStyle = BorderStyle.FixedSingle;
            lWeerschijnFactor.Location = new Point(292, 0);
            lWeerschijnFactor.Name = "lWeerschijnFactor";
            lWeerschijnFactor.Size = new Size(72, 50);
            lWeerschijnFactor.TabIndex = 3;
            lWeerschijnFactor.Text = "Weerschijn factor";
            lWeerschijnFactor.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lMetalness
            // 
            lMetalness.BackColor = Color.Azure;
            lMetalness.BorderStyle = BorderStyle.FixedSingle;
            lMetalness.Location = new Point(292, 10);
            lMetalness.Name = "lMetalness";
            lMetalness.Size = new Size(67, 50);
            lMetalness.TabIndex = 0;
            lMetalness.Text = "Metaal- achtigheid";
            lMetalness.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lEigenschapMetalness
            // 
            lEigenschapMetalness.BackColor = Color.Azure;
            lEigenschapMetalness.BorderStyle = BorderStyle.FixedSingle;
            lEigenschapMetalness.Location = new Point(292, 10);
            lEigenschapMetalness.Name = "lEigenschapMetalness";
            lEigenschapMetalness.Size = new Size(72, 50);
            lEigenschapMetalness.TabIndex = 0;
            lEigenschapMetalness.Text = "Metaal- achtigheid Eigenschap";
            lEigenschapMetalness.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lEmission
            // 
            lEmission.BackColor = Color.Azure;
            lEmission.BorderStyle = BorderStyle.FixedSingle;
            lEmission.Location = new Point(292, 10);
            lEmission.Name = "lEmission";
            lEmission.Size = new Size(72, 50);
            lEmission.TabIndex = 0;
            lEmission.Text = "Emissie";
            lEmission.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lEigenschapEmission
            // 
            lEigenschapEmission.BackColor = Color.Azure;
            lEigenschapEmission.BorderStyle = BorderStyle.FixedSingle;
            lEigenschapEmission.Location = new Point(292, 10);
            lEigenschapEmission.Name = "lEigenschapEmission";
            lEigenschapEmission.Size = new Size(72, 50);
            lEigenschapEmission.TabIndex = 0;
            lEigenschapEmission.Text = "Emissie Eigenschap";
            lEigenschapEmission.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // DhMassiefControl
            // 
            Controls.Add(lWeerschijnFactor);
            Controls.Add(lEigenschapKleurTransparantie);
            Controls.Add(lKleurTransparantie);
            Controls.Add(lEigenschapKleur);
            Controls.Add(lKleur);
            Controls.Add(lMetalness);
            Controls.Add(lEigenschapMetalness);
            Controls.Add(lEmission);
            Controls.Add(lEigenschapEmission);
            Name = "DhMassiefControl";
            Size = new Size(619, 137);
            Controls.SetChildIndex(lKleur, 0);
            Controls.SetChildIndex(lEigenschapKleur, 0);
            Controls.SetChildIndex(lKleurTransparantie, 0);
            Controls.SetChildIndex(lEigenschapKleurTransparantie, 0);
            Controls.SetChildIndex(lWeerschijnFactor, 0);
            Controls.SetChildIndex(lMetalness, 0);
            Controls.SetChildIndex(lEigenschapMetalness, 0);
            Controls.SetChildIndex(lEmission, 0);
            Controls.SetChildIndex(lEigenschapEmission, 0);
            ResumeLayout(false);
        }

        private void Invoerveld_LostFocus(object sender, EventArgs e)
        {
            // Reports a change only when a text box loses focus, not on every keystroke.
            OnWaardeGewijzigd();
        }

        private void Nud_TextChanged(object sender, EventArgs e)
        {
            // A numeric box reports a change on every text edit.
            OnWaardeGewijzigd();
        }

        /// <summary>
        /// Attached to the reflection-factor column in VoegRegelToe. If the user blanks the box,
        /// the base class's cMengKleurStdPercentage is put back.
        /// </summary>
        private void MengKleurTransparantie_LostFocus(object sender, EventArgs e)
        {
            NumericUpDown Nud = sender as NumericUpDown;
            // The casts in these LostFocus handlers assume the sender is a NumericUpDown. Any
            // other sender would give null and throw on Nud.Text.
            if (string.IsNullOrWhiteSpace(Nud.Text))
                Nud.Value = cMengKleurStdPercentage;
        }

        private void KleurTransparantie_LostFocus(object sender, EventArgs e)
        {
            NumericUpDown Nud = sender as NumericUpDown;
            if (string.IsNullOrWhiteSpace(Nud.Text)) Nud.Value = cStdKleurTransparantiePercentage;
        }

        private void Metalness_Nud_LostFocus(object sender, EventArgs e)
        {
            NumericUpDown Nud = sender as NumericUpDown;
            if (string.IsNullOrWhiteSpace(Nud.Text)) Nud.Value = cMetalnessStdPercentage;
        }

        private void Kleur_Click(object sender, EventArgs e)
        {
            Button Btn = sender as Button;
            // The dialog is disposed when the using block ends.
            using (RGBADialoog Dialoog = DhKleurenManager.RGBDialoog)
            {
                // For the main colour, "no colour" is not allowed.
                Dialoog.NullToestaan = false;
                // The unboxing cast requires Tag to already hold a Color, which
                // HerstelBeginwaarden or VulWaarden puts there.
                Dialoog.Kleur = (Color)Btn.Tag;
                if (Dialoog.ShowDialog(this) == DialogResult.OK)
                {
                    if (Dialoog.Kleur.HasValue)
                    {
                        Btn.BackColor = Dialoog.Kleur.Value;
                        Btn.Tag = Dialoog.Kleur.Value;
                        ttTip.SetToolTip(Btn, NaarTekst(Dialoog.Kleur.Value));
                    }
                    // A change is reported on every OK, even when no value came back and the
                    // button was left untouched.
                    OnWaardeGewijzigd();
                }
            }
        }

        private void NullableKleur_Click(object sender, EventArgs e)
        {
            Button Btn = sender as Button;
            using (RGBADialoog Dialoog = DhKleurenManager.RGBDialoog)
            {
                Dialoog.NullToestaan = true;
                // "as Color?" turns a null Tag into null, so an empty emission opens the dialog
                // with no colour.
                Dialoog.Kleur = Btn.Tag as Color?;
                if (Dialoog.ShowDialog(this) == DialogResult.OK)
                {
                    // Tag takes the result as it is, null included. LeesWaarden reads it back into
                    // Emission.
                    Btn.Tag = Dialoog.Kleur;
                    if (Dialoog.Kleur.HasValue)
                    {
                        Btn.BackColor = Dialoog.Kleur.Value;
                        Btn.Text = string.Empty;
                        ttTip.SetToolTip(Btn, NaarTekst(Dialoog.Kleur.Value));
                    }
                    else
                    {
                        // The empty state matches the one HerstelBeginwaarden sets: control
                        // colour, cLeegTekst as text and no tooltip.
                        Btn.BackColor = SystemColors.Control;
                        Btn.Text = cLeegTekst;
                        ttTip.SetToolTip(Btn, null);
                    }
                    OnWaardeGewijzigd();
                }
            }
        }

        protected override void Wis()
        {
            // The controls are gathered into this local list (which hides this.Controls, hence the
            // explicit this. below) and each field list is cleared. The next VoegRegelToe then
            // starts again at row 0.
            List<Control> Controls = new List<Control>();
            Controls.AddRange(mCtrlsKleur);
            mCtrlsKleur.Clear();
            Controls.AddRange(mCtrlsEigenschapKleur);
            mCtrlsEigenschapKleur.Clear();
            Controls.AddRange(mCtrlsKleurTransparantie);
            mCtrlsKleurTransparantie.Clear();
            Controls.AddRange(mCtrlsEigenschapKleurTransparantie);
            mCtrlsEigenschapKleurTransparantie.Clear();
            Controls.AddRange(mCtrlsWeerschijnFactor);
            mCtrlsWeerschijnFactor.Clear();
            Controls.AddRange(mCtrlsMetalness);
            mCtrlsMetalness.Clear();
            Controls.AddRange(mCtrlsEigenschapMetalness);
            mCtrlsEigenschapMetalness.Clear();
            Controls.AddRange(mCtrlsEmission);
            mCtrlsEmission.Clear();
            Controls.AddRange(mCtrlsEigenschapEmission);
            mCtrlsEigenschapEmission.Clear();

            // Layout is suspended while the controls are removed and disposed, so the control does
            // not re-lay out after every removal.
            SuspendLayout();
            foreach (Control Control in Controls)
            {
                this.Controls.Remove(Control);
                Control.Dispose();
            }
            ResumeLayout(false);
        }

        protected override void VoegRegelToe(int RegelTop, int RegelHoogte)
        {
            // Each call passes the header label of its column. The order of the calls has no
            // effect on indexing, because each list grows by exactly one entry.
            mCtrlsKleur.Add(VoegKnopToe(RegelTop, RegelHoogte, lKleur, Kleur_Click, null));
            mCtrlsEigenschapKleur.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapKleur, Invoerveld_LostFocus));
            mCtrlsKleurTransparantie.Add(VoegNudToe(RegelTop, RegelHoogte, lKleurTransparantie,
                                                    Nud_TextChanged, KleurTransparantie_LostFocus));
            mCtrlsEigenschapKleurTransparantie.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapKleurTransparantie,
                                                                    Invoerveld_LostFocus));
            mCtrlsWeerschijnFactor.Add(VoegNudToe(RegelTop, RegelHoogte, lWeerschijnFactor,
                                                  Nud_TextChanged, MengKleurTransparantie_LostFocus));
            mCtrlsMetalness.Add(VoegNudToe(RegelTop, RegelHoogte, lMetalness,
                                           Nud_TextChanged, Metalness_Nud_LostFocus));
            mCtrlsEigenschapMetalness.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapMetalness,
                                                           Invoerveld_LostFocus));
            mCtrlsEmission.Add(VoegKnopToe(RegelTop, RegelHoogte, lEmission, NullableKleur_Click, null));
            mCtrlsEigenschapEmission.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapEmission,
                                                          Invoerveld_LostFocus));
        }

        protected override void HerstelBeginwaarden(int RegelNr)
        {
            // Tag must hold a boxed Color, because Kleur_Click and LeesWaarden cast it directly.
            Button Btn = mCtrlsKleur[RegelNr];
            Btn.BackColor = cStdVlakkleur;
            Btn.Tag = cStdVlakkleur;
            ttTip.SetToolTip(Btn, NaarTekst(cStdVlakkleur));

            mCtrlsEigenschapKleur[RegelNr].Text = string.Empty;

            mCtrlsKleurTransparantie[RegelNr].Value = cStdKleurTransparantiePercentage;
            mCtrlsEigenschapKleurTransparantie[RegelNr].Text = string.Empty;

            mCtrlsWeerschijnFactor[RegelNr].Value = cWeerschijnStdPercentage;

            mCtrlsMetalness[RegelNr].Value = cMetalnessStdPercentage;
            mCtrlsEigenschapMetalness[RegelNr].Text = string.Empty;

            Btn = mCtrlsEmission[RegelNr];
            Btn.BackColor = SystemColors.Control;
            Btn.Text = cLeegTekst;
            // A null Tag marks the emission as empty, and LeesWaarden turns that into a null
            // Emission.
            Btn.Tag = null;
            ttTip.SetToolTip(Btn, null);

            mCtrlsEigenschapEmission[RegelNr].Text = string.Empty;
        }

        protected override void VulWaarden(int RegelNr, DhGeVlakMassief VlakMassief)
        {
            // Ticks the scale-range columns of this row that match the model's SchaalSet.
            hscSchaalbereiken.SetSelectedColumns(RegelNr, LeesSchaalSet(VlakMassief.SchaalSet));

            Button Btn = mCtrlsKleur[RegelNr];
            Btn.BackColor = VlakMassief.Kleur;
            Btn.Tag = VlakMassief.Kleur;
            ttTip.SetToolTip(Btn, NaarTekst(VlakMassief.Kleur));

            mCtrlsEigenschapKleur[RegelNr].Text = VlakMassief.EigenschapNaam;

            // NumericUpDown.Value throws ArgumentOutOfRangeException if the model value lies
            // outside the box's Minimum–Maximum range.
            mCtrlsKleurTransparantie[RegelNr].Value = VlakMassief.KleurTransparantie;
            mCtrlsEigenschapKleurTransparantie[RegelNr].Text = VlakMassief.EigenschapKleurTransparantie;

            mCtrlsWeerschijnFactor[RegelNr].Value = VlakMassief.WeerschijnFactor;

            mCtrlsMetalness[RegelNr].Value = VlakMassief.Metalness;
            mCtrlsEigenschapMetalness[RegelNr].Text = VlakMassief.EigenschapMetalness;

            // When the model has no emission, the emission button keeps whatever state the row
            // already had.
            if (VlakMassief.Emission != null)
            {
                Btn = mCtrlsEmission[RegelNr];
                // The colour is passed through ColorUintConverter and back into an ARGB int before
                // it becomes the BackColor.
                Btn.BackColor = Color.FromArgb((int)ColorUintConverter.ColorToUint(VlakMassief.Emission.Value));
                Btn.Text = string.Empty;
                // Tag holds the nullable value itself, so "as Color?" in LeesWaarden and
                // NullableKleur_Click reads it back.
                Btn.Tag = VlakMassief.Emission;
                ttTip.SetToolTip(Btn, NaarTekst(VlakMassief.Emission.Value));
            }

            mCtrlsEigenschapEmission[RegelNr].Text = VlakMassief.EigenschapEmission;
        }

        protected override DhGeVlakMassief LeesWaarden(int RegelNr, out bool Geldigheid)
        {
            DhGeVlakMassief VlakMassief = new DhGeVlakMassief();
            int[] SchaalSetIndices = hscSchaalbereiken.GetSelectedColumns(RegelNr);
            // A row with no scale columns selected is treated as unused. It produces no model but
            // still counts as valid.
            if (SchaalSetIndices == null || SchaalSetIndices.Length == 0)
            {
                Geldigheid = true;
                return null;
            }
            VulSchaalSet(VlakMassief.SchaalSet, SchaalSetIndices);
            // This cast relies on Tag holding a Color, which every path that sets up this button
            // ensures.
            VlakMassief.Kleur = (Color)mCtrlsKleur[RegelNr].Tag;
            VlakMassief.EigenschapNaam = mCtrlsEigenschapKleur[RegelNr].Text;
            // The decimal-to-int casts drop any fraction toward zero, for example 12.7 becomes 12.
            VlakMassief.WeerschijnFactor = (int)mCtrlsWeerschijnFactor[RegelNr].Value;
            VlakMassief.KleurTransparantie = (int)mCtrlsKleurTransparantie[RegelNr].Value;
            VlakMassief.EigenschapKleurTransparantie = mCtrlsEigenschapKleurTransparantie[RegelNr].Text;
            VlakMassief.Metalness = (int)mCtrlsMetalness[RegelNr].Value;
            VlakMassief.EigenschapMetalness = mCtrlsEigenschapMetalness[RegelNr].Text;
            VlakMassief.Emission = mCtrlsEmission[RegelNr].Tag as Color?;
            VlakMassief.EigenschapEmission = mCtrlsEigenschapEmission[RegelNr].Text;
            // Every path in this method reports the row as valid. No value is rejected here.
            Geldigheid = true;
            return VlakMassief;
        }
    }
}
