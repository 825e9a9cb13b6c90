namespace ZenmeRio
{
    partial class BatchConverterForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnConvert = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnClose = new System.Windows.Forms.Button();
            this.Voortgang = new System.Windows.Forms.GroupBox();
            this.rfaNaam = new System.Windows.Forms.Label();
            this.voortgangBalk = new System.Windows.Forms.ProgressBar();
            this.tabPageConvert = new System.Windows.Forms.TabControl();
            this.tabPageSamenvoegen = new System.Windows.Forms.TabPage();
            this.groepbox1 = new System.Windows.Forms.GroupBox();
            this.cbCheckSubcategory = new System.Windows.Forms.CheckBox();
            this.checkBox90 = new System.Windows.Forms.CheckBox();
            this.cbConversie = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbForceer2D5naar3D = new System.Windows.Forms.CheckBox();
            this.btnBrowseLog = new System.Windows.Forms.Button();
            this.cbSchrijfLog = new System.Windows.Forms.CheckBox();
            this.txtLogPath = new System.Windows.Forms.TextBox();
            this.txtSegmentationParts = new System.Windows.Forms.MaskedTextBox();
            this.cbOverschrijven = new System.Windows.Forms.CheckBox();
            this.cb3DNaar2D5 = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.dtpVanafDatum = new System.Windows.Forms.DateTimePicker();
            this.cbNieuweFamilies = new System.Windows.Forms.CheckBox();
            this.txtOutputPath = new System.Windows.Forms.TextBox();
            this.btnBrowse3 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnBrowse2 = new System.Windows.Forms.Button();
            this.txtFamiliesPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tabPageRfa2Dhg = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbSchrijfRdf = new System.Windows.Forms.CheckBox();
            this.btnBrowse5 = new System.Windows.Forms.Button();
            this.btnBrowse4 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtFamiliesPath2 = new System.Windows.Forms.TextBox();
            this.txtOutputPath2 = new System.Windows.Forms.TextBox();
            this.btHelp = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Voortgang.SuspendLayout();
            this.tabPageConvert.SuspendLayout();
            this.tabPageSamenvoegen.SuspendLayout();
            this.groepbox1.SuspendLayout();
            this.tabPageRfa2Dhg.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnConvert
            // 
            this.btnConvert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConvert.Location = new System.Drawing.Point(93, 540);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(219, 23);
            this.btnConvert.TabIndex = 7;
            this.btnConvert.Text = "Convert";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(318, 540);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Sluiten";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // Voortgang
            // 
            this.Voortgang.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.Voortgang.Controls.Add(this.rfaNaam);
            this.Voortgang.Controls.Add(this.voortgangBalk);
            this.Voortgang.Location = new System.Drawing.Point(10, 457);
            this.Voortgang.Name = "Voortgang";
            this.Voortgang.Size = new System.Drawing.Size(383, 70);
            this.Voortgang.TabIndex = 15;
            this.Voortgang.TabStop = false;
            this.Voortgang.Text = "Voortgang";
            // 
            // rfaNaam
            // 
            this.rfaNaam.AutoSize = true;
            this.rfaNaam.Location = new System.Drawing.Point(7, 19);
            this.rfaNaam.Name = "rfaNaam";
            this.rfaNaam.Size = new System.Drawing.Size(70, 13);
            this.rfaNaam.TabIndex = 17;
            this.rfaNaam.Text = "RFA Bestand";
            // 
            // voortgangBalk
            // 
            this.voortgangBalk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.voortgangBalk.Location = new System.Drawing.Point(6, 38);
            this.voortgangBalk.Name = "voortgangBalk";
            this.voortgangBalk.Size = new System.Drawing.Size(367, 23);
            this.voortgangBalk.TabIndex = 15;
            // 
            // tabPageConvert
            // 
            this.tabPageConvert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageConvert.Controls.Add(this.tabPageSamenvoegen);
            this.tabPageConvert.Controls.Add(this.tabPageRfa2Dhg);
            this.tabPageConvert.Location = new System.Drawing.Point(12, 12);
            this.tabPageConvert.Name = "tabPageConvert";
            this.tabPageConvert.SelectedIndex = 0;
            this.tabPageConvert.Size = new System.Drawing.Size(383, 439);
            this.tabPageConvert.TabIndex = 16;
            // 
            // tabPageSamenvoegen
            // 
            this.tabPageSamenvoegen.Controls.Add(this.groepbox1);
            this.tabPageSamenvoegen.Location = new System.Drawing.Point(4, 22);
            this.tabPageSamenvoegen.Name = "tabPageSamenvoegen";
            this.tabPageSamenvoegen.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSamenvoegen.Size = new System.Drawing.Size(375, 413);
            this.tabPageSamenvoegen.TabIndex = 0;
            this.tabPageSamenvoegen.Text = "Samenvoegen";
            this.tabPageSamenvoegen.UseVisualStyleBackColor = true;
            // 
            // groepbox1
            // 
            this.groepbox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groepbox1.Controls.Add(this.cbCheckSubcategory);
            this.groepbox1.Controls.Add(this.checkBox90);
            this.groepbox1.Controls.Add(this.cbConversie);
            this.groepbox1.Controls.Add(this.label1);
            this.groepbox1.Controls.Add(this.cbForceer2D5naar3D);
            this.groepbox1.Controls.Add(this.btnBrowseLog);
            this.groepbox1.Controls.Add(this.cbSchrijfLog);
            this.groepbox1.Controls.Add(this.txtLogPath);
            this.groepbox1.Controls.Add(this.txtSegmentationParts);
            this.groepbox1.Controls.Add(this.cbOverschrijven);
            this.groepbox1.Controls.Add(this.cb3DNaar2D5);
            this.groepbox1.Controls.Add(this.label7);
            this.groepbox1.Controls.Add(this.dtpVanafDatum);
            this.groepbox1.Controls.Add(this.cbNieuweFamilies);
            this.groepbox1.Controls.Add(this.txtOutputPath);
            this.groepbox1.Controls.Add(this.btnBrowse3);
            this.groepbox1.Controls.Add(this.label2);
            this.groepbox1.Controls.Add(this.label4);
            this.groepbox1.Controls.Add(this.txtPath);
            this.groepbox1.Controls.Add(this.btnBrowse);
            this.groepbox1.Controls.Add(this.btnBrowse2);
            this.groepbox1.Controls.Add(this.txtFamiliesPath);
            this.groepbox1.Controls.Add(this.label3);
            this.groepbox1.Location = new System.Drawing.Point(6, 6);
            this.groepbox1.Name = "groepbox1";
            this.groepbox1.Size = new System.Drawing.Size(363, 401);
            this.groepbox1.TabIndex = 13;
            this.groepbox1.TabStop = false;
            this.groepbox1.Text = "( Dhg + Rfa ) -> DHG";
            // 
            // cbCheckSubcategory
            // 
            this.cbCheckSubcategory.AutoSize = true;
            this.cbCheckSubcategory.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbCheckSubcategory.Location = new System.Drawing.Point(8, 135);
            this.cbCheckSubcategory.Name = "cbCheckSubcategory";
            this.cbCheckSubcategory.Size = new System.Drawing.Size(274, 17);
            this.cbCheckSubcategory.TabIndex = 25;
            this.cbCheckSubcategory.Text = "Controleer of subcategory is ingevuld (Zichtbaarheid)";
            this.cbCheckSubcategory.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cbCheckSubcategory.UseVisualStyleBackColor = true;
            // 
            // checkBox90
            // 
            this.checkBox90.AutoSize = true;
            this.checkBox90.Cursor = System.Windows.Forms.Cursors.Default;
            this.checkBox90.Location = new System.Drawing.Point(8, 112);
            this.checkBox90.Name = "checkBox90";
            this.checkBox90.Size = new System.Drawing.Size(234, 17);
            this.checkBox90.TabIndex = 24;
            this.checkBox90.Text = "Object 90 graden klappen (Rechtop  zetten)";
            this.checkBox90.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.checkBox90.UseVisualStyleBackColor = true;
            // 
            // cbConversie
            // 
            this.cbConversie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbConversie.FormattingEnabled = true;
            this.cbConversie.Items.AddRange(new object[] {
            "C",
            "M",
            "F"});
            this.cbConversie.Location = new System.Drawing.Point(296, 88);
            this.cbConversie.Name = "cbConversie";
            this.cbConversie.Size = new System.Drawing.Size(58, 21);
            this.cbConversie.TabIndex = 23;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(258, 13);
            this.label1.TabIndex = 22;
            this.label1.Text = "Gebruik Revit detaillevel (C,M,F) voor 2.5D conversie";
            // 
            // cbForceer2D5naar3D
            // 
            this.cbForceer2D5naar3D.AutoSize = true;
            this.cbForceer2D5naar3D.Checked = true;
            this.cbForceer2D5naar3D.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbForceer2D5naar3D.Location = new System.Drawing.Point(8, 43);
            this.cbForceer2D5naar3D.Name = "cbForceer2D5naar3D";
            this.cbForceer2D5naar3D.Size = new System.Drawing.Size(313, 17);
            this.cbForceer2D5naar3D.TabIndex = 21;
            this.cbForceer2D5naar3D.Text = "Forceer 2,5D naar 3D conversie indien geen family aanwezig";
            this.cbForceer2D5naar3D.UseVisualStyleBackColor = true;
            // 
            // btnBrowseLog
            // 
            this.btnBrowseLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseLog.Location = new System.Drawing.Point(296, 198);
            this.btnBrowseLog.Name = "btnBrowseLog";
            this.btnBrowseLog.Size = new System.Drawing.Size(59, 23);
            this.btnBrowseLog.TabIndex = 20;
            this.btnBrowseLog.Text = "Bladeren";
            this.btnBrowseLog.UseVisualStyleBackColor = true;
            this.btnBrowseLog.Click += new System.EventHandler(this.btnBrowseLog_Click);
            // 
            // cbSchrijfLog
            // 
            this.cbSchrijfLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbSchrijfLog.AutoSize = true;
            this.cbSchrijfLog.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbSchrijfLog.Location = new System.Drawing.Point(8, 177);
            this.cbSchrijfLog.Name = "cbSchrijfLog";
            this.cbSchrijfLog.Size = new System.Drawing.Size(201, 17);
            this.cbSchrijfLog.TabIndex = 19;
            this.cbSchrijfLog.Text = "Log opslaan op onderstaande locatie";
            this.cbSchrijfLog.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cbSchrijfLog.UseVisualStyleBackColor = true;
            // 
            // txtLogPath
            // 
            this.txtLogPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLogPath.Location = new System.Drawing.Point(7, 200);
            this.txtLogPath.Name = "txtLogPath";
            this.txtLogPath.Size = new System.Drawing.Size(271, 20);
            this.txtLogPath.TabIndex = 18;
            // 
            // txtSegmentationParts
            // 
            this.txtSegmentationParts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSegmentationParts.Location = new System.Drawing.Point(296, 63);
            this.txtSegmentationParts.Mask = "90";
            this.txtSegmentationParts.Name = "txtSegmentationParts";
            this.txtSegmentationParts.Size = new System.Drawing.Size(58, 20);
            this.txtSegmentationParts.TabIndex = 17;
            this.txtSegmentationParts.Text = "12";
            this.txtSegmentationParts.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cbOverschrijven
            // 
            this.cbOverschrijven.AutoSize = true;
            this.cbOverschrijven.Checked = true;
            this.cbOverschrijven.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOverschrijven.Location = new System.Drawing.Point(152, 19);
            this.cbOverschrijven.Name = "cbOverschrijven";
            this.cbOverschrijven.Size = new System.Drawing.Size(177, 17);
            this.cbOverschrijven.TabIndex = 16;
            this.cbOverschrijven.Text = "Dhg in output pad overschrijven";
            this.cbOverschrijven.UseVisualStyleBackColor = true;
            // 
            // cb3DNaar2D5
            // 
            this.cb3DNaar2D5.AutoSize = true;
            this.cb3DNaar2D5.Checked = true;
            this.cb3DNaar2D5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb3DNaar2D5.Location = new System.Drawing.Point(8, 66);
            this.cb3DNaar2D5.Name = "cb3DNaar2D5";
            this.cb3DNaar2D5.Size = new System.Drawing.Size(286, 17);
            this.cb3DNaar2D5.TabIndex = 15;
            this.cb3DNaar2D5.Text = "Doe 3D naar 2,5D conversie, opsplitsing in segmenten:";
            this.cb3DNaar2D5.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(4, 354);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(67, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Vanaf datum";
            // 
            // dtpVanafDatum
            // 
            this.dtpVanafDatum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpVanafDatum.Location = new System.Drawing.Point(6, 372);
            this.dtpVanafDatum.Name = "dtpVanafDatum";
            this.dtpVanafDatum.Size = new System.Drawing.Size(221, 20);
            this.dtpVanafDatum.TabIndex = 13;
            this.dtpVanafDatum.Value = new System.DateTime(2012, 3, 23, 0, 0, 0, 0);
            // 
            // cbNieuweFamilies
            // 
            this.cbNieuweFamilies.AutoSize = true;
            this.cbNieuweFamilies.Checked = true;
            this.cbNieuweFamilies.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbNieuweFamilies.Location = new System.Drawing.Point(8, 19);
            this.cbNieuweFamilies.Name = "cbNieuweFamilies";
            this.cbNieuweFamilies.Size = new System.Drawing.Size(137, 17);
            this.cbNieuweFamilies.TabIndex = 12;
            this.cbNieuweFamilies.Text = "Haal nieuwe families op";
            this.cbNieuweFamilies.UseVisualStyleBackColor = true;
            // 
            // txtOutputPath
            // 
            this.txtOutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutputPath.Location = new System.Drawing.Point(7, 329);
            this.txtOutputPath.Name = "txtOutputPath";
            this.txtOutputPath.Size = new System.Drawing.Size(271, 20);
            this.txtOutputPath.TabIndex = 5;
            this.txtOutputPath.TextChanged += new System.EventHandler(this.txtOutputPath_TextChanged);
            // 
            // btnBrowse3
            // 
            this.btnBrowse3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse3.Location = new System.Drawing.Point(296, 327);
            this.btnBrowse3.Name = "btnBrowse3";
            this.btnBrowse3.Size = new System.Drawing.Size(59, 23);
            this.btnBrowse3.TabIndex = 6;
            this.btnBrowse3.Text = "Bladeren";
            this.btnBrowse3.UseVisualStyleBackColor = true;
            this.btnBrowse3.Click += new System.EventHandler(this.btnBrowseOutput_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 268);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Input pad";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 311);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Output pad";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.Location = new System.Drawing.Point(7, 286);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(271, 20);
            this.txtPath.TabIndex = 1;
            this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged_1);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(296, 284);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(59, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Bladeren";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowseInput_Click);
            // 
            // btnBrowse2
            // 
            this.btnBrowse2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse2.Location = new System.Drawing.Point(296, 241);
            this.btnBrowse2.Name = "btnBrowse2";
            this.btnBrowse2.Size = new System.Drawing.Size(58, 23);
            this.btnBrowse2.TabIndex = 4;
            this.btnBrowse2.Text = "Bladeren";
            this.btnBrowse2.UseVisualStyleBackColor = true;
            this.btnBrowse2.Click += new System.EventHandler(this.btnBrowseRevitFam_Click);
            // 
            // txtFamiliesPath
            // 
            this.txtFamiliesPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFamiliesPath.Location = new System.Drawing.Point(6, 243);
            this.txtFamiliesPath.Name = "txtFamiliesPath";
            this.txtFamiliesPath.Size = new System.Drawing.Size(271, 20);
            this.txtFamiliesPath.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 225);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Pad met revit families";
            // 
            // tabPageRfa2Dhg
            // 
            this.tabPageRfa2Dhg.Controls.Add(this.groupBox2);
            this.tabPageRfa2Dhg.Location = new System.Drawing.Point(4, 22);
            this.tabPageRfa2Dhg.Name = "tabPageRfa2Dhg";
            this.tabPageRfa2Dhg.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRfa2Dhg.Size = new System.Drawing.Size(377, 413);
            this.tabPageRfa2Dhg.TabIndex = 1;
            this.tabPageRfa2Dhg.Text = "Rfa -> Dhg";
            this.tabPageRfa2Dhg.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.cbSchrijfRdf);
            this.groupBox2.Controls.Add(this.btnBrowse5);
            this.groupBox2.Controls.Add(this.btnBrowse4);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.txtFamiliesPath2);
            this.groupBox2.Controls.Add(this.txtOutputPath2);
            this.groupBox2.Location = new System.Drawing.Point(6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(342, 142);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Conversie gegevens";
            // 
            // cbSchrijfRdf
            // 
            this.cbSchrijfRdf.AutoSize = true;
            this.cbSchrijfRdf.Checked = true;
            this.cbSchrijfRdf.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSchrijfRdf.Location = new System.Drawing.Point(13, 110);
            this.cbSchrijfRdf.Name = "cbSchrijfRdf";
            this.cbSchrijfRdf.Size = new System.Drawing.Size(128, 17);
            this.cbSchrijfRdf.TabIndex = 6;
            this.cbSchrijfRdf.Text = "Schrijf Rdf bestanden";
            this.cbSchrijfRdf.UseVisualStyleBackColor = true;
            // 
            // btnBrowse5
            // 
            this.btnBrowse5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse5.Location = new System.Drawing.Point(275, 82);
            this.btnBrowse5.Name = "btnBrowse5";
            this.btnBrowse5.Size = new System.Drawing.Size(57, 23);
            this.btnBrowse5.TabIndex = 5;
            this.btnBrowse5.Text = "Bladeren";
            this.btnBrowse5.UseVisualStyleBackColor = true;
            this.btnBrowse5.Click += new System.EventHandler(this.btnBrowseSave2_Click);
            // 
            // btnBrowse4
            // 
            this.btnBrowse4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse4.Location = new System.Drawing.Point(275, 39);
            this.btnBrowse4.Name = "btnBrowse4";
            this.btnBrowse4.Size = new System.Drawing.Size(57, 23);
            this.btnBrowse4.TabIndex = 4;
            this.btnBrowse4.Text = "Bladeren";
            this.btnBrowse4.UseVisualStyleBackColor = true;
            this.btnBrowse4.Click += new System.EventHandler(this.btnBrowseRevitFam2_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 66);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(119, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "Pad voor solid 3d Dhg's";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 23);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(111, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Pad met Revit families";
            // 
            // txtFamiliesPath2
            // 
            this.txtFamiliesPath2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFamiliesPath2.Location = new System.Drawing.Point(13, 41);
            this.txtFamiliesPath2.Name = "txtFamiliesPath2";
            this.txtFamiliesPath2.Size = new System.Drawing.Size(242, 20);
            this.txtFamiliesPath2.TabIndex = 1;
            // 
            // txtOutputPath2
            // 
            this.txtOutputPath2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutputPath2.Location = new System.Drawing.Point(13, 84);
            this.txtOutputPath2.Name = "txtOutputPath2";
            this.txtOutputPath2.Size = new System.Drawing.Size(242, 20);
            this.txtOutputPath2.TabIndex = 0;
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(12, 540);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 23);
            this.btHelp.TabIndex = 17;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // BatchConverterForm
            // 
            this.AcceptButton = this.btnConvert;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(405, 572);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.tabPageConvert);
            this.Controls.Add(this.Voortgang);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnConvert);
            this.MinimumSize = new System.Drawing.Size(400, 545);
            this.Name = "BatchConverterForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SluisMuis";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatchConverterForm_FormClosing);
            this.Shown += new System.EventHandler(this.BatchConverterForm_Shown);
            this.Voortgang.ResumeLayout(false);
            this.Voortgang.PerformLayout();
            this.tabPageConvert.ResumeLayout(false);
            this.tabPageSamenvoegen.ResumeLayout(false);
            this.groepbox1.ResumeLayout(false);
            this.groepbox1.PerformLayout();
            this.tabPageRfa2Dhg.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox Voortgang;
        private System.Windows.Forms.Label rfaNaam;
        private System.Windows.Forms.ProgressBar voortgangBalk;
        private System.Windows.Forms.TabControl tabPageConvert;
        private System.Windows.Forms.TabPage tabPageSamenvoegen;
        private System.Windows.Forms.GroupBox groepbox1;
        private System.Windows.Forms.ComboBox cbConversie;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbForceer2D5naar3D;
        private System.Windows.Forms.Button btnBrowseLog;
        private System.Windows.Forms.CheckBox cbSchrijfLog;
        private System.Windows.Forms.TextBox txtLogPath;
        private System.Windows.Forms.MaskedTextBox txtSegmentationParts;
        private System.Windows.Forms.CheckBox cbOverschrijven;
        private System.Windows.Forms.CheckBox cb3DNaar2D5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker dtpVanafDatum;
        private System.Windows.Forms.CheckBox cbNieuweFamilies;
        private System.Windows.Forms.Button btnBrowse2;
        private System.Windows.Forms.TextBox txtFamiliesPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TabPage tabPageRfa2Dhg;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbSchrijfRdf;
        private System.Windows.Forms.Button btnBrowse5;
        private System.Windows.Forms.Button btnBrowse4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtFamiliesPath2;
        private System.Windows.Forms.TextBox txtOutputPath2;
        private System.Windows.Forms.CheckBox checkBox90;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox cbCheckSubcategory;
        private System.Windows.Forms.TextBox txtOutputPath;
        private System.Windows.Forms.Button btnBrowse3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Button btnBrowse;
    }
}
