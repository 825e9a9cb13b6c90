namespace SelriVo
{
    partial class BatchConverterForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnConvert = new System.Windows.Forms.Button();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnClose = new System.Windows.Forms.Button();
            this.txtFamiliesPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnBrowse2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnVisibility = new System.Windows.Forms.Button();
            this.cbCut = new System.Windows.Forms.CheckBox();
            this.cbLeftRight = new System.Windows.Forms.CheckBox();
            this.cbFrontBack = new System.Windows.Forms.CheckBox();
            this.cbPlanRCP = new System.Windows.Forms.CheckBox();
            this.cbFine = new System.Windows.Forms.CheckBox();
            this.cbMedium = new System.Windows.Forms.CheckBox();
            this.cbCoarse = new System.Windows.Forms.CheckBox();
            this.btnChkMaterial = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbGroups = new System.Windows.Forms.CheckBox();
            this.cbProfilefamily = new System.Windows.Forms.CheckBox();
            this.cbMateriaal = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtSegPrec = new System.Windows.Forms.TextBox();
            this.rbSegPrecVerwijderen = new System.Windows.Forms.RadioButton();
            this.rbSegPrecToevoegen = new System.Windows.Forms.RadioButton();
            this.btnSegPrecOk = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(19, 467);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(427, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 448);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Voortgang";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Input pad";
            // 
            // btnConvert
            // 
            this.btnConvert.Location = new System.Drawing.Point(290, 511);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(75, 23);
            this.btnConvert.TabIndex = 3;
            this.btnConvert.Text = "Converteer";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // txtPath
            // 
            this.txtPath.Location = new System.Drawing.Point(7, 40);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(346, 20);
            this.txtPath.TabIndex = 4;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(359, 38);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 5;
            this.btnBrowse.Text = "Bladeren";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(371, 511);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Sluiten";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // txtFamiliesPath
            // 
            this.txtFamiliesPath.Location = new System.Drawing.Point(7, 82);
            this.txtFamiliesPath.Name = "txtFamiliesPath";
            this.txtFamiliesPath.Size = new System.Drawing.Size(346, 20);
            this.txtFamiliesPath.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Output pad";
            // 
            // btnBrowse2
            // 
            this.btnBrowse2.Location = new System.Drawing.Point(359, 80);
            this.btnBrowse2.Name = "btnBrowse2";
            this.btnBrowse2.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse2.TabIndex = 9;
            this.btnBrowse2.Text = "Bladeren";
            this.btnBrowse2.UseVisualStyleBackColor = true;
            this.btnBrowse2.Click += new System.EventHandler(this.btnBrowse2_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnVisibility);
            this.groupBox1.Controls.Add(this.cbCut);
            this.groupBox1.Controls.Add(this.cbLeftRight);
            this.groupBox1.Controls.Add(this.cbFrontBack);
            this.groupBox1.Controls.Add(this.cbPlanRCP);
            this.groupBox1.Controls.Add(this.cbFine);
            this.groupBox1.Controls.Add(this.cbMedium);
            this.groupBox1.Controls.Add(this.cbCoarse);
            this.groupBox1.Location = new System.Drawing.Point(12, 135);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(440, 122);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Visibilty";
            // 
            // btnVisibility
            // 
            this.btnVisibility.Location = new System.Drawing.Point(359, 88);
            this.btnVisibility.Name = "btnVisibility";
            this.btnVisibility.Size = new System.Drawing.Size(75, 23);
            this.btnVisibility.TabIndex = 7;
            this.btnVisibility.Text = "Zet visibility";
            this.btnVisibility.UseVisualStyleBackColor = true;
            this.btnVisibility.Click += new System.EventHandler(this.btnVisibility_Click);
            // 
            // cbCut
            // 
            this.cbCut.AutoSize = true;
            this.cbCut.Checked = true;
            this.cbCut.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCut.Location = new System.Drawing.Point(198, 92);
            this.cbCut.Name = "cbCut";
            this.cbCut.Size = new System.Drawing.Size(73, 17);
            this.cbCut.TabIndex = 6;
            this.cbCut.Text = "When cut";
            this.cbCut.UseVisualStyleBackColor = true;
            // 
            // cbLeftRight
            // 
            this.cbLeftRight.AutoSize = true;
            this.cbLeftRight.Checked = true;
            this.cbLeftRight.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLeftRight.Location = new System.Drawing.Point(198, 68);
            this.cbLeftRight.Name = "cbLeftRight";
            this.cbLeftRight.Size = new System.Drawing.Size(74, 17);
            this.cbLeftRight.TabIndex = 5;
            this.cbLeftRight.Text = "Left/Right";
            this.cbLeftRight.UseVisualStyleBackColor = true;
            // 
            // cbFrontBack
            // 
            this.cbFrontBack.AutoSize = true;
            this.cbFrontBack.Checked = true;
            this.cbFrontBack.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFrontBack.Location = new System.Drawing.Point(198, 44);
            this.cbFrontBack.Name = "cbFrontBack";
            this.cbFrontBack.Size = new System.Drawing.Size(80, 17);
            this.cbFrontBack.TabIndex = 4;
            this.cbFrontBack.Text = "Front/Back";
            this.cbFrontBack.UseVisualStyleBackColor = true;
            // 
            // cbPlanRCP
            // 
            this.cbPlanRCP.AutoSize = true;
            this.cbPlanRCP.Checked = true;
            this.cbPlanRCP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPlanRCP.Location = new System.Drawing.Point(198, 20);
            this.cbPlanRCP.Name = "cbPlanRCP";
            this.cbPlanRCP.Size = new System.Drawing.Size(74, 17);
            this.cbPlanRCP.TabIndex = 3;
            this.cbPlanRCP.Text = "Plan/RCP";
            this.cbPlanRCP.UseVisualStyleBackColor = true;
            // 
            // cbFine
            // 
            this.cbFine.AutoSize = true;
            this.cbFine.Checked = true;
            this.cbFine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFine.Location = new System.Drawing.Point(7, 68);
            this.cbFine.Name = "cbFine";
            this.cbFine.Size = new System.Drawing.Size(46, 17);
            this.cbFine.TabIndex = 2;
            this.cbFine.Text = "Fine";
            this.cbFine.UseVisualStyleBackColor = true;
            // 
            // cbMedium
            // 
            this.cbMedium.AutoSize = true;
            this.cbMedium.Checked = true;
            this.cbMedium.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMedium.Location = new System.Drawing.Point(7, 44);
            this.cbMedium.Name = "cbMedium";
            this.cbMedium.Size = new System.Drawing.Size(63, 17);
            this.cbMedium.TabIndex = 1;
            this.cbMedium.Text = "Medium";
            this.cbMedium.UseVisualStyleBackColor = true;
            // 
            // cbCoarse
            // 
            this.cbCoarse.AutoSize = true;
            this.cbCoarse.Checked = true;
            this.cbCoarse.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCoarse.Location = new System.Drawing.Point(7, 20);
            this.cbCoarse.Name = "cbCoarse";
            this.cbCoarse.Size = new System.Drawing.Size(59, 17);
            this.cbCoarse.TabIndex = 0;
            this.cbCoarse.Text = "Coarse";
            this.cbCoarse.UseVisualStyleBackColor = true;
            // 
            // btnChkMaterial
            // 
            this.btnChkMaterial.Location = new System.Drawing.Point(359, 62);
            this.btnChkMaterial.Name = "btnChkMaterial";
            this.btnChkMaterial.Size = new System.Drawing.Size(75, 23);
            this.btnChkMaterial.TabIndex = 11;
            this.btnChkMaterial.Text = "Zet Check";
            this.btnChkMaterial.UseVisualStyleBackColor = true;
            this.btnChkMaterial.Click += new System.EventHandler(this.btnChkMaterial_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbGroups);
            this.groupBox2.Controls.Add(this.cbProfilefamily);
            this.groupBox2.Controls.Add(this.cbMateriaal);
            this.groupBox2.Controls.Add(this.btnChkMaterial);
            this.groupBox2.Location = new System.Drawing.Point(12, 263);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(440, 94);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Families checken";
            // 
            // cbGroups
            // 
            this.cbGroups.AutoSize = true;
            this.cbGroups.Location = new System.Drawing.Point(7, 68);
            this.cbGroups.Name = "cbGroups";
            this.cbGroups.Size = new System.Drawing.Size(60, 17);
            this.cbGroups.TabIndex = 14;
            this.cbGroups.Text = "Groups";
            this.cbGroups.UseVisualStyleBackColor = true;
            // 
            // cbProfilefamily
            // 
            this.cbProfilefamily.AutoSize = true;
            this.cbProfilefamily.Location = new System.Drawing.Point(7, 44);
            this.cbProfilefamily.Name = "cbProfilefamily";
            this.cbProfilefamily.Size = new System.Drawing.Size(129, 17);
            this.cbProfilefamily.TabIndex = 13;
            this.cbProfilefamily.Text = "Profile family in sweep";
            this.cbProfilefamily.UseVisualStyleBackColor = true;
            // 
            // cbMateriaal
            // 
            this.cbMateriaal.AutoSize = true;
            this.cbMateriaal.Location = new System.Drawing.Point(7, 20);
            this.cbMateriaal.Name = "cbMateriaal";
            this.cbMateriaal.Size = new System.Drawing.Size(238, 17);
            this.cbMateriaal.TabIndex = 12;
            this.cbMateriaal.Text = "Onbepaald materiaal (Default of By Category)";
            this.cbMateriaal.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.txtSegPrec);
            this.groupBox3.Controls.Add(this.rbSegPrecVerwijderen);
            this.groupBox3.Controls.Add(this.rbSegPrecToevoegen);
            this.groupBox3.Controls.Add(this.btnSegPrecOk);
            this.groupBox3.Location = new System.Drawing.Point(12, 363);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(439, 72);
            this.groupBox3.TabIndex = 13;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Segmentatieprecisie parameter";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(194, 21);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Precisie";
            // 
            // txtSegPrec
            // 
            this.txtSegPrec.BackColor = System.Drawing.SystemColors.Window;
            this.txtSegPrec.Location = new System.Drawing.Point(244, 18);
            this.txtSegPrec.MaxLength = 8;
            this.txtSegPrec.Name = "txtSegPrec";
            this.txtSegPrec.Size = new System.Drawing.Size(59, 20);
            this.txtSegPrec.TabIndex = 3;
            this.txtSegPrec.Text = "1";
            this.txtSegPrec.TextChanged += new System.EventHandler(this.txtSegPrec_TextChanged);
            // 
            // rbSegPrecVerwijderen
            // 
            this.rbSegPrecVerwijderen.AutoSize = true;
            this.rbSegPrecVerwijderen.Location = new System.Drawing.Point(9, 43);
            this.rbSegPrecVerwijderen.Name = "rbSegPrecVerwijderen";
            this.rbSegPrecVerwijderen.Size = new System.Drawing.Size(80, 17);
            this.rbSegPrecVerwijderen.TabIndex = 2;
            this.rbSegPrecVerwijderen.TabStop = true;
            this.rbSegPrecVerwijderen.Text = "Verwijderen";
            this.rbSegPrecVerwijderen.UseVisualStyleBackColor = true;
            // 
            // rbSegPrecToevoegen
            // 
            this.rbSegPrecToevoegen.AutoSize = true;
            this.rbSegPrecToevoegen.Location = new System.Drawing.Point(9, 19);
            this.rbSegPrecToevoegen.Name = "rbSegPrecToevoegen";
            this.rbSegPrecToevoegen.Size = new System.Drawing.Size(124, 17);
            this.rbSegPrecToevoegen.TabIndex = 1;
            this.rbSegPrecToevoegen.TabStop = true;
            this.rbSegPrecToevoegen.Text = "Toevoegen/updaten";
            this.rbSegPrecToevoegen.UseVisualStyleBackColor = true;
            // 
            // btnSegPrecOk
            // 
            this.btnSegPrecOk.Location = new System.Drawing.Point(359, 40);
            this.btnSegPrecOk.Name = "btnSegPrecOk";
            this.btnSegPrecOk.Size = new System.Drawing.Size(75, 23);
            this.btnSegPrecOk.TabIndex = 0;
            this.btnSegPrecOk.Text = "Zet Param";
            this.btnSegPrecOk.UseVisualStyleBackColor = true;
            this.btnSegPrecOk.Click += new System.EventHandler(this.btnSegPrecOk_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtPath);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.btnBrowse);
            this.groupBox4.Controls.Add(this.btnBrowse2);
            this.groupBox4.Controls.Add(this.txtFamiliesPath);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Location = new System.Drawing.Point(12, 13);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(440, 116);
            this.groupBox4.TabIndex = 14;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "2,5D DHG(extrusies) naar RFA";
            // 
            // BatchConverterForm
            // 
            this.AcceptButton = this.btnConvert;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(464, 546);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchConverterForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BatchConverterForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatchConverterForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TextBox txtFamiliesPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnBrowse2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbLeftRight;
        private System.Windows.Forms.CheckBox cbFrontBack;
        private System.Windows.Forms.CheckBox cbPlanRCP;
        private System.Windows.Forms.CheckBox cbFine;
        private System.Windows.Forms.CheckBox cbMedium;
        private System.Windows.Forms.CheckBox cbCoarse;
        private System.Windows.Forms.CheckBox cbCut;
        private System.Windows.Forms.Button btnVisibility;
        private System.Windows.Forms.Button btnChkMaterial;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbGroups;
        private System.Windows.Forms.CheckBox cbProfilefamily;
        private System.Windows.Forms.CheckBox cbMateriaal;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnSegPrecOk;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtSegPrec;
        private System.Windows.Forms.RadioButton rbSegPrecVerwijderen;
        private System.Windows.Forms.RadioButton rbSegPrecToevoegen;
    }
}
