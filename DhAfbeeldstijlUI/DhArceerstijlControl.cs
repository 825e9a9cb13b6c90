/*
 * Edits a list of hatching styles (DhGeVlakArcering) as a grid of rows, one style per row, with
 * thirteen input columns under the header labels. VoegRegelToe creates one control per column for
 * a row and appends each to its own list, so one row number selects the same row in all thirteen
 * lists; Wis disposes them all again. HerstelBeginwaarden puts defaults into a row, VulWaarden
 * copies an object into a row, and LeesWaarden reads a row back into a new object, checking field
 * by field. Change handlers colour invalid fields and call OnWaardeGewijzigd, and the line-type
 * choice switches the pattern and parallel-repeat fields on or off.
 */
using BelnoNor;
using DhGeometrie;
using TorleVel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;

namespace DhAfbeeldstijlUI
{
    /// <summary>
    /// Controle voor bewerken van een verzameling aanstuurbare opmaakprofielen voor arceringen
    /// </summary>
    internal partial class DhArceerstijlControl : DhOpmaakElementControl<DhGeVlakArcering>
    {

        #region  controls

        /// <summary>
        /// The thirteen lists run in parallel: VoegRegelToe appends exactly one control to each, so
        /// index RegelNr always refers to the same row in every list, and code that adds a column
        /// must add to and clear its list in the same places.
        /// </summary>
        private List<RealBox> mCtrlsHoek = new List<RealBox>();
        private List<CheckBox> mCtrlsAssenstAbsoluut = new List<CheckBox>();
        private List<RealBox> mCtrlsStartX = new List<RealBox>();
        private List<RealBox> mCtrlsStartY = new List<RealBox>();
        private List<RealBox> mCtrlsRepeteerParallel = new List<RealBox>();
        private List<RealBox> mCtrlsRepeteerLoodrecht = new List<RealBox>();
        private List<CheckBox> mCtrlsAfstAbsoluutArcering = new List<CheckBox>();
        private List<RealComboBox> mCtrlsDikte = new List<RealComboBox>();
        /// <summary>
        /// The Tag of each colour button holds the chosen Color; LeesWaarden casts it back, so
        /// every path that sets the button must store a Color there.
        /// </summary>
        private List<Button> mCtrlsKleur = new List<Button>();
        private List<TextBox> mCtrlsEigenschapKleur = new List<TextBox>();
        private List<ComboBox> mCtrlsLijntype = new List<ComboBox>();
        /// <summary>
        /// The Tag of each pattern text box holds the pattern as a double[] (or null), which
        /// LeesWaarden reads instead of the text.
        /// </summary>
        private List<TextBox> mCtrlsLijnpatroon = new List<TextBox>();
        private List<CheckBox> mCtrlsAfstAbsoluutLijnpatroon = new List<CheckBox>();

        #endregion
        #region Contructor

        public DhArceerstijlControl()
        {
            InitializeComponent();
            // The scale-range selector stays in non-exclusive mode, and each row's selected
            // columns are read and written by row number in VulWaarden and LeesWaarden.
            hscSchaalbereiken.ExclusiveMode = false;
            mAantalRegelsStd = 16;
            mAantalRegels = mAantalRegelsStd;           // bijvoorbeeld

            // The order of this array matches the column order used in VoegRegelToe, where each
            // field is placed under the label passed with it.
            mHeaderLabels = new Label[]
                {
                    lHoek, lAssenstAbsoluut, lStartX, lStartY, lRepeteerParallel, lRepeteerLoodrecht, lAfstAbsoluutArcering,
                    lDikte, lKleur, lEigenschapKleur, lLijntype, lLijnpatroon, lAfstAbsoluutLijnpatroon
                };
        }

        #endregion

        /// <summary>
        /// Used by the colour-property text box, so a change is reported once focus leaves the
        /// field, not on every keystroke.
        /// </summary>
        private void Invoerveld_LostFocus(object sender, EventArgs e)
        {
            OnWaardeGewijzigd();
        }
        /// <summary>
        /// Shared by the angle, start X and start Y fields: an invalid entry turns the field
        /// cFouteInvoer, a valid one resets it to the window colour.
        /// </summary>
        private void Getal_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
        {
            RealBox Invoerveld = sender as RealBox;
            if (!Invoerveld.Geldigheid)
            {
                Invoerveld.BackColor = cFouteInvoer;
            }
            else
            {
                Invoerveld.BackColor = SystemColors.Window;
            }
            OnWaardeGewijzigd();
        }
        private void RepeteerParallel_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
        {
            // Colouring depends on whether the field is enabled, which the line type decides, so
            // it is handed to UpdateRepeteerParallelInvoer.
            RealBox RepeteerParallelInvoerveld = sender as RealBox;
            UpdateRepeteerParallelInvoer(RepeteerParallelInvoerveld);
            OnWaardeGewijzigd();
        }

        private void RepeteerLoodrecht_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
        {
            RealBox RepeteerLoodrechtInvoerveld = sender as RealBox;
            // Besides a parse error, any spacing whose absolute value is below 0.1 is marked
            // invalid; for example 0.05 or -0.05 turns red, while the default 1 and -0.2 pass.
            // LeesWaarden applies the same test.
            if (!RepeteerLoodrechtInvoerveld.Geldigheid || Math.Abs(RepeteerLoodrechtInvoerveld.Waarde) < 0.1)
            {
                RepeteerLoodrechtInvoerveld.BackColor = cFouteInvoer;
            }
            else
            {
                RepeteerLoodrechtInvoerveld.BackColor = SystemColors.Window;
            }
            OnWaardeGewijzigd();
        }
        private void Vink_CheckChanged(object sender, EventArgs e)
        {
            OnWaardeGewijzigd();
        }

        private void Dikte_WaardeVeranderd(object sender, RealComboBox.WaardeEventArgs e)
        {
            RealComboBox Invoerveld = sender as RealComboBox;
            // Validity of the thickness is judged by DhLijnstijlControl.IsLijndikteGeldig, the
            // same check LeesWaarden uses.
            if (!DhLijnstijlControl.IsLijndikteGeldig(Invoerveld))
            {
                Invoerveld.BackColor = cFouteInvoer;
            }
            else
            {
                Invoerveld.BackColor = SystemColors.Window;
            }
            OnWaardeGewijzigd();
        }
        private void Kleur_Click(object sender, EventArgs e)
        {
            Button KleurInvoerveld = sender as Button;
            // The dialog is disposed when the using block ends, whatever the result.
            using (RGBADialoog Dlg = DhKleurenManager.RGBDialoog)
            {
                // The dialog starts from the Color kept in the button's Tag, and with NullToestaan
                // false it is asked not to offer an empty colour.
                Dlg.NullToestaan = false;
                Dlg.Kleur = (Color)KleurInvoerveld.Tag;
                if (Dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Only a non-null colour updates the button's background, Tag and tooltip
                    // together; a change is still reported on OK even if the colour is null.
                    if (Dlg.Kleur != null)
                    {
                        KleurInvoerveld.BackColor = (Color)Dlg.Kleur;
                        KleurInvoerveld.Tag = Dlg.Kleur;
                        ttTip.SetToolTip(KleurInvoerveld, NaarTekst((Color)Dlg.Kleur));
                    }
                    OnWaardeGewijzigd();
                }
            }
        }
        #region Lijn

        private void Lijntype_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox LijntypeInvoerveld = sender as ComboBox;
            // The row is found by looking this combo box up in its own list, which works because
            // all column lists share row indices.
            int RegelNr = mCtrlsLijntype.IndexOf(LijntypeInvoerveld);
            // The index is later cast to DashStyle in LeesWaarden, where index 5 is
            // DashStyle.Custom; only that choice enables the pattern, the pattern-distance check
            // box and parallel repetition.
            bool LijnpatroonEnabled = LijntypeInvoerveld.SelectedIndex == 5;
            mCtrlsLijnpatroon[RegelNr].Enabled = LijnpatroonEnabled;
            mCtrlsAfstAbsoluutLijnpatroon[RegelNr].Enabled = LijnpatroonEnabled;
            mCtrlsRepeteerParallel[RegelNr].Enabled = LijnpatroonEnabled;
            DhLijnstijlControl.UpdateLijnpatroonInvoer(mCtrlsLijnpatroon[RegelNr]);
            // Called with null event data only to recolour the parallel-repeat field for its new
            // enabled state and report the change.
            RepeteerParallel_WaardeVeranderd(mCtrlsRepeteerParallel[RegelNr], null);
            OnWaardeGewijzigd();
        }

        private void Lijnpatroon_TextChanged(object sender, EventArgs e)
        {
            DhLijnstijlControl.ParseLijnpatroonInvoer(sender as TextBox);
        }
        /// <summary>
        /// The parse handler is attached only while the field has focus, so text written by code in
        /// VulWaarden, HerstelBeginwaarden or on focus loss does not trigger it.
        /// </summary>
        private void Lijnpatroon_GotFocus(object sender, EventArgs e)
        {
            TextBox LijnpatroonInvoerveld = sender as TextBox;
            LijnpatroonInvoerveld.TextChanged += Lijnpatroon_TextChanged;
        }
        private void Lijnpatroon_LostFocus(object sender, EventArgs e)
        {
            TextBox LijnpatroonInvoerveld = sender as TextBox;
            // Detaching first keeps the text rewrite below from running the parse handler again.
            LijnpatroonInvoerveld.TextChanged -= Lijnpatroon_TextChanged;
            TextBox VeldOpruimen = sender as TextBox;
            double[] Waarde = VeldOpruimen.Tag as double[];
            // The text is rebuilt from the double[] kept in the Tag, so what stays visible is the
            // pattern as stored, not the raw typing.
            VeldOpruimen.Text = DhLijnstijlControl.NaarTekst(Waarde);
            DhLijnstijlControl.CheckLijnpatroonInvoer(VeldOpruimen);
            OnWaardeGewijzigd();
        }

        #endregion
        #region Regel beheer

        /// <summary>
        /// Verwijder besturingselementen van de regel voordat deze opnieuw wordt opgebouwd (overriden)
        /// </summary>
        protected override void Wis()
        {
            // Controls are gathered first and the lists cleared, so the lists are empty before any
            // control is disposed.
            List<Control> Ctrls = new List<Control>();

            Ctrls.AddRange(mCtrlsHoek);
            mCtrlsHoek.Clear();
            Ctrls.AddRange(mCtrlsAssenstAbsoluut);
            mCtrlsAssenstAbsoluut.Clear();
            Ctrls.AddRange(mCtrlsStartX);
            mCtrlsStartX.Clear();
            Ctrls.AddRange(mCtrlsStartY);
            mCtrlsStartY.Clear();
            Ctrls.AddRange(mCtrlsRepeteerParallel);
            mCtrlsRepeteerParallel.Clear();
            Ctrls.AddRange(mCtrlsRepeteerLoodrecht);
            mCtrlsRepeteerLoodrecht.Clear();
            Ctrls.AddRange(mCtrlsAfstAbsoluutArcering);
            mCtrlsAfstAbsoluutArcering.Clear();
            Ctrls.AddRange(mCtrlsDikte);
            mCtrlsDikte.Clear();
            Ctrls.AddRange(mCtrlsKleur);
            mCtrlsKleur.Clear();
            Ctrls.AddRange(mCtrlsEigenschapKleur);
            mCtrlsEigenschapKleur.Clear();
            Ctrls.AddRange(mCtrlsLijntype);
            mCtrlsLijntype.Clear();
            Ctrls.AddRange(mCtrlsLijnpatroon);
            mCtrlsLijnpatroon.Clear();
            Ctrls.AddRange(mCtrlsAfstAbsoluutLijnpatroon);
            mCtrlsAfstAbsoluutLijnpatroon.Clear();

            // Layout is suspended so removing many controls does not relayout the panel after each
            // one; ResumeLayout(false) skips an immediate layout pass.
            SuspendLayout();
            foreach (Control ctrl in Ctrls)
            {
                Controls.Remove(ctrl);
                // Removed controls are disposed to release their window handles, since the rows
                // are rebuilt afterwards.
                ctrl.Dispose();
            }
            ResumeLayout(false);
        }

        /// <summary>
        /// Voeg een regel met besturingselementen toe in het detailsgebied (overriden)
        /// </summary>
        protected override void VoegRegelToe(int RegelTop, int RegelHoogte)
        {
            mCtrlsHoek.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lHoek, Getal_WaardeVeranderd));
            mCtrlsAssenstAbsoluut.Add(VoegVinkToe(RegelTop, RegelHoogte, lAssenstAbsoluut, Vink_CheckChanged));
            mCtrlsStartX.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lStartX, Getal_WaardeVeranderd));
            mCtrlsStartY.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lStartY, Getal_WaardeVeranderd));
            mCtrlsRepeteerParallel.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lRepeteerParallel, RepeteerParallel_WaardeVeranderd));
            mCtrlsRepeteerLoodrecht.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lRepeteerLoodrecht, RepeteerLoodrecht_WaardeVeranderd));
            mCtrlsAfstAbsoluutArcering.Add(VoegVinkToe(RegelTop, RegelHoogte, lAfstAbsoluutArcering, Vink_CheckChanged));
            mCtrlsDikte.Add(VoegGetallijstveldToe(RegelTop, RegelHoogte, lDikte, Dikte_WaardeVeranderd));
            mCtrlsKleur.Add(VoegKnopToe(RegelTop, RegelHoogte, lKleur, Kleur_Click, null));
            mCtrlsEigenschapKleur.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapKleur, Invoerveld_LostFocus));
            // The line-type list gets a fixed-width font at its current size; its entries are
            // filled later from cSymbLijntypen.
            ComboBox LijntypeInvoerveld = VoegTekstlijstveldToe(RegelTop, RegelHoogte, lLijntype, Lijntype_SelectedIndexChanged);
            LijntypeInvoerveld.Font = new Font(FontFamily.GenericMonospace, LijntypeInvoerveld.Font.Size);
            mCtrlsLijntype.Add(LijntypeInvoerveld);
            TextBox LijnpatroonInvoerveld = VoegTekstveldToe(RegelTop, RegelHoogte, lLijnpatroon, Lijnpatroon_LostFocus);
            // Focus gain attaches the live parse handler and focus loss (wired in the helper call)
            // detaches it again.
            LijnpatroonInvoerveld.GotFocus += Lijnpatroon_GotFocus;
            mCtrlsLijnpatroon.Add(LijnpatroonInvoerveld);
            mCtrlsAfstAbsoluutLijnpatroon.Add(VoegVinkToe(RegelTop, RegelHoogte, lAfstAbsoluutLijnpatroon, Vink_CheckChanged));
        }

        /// <summary>
        /// Stel de initiële waarden van de besturingselementen van de regel in (overriden)
        /// </summary>
        protected override void HerstelBeginwaarden(int RegelNr)
        {
            mCtrlsHoek[RegelNr].Waarde = 0;
            mCtrlsAssenstAbsoluut[RegelNr].Checked = false;
            mCtrlsStartX[RegelNr].Waarde = 0;
            mCtrlsStartY[RegelNr].Waarde = 0;
            mCtrlsRepeteerParallel[RegelNr].Waarde = 0;
            // The perpendicular spacing defaults to 1 because values below 0.1 are rejected; 0
            // would make a fresh row invalid.
            mCtrlsRepeteerLoodrecht[RegelNr].Waarde = 1;
            mCtrlsAfstAbsoluutArcering[RegelNr].Checked = false;
            RealComboBox DikteInvoerveld = mCtrlsDikte[RegelNr];
            DikteInvoerveld.Items.Clear();
            foreach (double D in cStdLijndikten)
            {
                DikteInvoerveld.Items.Add(D);
            }
            // The thickness list is refilled with the standard thicknesses and the first one is
            // selected.
            DikteInvoerveld.SelectedIndex = 0;
            Button KleurInvoerveld = mCtrlsKleur[RegelNr];
            KleurInvoerveld.BackColor = cStdLijnkleur;
            // Background, Tag and tooltip are set together so the button shows, stores and
            // describes the same colour.
            KleurInvoerveld.Tag = cStdLijnkleur;
            ttTip.SetToolTip(KleurInvoerveld, NaarTekst(cStdLijnkleur));
            mCtrlsEigenschapKleur[RegelNr].Text = string.Empty;
            ComboBox LijntypeInvoerveld = mCtrlsLijntype[RegelNr];
            LijntypeInvoerveld.Items.Clear();
            LijntypeInvoerveld.Items.AddRange(cSymbLijntypen);
            // Index 0 is read as DashStyle.Solid, so a fresh row is not custom and its pattern
            // fields are disabled.
            LijntypeInvoerveld.SelectedIndex = 0;
            mCtrlsLijnpatroon[RegelNr].Text = string.Empty;
            // A null Tag means no pattern is stored for the row.
            mCtrlsLijnpatroon[RegelNr].Tag = null;
            mCtrlsAfstAbsoluutLijnpatroon[RegelNr].Checked = false;
            // Both helpers run after the line type is set, so the pattern and parallel-repeat
            // fields are coloured for their current enabled state.
            DhLijnstijlControl.UpdateLijnpatroonInvoer(mCtrlsLijnpatroon[RegelNr]);
            UpdateRepeteerParallelInvoer(mCtrlsRepeteerParallel[RegelNr]);
        }

        /// <summary>
        /// Vul de besturingselementen van de regel met de waarden uit het geefde object (overriden)
        /// </summary>
        protected override void VulWaarden(int RegelNr, DhGeVlakArcering VlakArcering)
        {
            hscSchaalbereiken.SetSelectedColumns(RegelNr, LeesSchaalSet(VlakArcering.SchaalSet));
            // The object stores the angle in radians; the field shows degrees, and LeesWaarden
            // converts back with GradNaarRad.
            double HoekInGraden = DhGeRichting.RadNaarGrad(VlakArcering.Hoek);
            mCtrlsHoek[RegelNr].Waarde = HoekInGraden;
            mCtrlsAssenstAbsoluut[RegelNr].Checked = VlakArcering.AssenstelselAbsoluut;
            mCtrlsStartX[RegelNr].Waarde = VlakArcering.StartX;
            mCtrlsStartY[RegelNr].Waarde = VlakArcering.StartY;
            mCtrlsRepeteerParallel[RegelNr].Waarde = VlakArcering.RepeteerParallel;
            mCtrlsRepeteerLoodrecht[RegelNr].Waarde = VlakArcering.RepeteerLoodrecht;
            mCtrlsAfstAbsoluutArcering[RegelNr].Checked = VlakArcering.AfstandAbsoluut;
            // Only the first line style of the object is shown; with an empty list a new style
            // with DhGeSchaalSet(true) supplies the defaults.
            DhGeSchaalLijnStijl Stijl = VlakArcering.LijnStijl.Count > 0 ? VlakArcering.LijnStijl[0] : new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
            mCtrlsDikte[RegelNr].Waarde = Stijl.Dikte;
            Button KleurInvoerveld = mCtrlsKleur[RegelNr];
            KleurInvoerveld.BackColor = Stijl.Kleur;
            KleurInvoerveld.Text = string.Empty;
            KleurInvoerveld.Tag = Stijl.Kleur;
            ttTip.SetToolTip(KleurInvoerveld, NaarTekst(Stijl.Kleur));
            mCtrlsEigenschapKleur[RegelNr].Text = Stijl.EigenschapKleur;
            // The DashStyle value is used directly as the list index, so the list entries must
            // follow DashStyle order.
            mCtrlsLijntype[RegelNr].SelectedIndex = (int) Stijl.LijnType;
            mCtrlsLijnpatroon[RegelNr].Text = DhLijnstijlControl.NaarTekst(Stijl.LijnPatroon);
            mCtrlsLijnpatroon[RegelNr].Tag = Stijl.LijnPatroon;
            mCtrlsAfstAbsoluutLijnpatroon[RegelNr].Checked = Stijl.AfstandAbsoluut;
            DhLijnstijlControl.UpdateLijnpatroonInvoer(mCtrlsLijnpatroon[RegelNr]);
            UpdateRepeteerParallelInvoer(mCtrlsRepeteerParallel[RegelNr]);
        }

        /// <summary>
        /// Geeft het object met de uitgevoerde waarden van de besturingselementen van de regel (overriden)
        /// </summary>
        protected override DhGeVlakArcering LeesWaarden(int RegelNr, out bool Geldigheid)
        {
            DhGeVlakArcering VlakArcering = new DhGeVlakArcering();
            int[] SelectedScaleColumns = hscSchaalbereiken.GetSelectedColumns(RegelNr);
            // No selected scale column means the row is unused: it returns null with Geldigheid
            // true so the row is skipped rather than reported as invalid.
            if (SelectedScaleColumns == null || SelectedScaleColumns.Length == 0)
            {
                Geldigheid = true;
                return null;       // Regel overslaan
            }
            VulSchaalSet(VlakArcering.SchaalSet, SelectedScaleColumns);
            // From here on any failed check returns null with Geldigheid false, stopping at the
            // first invalid field in column order.
            Geldigheid = false;
            if (!mCtrlsHoek[RegelNr].Geldigheid)
            {
                return null;
            }
            VlakArcering.Hoek = DhGeRichting.GradNaarRad(mCtrlsHoek[RegelNr].Waarde);
            VlakArcering.AssenstelselAbsoluut = mCtrlsAssenstAbsoluut[RegelNr].Checked;
            if (!mCtrlsStartX[RegelNr].Geldigheid)
            {
                return null;
            }
            VlakArcering.StartX = mCtrlsStartX[RegelNr].Waarde;
            if (!mCtrlsStartY[RegelNr].Geldigheid)
            {
                return null;
            }
            VlakArcering.StartY = mCtrlsStartY[RegelNr].Waarde;
            double RepeteerLoodrecht = mCtrlsRepeteerLoodrecht[RegelNr].Waarde;
            // Same rule as RepeteerLoodrecht_WaardeVeranderd: for example a spacing of 0.05 makes
            // the whole row invalid.
            if (!mCtrlsRepeteerLoodrecht[RegelNr].Geldigheid || Math.Abs(RepeteerLoodrecht) < 0.1)
            {
                return null;
            }
            VlakArcering.RepeteerLoodrecht = RepeteerLoodrecht;
            VlakArcering.AfstandAbsoluut = mCtrlsAfstAbsoluutArcering[RegelNr].Checked;
            // The style is added to the object before its fields are checked, but on failure the
            // whole object is dropped, so that does no harm.
            DhGeSchaalLijnStijl Stijl = new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
            VlakArcering.LijnStijl.Add(Stijl);
            RealComboBox DikteInvoerveld = mCtrlsDikte[RegelNr];
            if (!DhLijnstijlControl.IsLijndikteGeldig(DikteInvoerveld))
            {
                return null;
            }
            Stijl.Dikte = DikteInvoerveld.Waarde;
            Stijl.Kleur = (Color)mCtrlsKleur[RegelNr].Tag;
            Stijl.EigenschapKleur = mCtrlsEigenschapKleur[RegelNr].Text;
            DashStyle LijnType = (DashStyle)mCtrlsLijntype[RegelNr].SelectedIndex;
            // For any line type other than Custom the parallel repetition is forced to 0 whatever
            // the field holds, and its validity is not checked.
            if (LijnType != DashStyle.Custom)
            {
                Stijl.LijnType = LijnType;
                VlakArcering.RepeteerParallel = 0;     // dan geen doorlopende lijn meer, dus parallelherhaling uitschakelen
            }
            else
            {
                // The pattern comes from the Tag, not the text, so it is the last parsed value,
                // possibly null.
                Stijl.LijnPatroon = mCtrlsLijnpatroon[RegelNr].Tag as double[];
                Stijl.AfstandAbsoluut = mCtrlsAfstAbsoluutLijnpatroon[RegelNr].Checked;
                double RepeteerParallel = mCtrlsRepeteerParallel[RegelNr].Waarde;
                if (!mCtrlsRepeteerParallel[RegelNr].Geldigheid)
                {
                    return null;
                }
                VlakArcering.RepeteerParallel = RepeteerParallel;      // > 0 indien aanwezig; anders = 0
            }
            Geldigheid = true;
            return VlakArcering;
        }

        private void UpdateRepeteerParallelInvoer(RealBox RepeteerParallelInvoerveld)
        {
            // Three states: disabled shows SystemColors.Control, enabled but invalid shows
            // cFouteInvoer, enabled and valid shows the window colour.
            if (RepeteerParallelInvoerveld.Enabled)
            {
                if (!RepeteerParallelInvoerveld.Geldigheid)
                {
                    RepeteerParallelInvoerveld.BackColor = cFouteInvoer;
                    return;
                }
                RepeteerParallelInvoerveld.BackColor = SystemColors.Window;
                return;
            }
            RepeteerParallelInvoerveld.BackColor = SystemColors.Control;
        }

        #endregion
    }
}
