using RevitDBBImport.constants;
using Autodesk.Revit.DB;

namespace LanlaVo.Navigator.UI
{
    partial class RenameFamilyForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtbCurrentName;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtbCurrentName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnToonNLSfBCodeBoom = new System.Windows.Forms.Button();
            this.lvlContentLevrancier = new System.Windows.Forms.Label();
            this.txtbContentLeverancier = new System.Windows.Forms.TextBox();
            this.lblFabrikant = new System.Windows.Forms.Label();
            this.txtbFabrikant = new System.Windows.Forms.TextBox();
            this.txtboxNLSfB = new System.Windows.Forms.TextBox();
            this.comboboxNLSfB = new System.Windows.Forms.ComboBox();
            this.lblNLSfB = new System.Windows.Forms.Label();
            this.lblNieuweNaam = new System.Windows.Forms.Label();
            this.txtbNewName = new System.Windows.Forms.TextBox();
            this.lblOmschrijving = new System.Windows.Forms.Label();
            this.txtbOmschrijving = new System.Windows.Forms.TextBox();
            this.lblWarning = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(575, 209);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Annuleren";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(494, 209);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(32, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Huidige naam";
            // 
            // txtbCurrentName
            // 
            this.txtbCurrentName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtbCurrentName.Enabled = false;
            this.txtbCurrentName.Location = new System.Drawing.Point(136, 12);
            this.txtbCurrentName.Name = "txtbCurrentName";
            this.txtbCurrentName.Size = new System.Drawing.Size(508, 20);
            this.txtbCurrentName.TabIndex = 6;
            this.txtbCurrentName.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btnToonNLSfBCodeBoom);
            this.groupBox1.Controls.Add(this.lvlContentLevrancier);
            this.groupBox1.Controls.Add(this.txtbContentLeverancier);
            this.groupBox1.Controls.Add(this.lblFabrikant);
            this.groupBox1.Controls.Add(this.txtbFabrikant);
            this.groupBox1.Controls.Add(this.txtboxNLSfB);
            this.groupBox1.Controls.Add(this.comboboxNLSfB);
            this.groupBox1.Controls.Add(this.lblNLSfB);
            this.groupBox1.Controls.Add(this.lblNieuweNaam);
            this.groupBox1.Controls.Add(this.txtbNewName);
            this.groupBox1.Controls.Add(this.lblOmschrijving);
            this.groupBox1.Controls.Add(this.txtbOmschrijving);
            this.groupBox1.Location = new System.Drawing.Point(15, 48);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(635, 155);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Nieuwe naam volgens NLRS";
            // 
            // btnToonNLSfBCodeBoom
            // 
            this.btnToonNLSfBCodeBoom.Location = new System.Drawing.Point(451, 45);
            this.btnToonNLSfBCodeBoom.Name = "btnToonNLSfBCodeBoom";
            this.btnToonNLSfBCodeBoom.Size = new System.Drawing.Size(33, 21);
            this.btnToonNLSfBCodeBoom.TabIndex = 3;
            this.btnToonNLSfBCodeBoom.Text = "...";
            this.btnToonNLSfBCodeBoom.UseVisualStyleBackColor = true;
            this.btnToonNLSfBCodeBoom.Click += new System.EventHandler(this.btnToonNLSfBCodeBoom_Click);
            // 
            // lvlContentLevrancier
            // 
            this.lvlContentLevrancier.AutoSize = true;
            this.lvlContentLevrancier.Location = new System.Drawing.Point(17, 101);
            this.lvlContentLevrancier.Name = "lvlContentLevrancier";
            this.lvlContentLevrancier.Size = new System.Drawing.Size(99, 13);
            this.lvlContentLevrancier.TabIndex = 26;
            this.lvlContentLevrancier.Text = "Content leverancier";
            this.lvlContentLevrancier.Visible = false;
            // 
            // txtbContentLeverancier
            // 
            this.txtbContentLeverancier.Enabled = false;
            this.txtbContentLeverancier.Location = new System.Drawing.Point(141, 98);
            this.txtbContentLeverancier.Name = "txtbContentLeverancier";
            this.txtbContentLeverancier.Size = new System.Drawing.Size(343, 20);
            this.txtbContentLeverancier.TabIndex = 5;
            this.txtbContentLeverancier.Visible = false;
            this.txtbContentLeverancier.TextChanged += new System.EventHandler(this.txtbContentLeverancier_TextChanged);
            // 
            // lblFabrikant
            // 
            this.lblFabrikant.AutoSize = true;
            this.lblFabrikant.Location = new System.Drawing.Point(17, 75);
            this.lblFabrikant.Name = "lblFabrikant";
            this.lblFabrikant.Size = new System.Drawing.Size(51, 13);
            this.lblFabrikant.TabIndex = 24;
            this.lblFabrikant.Text = "Fabrikant";
            // 
            // txtbFabrikant
            // 
            this.txtbFabrikant.Enabled = false;
            this.txtbFabrikant.Location = new System.Drawing.Point(141, 72);
            this.txtbFabrikant.Name = "txtbFabrikant";
            this.txtbFabrikant.Size = new System.Drawing.Size(343, 20);
            this.txtbFabrikant.TabIndex = 4;
            this.txtbFabrikant.TextChanged += new System.EventHandler(this.txtbFabrikant_TextChanged);
            // 
            // txtboxNLSfB
            // 
            this.txtboxNLSfB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtboxNLSfB.Location = new System.Drawing.Point(490, 45);
            this.txtboxNLSfB.Name = "txtboxNLSfB";
            this.txtboxNLSfB.Size = new System.Drawing.Size(139, 20);
            this.txtboxNLSfB.TabIndex = 9;
            this.txtboxNLSfB.TabStop = false;
            this.txtboxNLSfB.Visible = false;
            this.txtboxNLSfB.TextChanged += new System.EventHandler(this.txtboxNLSfB_TextChanged);
            // 
            // comboboxNLSfB
            // 
            this.comboboxNLSfB.FormattingEnabled = true;
            this.comboboxNLSfB.Location = new System.Drawing.Point(141, 45);
            this.comboboxNLSfB.Name = "comboboxNLSfB";
            this.comboboxNLSfB.Size = new System.Drawing.Size(304, 21);
            this.comboboxNLSfB.TabIndex = 2;
            this.comboboxNLSfB.TextChanged += new System.EventHandler(this.comboboxNLSfB_TextChanged);
            // 
            // lblNLSfB
            // 
            this.lblNLSfB.AutoSize = true;
            this.lblNLSfB.Location = new System.Drawing.Point(17, 48);
            this.lblNLSfB.Name = "lblNLSfB";
            this.lblNLSfB.Size = new System.Drawing.Size(68, 13);
            this.lblNLSfB.TabIndex = 20;
            this.lblNLSfB.Text = "NL-SfB code";
            // 
            // lblNieuweNaam
            // 
            this.lblNieuweNaam.AutoSize = true;
            this.lblNieuweNaam.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNieuweNaam.Location = new System.Drawing.Point(17, 127);
            this.lblNieuweNaam.Name = "lblNieuweNaam";
            this.lblNieuweNaam.Size = new System.Drawing.Size(83, 13);
            this.lblNieuweNaam.TabIndex = 19;
            this.lblNieuweNaam.Text = "Nieuwe naam";
            // 
            // txtbNewName
            // 
            this.txtbNewName.Location = new System.Drawing.Point(121, 124);
            this.txtbNewName.Name = "txtbNewName";
            this.txtbNewName.Size = new System.Drawing.Size(508, 20);
            this.txtbNewName.TabIndex = 6;
            this.txtbNewName.TabStop = false;
            this.txtbNewName.TextChanged += new System.EventHandler(this.txtbNewName_TextChanged);
            // 
            // lblOmschrijving
            // 
            this.lblOmschrijving.AutoSize = true;
            this.lblOmschrijving.Location = new System.Drawing.Point(17, 22);
            this.lblOmschrijving.Name = "lblOmschrijving";
            this.lblOmschrijving.Size = new System.Drawing.Size(67, 13);
            this.lblOmschrijving.TabIndex = 17;
            this.lblOmschrijving.Text = "Omschrijving";
            // 
            // txtbOmschrijving
            // 
            this.txtbOmschrijving.Enabled = false;
            this.txtbOmschrijving.Location = new System.Drawing.Point(141, 19);
            this.txtbOmschrijving.Name = "txtbOmschrijving";
            this.txtbOmschrijving.Size = new System.Drawing.Size(488, 20);
            this.txtbOmschrijving.TabIndex = 1;
            this.txtbOmschrijving.TextChanged += new System.EventHandler(this.txtbOmschrijving_TextChanged);
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWarning.ForeColor = System.Drawing.Color.Red;
            this.lblWarning.Location = new System.Drawing.Point(32, 214);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(444, 23);
            this.lblWarning.TabIndex = 28;
            this.lblWarning.Text = "Waarschuwing";
            this.lblWarning.Visible = false;
            // 
            // RenameFamilyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 244);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtbCurrentName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameFamilyForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SOLRADEX Family naam wijzigen";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.RenameFamilyForm_HelpButtonClicked);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RenameFamilyForm_KeyPress);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblNieuweNaam;
        private System.Windows.Forms.TextBox txtbNewName;
        private System.Windows.Forms.Label lblOmschrijving;
        private System.Windows.Forms.TextBox txtbOmschrijving;
        private System.Windows.Forms.ComboBox comboboxNLSfB;
        private System.Windows.Forms.Label lblNLSfB;
        private System.Windows.Forms.TextBox txtboxNLSfB;
        private System.Windows.Forms.Label lblFabrikant;
        private System.Windows.Forms.TextBox txtbFabrikant;
        private System.Windows.Forms.Label lvlContentLevrancier;
        private System.Windows.Forms.TextBox txtbContentLeverancier;
        private System.Windows.Forms.Button btnToonNLSfBCodeBoom;
        private System.Windows.Forms.Label lblWarning;
    }
}
