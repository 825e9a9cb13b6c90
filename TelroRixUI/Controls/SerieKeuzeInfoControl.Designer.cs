namespace TelroRixUI.Controls {
    partial class SerieKeuzeInfoControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TelroRix.DhKozijnSjabloon mSjabloon;
        private bool mIsGeldig = true;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pictSjabloon = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.editBreedte = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.editHoogte = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.editMerk = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.editNaam = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radBuitenkozijn = new System.Windows.Forms.RadioButton();
            this.radBinnenkozijn = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.panValidatie = new System.Windows.Forms.Panel();
            this.lblValidatie = new System.Windows.Forms.Label();
            this.groepSubHeader2 = new TelroRixUI.Controls.GroepSubHeader(this.components);
            this.groepSubHeader1 = new TelroRixUI.Controls.GroepSubHeader(this.components);
            this.groepHeader5 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.groepHeader4 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.serieKeuzeFilterControl1 = new TelroRixUI.Controls.SerieKeuzeFilterControl();
            this.serieProfielVoorkeurControl1 = new TelroRixUI.Controls.SerieProfielVoorkeurControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictSjabloon)).BeginInit();
            this.panel1.SuspendLayout();
            this.panValidatie.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictSjabloon
            // 
            this.pictSjabloon.Location = new System.Drawing.Point(0, 24);
            this.pictSjabloon.Name = "pictSjabloon";
            this.pictSjabloon.Size = new System.Drawing.Size(144, 144);
            this.pictSjabloon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictSjabloon.TabIndex = 5;
            this.pictSjabloon.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 203);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Breedte";
            // 
            // editBreedte
            // 
            this.editBreedte.Location = new System.Drawing.Point(48, 200);
            this.editBreedte.Name = "editBreedte";
            this.editBreedte.Size = new System.Drawing.Size(48, 20);
            this.editBreedte.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 227);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Hoogte";
            // 
            // editHoogte
            // 
            this.editHoogte.Location = new System.Drawing.Point(48, 224);
            this.editHoogte.Name = "editHoogte";
            this.editHoogte.Size = new System.Drawing.Size(48, 20);
            this.editHoogte.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(104, 204);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(23, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "mm";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(104, 228);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "mm";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(0, 283);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Merk";
            // 
            // editMerk
            // 
            this.editMerk.Location = new System.Drawing.Point(48, 280);
            this.editMerk.Name = "editMerk";
            this.editMerk.Size = new System.Drawing.Size(88, 20);
            this.editMerk.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(0, 307);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(35, 13);
            this.label6.TabIndex = 6;
            this.label6.Text = "Naam";
            // 
            // editNaam
            // 
            this.editNaam.Location = new System.Drawing.Point(48, 304);
            this.editNaam.Name = "editNaam";
            this.editNaam.Size = new System.Drawing.Size(88, 20);
            this.editNaam.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radBuitenkozijn);
            this.panel1.Controls.Add(this.radBinnenkozijn);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Location = new System.Drawing.Point(0, 328);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(136, 48);
            this.panel1.TabIndex = 10;
            // 
            // radBuitenkozijn
            // 
            this.radBuitenkozijn.AutoSize = true;
            this.radBuitenkozijn.Location = new System.Drawing.Point(48, 24);
            this.radBuitenkozijn.Name = "radBuitenkozijn";
            this.radBuitenkozijn.Size = new System.Drawing.Size(82, 17);
            this.radBuitenkozijn.TabIndex = 5;
            this.radBuitenkozijn.TabStop = true;
            this.radBuitenkozijn.Text = "Buitenkozijn";
            this.radBuitenkozijn.UseVisualStyleBackColor = true;
            // 
            // radBinnenkozijn
            // 
            this.radBinnenkozijn.AutoSize = true;
            this.radBinnenkozijn.Location = new System.Drawing.Point(48, 6);
            this.radBinnenkozijn.Name = "radBinnenkozijn";
            this.radBinnenkozijn.Size = new System.Drawing.Size(85, 17);
            this.radBinnenkozijn.TabIndex = 4;
            this.radBinnenkozijn.TabStop = true;
            this.radBinnenkozijn.Text = "Binnenkozijn";
            this.radBinnenkozijn.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(0, 8);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(32, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Soort";
            // 
            // panValidatie
            // 
            this.panValidatie.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panValidatie.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panValidatie.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.panValidatie.Controls.Add(this.lblValidatie);
            this.panValidatie.Location = new System.Drawing.Point(432, 336);
            this.panValidatie.Name = "panValidatie";
            this.panValidatie.Size = new System.Drawing.Size(252, 40);
            this.panValidatie.TabIndex = 11;
            this.panValidatie.Visible = false;
            // 
            // lblValidatie
            // 
            this.lblValidatie.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblValidatie.BackColor = System.Drawing.Color.Transparent;
            this.lblValidatie.Location = new System.Drawing.Point(8, 0);
            this.lblValidatie.Name = "lblValidatie";
            this.lblValidatie.Size = new System.Drawing.Size(208, 40);
            this.lblValidatie.TabIndex = 0;
            this.lblValidatie.Text = "Deze serie beschikt niet over de benodigde profielen en/of vullingen om van het g" +
    "ekozen sjabloon een kozijn te maken.";
            this.lblValidatie.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groepSubHeader2
            // 
            this.groepSubHeader2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepSubHeader2.Location = new System.Drawing.Point(0, 248);
            this.groepSubHeader2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groepSubHeader2.Name = "groepSubHeader2";
            this.groepSubHeader2.Size = new System.Drawing.Size(144, 23);
            this.groepSubHeader2.TabIndex = 9;
            this.groepSubHeader2.Text = "Informatie";
            this.groepSubHeader2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groepSubHeader1
            // 
            this.groepSubHeader1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepSubHeader1.Location = new System.Drawing.Point(0, 168);
            this.groepSubHeader1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groepSubHeader1.Name = "groepSubHeader1";
            this.groepSubHeader1.Size = new System.Drawing.Size(144, 23);
            this.groepSubHeader1.TabIndex = 9;
            this.groepSubHeader1.Text = "Afmetingen";
            this.groepSubHeader1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groepHeader5
            // 
            this.groepHeader5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader5.Location = new System.Drawing.Point(152, 0);
            this.groepHeader5.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader5.Name = "groepHeader5";
            this.groepHeader5.Size = new System.Drawing.Size(272, 23);
            this.groepHeader5.TabIndex = 8;
            this.groepHeader5.Text = "Kozijnserie";
            this.groepHeader5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groepHeader4
            // 
            this.groepHeader4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader4.Location = new System.Drawing.Point(0, 0);
            this.groepHeader4.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader4.Name = "groepHeader4";
            this.groepHeader4.Size = new System.Drawing.Size(144, 23);
            this.groepHeader4.TabIndex = 4;
            this.groepHeader4.Text = "Kozijn";
            this.groepHeader4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // serieKeuzeFilterControl1
            // 
            this.serieKeuzeFilterControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.serieKeuzeFilterControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.serieKeuzeFilterControl1.BackColor = System.Drawing.Color.White;
            this.serieKeuzeFilterControl1.Location = new System.Drawing.Point(152, 24);
            this.serieKeuzeFilterControl1.Name = "serieKeuzeFilterControl1";
            this.serieKeuzeFilterControl1.SelectedItem = null;
            this.serieKeuzeFilterControl1.Size = new System.Drawing.Size(272, 347);
            this.serieKeuzeFilterControl1.TabIndex = 6;
            // 
            // serieProfielVoorkeurControl1
            // 
            this.serieProfielVoorkeurControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.serieProfielVoorkeurControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.serieProfielVoorkeurControl1.BackColor = System.Drawing.Color.White;
            this.serieProfielVoorkeurControl1.Kozijnprofiel = null;
            this.serieProfielVoorkeurControl1.Location = new System.Drawing.Point(432, 0);
            this.serieProfielVoorkeurControl1.Name = "serieProfielVoorkeurControl1";
            this.serieProfielVoorkeurControl1.Size = new System.Drawing.Size(252, 376);
            this.serieProfielVoorkeurControl1.TabIndex = 7;
            this.serieProfielVoorkeurControl1.Vleugelprofiel = null;
            // 
            // SerieKeuzeInfoControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panValidatie);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groepSubHeader2);
            this.Controls.Add(this.groepSubHeader1);
            this.Controls.Add(this.groepHeader5);
            this.Controls.Add(this.editNaam);
            this.Controls.Add(this.editMerk);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.editHoogte);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.editBreedte);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictSjabloon);
            this.Controls.Add(this.groepHeader4);
            this.Controls.Add(this.serieKeuzeFilterControl1);
            this.Controls.Add(this.serieProfielVoorkeurControl1);
            this.Name = "SerieKeuzeInfoControl";
            this.Size = new System.Drawing.Size(686, 379);
            this.Load += new System.EventHandler(this.SerieKeuzeInfoControl_Load);
            this.SizeChanged += new System.EventHandler(this.SerieKeuzeInfoControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pictSjabloon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panValidatie.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private SerieProfielVoorkeurControl serieProfielVoorkeurControl1;
        private SerieKeuzeFilterControl serieKeuzeFilterControl1;
        private GroepHeader groepHeader4;
        private System.Windows.Forms.PictureBox pictSjabloon;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox editBreedte;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox editHoogte;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private GroepHeader groepHeader5;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox editMerk;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox editNaam;
        private GroepSubHeader groepSubHeader1;
        private GroepSubHeader groepSubHeader2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton radBuitenkozijn;
        private System.Windows.Forms.RadioButton radBinnenkozijn;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panValidatie;
        private System.Windows.Forms.Label lblValidatie;
    }
}
