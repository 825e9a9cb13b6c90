/*
 * Shows a small tool window with helper actions for the current kozijn session. The actions save
 * geometry, icons or a matrix export to files, open the series and session info dialogs, transform
 * one profile's geometry, and convert the kozijn to an abstract kozijn. When the form loads,
 * InitTools fills the list with the actions that suit the session's current view and kozijn. The
 * Uitvoeren button compares the selected text with the same constants and calls the matching
 * helper. Most save actions ask for a target path through OpslaanBestand and write nothing when
 * the dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelroRix;
using DhGeometrie;
using DBBCommonUI;
using System.Drawing;
using System.Xml;

namespace TelroRixUI
{
    public class FormHulp : Form
    {
        #region constantes
        /// <summary>
        /// Each constant is both the text shown in the list and a case label in
        /// btn_uitvoeren_Click, so changing a value changes what users see and still dispatches
        /// correctly; the values must stay distinct for the switch to compile.
        /// </summary>
        private const string OPSLAAN_GEO_3D = "Geometrie opslaan - 3D";
        private const string OPSLAAN_GEO_2D5 = "Geometrie opslaan - 2D5";
        private const string OPSLAAN_GEO_COMPLEET = "Geometrie opslaan - Compleet";
        private const string INFO_SERIE = "Serie informatie";
        private const string INFO_SESSIE = "Sessie informatie";
        private const string LIC_SERIES = "Serie configuratie bestand";
        private const string EXPORT_MATRIX = "Matrix export bestand";
        private const string OPSLAAN_ICO_2D = "Icoon opslaan - 2D";
        private const string OPSLAAN_ICO_3D = "Icoon opslaan - 3D";
        private const string TRANS_GEO = "Transformeer geometrie";
        private const string ABSTRACT_KOZIJN = "Naar Abstract kozijn converteren";
        private const string OPSLAAN_TOCHT = "Geometrie tochtprofielen opslaan";
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private ListBox listBox1;
        private DBBTextButton btn_uitvoeren;
        #endregion

        #region Constructors
        public FormHulp()
        {
            InitializeComponent();
        } 
        #endregion

        #region Privates
        private void ConverteerNaarAbstractKozijn()
        {
            DhKozijn.ConverteerNaarAbstract(null);
        }
        /// <summary>
        /// Adds items in a fixed order, reading flags from the session's current view.
        /// Heeft3DBewerkt enables both the edited 3D save and the tochtprofiel save. The icon,
        /// matrix and abstract-kozijn items appear only when a Kozijn exists, so their handlers can
        /// dereference Kozijn. The licence item needs DebugOpties. The info and transform items are
        /// always added.
        /// </summary>
        private void InitTools()
        {
            if (DhKozijnSessieFactory.Huidig().Aanzicht.Heeft3D)
            {
                listBox1.Items.Add(OPSLAAN_GEO_2D5);
            }
            if (DhKozijnSessieFactory.Huidig().Aanzicht.Heeft3DBewerkt)
            {
                listBox1.Items.Add(OPSLAAN_GEO_3D);
            }
            if (DhKozijnSessieFactory.Huidig().Aanzicht.Heeft3DBewerkt)
            {
                listBox1.Items.Add(OPSLAAN_TOCHT);
            }
            if (DhKozijnSessieFactory.Huidig().Aanzicht.HeeftGeometrieCompleet)
            {
                listBox1.Items.Add(OPSLAAN_GEO_COMPLEET);
            }
            listBox1.Items.Add(INFO_SERIE);
            listBox1.Items.Add(INFO_SESSIE);
            if (DhKozijnWzKern.DebugOpties)
            {
                listBox1.Items.Add(LIC_SERIES);
            }
            if (DhKozijnSessieFactory.Huidig().Kozijn != null)
            {
                listBox1.Items.Add(EXPORT_MATRIX);
            }
            if (DhKozijnSessieFactory.Huidig().Kozijn != null)
            {
                listBox1.Items.Add(OPSLAAN_ICO_2D);
            }
            if (DhKozijnSessieFactory.Huidig().Kozijn != null)
            {
                listBox1.Items.Add(OPSLAAN_ICO_3D);
            }
            if (DhKozijnSessieFactory.Huidig().Kozijn != null)
            {
                listBox1.Items.Add(ABSTRACT_KOZIJN);
            }
            listBox1.Items.Add(TRANS_GEO);
        }
        /// <summary>
        /// The geometry is written only after the dialog returns OK, so cancelling leaves the disk
        /// untouched.
        /// </summary>
        private void OpslaanGeometrie(DhGeGeometrie geo)
        {
            string bestand = string.Empty;
            if (OpslaanBestand("Geometrie bestanden (*.dhg)|*.dhg", out bestand))
            {
                geo.Write(bestand);
            }
        }
        /// <summary>
        /// Unwraps the kozijn geometry wrapper and saves its inner DhGeGeometrie through the
        /// overload above.
        /// </summary>
        private void OpslaanGeometrie(DhKozijnGeometrie geo)
        {
            this.OpslaanGeometrie(geo.Geometrie);
        }

        /// <summary>
        /// Collects the edited 3D geometry of every tochtprofiel in every vulling of the current
        /// view and skips profiles whose geometry is null. For example, vullingen with 2 and 1
        /// tochtprofielen, one of them without geometry, give 2 geometries merged into one file. If
        /// nothing is collected, a warning is shown and no dialog opens.
        /// </summary>
        private void OpslaanTochtGeometrie()
        {
            List<DhGeGeometrie> gegeos = new List<DhGeGeometrie>();
            foreach (DhKozijnVullingPlaatsing vult in DhKozijnSessieFactory.Huidig().Aanzicht.Vullingen)
            {
                foreach(DhKozijnProfielTochtPlaatsing tocht in vult.Tochtprofielen)
                {
                    var geo = tocht.Geometrie3DBewerkt;
                    if (geo != null)
                    {
                        gegeos.Add(geo);
                    }
                }
            }
            if (gegeos.Count > 0)
            {
                var gef = DhKozijnGeometrieHelper.GeometrieSamenVoegen(gegeos);
                this.OpslaanGeometrie(gef);
                return;
            }
            DhKozijnWzKern.ToonMelding("Er zijn geen tochtprofielen gevonden in het huidige aanzicht.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /// <summary>
        /// On OK this returns true with the chosen path; otherwise it returns false with a null
        /// path, so callers must check the result before using bestand.
        /// </summary>
        private bool OpslaanBestand(string filter, out string bestand)
        {
            SaveFileDialog save = new SaveFileDialog();
            save.FileName = string.Empty;
            save.Filter = filter;
            save.Title = "Bestand opslaan";
            if (save.ShowDialog() == DialogResult.OK)
            {
                bestand = save.FileName;
                return true;
            }
            else
            {
                bestand = null;
                return false;
            }
        }
        /// <summary>
        /// XmlMatrixWrite returns null when the export fails. In that case the message appends the
        /// description of the session's last recorded error instead of opening a dialog. Cancelling
        /// the dialog after a successful build discards the document.
        /// </summary>
        private void OpslaanMatrix()
        {
            var doc = DhKozijnSessieFactory.Huidig().Kozijn.XmlMatrixWrite();
            if (doc != null)
            {
                SaveFileDialog save = new SaveFileDialog();
                save.Filter = "Xml documenten (*.xml)|*.xml";
                save.Title = "Matrix export bestand aanmaken";
                if (save.ShowDialog(this) == DialogResult.OK)
                {
                    doc.Save(save.FileName);
                }
            }
            else
            {
                DhKozijnWzKern.ToonMelding("Er is een fout opgetreden bij het maken van het export bestand." + Environment.NewLine + DhKozijnSessieFactory.Huidig().Errors.LastError.Omschrijving, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        private void OpslaanIcon2D()
        {
            this.OpslaanAfbeelding(DhKozijnSessieFactory.Huidig().Kozijn.Icon2D);
        }
        private void OpslaanIcon3D()
        {
            this.OpslaanAfbeelding(DhKozijnSessieFactory.Huidig().Kozijn.Icon3D);
        }
        /// <summary>
        /// The filter only offers the .png extension; the bitmap is written with Bitmap.Save using
        /// just the chosen file name.
        /// </summary>
        private void OpslaanAfbeelding(Bitmap afbeelding)
        {
            string bestand = string.Empty;
            if (OpslaanBestand("Afbeelding (*.png)|*.png", out bestand))
            {
                afbeelding.Save(bestand);
            }
        }
        /// <summary>
        /// Picks the first profile of the active series whose Naam contains the fixed text
        /// "770722". When no profile matches, the method returns without any message.
        /// </summary>
        private void TransformeerGeometrie()
        {
            var profiel = DhKozijnSessieFactory.Huidig().ActieveSerie.Kozijnprofielen.FirstOrDefault(a => a.Naam.Contains("770722"));
            if (profiel != null)
            {
                var save = new SaveFileDialog();
                save.FileName = string.Empty;
                save.Filter = "Geometrie bestanden (*.dhg)|*.dhg";
                save.Title = "Selecteer doelbestand";
                if (save.ShowDialog(this) == DialogResult.OK)
                {
                    // Works on a copy so the profile in the active series keeps its own geometry.
                    DhGeGeometrie geocopy = profiel.Geometrie.Copy() as DhGeGeometrie;

                    DhGeTransformatie trans = new DhGeTransformatie();
                    trans.SpiegelY(0);
                    // Replaces each model with the SplitsPlat result of its first placement before
                    // applying the transformation, so the transformation acts on the split model
                    // that is then written.
                    geocopy.Model2D5 = (geocopy.Model2D5[0] as DhGeModelPlaatsing).SplitsPlat() as DhGe3DModel;
                    geocopy.Model2D5.Transformeer(trans);

                    geocopy.Model3D = (geocopy.Model3D[0] as DhGeModelPlaatsing).SplitsPlat() as DhGe3DModel;
                    geocopy.Model3D.Transformeer(trans);

                    geocopy.Write(save.FileName);
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The list is built once at load time, so it reflects the session as it was when the form
        /// opened.
        /// </summary>
        private void FormHulp_Load(object sender, EventArgs e)
        {
            this.InitTools();
        }
        /// <summary>
        /// Does nothing when no item is selected. A selected text that matches no case is ignored.
        /// The info and licence forms open modally with this form as owner.
        /// </summary>
        private void btn_uitvoeren_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedItem != null)
            {
                var id = listBox1.SelectedItem.ToString();
                switch (id)
                {
                    case OPSLAAN_GEO_2D5:
                        this.OpslaanGeometrie(DhKozijnSessieFactory.Huidig().Aanzicht.Geometrie3D);
                        break;
                    case OPSLAAN_GEO_3D:
                        this.OpslaanGeometrie(DhKozijnSessieFactory.Huidig().Aanzicht.Geometrie3DBewerkt);
                        break;
                    case OPSLAAN_GEO_COMPLEET:
                        this.OpslaanGeometrie(DhKozijnSessieFactory.Huidig().Aanzicht.GeometrieCompleet);
                        break;
                    case INFO_SERIE:
                        FormSerieInfo serieFrm = new FormSerieInfo();
                        serieFrm.ShowDialog(this);
                        break;
                    case INFO_SESSIE:
                        FormSessieInfo sessieFrm = new FormSessieInfo();
                        sessieFrm.ShowDialog(this);
                        break;
                    case LIC_SERIES:
                        FormSerieLicentie frm = new FormSerieLicentie();
                        frm.ShowDialog(this);
                        break;
                    case EXPORT_MATRIX:
                        this.OpslaanMatrix();
                        break;
                    case OPSLAAN_ICO_2D:
                        this.OpslaanIcon2D();
                        break;
                    case OPSLAAN_ICO_3D:
                        this.OpslaanIcon3D();
                        break;
                    case TRANS_GEO:
                        this.TransformeerGeometrie();
                        break;
                    case ABSTRACT_KOZIJN:
                        this.ConverteerNaarAbstractKozijn();
                        break;
                    case OPSLAAN_TOCHT:
                        this.OpslaanTochtGeometrie();
                        break;
                }
            }
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Wires the button Click and the form Load handlers; the list is filled only through this
        /// Load hookup.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new ListBox();
            this.btn_uitvoeren = new DBBTextButton();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new Point(8, 8);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(264, 212);
            this.listBox1.TabIndex = 0;
            // 
            // btn_uitvoeren
            // 
            this.btn_uitvoeren.Location = new Point(200, 224);
            this.btn_uitvoeren.Name = "btn_uitvoeren";
            this.btn_uitvoeren.Size = new Size(75, 23);
            this.btn_uitvoeren.TabIndex = 1;
            this.btn_uitvoeren.Text = "Uitvoeren";
            this.btn_uitvoeren.UseVisualStyleBackColor = true;
            this.btn_uitvoeren.Click += new EventHandler(this.btn_uitvoeren_Click);
            // 
            // FormHulp
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(284, 254);
            this.Controls.Add(this.btn_uitvoeren);
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormHulp";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Hulp tools";
            this.Load += new EventHandler(this.FormHulp_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
