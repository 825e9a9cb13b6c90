namespace LanlaVo.Navigator.UI
{
    partial class NavInstellingen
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
            this.btnVerwijder = new System.Windows.Forms.Button();
            this.btnVoegToe = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.gbHoofdlettergebruik = new System.Windows.Forms.GroupBox();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkedListBoxProjectFasen = new System.Windows.Forms.CheckedListBox();
            this.rbAlleFases = new System.Windows.Forms.RadioButton();
            this.rbStandaardFases = new System.Windows.Forms.RadioButton();
            this.rbSelectieFases = new System.Windows.Forms.RadioButton();
            this.tbVoorvoegselDetails = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbVoorvoegselSneden = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbVoorvoegselPlattegronden = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends = new System.Windows.Forms.CheckBox();
            this.groupBoxShaalweergave = new System.Windows.Forms.GroupBox();
            this.lblVoorbeeldResultaatSchaal = new System.Windows.Forms.Label();
            this.lblVoorbeeldResultaatSchaalTitel = new System.Windows.Forms.Label();
            this.tbVasteTekstSchaal = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.tbScheidingsTekenSchaal = new System.Windows.Forms.TextBox();
            this.rbVasteTekst = new System.Windows.Forms.RadioButton();
            this.rbOpsomming = new System.Windows.Forms.RadioButton();
            this.cbSynchroniseerSchaalInNLRSParameter = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tbTekstVoorGebruikVerschillendeSchalen = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tbVoorvoegselAanzichten = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.gbLabelsEnMaten = new System.Windows.Forms.GroupBox();
            this.cbDimArrowHeads = new System.Windows.Forms.ComboBox();
            this.lblDimHeads = new System.Windows.Forms.Label();
            this.cbTextArrowHeads = new System.Windows.Forms.ComboBox();
            this.lblTekstHeads = new System.Windows.Forms.Label();
            this.lblLabelHeads = new System.Windows.Forms.Label();
            this.cbLabelArrowHeads = new System.Windows.Forms.ComboBox();
            this.gbTeksten = new System.Windows.Forms.GroupBox();
            this.cbLosseTekstenAanpassen = new System.Windows.Forms.CheckBox();
            this.cbBestaandeViewsAanpassen = new System.Windows.Forms.CheckBox();
            this.cbRoomsAanpassen = new System.Windows.Forms.CheckBox();
            this.cbBestaandeLevelsAanpassen = new System.Windows.Forms.CheckBox();
            this.cbBestaandeSheetsAanpassen = new System.Windows.Forms.CheckBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.cbFontTeksten = new System.Windows.Forms.ComboBox();
            this.cbFontOnderhoeken = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbFontViewTitels = new System.Windows.Forms.ComboBox();
            this.cbFontMaten = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cbFontAsLijnen = new System.Windows.Forms.ComboBox();
            this.cbFontLabels = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.btnConvertNaarNLRS = new System.Windows.Forms.Button();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.btnFileOpen = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.cbImportSOLRADEXSjabloon = new System.Windows.Forms.CheckBox();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.groupBoxExport = new System.Windows.Forms.GroupBox();
            this.txtBoxLocatieExport = new System.Windows.Forms.TextBox();
            this.txtBoxBestandnaamExport = new System.Windows.Forms.TextBox();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.labelVoorbeeldLocatieDWG = new System.Windows.Forms.Label();
            this.labelVoorbeeldNaamDWG = new System.Windows.Forms.Label();
            this.lblNaamExport = new System.Windows.Forms.Label();
            this.lblLocatieExport = new System.Windows.Forms.Label();
            this.groupBoxPDF = new System.Windows.Forms.GroupBox();
            this.txtFilterTekensUitBestandsnaam = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.cbOpenLocatieNaAfdrukken = new System.Windows.Forms.CheckBox();
            this.txtBoxLocatieAfdrukken = new System.Windows.Forms.TextBox();
            this.txtBoxBestandnaamAfdrukken = new System.Windows.Forms.TextBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.labelVoorbeeldLocatiePDF = new System.Windows.Forms.Label();
            this.labelVoorbeeldNaamPDF = new System.Windows.Forms.Label();
            this.lblNaamAfdruk = new System.Windows.Forms.Label();
            this.lblLocatieAfdruk = new System.Windows.Forms.Label();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.maskedTextBoxSchaalFactor = new System.Windows.Forms.MaskedTextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.trackBarSymboolGrootte = new System.Windows.Forms.TrackBar();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxBureauLocatie = new System.Windows.Forms.TextBox();
            this.btnFileOpenBureauLocatie = new System.Windows.Forms.Button();
            this.cbGebruikAutodeskRfa = new System.Windows.Forms.CheckBox();
            this.groupBoxGebruikStandaard = new System.Windows.Forms.GroupBox();
            this.rbGeenStandaard = new System.Windows.Forms.RadioButton();
            this.rbNlSfb = new System.Windows.Forms.RadioButton();
            this.rbNLRS = new System.Windows.Forms.RadioButton();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.comboBoxHeaderViewitemsAfdrukbladen = new System.Windows.Forms.ComboBox();
            this.cbAanMakenView = new System.Windows.Forms.CheckBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.TabPage tabPage8 = new System.Windows.Forms.TabPage();
            tabPage8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.gbHoofdlettergebruik.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.groupBoxShaalweergave.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.gbLabelsEnMaten.SuspendLayout();
            this.gbTeksten.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.groupBoxExport.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBoxPDF.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSymboolGrootte)).BeginInit();
            this.groupBoxGebruikStandaard.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage8
            // 
            tabPage8.Controls.Add(this.btnVerwijder);
            tabPage8.Controls.Add(this.btnVoegToe);
            tabPage8.Controls.Add(this.dataGridView1);
            tabPage8.Location = new System.Drawing.Point(4, 22);
            tabPage8.Name = "tabPage8";
            tabPage8.Padding = new System.Windows.Forms.Padding(3);
            tabPage8.Size = new System.Drawing.Size(548, 414);
            tabPage8.TabIndex = 7;
            tabPage8.Text = "PDF Formaten";
            tabPage8.UseVisualStyleBackColor = true;
            // 
            // btnVerwijder
            // 
            this.btnVerwijder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVerwijder.Location = new System.Drawing.Point(386, 385);
            this.btnVerwijder.Name = "btnVerwijder";
            this.btnVerwijder.Size = new System.Drawing.Size(75, 23);
            this.btnVerwijder.TabIndex = 2;
            this.btnVerwijder.Text = "Verwijderen";
            this.btnVerwijder.UseVisualStyleBackColor = true;
            this.btnVerwijder.Click += new System.EventHandler(this.btnVerwijder_Click);
            // 
            // btnVoegToe
            // 
            this.btnVoegToe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVoegToe.Location = new System.Drawing.Point(467, 385);
            this.btnVoegToe.Name = "btnVoegToe";
            this.btnVoegToe.Size = new System.Drawing.Size(75, 23);
            this.btnVoegToe.TabIndex = 1;
            this.btnVoegToe.Text = "Toevoegen";
            this.btnVoegToe.UseVisualStyleBackColor = true;
            this.btnVoegToe.Click += new System.EventHandler(this.btnVoegToe_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(3, 6);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(539, 373);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellLeave);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_RowLeave);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // gbHoofdlettergebruik
            // 
            this.gbHoofdlettergebruik.Controls.Add(this.radioButton5);
            this.gbHoofdlettergebruik.Controls.Add(this.radioButton4);
            this.gbHoofdlettergebruik.Controls.Add(this.radioButton3);
            this.gbHoofdlettergebruik.Controls.Add(this.radioButton2);
            this.gbHoofdlettergebruik.Controls.Add(this.radioButton1);
            this.gbHoofdlettergebruik.Location = new System.Drawing.Point(6, 6);
            this.gbHoofdlettergebruik.Name = "gbHoofdlettergebruik";
            this.gbHoofdlettergebruik.Size = new System.Drawing.Size(260, 140);
            this.gbHoofdlettergebruik.TabIndex = 1;
            this.gbHoofdlettergebruik.TabStop = false;
            this.gbHoofdlettergebruik.Text = "Hoofdlettergebruik";
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(7, 112);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(182, 17);
            this.radioButton5.TabIndex = 4;
            this.radioButton5.TabStop = true;
            this.radioButton5.Text = "< geen correcties bij verwerken >";
            this.radioButton5.UseVisualStyleBackColor = true;
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(7, 89);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(119, 17);
            this.radioButton4.TabIndex = 3;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "alles in kleine letters";
            this.radioButton4.UseVisualStyleBackColor = true;
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Checked = true;
            this.radioButton3.Location = new System.Drawing.Point(7, 66);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(143, 17);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "Eerste letter van de regel";
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(7, 43);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(160, 17);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Eerste Letter Van Elk Woord";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(7, 20);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(162, 17);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "ALLES IN HOOFDLETTERS";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(408, 458);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnOk_MouseUp);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(489, 458);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Annuleren";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.checkedListBoxProjectFasen);
            this.groupBox2.Controls.Add(this.rbAlleFases);
            this.groupBox2.Controls.Add(this.rbStandaardFases);
            this.groupBox2.Controls.Add(this.rbSelectieFases);
            this.groupBox2.Location = new System.Drawing.Point(6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(536, 402);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Toon fasen in SOLRADEX Navigator";
            // 
            // checkedListBoxProjectFasen
            // 
            this.checkedListBoxProjectFasen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxProjectFasen.Enabled = false;
            this.checkedListBoxProjectFasen.FormattingEnabled = true;
            this.checkedListBoxProjectFasen.Items.AddRange(new object[] {
            "Renvooi",
            "Renvooi Slopen",
            "Bestaand",
            "Aangepast",
            "Nieuw",
            "As Built"});
            this.checkedListBoxProjectFasen.Location = new System.Drawing.Point(6, 89);
            this.checkedListBoxProjectFasen.Name = "checkedListBoxProjectFasen";
            this.checkedListBoxProjectFasen.ScrollAlwaysVisible = true;
            this.checkedListBoxProjectFasen.Size = new System.Drawing.Size(523, 199);
            this.checkedListBoxProjectFasen.TabIndex = 3;
            // 
            // rbAlleFases
            // 
            this.rbAlleFases.AutoSize = true;
            this.rbAlleFases.Location = new System.Drawing.Point(7, 43);
            this.rbAlleFases.Name = "rbAlleFases";
            this.rbAlleFases.Size = new System.Drawing.Size(160, 17);
            this.rbAlleFases.TabIndex = 1;
            this.rbAlleFases.Text = "Alle projecfasen in dit project";
            this.rbAlleFases.UseVisualStyleBackColor = true;
            // 
            // rbStandaardFases
            // 
            this.rbStandaardFases.AutoSize = true;
            this.rbStandaardFases.Checked = true;
            this.rbStandaardFases.Location = new System.Drawing.Point(7, 20);
            this.rbStandaardFases.Name = "rbStandaardFases";
            this.rbStandaardFases.Size = new System.Drawing.Size(169, 17);
            this.rbStandaardFases.TabIndex = 0;
            this.rbStandaardFases.TabStop = true;
            this.rbStandaardFases.Text = "Bestaand - Aangepast - Nieuw";
            this.rbStandaardFases.UseVisualStyleBackColor = true;
            // 
            // rbSelectieFases
            // 
            this.rbSelectieFases.AutoSize = true;
            this.rbSelectieFases.Location = new System.Drawing.Point(7, 66);
            this.rbSelectieFases.Name = "rbSelectieFases";
            this.rbSelectieFases.Size = new System.Drawing.Size(145, 17);
            this.rbSelectieFases.TabIndex = 2;
            this.rbSelectieFases.Text = "Selectie van projectfasen";
            this.rbSelectieFases.UseVisualStyleBackColor = true;
            this.rbSelectieFases.CheckedChanged += new System.EventHandler(this.rbSelectieFases_CheckedChanged);
            // 
            // tbVoorvoegselDetails
            // 
            this.tbVoorvoegselDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbVoorvoegselDetails.Location = new System.Drawing.Point(120, 97);
            this.tbVoorvoegselDetails.Name = "tbVoorvoegselDetails";
            this.tbVoorvoegselDetails.Size = new System.Drawing.Size(413, 20);
            this.tbVoorvoegselDetails.TabIndex = 8;
            this.tbVoorvoegselDetails.Text = "Det";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Details:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Doorsneden:";
            // 
            // tbVoorvoegselSneden
            // 
            this.tbVoorvoegselSneden.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbVoorvoegselSneden.Location = new System.Drawing.Point(120, 71);
            this.tbVoorvoegselSneden.Name = "tbVoorvoegselSneden";
            this.tbVoorvoegselSneden.Size = new System.Drawing.Size(413, 20);
            this.tbVoorvoegselSneden.TabIndex = 6;
            this.tbVoorvoegselSneden.Text = "Snede";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Plattegronden:";
            // 
            // tbVoorvoegselPlattegronden
            // 
            this.tbVoorvoegselPlattegronden.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbVoorvoegselPlattegronden.Location = new System.Drawing.Point(120, 19);
            this.tbVoorvoegselPlattegronden.Name = "tbVoorvoegselPlattegronden";
            this.tbVoorvoegselPlattegronden.Size = new System.Drawing.Size(413, 20);
            this.tbVoorvoegselPlattegronden.TabIndex = 4;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage7);
            this.tabControl1.Controls.Add(tabPage8);
            this.tabControl1.Controls.Add(this.tabPage6);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(556, 440);
            this.tabControl1.TabIndex = 10;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(548, 414);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Projectfasen";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox13);
            this.tabPage3.Controls.Add(this.groupBox3);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(548, 414);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Views";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox13
            // 
            this.groupBox13.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox13.Controls.Add(this.cbSynchroniseerSchaalInNLRSParameterInclLegends);
            this.groupBox13.Controls.Add(this.groupBoxShaalweergave);
            this.groupBox13.Controls.Add(this.cbSynchroniseerSchaalInNLRSParameter);
            this.groupBox13.Controls.Add(this.label16);
            this.groupBox13.Controls.Add(this.tbTekstVoorGebruikVerschillendeSchalen);
            this.groupBox13.Location = new System.Drawing.Point(6, 147);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(539, 264);
            this.groupBox13.TabIndex = 1;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Tekening onderhoek";
            // 
            // cbSynchroniseerSchaalInNLRSParameterInclLegends
            // 
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.AutoSize = true;
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.Location = new System.Drawing.Point(120, 191);
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.Name = "cbSynchroniseerSchaalInNLRSParameterInclLegends";
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.Size = new System.Drawing.Size(332, 17);
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.TabIndex = 7;
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.Text = "Lees bij het bepalen van de schalen ook de schaal van Legends";
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.UseVisualStyleBackColor = true;
            this.cbSynchroniseerSchaalInNLRSParameterInclLegends.CheckedChanged += new System.EventHandler(this.cbSynchroniseerSchaalInNLRSParameterInclLegends_CheckedChanged);
            // 
            // groupBoxShaalweergave
            // 
            this.groupBoxShaalweergave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxShaalweergave.Controls.Add(this.lblVoorbeeldResultaatSchaal);
            this.groupBoxShaalweergave.Controls.Add(this.lblVoorbeeldResultaatSchaalTitel);
            this.groupBoxShaalweergave.Controls.Add(this.tbVasteTekstSchaal);
            this.groupBoxShaalweergave.Controls.Add(this.label17);
            this.groupBoxShaalweergave.Controls.Add(this.tbScheidingsTekenSchaal);
            this.groupBoxShaalweergave.Controls.Add(this.rbVasteTekst);
            this.groupBoxShaalweergave.Controls.Add(this.rbOpsomming);
            this.groupBoxShaalweergave.Location = new System.Drawing.Point(120, 65);
            this.groupBoxShaalweergave.Name = "groupBoxShaalweergave";
            this.groupBoxShaalweergave.Size = new System.Drawing.Size(413, 120);
            this.groupBoxShaalweergave.TabIndex = 6;
            this.groupBoxShaalweergave.TabStop = false;
            this.groupBoxShaalweergave.Text = "Schaalweergave";
            // 
            // lblVoorbeeldResultaatSchaal
            // 
            this.lblVoorbeeldResultaatSchaal.AutoSize = true;
            this.lblVoorbeeldResultaatSchaal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.lblVoorbeeldResultaatSchaal.ForeColor = System.Drawing.SystemColors.Highlight;
            this.lblVoorbeeldResultaatSchaal.Location = new System.Drawing.Point(194, 87);
            this.lblVoorbeeldResultaatSchaal.Name = "lblVoorbeeldResultaatSchaal";
            this.lblVoorbeeldResultaatSchaal.Size = new System.Drawing.Size(129, 16);
            this.lblVoorbeeldResultaatSchaal.TabIndex = 8;
            this.lblVoorbeeldResultaatSchaal.Text = "Voorbeeld resultaat:";
            // 
            // lblVoorbeeldResultaatSchaalTitel
            // 
            this.lblVoorbeeldResultaatSchaalTitel.AutoSize = true;
            this.lblVoorbeeldResultaatSchaalTitel.Location = new System.Drawing.Point(6, 89);
            this.lblVoorbeeldResultaatSchaalTitel.Name = "lblVoorbeeldResultaatSchaalTitel";
            this.lblVoorbeeldResultaatSchaalTitel.Size = new System.Drawing.Size(182, 13);
            this.lblVoorbeeldResultaatSchaalTitel.TabIndex = 7;
            this.lblVoorbeeldResultaatSchaalTitel.Text = "Voorbeeld resultaat schaalweergave:";
            // 
            // tbVasteTekstSchaal
            // 
            this.tbVasteTekstSchaal.Location = new System.Drawing.Point(133, 41);
            this.tbVasteTekstSchaal.Name = "tbVasteTekstSchaal";
            this.tbVasteTekstSchaal.Size = new System.Drawing.Size(274, 20);
            this.tbVasteTekstSchaal.TabIndex = 4;
            this.tbVasteTekstSchaal.Text = "Als aangegeven";
            this.tbVasteTekstSchaal.TextChanged += new System.EventHandler(this.tbVasteTekstSchaal_TextChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(130, 23);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(202, 13);
            this.label17.TabIndex = 3;
            this.label17.Text = "Scheidingsteken (één teken met spaties):";
            // 
            // tbScheidingsTekenSchaal
            // 
            this.tbScheidingsTekenSchaal.Location = new System.Drawing.Point(347, 20);
            this.tbScheidingsTekenSchaal.Name = "tbScheidingsTekenSchaal";
            this.tbScheidingsTekenSchaal.Size = new System.Drawing.Size(60, 20);
            this.tbScheidingsTekenSchaal.TabIndex = 2;
            this.tbScheidingsTekenSchaal.Text = " | ";
            this.tbScheidingsTekenSchaal.TextChanged += new System.EventHandler(this.tbScheidingsTekenSchaal_TextChanged);
            // 
            // rbVasteTekst
            // 
            this.rbVasteTekst.AutoSize = true;
            this.rbVasteTekst.Location = new System.Drawing.Point(7, 44);
            this.rbVasteTekst.Name = "rbVasteTekst";
            this.rbVasteTekst.Size = new System.Drawing.Size(78, 17);
            this.rbVasteTekst.TabIndex = 1;
            this.rbVasteTekst.Text = "Vaste tekst";
            this.rbVasteTekst.UseVisualStyleBackColor = true;
            this.rbVasteTekst.CheckedChanged += new System.EventHandler(this.rbVasteTekst_CheckedChanged);
            // 
            // rbOpsomming
            // 
            this.rbOpsomming.AutoSize = true;
            this.rbOpsomming.Checked = true;
            this.rbOpsomming.Location = new System.Drawing.Point(7, 20);
            this.rbOpsomming.Name = "rbOpsomming";
            this.rbOpsomming.Size = new System.Drawing.Size(120, 17);
            this.rbOpsomming.TabIndex = 0;
            this.rbOpsomming.TabStop = true;
            this.rbOpsomming.Text = "Opsomming schalen";
            this.rbOpsomming.UseVisualStyleBackColor = true;
            this.rbOpsomming.CheckedChanged += new System.EventHandler(this.rbOpsomming_CheckedChanged);
            // 
            // cbSynchroniseerSchaalInNLRSParameter
            // 
            this.cbSynchroniseerSchaalInNLRSParameter.AutoSize = true;
            this.cbSynchroniseerSchaalInNLRSParameter.Checked = true;
            this.cbSynchroniseerSchaalInNLRSParameter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSynchroniseerSchaalInNLRSParameter.Location = new System.Drawing.Point(16, 42);
            this.cbSynchroniseerSchaalInNLRSParameter.Name = "cbSynchroniseerSchaalInNLRSParameter";
            this.cbSynchroniseerSchaalInNLRSParameter.Size = new System.Drawing.Size(434, 17);
            this.cbSynchroniseerSchaalInNLRSParameter.TabIndex = 5;
            this.cbSynchroniseerSchaalInNLRSParameter.Text = "Synchroniseer schaalgebruik op afdrukblad met NLRS parameter van de onderhoeken";
            this.cbSynchroniseerSchaalInNLRSParameter.UseVisualStyleBackColor = true;
            this.cbSynchroniseerSchaalInNLRSParameter.CheckedChanged += new System.EventHandler(this.cbSynchroniseerSchaalInNLRSParameter_CheckedChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(16, 20);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(382, 13);
            this.label16.TabIndex = 1;
            this.label16.Text = "Tekst als vervanging voor \"As Indicated\" bij gebruik van verschillende schalen:";
            // 
            // tbTekstVoorGebruikVerschillendeSchalen
            // 
            this.tbTekstVoorGebruikVerschillendeSchalen.Location = new System.Drawing.Point(19, 147);
            this.tbTekstVoorGebruikVerschillendeSchalen.MaxLength = 100;
            this.tbTekstVoorGebruikVerschillendeSchalen.Name = "tbTekstVoorGebruikVerschillendeSchalen";
            this.tbTekstVoorGebruikVerschillendeSchalen.Size = new System.Drawing.Size(86, 20);
            this.tbTekstVoorGebruikVerschillendeSchalen.TabIndex = 0;
            this.tbTekstVoorGebruikVerschillendeSchalen.Text = "Als aangegeven";
            this.tbTekstVoorGebruikVerschillendeSchalen.Visible = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.tbVoorvoegselAanzichten);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.tbVoorvoegselDetails);
            this.groupBox3.Controls.Add(this.tbVoorvoegselSneden);
            this.groupBox3.Controls.Add(this.tbVoorvoegselPlattegronden);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Location = new System.Drawing.Point(6, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(539, 135);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Voorvoegsel bij titel op afdrukblad";
            // 
            // tbVoorvoegselAanzichten
            // 
            this.tbVoorvoegselAanzichten.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbVoorvoegselAanzichten.Location = new System.Drawing.Point(120, 45);
            this.tbVoorvoegselAanzichten.Name = "tbVoorvoegselAanzichten";
            this.tbVoorvoegselAanzichten.Size = new System.Drawing.Size(413, 20);
            this.tbVoorvoegselAanzichten.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 48);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Aanzichten:";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.gbLabelsEnMaten);
            this.tabPage1.Controls.Add(this.gbTeksten);
            this.tabPage1.Controls.Add(this.gbHoofdlettergebruik);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(548, 414);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Annotatie";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // gbLabelsEnMaten
            // 
            this.gbLabelsEnMaten.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLabelsEnMaten.Controls.Add(this.cbDimArrowHeads);
            this.gbLabelsEnMaten.Controls.Add(this.lblDimHeads);
            this.gbLabelsEnMaten.Controls.Add(this.cbTextArrowHeads);
            this.gbLabelsEnMaten.Controls.Add(this.lblTekstHeads);
            this.gbLabelsEnMaten.Controls.Add(this.lblLabelHeads);
            this.gbLabelsEnMaten.Controls.Add(this.cbLabelArrowHeads);
            this.gbLabelsEnMaten.Location = new System.Drawing.Point(272, 6);
            this.gbLabelsEnMaten.Name = "gbLabelsEnMaten";
            this.gbLabelsEnMaten.Size = new System.Drawing.Size(270, 140);
            this.gbLabelsEnMaten.TabIndex = 8;
            this.gbLabelsEnMaten.TabStop = false;
            this.gbLabelsEnMaten.Text = "Teksten en maten";
            // 
            // cbDimArrowHeads
            // 
            this.cbDimArrowHeads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDimArrowHeads.FormattingEnabled = true;
            this.cbDimArrowHeads.Location = new System.Drawing.Point(129, 71);
            this.cbDimArrowHeads.Name = "cbDimArrowHeads";
            this.cbDimArrowHeads.Size = new System.Drawing.Size(135, 21);
            this.cbDimArrowHeads.TabIndex = 14;
            this.cbDimArrowHeads.SelectedIndexChanged += new System.EventHandler(this.cbDimArrowHeads_SelectedIndexChanged);
            // 
            // lblDimHeads
            // 
            this.lblDimHeads.AutoSize = true;
            this.lblDimHeads.Location = new System.Drawing.Point(7, 74);
            this.lblDimHeads.Name = "lblDimHeads";
            this.lblDimHeads.Size = new System.Drawing.Size(111, 13);
            this.lblDimHeads.TabIndex = 13;
            this.lblDimHeads.Text = "Aanwijs-pijl maatlijnen:";
            // 
            // cbTextArrowHeads
            // 
            this.cbTextArrowHeads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTextArrowHeads.FormattingEnabled = true;
            this.cbTextArrowHeads.Location = new System.Drawing.Point(129, 44);
            this.cbTextArrowHeads.Name = "cbTextArrowHeads";
            this.cbTextArrowHeads.Size = new System.Drawing.Size(135, 21);
            this.cbTextArrowHeads.TabIndex = 12;
            this.cbTextArrowHeads.SelectedIndexChanged += new System.EventHandler(this.cbTextArrowHeads_SelectedIndexChanged);
            // 
            // lblTekstHeads
            // 
            this.lblTekstHeads.AutoSize = true;
            this.lblTekstHeads.Location = new System.Drawing.Point(7, 47);
            this.lblTekstHeads.Name = "lblTekstHeads";
            this.lblTekstHeads.Size = new System.Drawing.Size(99, 13);
            this.lblTekstHeads.TabIndex = 11;
            this.lblTekstHeads.Text = "Aanwijs-pijl teksten:";
            // 
            // lblLabelHeads
            // 
            this.lblLabelHeads.AutoSize = true;
            this.lblLabelHeads.Location = new System.Drawing.Point(7, 20);
            this.lblLabelHeads.Name = "lblLabelHeads";
            this.lblLabelHeads.Size = new System.Drawing.Size(91, 13);
            this.lblLabelHeads.TabIndex = 10;
            this.lblLabelHeads.Text = "Aanwijs-pijl labels:";
            // 
            // cbLabelArrowHeads
            // 
            this.cbLabelArrowHeads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLabelArrowHeads.FormattingEnabled = true;
            this.cbLabelArrowHeads.Location = new System.Drawing.Point(129, 17);
            this.cbLabelArrowHeads.Name = "cbLabelArrowHeads";
            this.cbLabelArrowHeads.Size = new System.Drawing.Size(135, 21);
            this.cbLabelArrowHeads.TabIndex = 9;
            this.cbLabelArrowHeads.SelectedIndexChanged += new System.EventHandler(this.cbLabelArrowHeads_SelectedIndexChanged);
            // 
            // gbTeksten
            // 
            this.gbTeksten.Controls.Add(this.cbLosseTekstenAanpassen);
            this.gbTeksten.Controls.Add(this.cbBestaandeViewsAanpassen);
            this.gbTeksten.Controls.Add(this.cbRoomsAanpassen);
            this.gbTeksten.Controls.Add(this.cbBestaandeLevelsAanpassen);
            this.gbTeksten.Controls.Add(this.cbBestaandeSheetsAanpassen);
            this.gbTeksten.Location = new System.Drawing.Point(6, 152);
            this.gbTeksten.Name = "gbTeksten";
            this.gbTeksten.Size = new System.Drawing.Size(260, 146);
            this.gbTeksten.TabIndex = 6;
            this.gbTeksten.TabStop = false;
            this.gbTeksten.Text = "Bestaande teksten bijwerken";
            // 
            // cbLosseTekstenAanpassen
            // 
            this.cbLosseTekstenAanpassen.AutoSize = true;
            this.cbLosseTekstenAanpassen.Location = new System.Drawing.Point(6, 111);
            this.cbLosseTekstenAanpassen.Name = "cbLosseTekstenAanpassen";
            this.cbLosseTekstenAanpassen.Size = new System.Drawing.Size(92, 17);
            this.cbLosseTekstenAanpassen.TabIndex = 6;
            this.cbLosseTekstenAanpassen.Text = "Losse teksten";
            this.cbLosseTekstenAanpassen.UseVisualStyleBackColor = true;
            // 
            // cbBestaandeViewsAanpassen
            // 
            this.cbBestaandeViewsAanpassen.AutoSize = true;
            this.cbBestaandeViewsAanpassen.Location = new System.Drawing.Point(6, 19);
            this.cbBestaandeViewsAanpassen.Name = "cbBestaandeViewsAanpassen";
            this.cbBestaandeViewsAanpassen.Size = new System.Drawing.Size(81, 17);
            this.cbBestaandeViewsAanpassen.TabIndex = 2;
            this.cbBestaandeViewsAanpassen.Text = "Viewnamen";
            this.cbBestaandeViewsAanpassen.UseVisualStyleBackColor = true;
            // 
            // cbRoomsAanpassen
            // 
            this.cbRoomsAanpassen.AutoSize = true;
            this.cbRoomsAanpassen.Location = new System.Drawing.Point(6, 88);
            this.cbRoomsAanpassen.Name = "cbRoomsAanpassen";
            this.cbRoomsAanpassen.Size = new System.Drawing.Size(117, 17);
            this.cbRoomsAanpassen.TabIndex = 5;
            this.cbRoomsAanpassen.Text = "Ruimtebenamingen";
            this.cbRoomsAanpassen.UseVisualStyleBackColor = true;
            // 
            // cbBestaandeLevelsAanpassen
            // 
            this.cbBestaandeLevelsAanpassen.AutoSize = true;
            this.cbBestaandeLevelsAanpassen.Location = new System.Drawing.Point(6, 42);
            this.cbBestaandeLevelsAanpassen.Name = "cbBestaandeLevelsAanpassen";
            this.cbBestaandeLevelsAanpassen.Size = new System.Drawing.Size(108, 17);
            this.cbBestaandeLevelsAanpassen.TabIndex = 3;
            this.cbBestaandeLevelsAanpassen.Text = "Bouwlaag namen";
            this.cbBestaandeLevelsAanpassen.UseVisualStyleBackColor = true;
            // 
            // cbBestaandeSheetsAanpassen
            // 
            this.cbBestaandeSheetsAanpassen.AutoSize = true;
            this.cbBestaandeSheetsAanpassen.Location = new System.Drawing.Point(6, 65);
            this.cbBestaandeSheetsAanpassen.Name = "cbBestaandeSheetsAanpassen";
            this.cbBestaandeSheetsAanpassen.Size = new System.Drawing.Size(127, 17);
            this.cbBestaandeSheetsAanpassen.TabIndex = 4;
            this.cbBestaandeSheetsAanpassen.Text = "Titels in afdrukbladen";
            this.cbBestaandeSheetsAanpassen.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.groupBox5);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(548, 414);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Opmaak";
            this.tabPage4.UseVisualStyleBackColor = true;
            this.tabPage4.Click += new System.EventHandler(this.tabPage4_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.cbFontTeksten);
            this.groupBox5.Controls.Add(this.cbFontOnderhoeken);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.label10);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.cbFontViewTitels);
            this.groupBox5.Controls.Add(this.cbFontMaten);
            this.groupBox5.Controls.Add(this.label9);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.cbFontAsLijnen);
            this.groupBox5.Controls.Add(this.cbFontLabels);
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Location = new System.Drawing.Point(6, 6);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(536, 196);
            this.groupBox5.TabIndex = 13;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Lettertype";
            // 
            // cbFontTeksten
            // 
            this.cbFontTeksten.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFontTeksten.FormattingEnabled = true;
            this.cbFontTeksten.Location = new System.Drawing.Point(137, 19);
            this.cbFontTeksten.Name = "cbFontTeksten";
            this.cbFontTeksten.Size = new System.Drawing.Size(241, 23);
            this.cbFontTeksten.TabIndex = 2;
            this.cbFontTeksten.SelectedIndexChanged += new System.EventHandler(this.cbFontTeksten_SelectedIndexChanged);
            // 
            // cbFontOnderhoeken
            // 
            this.cbFontOnderhoeken.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFontOnderhoeken.FormattingEnabled = true;
            this.cbFontOnderhoeken.Location = new System.Drawing.Point(137, 154);
            this.cbFontOnderhoeken.Name = "cbFontOnderhoeken";
            this.cbFontOnderhoeken.Size = new System.Drawing.Size(241, 23);
            this.cbFontOnderhoeken.TabIndex = 12;
            this.cbFontOnderhoeken.Visible = false;
            this.cbFontOnderhoeken.SelectedIndexChanged += new System.EventHandler(this.cbFontOnderhoeken_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(98, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Teksten algemeen:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(13, 157);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(63, 13);
            this.label10.TabIndex = 11;
            this.label10.Text = "Onderhoek:";
            this.label10.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 49);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "Maatvoering:";
            // 
            // cbFontViewTitels
            // 
            this.cbFontViewTitels.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFontViewTitels.FormattingEnabled = true;
            this.cbFontViewTitels.Location = new System.Drawing.Point(137, 127);
            this.cbFontViewTitels.Name = "cbFontViewTitels";
            this.cbFontViewTitels.Size = new System.Drawing.Size(241, 23);
            this.cbFontViewTitels.TabIndex = 10;
            this.cbFontViewTitels.SelectedIndexChanged += new System.EventHandler(this.cbFontViewTitels_SelectedIndexChanged);
            // 
            // cbFontMaten
            // 
            this.cbFontMaten.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFontMaten.FormattingEnabled = true;
            this.cbFontMaten.Location = new System.Drawing.Point(137, 46);
            this.cbFontMaten.Name = "cbFontMaten";
            this.cbFontMaten.Size = new System.Drawing.Size(241, 23);
            this.cbFontMaten.TabIndex = 4;
            this.cbFontMaten.SelectedIndexChanged += new System.EventHandler(this.cbFontMaten_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(13, 130);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(54, 13);
            this.label9.TabIndex = 9;
            this.label9.Text = "Viewtitels:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(13, 76);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "Labels (Tags):";
            // 
            // cbFontAsLijnen
            // 
            this.cbFontAsLijnen.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFontAsLijnen.FormattingEnabled = true;
            this.cbFontAsLijnen.Location = new System.Drawing.Point(137, 100);
            this.cbFontAsLijnen.Name = "cbFontAsLijnen";
            this.cbFontAsLijnen.Size = new System.Drawing.Size(241, 23);
            this.cbFontAsLijnen.TabIndex = 8;
            this.cbFontAsLijnen.SelectedIndexChanged += new System.EventHandler(this.cbFontAsLijnen_SelectedIndexChanged);
            // 
            // cbFontLabels
            // 
            this.cbFontLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFontLabels.FormattingEnabled = true;
            this.cbFontLabels.Location = new System.Drawing.Point(137, 73);
            this.cbFontLabels.Name = "cbFontLabels";
            this.cbFontLabels.Size = new System.Drawing.Size(241, 23);
            this.cbFontLabels.TabIndex = 6;
            this.cbFontLabels.SelectedIndexChanged += new System.EventHandler(this.cbFontLabels_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(13, 103);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(115, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Assen en markeringen:";
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.groupBox7);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(548, 414);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Beheer";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox7.Controls.Add(this.groupBox12);
            this.groupBox7.Controls.Add(this.groupBox8);
            this.groupBox7.Controls.Add(this.btnFileOpen);
            this.groupBox7.Controls.Add(this.textBox1);
            this.groupBox7.Controls.Add(this.cbImportSOLRADEXSjabloon);
            this.groupBox7.Location = new System.Drawing.Point(6, 6);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(539, 405);
            this.groupBox7.TabIndex = 3;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Project-sjabloon";
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.checkBox1);
            this.groupBox12.Controls.Add(this.btnConvertNaarNLRS);
            this.groupBox12.Location = new System.Drawing.Point(13, 270);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(520, 92);
            this.groupBox12.TabIndex = 6;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "NLRS";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(10, 19);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(394, 17);
            this.checkBox1.TabIndex = 7;
            this.checkBox1.Text = "Controleer en corrigeer familynamen en NL-SfB codes volgens NLRS structuur";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Click += new System.EventHandler(this.checkBox1_Click);
            // 
            // btnConvertNaarNLRS
            // 
            this.btnConvertNaarNLRS.Location = new System.Drawing.Point(313, 54);
            this.btnConvertNaarNLRS.Name = "btnConvertNaarNLRS";
            this.btnConvertNaarNLRS.Size = new System.Drawing.Size(201, 23);
            this.btnConvertNaarNLRS.TabIndex = 6;
            this.btnConvertNaarNLRS.Text = "Family namen omzetten naar NLRS";
            this.btnConvertNaarNLRS.UseVisualStyleBackColor = true;
            this.btnConvertNaarNLRS.Visible = false;
            // 
            // groupBox8
            // 
            this.groupBox8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox8.Controls.Add(this.label12);
            this.groupBox8.Controls.Add(this.label11);
            this.groupBox8.Controls.Add(this.checkedListBox1);
            this.groupBox8.Location = new System.Drawing.Point(13, 68);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(520, 196);
            this.groupBox8.TabIndex = 4;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "elementtypes";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(7, 176);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(295, 13);
            this.label12.TabIndex = 2;
            this.label12.Text = "Manage – Transfer Project Standards – Select Items To Copy";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 161);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(274, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "Gebruik voor overige elementen de functie van Revit via";
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Items.AddRange(new object[] {
            "Labels (Tags)",
            "Bouwlagen (Levels)",
            "Markeringen",
            "Stramienen",
            "Maten en teksten",
            "2D elementen (Detailed Items)",
            "Viewtitels",
            "Onderhoeken (Titleblocks)",
            "Invalshoeken (Viewtemplates)"});
            this.checkedListBox1.Location = new System.Drawing.Point(6, 19);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(308, 135);
            this.checkedListBox1.TabIndex = 0;
            // 
            // btnFileOpen
            // 
            this.btnFileOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFileOpen.Image = global::LanlaVo.Properties.Resources.fileopen;
            this.btnFileOpen.Location = new System.Drawing.Point(490, 19);
            this.btnFileOpen.Name = "btnFileOpen";
            this.btnFileOpen.Size = new System.Drawing.Size(43, 43);
            this.btnFileOpen.TabIndex = 3;
            this.btnFileOpen.UseVisualStyleBackColor = true;
            this.btnFileOpen.Click += new System.EventHandler(this.btnFileOpen_Click);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(13, 19);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(471, 20);
            this.textBox1.TabIndex = 2;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // cbImportSOLRADEXSjabloon
            // 
            this.cbImportSOLRADEXSjabloon.AutoSize = true;
            this.cbImportSOLRADEXSjabloon.Location = new System.Drawing.Point(13, 45);
            this.cbImportSOLRADEXSjabloon.Name = "cbImportSOLRADEXSjabloon";
            this.cbImportSOLRADEXSjabloon.Size = new System.Drawing.Size(220, 17);
            this.cbImportSOLRADEXSjabloon.TabIndex = 1;
            this.cbImportSOLRADEXSjabloon.Text = "Importeer elementen van project-sjabloon";
            this.cbImportSOLRADEXSjabloon.UseVisualStyleBackColor = true;
            this.cbImportSOLRADEXSjabloon.CheckedChanged += new System.EventHandler(this.cbImportSOLRADEXSjabloon_CheckedChanged);
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.groupBoxExport);
            this.tabPage7.Controls.Add(this.groupBoxPDF);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Size = new System.Drawing.Size(548, 414);
            this.tabPage7.TabIndex = 6;
            this.tabPage7.Text = "PDF en Export";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // groupBoxExport
            // 
            this.groupBoxExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxExport.Controls.Add(this.txtBoxLocatieExport);
            this.groupBoxExport.Controls.Add(this.txtBoxBestandnaamExport);
            this.groupBoxExport.Controls.Add(this.groupBox11);
            this.groupBoxExport.Controls.Add(this.lblNaamExport);
            this.groupBoxExport.Controls.Add(this.lblLocatieExport);
            this.groupBoxExport.Location = new System.Drawing.Point(3, 231);
            this.groupBoxExport.Name = "groupBoxExport";
            this.groupBoxExport.Size = new System.Drawing.Size(542, 180);
            this.groupBoxExport.TabIndex = 18;
            this.groupBoxExport.TabStop = false;
            this.groupBoxExport.Text = "Exporteren naar AutoCAD DWG";
            // 
            // txtBoxLocatieExport
            // 
            this.txtBoxLocatieExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBoxLocatieExport.Location = new System.Drawing.Point(16, 34);
            this.txtBoxLocatieExport.Name = "txtBoxLocatieExport";
            this.txtBoxLocatieExport.Size = new System.Drawing.Size(520, 20);
            this.txtBoxLocatieExport.TabIndex = 13;
            this.txtBoxLocatieExport.TextChanged += new System.EventHandler(this.txtBoxLocatieExport_TextChanged);
            // 
            // txtBoxBestandnaamExport
            // 
            this.txtBoxBestandnaamExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBoxBestandnaamExport.Location = new System.Drawing.Point(16, 73);
            this.txtBoxBestandnaamExport.Name = "txtBoxBestandnaamExport";
            this.txtBoxBestandnaamExport.Size = new System.Drawing.Size(520, 20);
            this.txtBoxBestandnaamExport.TabIndex = 15;
            this.txtBoxBestandnaamExport.TextChanged += new System.EventHandler(this.txtBoxBestandnaamExport_TextChanged);
            // 
            // groupBox11
            // 
            this.groupBox11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox11.Controls.Add(this.labelVoorbeeldLocatieDWG);
            this.groupBox11.Controls.Add(this.labelVoorbeeldNaamDWG);
            this.groupBox11.Location = new System.Drawing.Point(6, 99);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(530, 76);
            this.groupBox11.TabIndex = 17;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Voorbeeld resultaat locatie en bestandsnaam DWG export:";
            // 
            // labelVoorbeeldLocatieDWG
            // 
            this.labelVoorbeeldLocatieDWG.AutoSize = true;
            this.labelVoorbeeldLocatieDWG.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVoorbeeldLocatieDWG.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelVoorbeeldLocatieDWG.Location = new System.Drawing.Point(7, 21);
            this.labelVoorbeeldLocatieDWG.Name = "labelVoorbeeldLocatieDWG";
            this.labelVoorbeeldLocatieDWG.Size = new System.Drawing.Size(115, 16);
            this.labelVoorbeeldLocatieDWG.TabIndex = 10;
            this.labelVoorbeeldLocatieDWG.Text = "Voorbeeld locatie";
            // 
            // labelVoorbeeldNaamDWG
            // 
            this.labelVoorbeeldNaamDWG.AutoSize = true;
            this.labelVoorbeeldNaamDWG.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVoorbeeldNaamDWG.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelVoorbeeldNaamDWG.Location = new System.Drawing.Point(7, 44);
            this.labelVoorbeeldNaamDWG.Name = "labelVoorbeeldNaamDWG";
            this.labelVoorbeeldNaamDWG.Size = new System.Drawing.Size(109, 16);
            this.labelVoorbeeldNaamDWG.TabIndex = 11;
            this.labelVoorbeeldNaamDWG.Text = "Voorbeeld naam";
            // 
            // lblNaamExport
            // 
            this.lblNaamExport.AutoSize = true;
            this.lblNaamExport.Location = new System.Drawing.Point(13, 57);
            this.lblNaamExport.Name = "lblNaamExport";
            this.lblNaamExport.Size = new System.Drawing.Size(232, 13);
            this.lblNaamExport.TabIndex = 16;
            this.lblNaamExport.Text = "Configuratie DWG bestandsnaam bij afdrukken:";
            // 
            // lblLocatieExport
            // 
            this.lblLocatieExport.AutoSize = true;
            this.lblLocatieExport.Location = new System.Drawing.Point(13, 18);
            this.lblLocatieExport.Name = "lblLocatieExport";
            this.lblLocatieExport.Size = new System.Drawing.Size(194, 13);
            this.lblLocatieExport.TabIndex = 14;
            this.lblLocatieExport.Text = "Configuratie DWG locatie bij afdrukken:";
            // 
            // groupBoxPDF
            // 
            this.groupBoxPDF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxPDF.Controls.Add(this.txtFilterTekensUitBestandsnaam);
            this.groupBoxPDF.Controls.Add(this.label18);
            this.groupBoxPDF.Controls.Add(this.cbOpenLocatieNaAfdrukken);
            this.groupBoxPDF.Controls.Add(this.txtBoxLocatieAfdrukken);
            this.groupBoxPDF.Controls.Add(this.txtBoxBestandnaamAfdrukken);
            this.groupBoxPDF.Controls.Add(this.groupBox9);
            this.groupBoxPDF.Controls.Add(this.lblNaamAfdruk);
            this.groupBoxPDF.Controls.Add(this.lblLocatieAfdruk);
            this.groupBoxPDF.Location = new System.Drawing.Point(3, 3);
            this.groupBoxPDF.Name = "groupBoxPDF";
            this.groupBoxPDF.Size = new System.Drawing.Size(542, 222);
            this.groupBoxPDF.TabIndex = 0;
            this.groupBoxPDF.TabStop = false;
            this.groupBoxPDF.Text = "Afdrukken naar PDF";
            // 
            // txtFilterTekensUitBestandsnaam
            // 
            this.txtFilterTekensUitBestandsnaam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilterTekensUitBestandsnaam.Location = new System.Drawing.Point(16, 112);
            this.txtFilterTekensUitBestandsnaam.Name = "txtFilterTekensUitBestandsnaam";
            this.txtFilterTekensUitBestandsnaam.Size = new System.Drawing.Size(520, 20);
            this.txtFilterTekensUitBestandsnaam.TabIndex = 21;
            this.txtFilterTekensUitBestandsnaam.TextChanged += new System.EventHandler(this.txtFilterTekensUitBestandsnaam_TextChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(13, 96);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(204, 13);
            this.label18.TabIndex = 20;
            this.label18.Text = "Filter specifieke tekens uit bestandsnaam:";
            // 
            // cbOpenLocatieNaAfdrukken
            // 
            this.cbOpenLocatieNaAfdrukken.AutoSize = true;
            this.cbOpenLocatieNaAfdrukken.Checked = true;
            this.cbOpenLocatieNaAfdrukken.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOpenLocatieNaAfdrukken.Location = new System.Drawing.Point(384, 37);
            this.cbOpenLocatieNaAfdrukken.Name = "cbOpenLocatieNaAfdrukken";
            this.cbOpenLocatieNaAfdrukken.Size = new System.Drawing.Size(152, 17);
            this.cbOpenLocatieNaAfdrukken.TabIndex = 19;
            this.cbOpenLocatieNaAfdrukken.Text = "Open locatie na afdrukken";
            this.cbOpenLocatieNaAfdrukken.UseVisualStyleBackColor = true;
            // 
            // txtBoxLocatieAfdrukken
            // 
            this.txtBoxLocatieAfdrukken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBoxLocatieAfdrukken.Location = new System.Drawing.Point(16, 34);
            this.txtBoxLocatieAfdrukken.Name = "txtBoxLocatieAfdrukken";
            this.txtBoxLocatieAfdrukken.Size = new System.Drawing.Size(362, 20);
            this.txtBoxLocatieAfdrukken.TabIndex = 13;
            this.txtBoxLocatieAfdrukken.TextChanged += new System.EventHandler(this.txtBoxLocatieAfdrukken_TextChanged);
            // 
            // txtBoxBestandnaamAfdrukken
            // 
            this.txtBoxBestandnaamAfdrukken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBoxBestandnaamAfdrukken.Location = new System.Drawing.Point(16, 73);
            this.txtBoxBestandnaamAfdrukken.Name = "txtBoxBestandnaamAfdrukken";
            this.txtBoxBestandnaamAfdrukken.Size = new System.Drawing.Size(520, 20);
            this.txtBoxBestandnaamAfdrukken.TabIndex = 15;
            this.txtBoxBestandnaamAfdrukken.TextChanged += new System.EventHandler(this.txtBoxBestandnaamAfdrukken_TextChanged);
            // 
            // groupBox9
            // 
            this.groupBox9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox9.Controls.Add(this.labelVoorbeeldLocatiePDF);
            this.groupBox9.Controls.Add(this.labelVoorbeeldNaamPDF);
            this.groupBox9.Location = new System.Drawing.Point(6, 141);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(530, 75);
            this.groupBox9.TabIndex = 17;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Voorbeeld resultaat locatie en bestandsnaam PDF afdruk:";
            // 
            // labelVoorbeeldLocatiePDF
            // 
            this.labelVoorbeeldLocatiePDF.AutoSize = true;
            this.labelVoorbeeldLocatiePDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVoorbeeldLocatiePDF.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelVoorbeeldLocatiePDF.Location = new System.Drawing.Point(7, 21);
            this.labelVoorbeeldLocatiePDF.Name = "labelVoorbeeldLocatiePDF";
            this.labelVoorbeeldLocatiePDF.Size = new System.Drawing.Size(115, 16);
            this.labelVoorbeeldLocatiePDF.TabIndex = 10;
            this.labelVoorbeeldLocatiePDF.Text = "Voorbeeld locatie";
            // 
            // labelVoorbeeldNaamPDF
            // 
            this.labelVoorbeeldNaamPDF.AutoSize = true;
            this.labelVoorbeeldNaamPDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVoorbeeldNaamPDF.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelVoorbeeldNaamPDF.Location = new System.Drawing.Point(7, 44);
            this.labelVoorbeeldNaamPDF.Name = "labelVoorbeeldNaamPDF";
            this.labelVoorbeeldNaamPDF.Size = new System.Drawing.Size(109, 16);
            this.labelVoorbeeldNaamPDF.TabIndex = 11;
            this.labelVoorbeeldNaamPDF.Text = "Voorbeeld naam";
            // 
            // lblNaamAfdruk
            // 
            this.lblNaamAfdruk.AutoSize = true;
            this.lblNaamAfdruk.Location = new System.Drawing.Point(13, 57);
            this.lblNaamAfdruk.Name = "lblNaamAfdruk";
            this.lblNaamAfdruk.Size = new System.Drawing.Size(226, 13);
            this.lblNaamAfdruk.TabIndex = 16;
            this.lblNaamAfdruk.Text = "Configuratie PDF bestandsnaam bij afdrukken:";
            // 
            // lblLocatieAfdruk
            // 
            this.lblLocatieAfdruk.AutoSize = true;
            this.lblLocatieAfdruk.Location = new System.Drawing.Point(13, 18);
            this.lblLocatieAfdruk.Name = "lblLocatieAfdruk";
            this.lblLocatieAfdruk.Size = new System.Drawing.Size(188, 13);
            this.lblLocatieAfdruk.TabIndex = 14;
            this.lblLocatieAfdruk.Text = "Configuratie PDF locatie bij afdrukken:";
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.groupBox10);
            this.tabPage6.Controls.Add(this.groupBoxGebruikStandaard);
            this.tabPage6.Controls.Add(this.groupBox6);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(548, 414);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Gebruiker";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // groupBox10
            // 
            this.groupBox10.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox10.Controls.Add(this.maskedTextBoxSchaalFactor);
            this.groupBox10.Controls.Add(this.label15);
            this.groupBox10.Controls.Add(this.trackBarSymboolGrootte);
            this.groupBox10.Controls.Add(this.label14);
            this.groupBox10.Controls.Add(this.textBoxBureauLocatie);
            this.groupBox10.Controls.Add(this.btnFileOpenBureauLocatie);
            this.groupBox10.Controls.Add(this.cbGebruikAutodeskRfa);
            this.groupBox10.Location = new System.Drawing.Point(6, 96);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(536, 174);
            this.groupBox10.TabIndex = 7;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Toepassing van families uit de SellaVel Bibliotheek";
            // 
            // maskedTextBoxSchaalFactor
            // 
            this.maskedTextBoxSchaalFactor.Location = new System.Drawing.Point(105, 85);
            this.maskedTextBoxSchaalFactor.Mask = "0.0";
            this.maskedTextBoxSchaalFactor.Name = "maskedTextBoxSchaalFactor";
            this.maskedTextBoxSchaalFactor.Size = new System.Drawing.Size(35, 20);
            this.maskedTextBoxSchaalFactor.TabIndex = 13;
            this.maskedTextBoxSchaalFactor.ValidatingType = typeof(int);
            this.maskedTextBoxSchaalFactor.TextChanged += new System.EventHandler(this.maskedTextBoxSchaalFactor_TextChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(13, 88);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(83, 13);
            this.label15.TabIndex = 12;
            this.label15.Text = "Symboolgrootte:";
            // 
            // trackBarSymboolGrootte
            // 
            this.trackBarSymboolGrootte.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBarSymboolGrootte.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarSymboolGrootte.LargeChange = 2;
            this.trackBarSymboolGrootte.Location = new System.Drawing.Point(146, 84);
            this.trackBarSymboolGrootte.Maximum = 16;
            this.trackBarSymboolGrootte.Minimum = 2;
            this.trackBarSymboolGrootte.Name = "trackBarSymboolGrootte";
            this.trackBarSymboolGrootte.Size = new System.Drawing.Size(374, 45);
            this.trackBarSymboolGrootte.TabIndex = 11;
            this.trackBarSymboolGrootte.Value = 6;
            this.trackBarSymboolGrootte.ValueChanged += new System.EventHandler(this.trackBarSymboolGrootte_ValueChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(13, 43);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(78, 13);
            this.label14.TabIndex = 10;
            this.label14.Text = "Bureau-locatie:";
            // 
            // textBoxBureauLocatie
            // 
            this.textBoxBureauLocatie.Location = new System.Drawing.Point(105, 42);
            this.textBoxBureauLocatie.Name = "textBoxBureauLocatie";
            this.textBoxBureauLocatie.Size = new System.Drawing.Size(366, 20);
            this.textBoxBureauLocatie.TabIndex = 9;
            // 
            // btnFileOpenBureauLocatie
            // 
            this.btnFileOpenBureauLocatie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFileOpenBureauLocatie.Image = global::LanlaVo.Properties.Resources.fileopen;
            this.btnFileOpenBureauLocatie.Location = new System.Drawing.Point(477, 28);
            this.btnFileOpenBureauLocatie.Name = "btnFileOpenBureauLocatie";
            this.btnFileOpenBureauLocatie.Size = new System.Drawing.Size(43, 43);
            this.btnFileOpenBureauLocatie.TabIndex = 8;
            this.btnFileOpenBureauLocatie.UseVisualStyleBackColor = true;
            this.btnFileOpenBureauLocatie.Click += new System.EventHandler(this.btnFileOpenBureauLocatie_Click);
            // 
            // cbGebruikAutodeskRfa
            // 
            this.cbGebruikAutodeskRfa.AutoSize = true;
            this.cbGebruikAutodeskRfa.Checked = true;
            this.cbGebruikAutodeskRfa.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbGebruikAutodeskRfa.Location = new System.Drawing.Point(13, 19);
            this.cbGebruikAutodeskRfa.Name = "cbGebruikAutodeskRfa";
            this.cbGebruikAutodeskRfa.Size = new System.Drawing.Size(384, 17);
            this.cbGebruikAutodeskRfa.TabIndex = 7;
            this.cbGebruikAutodeskRfa.Text = "Gebruik indien mogelijk Autodesk families als basis voor objecten uit de BCB";
            this.cbGebruikAutodeskRfa.UseVisualStyleBackColor = true;
            // 
            // groupBoxGebruikStandaard
            // 
            this.groupBoxGebruikStandaard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxGebruikStandaard.Controls.Add(this.rbGeenStandaard);
            this.groupBoxGebruikStandaard.Controls.Add(this.rbNlSfb);
            this.groupBoxGebruikStandaard.Controls.Add(this.rbNLRS);
            this.groupBoxGebruikStandaard.Location = new System.Drawing.Point(6, 326);
            this.groupBoxGebruikStandaard.Name = "groupBoxGebruikStandaard";
            this.groupBoxGebruikStandaard.Size = new System.Drawing.Size(536, 82);
            this.groupBoxGebruikStandaard.TabIndex = 8;
            this.groupBoxGebruikStandaard.TabStop = false;
            this.groupBoxGebruikStandaard.Text = "Gebruik standaard voor parameters en namen van families";
            // 
            // rbGeenStandaard
            // 
            this.rbGeenStandaard.AutoSize = true;
            this.rbGeenStandaard.Location = new System.Drawing.Point(212, 19);
            this.rbGeenStandaard.Name = "rbGeenStandaard";
            this.rbGeenStandaard.Size = new System.Drawing.Size(51, 17);
            this.rbGeenStandaard.TabIndex = 2;
            this.rbGeenStandaard.Text = "Geen";
            this.rbGeenStandaard.UseVisualStyleBackColor = true;
            // 
            // rbNlSfb
            // 
            this.rbNlSfb.AutoSize = true;
            this.rbNlSfb.Location = new System.Drawing.Point(105, 19);
            this.rbNlSfb.Name = "rbNlSfb";
            this.rbNlSfb.Size = new System.Drawing.Size(59, 17);
            this.rbNlSfb.TabIndex = 1;
            this.rbNlSfb.Text = "NL-SfB";
            this.rbNlSfb.UseVisualStyleBackColor = true;
            this.rbNlSfb.CheckedChanged += new System.EventHandler(this.rbNlSfb_CheckedChanged);
            // 
            // rbNLRS
            // 
            this.rbNLRS.AutoSize = true;
            this.rbNLRS.Checked = true;
            this.rbNLRS.Location = new System.Drawing.Point(16, 19);
            this.rbNLRS.Name = "rbNLRS";
            this.rbNLRS.Size = new System.Drawing.Size(54, 17);
            this.rbNLRS.TabIndex = 0;
            this.rbNLRS.TabStop = true;
            this.rbNLRS.Text = "NLRS";
            this.rbNLRS.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox6.Controls.Add(this.label13);
            this.groupBox6.Controls.Add(this.comboBoxHeaderViewitemsAfdrukbladen);
            this.groupBox6.Controls.Add(this.cbAanMakenView);
            this.groupBox6.Location = new System.Drawing.Point(6, 6);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(536, 121);
            this.groupBox6.TabIndex = 5;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "SOLRADEX Navigator";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(13, 46);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(216, 13);
            this.label13.TabIndex = 2;
            this.label13.Text = "Weergave viewitems bij afdrukbladen-boom:";
            // 
            // comboBoxHeaderViewitemsAfdrukbladen
            // 
            this.comboBoxHeaderViewitemsAfdrukbladen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxHeaderViewitemsAfdrukbladen.FormattingEnabled = true;
            this.comboBoxHeaderViewitemsAfdrukbladen.Items.AddRange(new object[] {
            "Titel op afdrukblad",
            "Viewnaam",
            "Viewtype + Viewnaam",
            "Titel op afdrukblad + Viewnaam",
            "Titel op afdrukblad + Viewtype + Viewnaam",
            "Viewnaam + Titel op afdrukblad",
            "Viewtype + Viewnaam + Titel op afdrukblad"});
            this.comboBoxHeaderViewitemsAfdrukbladen.Location = new System.Drawing.Point(270, 43);
            this.comboBoxHeaderViewitemsAfdrukbladen.Name = "comboBoxHeaderViewitemsAfdrukbladen";
            this.comboBoxHeaderViewitemsAfdrukbladen.Size = new System.Drawing.Size(250, 21);
            this.comboBoxHeaderViewitemsAfdrukbladen.TabIndex = 1;
            this.comboBoxHeaderViewitemsAfdrukbladen.Text = "Titel op afdrukblad";
            // 
            // cbAanMakenView
            // 
            this.cbAanMakenView.AutoSize = true;
            this.cbAanMakenView.Checked = true;
            this.cbAanMakenView.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAanMakenView.Location = new System.Drawing.Point(13, 22);
            this.cbAanMakenView.Name = "cbAanMakenView";
            this.cbAanMakenView.Size = new System.Drawing.Size(295, 17);
            this.cbAanMakenView.TabIndex = 0;
            this.cbAanMakenView.Text = "Toon dialoog 'Aanmaken View' als view nog niet bestaat.";
            this.cbAanMakenView.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // NavInstellingen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(580, 493);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NavInstellingen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Project-instellingen";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.NavInstellingen_HelpButtonClicked);
            this.Load += new System.EventHandler(this.NavInstellingen_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.NavInstellingen_HelpRequested);
            tabPage8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.gbHoofdlettergebruik.ResumeLayout(false);
            this.gbHoofdlettergebruik.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.groupBox13.ResumeLayout(false);
            this.groupBox13.PerformLayout();
            this.groupBoxShaalweergave.ResumeLayout(false);
            this.groupBoxShaalweergave.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.gbLabelsEnMaten.ResumeLayout(false);
            this.gbLabelsEnMaten.PerformLayout();
            this.gbTeksten.ResumeLayout(false);
            this.gbTeksten.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.groupBoxExport.ResumeLayout(false);
            this.groupBoxExport.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.groupBoxPDF.ResumeLayout(false);
            this.groupBoxPDF.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSymboolGrootte)).EndInit();
            this.groupBoxGebruikStandaard.ResumeLayout(false);
            this.groupBoxGebruikStandaard.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gbHoofdlettergebruik;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbSelectieFases;
        private System.Windows.Forms.RadioButton rbStandaardFases;
        private System.Windows.Forms.TextBox tbVoorvoegselDetails;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbVoorvoegselSneden;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbVoorvoegselPlattegronden;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.CheckBox cbBestaandeViewsAanpassen;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox cbBestaandeSheetsAanpassen;
        private System.Windows.Forms.CheckBox cbBestaandeLevelsAanpassen;
        private System.Windows.Forms.CheckBox cbRoomsAanpassen;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox gbTeksten;
        private System.Windows.Forms.TextBox tbVoorvoegselAanzichten;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbFontTeksten;
        private System.Windows.Forms.ComboBox cbFontMaten;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbFontLabels;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbFontAsLijnen;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cbFontViewTitels;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbFontOnderhoeken;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton rbAlleFases;
        private System.Windows.Forms.CheckedListBox checkedListBoxProjectFasen;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.CheckBox cbImportSOLRADEXSjabloon;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.CheckBox cbAanMakenView;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btnFileOpen;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.GroupBox groupBoxPDF;
        private System.Windows.Forms.TextBox txtBoxLocatieAfdrukken;
        private System.Windows.Forms.TextBox txtBoxBestandnaamAfdrukken;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Label labelVoorbeeldLocatiePDF;
        private System.Windows.Forms.Label labelVoorbeeldNaamPDF;
        private System.Windows.Forms.Label lblNaamAfdruk;
        private System.Windows.Forms.Label lblLocatieAfdruk;
        private System.Windows.Forms.GroupBox groupBoxExport;
        private System.Windows.Forms.TextBox txtBoxLocatieExport;
        private System.Windows.Forms.TextBox txtBoxBestandnaamExport;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.Label labelVoorbeeldLocatieDWG;
        private System.Windows.Forms.Label labelVoorbeeldNaamDWG;
        private System.Windows.Forms.Label lblNaamExport;
        private System.Windows.Forms.Label lblLocatieExport;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button btnVoegToe;
        private System.Windows.Forms.Button btnVerwijder;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.CheckBox cbGebruikAutodeskRfa;
        private System.Windows.Forms.GroupBox groupBoxGebruikStandaard;
        private System.Windows.Forms.RadioButton rbGeenStandaard;
        private System.Windows.Forms.RadioButton rbNlSfb;
        private System.Windows.Forms.RadioButton rbNLRS;
        private System.Windows.Forms.CheckBox cbOpenLocatieNaAfdrukken;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button btnConvertNaarNLRS;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox comboBoxHeaderViewitemsAfdrukbladen;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBoxBureauLocatie;
        private System.Windows.Forms.Button btnFileOpenBureauLocatie;
        private System.Windows.Forms.CheckBox cbLosseTekstenAanpassen;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TrackBar trackBarSymboolGrootte;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxSchaalFactor;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox tbTekstVoorGebruikVerschillendeSchalen;
        private System.Windows.Forms.GroupBox groupBoxShaalweergave;
        private System.Windows.Forms.Label lblVoorbeeldResultaatSchaal;
        private System.Windows.Forms.Label lblVoorbeeldResultaatSchaalTitel;
        private System.Windows.Forms.TextBox tbVasteTekstSchaal;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox tbScheidingsTekenSchaal;
        private System.Windows.Forms.RadioButton rbVasteTekst;
        private System.Windows.Forms.RadioButton rbOpsomming;
        private System.Windows.Forms.CheckBox cbSynchroniseerSchaalInNLRSParameter;
        private System.Windows.Forms.GroupBox gbLabelsEnMaten;
        private System.Windows.Forms.Label lblLabelHeads;
        private System.Windows.Forms.ComboBox cbLabelArrowHeads;
        private System.Windows.Forms.ComboBox cbTextArrowHeads;
        private System.Windows.Forms.Label lblTekstHeads;
        private System.Windows.Forms.ComboBox cbDimArrowHeads;
        private System.Windows.Forms.Label lblDimHeads;
        private System.Windows.Forms.TextBox txtFilterTekensUitBestandsnaam;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.CheckBox cbSynchroniseerSchaalInNLRSParameterInclLegends;
    }
}
