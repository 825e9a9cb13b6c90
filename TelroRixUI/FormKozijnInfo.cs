/*
 * Edits the current kozijn's mark code, mark prefix, name and inside/outside type, and shows its
 * rounded width, height, perimeter and area. On load the fields are filled from the session. The
 * stored mark is used when it is present and valid; otherwise a new one comes from
 * BepaalKozijnMerk. Leaving the mark field checks that the mark is unique and sets mIsValid. OK
 * writes the values back only while mIsValid holds. ForceerKozijnmerk opens the dialog when the
 * kozijn has no mark and reports whether the user confirmed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelroRix;
using DBBCommonUI;

namespace TelroRixUI
{
    public class FormKozijnInfo : System.Windows.Forms.Form
    {
        #region Controls
        private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox edit_merk;
        private Label label2;
        private TextBox edit_naam;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label lbl_breedte;
        private Label lbl_hoogte;
        private Label lbl_omtrek;
        private Label lbl_oppervlakte;
        private DBBTextButton btn_ok;
        private DBBTextButton btn_annuleren;
        private ToolTip toolTip1;
        private PictureBox pict_naam;
        private RadioButton radBuitenkozijn;
        private RadioButton radBinnenkozijn;
        private Panel panel1;
        private Label label7;
        private TextBox edit_voorvoegsel;
        private Label label8;
        #endregion

        #region Constructors
        public FormKozijnInfo()
        {
            InitializeComponent();
        }
        #endregion

        #region Privates
        /// <summary>
        /// Starts true. Each Leave of the mark field resets it to true and sets it to false only
        /// for a duplicate mark. While it is false, OK does nothing.
        /// </summary>
        private bool mIsValid = true;
        #endregion

        #region Events
        /// <summary>
        /// Besides updating the kozijn, this stores the prefix in the user settings so it becomes
        /// the fallback for the next kozijn. btn_ok has DialogResult.None, so the form closes only
        /// through this method. It closes with OK even when there is no kozijn.
        /// </summary>
        private void btn_ok_Click(object sender, EventArgs e)
        {
            if (mIsValid)
            {
                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                if (sessie.Kozijn != null)
                {
                    sessie.Kozijn.MerkCode = edit_merk.Text;
                    sessie.Kozijn.MerkVoorvoegsel = edit_voorvoegsel.Text;
                    sessie.Kozijn.Naam = edit_naam.Text;
                    sessie.Kozijn.IsBuitenkozijn = radBuitenkozijn.Checked;
                    sessie.GebruikerInstellingen.MerkVoorvoegsel = edit_voorvoegsel.Text;
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        private void btn_annuleren_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Creates or fetches the project model first when the project is not active. The fields
        /// are filled only when a Kozijn exists.
        /// </summary>
        private void FormKozijnInfo_Load(object sender, EventArgs e)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            this.pict_naam.Image = TelroRixUI.Properties.Resources.Informatie;
            if (!sessie.Project.IsActief)
            {
                DhKozijnWzKern.GeefOfMaakProjectModel();
            }
            if (sessie.Kozijn != null)
            {
                edit_voorvoegsel.Text = sessie.Kozijn.MerkVoorvoegsel;
                // An empty prefix on the kozijn falls back to the prefix saved in the user
                // settings.
                if (string.IsNullOrEmpty(edit_voorvoegsel.Text))
                {
                    edit_voorvoegsel.Text = sessie.GebruikerInstellingen.MerkVoorvoegsel;
                }
                if (sessie.Kozijn.HeeftKozijnmerk && sessie.Kozijn.IsKozijnMerkGeldig == true)
                {
                    edit_merk.Text = sessie.Kozijn.KozijnMerk;
                }
                else
                {
                    edit_merk.Text = DhKozijn.BepaalKozijnMerk();
                }
                radBinnenkozijn.Checked = !sessie.Kozijn.IsBuitenkozijn;
                radBuitenkozijn.Checked = sessie.Kozijn.IsBuitenkozijn;
                edit_naam.Text = sessie.Kozijn.Naam;
                // Length values get an " mm" suffix; the area is rounded to 2 decimals with " m2".
                lbl_breedte.Text = sessie.Kozijn.Breedte.Afronden() + " mm";
                lbl_hoogte.Text = sessie.Kozijn.Hoogte.Afronden() + " mm";
                lbl_omtrek.Text = sessie.Kozijn.Omtrek.Afronden() + " mm";
                lbl_oppervlakte.Text = sessie.Kozijn.Oppervlakte.Afronden(2) + " m2";
                // Selects the mark text so that typing replaces it at once.
                edit_merk.SelectAll();
            }
        }
        /// <summary>
        /// An empty mark is replaced by a generated one and counts as valid. A mark that already
        /// exists shows a warning, returns focus to the field and blocks OK.
        /// </summary>
        private void edit_merk_Leave(object sender, EventArgs e)
        {
            mIsValid = true;
            if (string.IsNullOrEmpty(edit_merk.Text))
            {
                edit_merk.Text = DhKozijn.BepaalKozijnMerk();
            }
            else
            {
                if (DhKozijn.BestaatKozijnMerk(edit_merk.Text))
                {
                    DhKozijnWzKern.ToonMelding("Het kozijnmerk " + edit_merk.Text + " wordt al gebruikt. Kies een ander kozijnmerk.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    edit_merk.Focus();
                    mIsValid = false;
                }
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Needs a current Kozijn. Returns true when the kozijn already has a mark or the user
        /// confirms with OK, and false when the dialog is cancelled or closed.
        /// </summary>
        internal static bool ForceerKozijnmerk()
        {
            bool reaction = true;
            if (!DhKozijnSessieFactory.Huidig().Kozijn.HeeftKozijnmerk)
            {
                FormKozijnInfo info = new FormKozijnInfo();
                if (info.ShowDialog() != DialogResult.OK)
                {
                    reaction = false;
                }
            }
            return reaction;
        }
        #endregion

        /// <summary>
        /// Moving focus to the name field first triggers edit_merk_Leave, so the mark is validated
        /// before the OK logic reads mIsValid.
        /// </summary>
        private void edit_merk_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.edit_naam.Focus();
                this.btn_ok_Click(sender, e);
            }
        }

        /// <summary>
        /// Submits directly; mIsValid comes from the last time the mark field lost focus.
        /// </summary>
        private void edit_naam_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.btn_ok_Click(sender, e);
            }
        }

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            this.edit_merk = new TextBox();
            this.label2 = new Label();
            this.edit_naam = new TextBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.lbl_breedte = new Label();
            this.lbl_hoogte = new Label();
            this.lbl_omtrek = new Label();
            this.lbl_oppervlakte = new Label();
            this.pict_naam = new PictureBox();
            this.toolTip1 = new ToolTip(this.components);
            this.radBuitenkozijn = new RadioButton();
            this.radBinnenkozijn = new RadioButton();
            this.panel1 = new Panel();
            this.label7 = new Label();
            this.edit_voorvoegsel = new TextBox();
            this.label8 = new Label();
            this.btn_annuleren = new DBBTextButton();
            this.btn_ok = new DBBTextButton();
            ((System.ComponentModel.ISupportInitialize)(this.pict_naam)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 32);
            this.label1.Name = "label1";
            this.label1.Size = new Size(58, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Kozijnmerk";
            // 
            // edit_merk
            // 
            this.edit_merk.Location = new Point(80, 32);
            this.edit_merk.Name = "edit_merk";
            this.edit_merk.Size = new Size(136, 20);
            this.edit_merk.TabIndex = 0;
            this.edit_merk.KeyUp += new KeyEventHandler(this.edit_merk_KeyUp);
            this.edit_merk.Leave += new EventHandler(this.edit_merk_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(8, 56);
            this.label2.Name = "label2";
            this.label2.Size = new Size(35, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Naam";
            // 
            // edit_naam
            // 
            this.edit_naam.Location = new Point(80, 56);
            this.edit_naam.Name = "edit_naam";
            this.edit_naam.Size = new Size(136, 20);
            this.edit_naam.TabIndex = 1;
            this.edit_naam.KeyUp += new KeyEventHandler(this.edit_naam_KeyUp);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(8, 136);
            this.label3.Name = "label3";
            this.label3.Size = new Size(44, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Breedte";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(8, 160);
            this.label4.Name = "label4";
            this.label4.Size = new Size(42, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Hoogte";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(8, 184);
            this.label5.Name = "label5";
            this.label5.Size = new Size(41, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Omtrek";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(8, 208);
            this.label6.Name = "label6";
            this.label6.Size = new Size(65, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Oppervlakte";
            // 
            // lbl_breedte
            // 
            this.lbl_breedte.AutoSize = true;
            this.lbl_breedte.Location = new Point(80, 136);
            this.lbl_breedte.Name = "lbl_breedte";
            this.lbl_breedte.Size = new Size(16, 13);
            this.lbl_breedte.TabIndex = 0;
            this.lbl_breedte.Text = "...";
            // 
            // lbl_hoogte
            // 
            this.lbl_hoogte.AutoSize = true;
            this.lbl_hoogte.Location = new Point(80, 160);
            this.lbl_hoogte.Name = "lbl_hoogte";
            this.lbl_hoogte.Size = new Size(16, 13);
            this.lbl_hoogte.TabIndex = 0;
            this.lbl_hoogte.Text = "...";
            // 
            // lbl_omtrek
            // 
            this.lbl_omtrek.AutoSize = true;
            this.lbl_omtrek.Location = new Point(80, 184);
            this.lbl_omtrek.Name = "lbl_omtrek";
            this.lbl_omtrek.Size = new Size(16, 13);
            this.lbl_omtrek.TabIndex = 0;
            this.lbl_omtrek.Text = "...";
            // 
            // lbl_oppervlakte
            // 
            this.lbl_oppervlakte.AutoSize = true;
            this.lbl_oppervlakte.Location = new Point(80, 208);
            this.lbl_oppervlakte.Name = "lbl_oppervlakte";
            this.lbl_oppervlakte.Size = new Size(16, 13);
            this.lbl_oppervlakte.TabIndex = 0;
            this.lbl_oppervlakte.Text = "...";
            // 
            // pict_naam
            // 
            this.pict_naam.Location = new Point(220, 58);
            this.pict_naam.Name = "pict_naam";
            this.pict_naam.Size = new Size(16, 16);
            this.pict_naam.TabIndex = 4;
            this.pict_naam.TabStop = false;
            this.toolTip1.SetToolTip(this.pict_naam, "Naam van het kozijn. Bijvoorbeeld: keukenraam, achterpui.");
            // 
            // radBuitenkozijn
            // 
            this.radBuitenkozijn.AutoSize = true;
            this.radBuitenkozijn.Location = new Point(0, 24);
            this.radBuitenkozijn.Name = "radBuitenkozijn";
            this.radBuitenkozijn.Size = new Size(82, 17);
            this.radBuitenkozijn.TabIndex = 0;
            this.radBuitenkozijn.TabStop = true;
            this.radBuitenkozijn.Text = "Buitenkozijn";
            this.radBuitenkozijn.UseVisualStyleBackColor = true;
            // 
            // radBinnenkozijn
            // 
            this.radBinnenkozijn.AutoSize = true;
            this.radBinnenkozijn.Location = new Point(0, 0);
            this.radBinnenkozijn.Name = "radBinnenkozijn";
            this.radBinnenkozijn.Size = new Size(85, 17);
            this.radBinnenkozijn.TabIndex = 0;
            this.radBinnenkozijn.TabStop = true;
            this.radBinnenkozijn.Text = "Binnenkozijn";
            this.radBinnenkozijn.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radBinnenkozijn);
            this.panel1.Controls.Add(this.radBuitenkozijn);
            this.panel1.Location = new Point(80, 80);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(136, 48);
            this.panel1.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(8, 80);
            this.label7.Name = "label7";
            this.label7.Size = new Size(32, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Soort";
            // 
            // edit_voorvoegsel
            // 
            this.edit_voorvoegsel.Location = new Point(80, 8);
            this.edit_voorvoegsel.Name = "edit_voorvoegsel";
            this.edit_voorvoegsel.Size = new Size(136, 20);
            this.edit_voorvoegsel.TabIndex = 7;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(8, 8);
            this.label8.Name = "label8";
            this.label8.Size = new Size(66, 13);
            this.label8.TabIndex = 6;
            this.label8.Text = "Voorvoegsel";
            // 
            // btn_annuleren
            // 
            this.btn_annuleren.DialogResult = DialogResult.Cancel;
            this.btn_annuleren.Location = new Point(160, 240);
            this.btn_annuleren.Name = "btn_annuleren";
            this.btn_annuleren.Size = new Size(75, 23);
            this.btn_annuleren.TabIndex = 3;
            this.btn_annuleren.Text = "Annuleren";
            this.btn_annuleren.UseVisualStyleBackColor = true;
            this.btn_annuleren.Click += new EventHandler(this.btn_annuleren_Click);
            // 
            // btn_ok
            // 
            this.btn_ok.DialogResult = DialogResult.None;
            this.btn_ok.Location = new Point(80, 240);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new Size(75, 23);
            this.btn_ok.TabIndex = 2;
            this.btn_ok.Text = "OK";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new EventHandler(this.btn_ok_Click);
            // 
            // FormKozijnInfo
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(242, 273);
            this.Controls.Add(this.edit_voorvoegsel);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pict_naam);
            this.Controls.Add(this.btn_annuleren);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.lbl_oppervlakte);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lbl_omtrek);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lbl_hoogte);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lbl_breedte);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.edit_naam);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.edit_merk);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormKozijnInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Kozijn informatie";
            this.Load += new EventHandler(this.FormKozijnInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pict_naam)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
