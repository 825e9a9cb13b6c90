/*
 * Builds a print dialog in code and exposes its choices as properties. The caller sets the count
 * label, the paper size list, the export setup names and the defaults before showing it, and reads
 * the properties after OK. The paper size combo is enabled only for a view print, which is decided
 * once at Load from AfdrukVanView. The chosen paper size is mapped back to its width and height
 * through the Papierformaten list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LanlaVo.Navigator.UI {
    /// <summary>
    /// Modal dialog: how the selected sheets (or the active view) are printed. Afdrukkeuze 1 prints each sheet to its own
    /// PDF, 2 combines them; PDF and/or DWG export, the paper size for a view print, the AutoCAD export setup, vector or
    /// raster processing (with its quality) and whether the folder is opened afterwards.
    /// </summary>
    public class NavAfdrukken : Form {
        private readonly RadioButton rbLos = new RadioButton { Text = "Elk afdrukblad een eigen PDF", Checked = true, AutoSize = true };
        private readonly RadioButton rbSamen = new RadioButton { Text = "Samenvoegen tot één PDF", AutoSize = true };
        private readonly CheckBox cbBehoudPDFs = new CheckBox { Text = "Losse PDF's behouden", AutoSize = true };
        private readonly CheckBox cbPDF = new CheckBox { Text = "PDF", Checked = true, AutoSize = true };
        private readonly CheckBox cbDWG = new CheckBox { Text = "AutoCAD (DWG)", AutoSize = true };
        private readonly ComboBox cmbFormaat = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly ComboBox cmbExportSetup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly CheckBox cbVector = new CheckBox { Text = "Vector processing", AutoSize = true };
        private readonly NumericUpDown nudKwaliteit = new NumericUpDown { Minimum = 1, Maximum = 4, Value = 2 };
        private readonly CheckBox cbOpenLocatie = new CheckBox { Text = "Map openen na afdrukken", AutoSize = true };
        private readonly Label lblAantal = new Label { AutoSize = true };
        /// <summary>
        /// Never null: the Papierformaten setter replaces null with an empty list, so
        /// GekozenFormaat can search it without a check.
        /// </summary>
        private List<SheetCommon.PapierFormaat> m_Papierformaten = new List<SheetCommon.PapierFormaat>();

        public int AantalInSelectie { set { lblAantal.Text = value + " afdrukbladen geselecteerd"; } }
        /// <summary>
        /// Any value other than 2 selects separate PDFs; the setter sets both buttons so they stay
        /// opposite.
        /// </summary>
        public int Afdrukkeuze { get { return rbSamen.Checked ? 2 : 1; } set { rbSamen.Checked = value == 2; rbLos.Checked = value != 2; } }
        public bool AfdrukVanView { get; set; }
        public List<SheetCommon.PapierFormaat> Papierformaten {
            get { return m_Papierformaten; }
            // Refilling the combo clears its selection, so AfdrukFormaatVoorViewAfdruk must be set
            // after this list.
            set { m_Papierformaten = value ?? new List<SheetCommon.PapierFormaat>(); cmbFormaat.Items.Clear(); cmbFormaat.Items.AddRange(m_Papierformaten.Select(p => (object)p.Naam).ToArray()); }
        }
        public string AfdrukFormaatVoorViewAfdruk { get { return cmbFormaat.SelectedItem as string ?? string.Empty; } set { cmbFormaat.SelectedItem = value; } }
        /// <summary>
        /// Zero when no paper size is chosen or the chosen name is not in the list.
        /// </summary>
        public float AfdrukformaatVoorViewBreedte => GekozenFormaat?.Breedte ?? 0;
        public float AfdrukformaatVoorViewHoogte => GekozenFormaat?.Hoogte ?? 0;
        public List<string> ExportSetupNames { set { cmbExportSetup.Items.Clear(); cmbExportSetup.Items.AddRange((value ?? new List<string>()).Cast<object>().ToArray()); } }
        public string AutoCADExportSetupName { set { cmbExportSetup.SelectedItem = value; } }
        public string ExportSetupName => cmbExportSetup.SelectedItem as string ?? string.Empty;
        public bool OpenLocatiePDF { get { return cbOpenLocatie.Checked; } set { cbOpenLocatie.Checked = value; } }
        public bool GebruikVectorProcessing { get { return cbVector.Checked; } set { cbVector.Checked = value; } }
        public int RasterProcessingKwaliteit => (int)nudKwaliteit.Value;
        /// <summary>
        /// Needs the box to be visible as well as checked; VisibilityCBoxBehoudPDFs sets that
        /// visibility.
        /// </summary>
        public bool BehoudLossePDFBestanden => cbBehoudPDFs.Visible && cbBehoudPDFs.Checked;
        public bool ExportSheetsToPDF => cbPDF.Checked;
        public bool ExportSheetsToAutoCAD => cbDWG.Checked;

        /// <summary>
        /// Matches by name, taking the first entry when two sizes share a name.
        /// </summary>
        private SheetCommon.PapierFormaat GekozenFormaat => m_Papierformaten.FirstOrDefault(p => p.Naam == AfdrukFormaatVoorViewAfdruk);

        public NavAfdrukken() {
            Text = "Afdrukken";
            AutoSize = true;
            StartPosition = FormStartPosition.CenterParent;
            // Top-down without wrapping, so the controls stack in the order they are added below.
            var paneel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill, WrapContents = false };
            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "Annuleren", DialogResult = DialogResult.Cancel };
            paneel.Controls.AddRange(new Control[] { lblAantal, rbLos, rbSamen, cbBehoudPDFs, cbPDF, cbDWG,
                new Label { Text = "Papierformaat (view)", AutoSize = true }, cmbFormaat,
                new Label { Text = "AutoCAD export setup", AutoSize = true }, cmbExportSetup,
                cbVector, new Label { Text = "Raster kwaliteit", AutoSize = true }, nudKwaliteit, cbOpenLocatie, btnOk, btnCancel });
            Controls.Add(paneel);
            // Enter and Escape press OK and Annuleren, whose DialogResult closes the modal dialog.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // AfdrukVanView is read only here, so it has to be set before the dialog is shown;
            // changing it later does not enable or disable the combo.
            Load += (s, e) => cmbFormaat.Enabled = AfdrukVanView;
        }

        public void VisibilityCBoxBehoudPDFs(bool zichtbaar) { cbBehoudPDFs.Visible = zichtbaar; }
    }
}
