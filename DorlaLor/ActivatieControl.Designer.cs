namespace DorlaLor {
    partial class ActivatieControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.Activate = new System.Windows.Forms.RadioButton();
            this.Order = new System.Windows.Forms.RadioButton();
            this.TrialRequest = new System.Windows.Forms.RadioButton();
            this.CloseButton = new System.Windows.Forms.Button();
            this.Apply = new System.Windows.Forms.Button();
            this.Email = new System.Windows.Forms.TextBox();
            this.EmailLabel = new System.Windows.Forms.Label();
            this.Naam = new System.Windows.Forms.TextBox();
            this.NaamLabel = new System.Windows.Forms.Label();
            this.Adres = new System.Windows.Forms.TextBox();
            this.AdresLabel = new System.Windows.Forms.Label();
            this.Plaats = new System.Windows.Forms.TextBox();
            this.labelControl1 = new System.Windows.Forms.Label();
            this.Postcode = new System.Windows.Forms.TextBox();
            this.labelControl2 = new System.Windows.Forms.Label();
            this.Telefoon = new System.Windows.Forms.TextBox();
            this.labelControl3 = new System.Windows.Forms.Label();
            this.grpKlant = new System.Windows.Forms.GroupBox();
            this.Registreren = new System.Windows.Forms.Button();
            this.RememberMe = new System.Windows.Forms.CheckBox();
            this.LogIn = new System.Windows.Forms.Button();
            this.Password = new System.Windows.Forms.TextBox();
            this.labelControl5 = new System.Windows.Forms.Label();
            this.labelBedrijfsnaam = new System.Windows.Forms.Label();
            this.textBedrijfsnaam = new System.Windows.Forms.TextBox();
            this.ActivatieGroep = new System.Windows.Forms.GroupBox();
            this.ActivatieSleutelGroep = new System.Windows.Forms.GroupBox();
            this.licentieGrid = new System.Windows.Forms.DataGridView();
            this.activatedDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isTrialDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.productDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.requestedDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.validUntilDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.GroepLicentie = new System.Windows.Forms.GroupBox();
            this.Servermelding = new System.Windows.Forms.Label();
            this.HardwareText = new System.Windows.Forms.TextBox();
            this.licentieTekst = new System.Windows.Forms.Label();
            this.grpKlant.SuspendLayout();
            this.ActivatieGroep.SuspendLayout();
            this.ActivatieSleutelGroep.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.licentieGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.GroepLicentie.SuspendLayout();
            this.SuspendLayout();
            // 
            // Activate
            // 
            this.Activate.AutoSize = true;
            this.Activate.Location = new System.Drawing.Point(15, 140);
            this.Activate.Name = "Activate";
            this.Activate.Size = new System.Drawing.Size(154, 17);
            this.Activate.TabIndex = 22;
            this.Activate.Text = "Ik wil de software activeren";
            this.Activate.UseVisualStyleBackColor = true;
            this.Activate.CheckedChanged += new System.EventHandler(this.Activate_CheckedChanged);
            // 
            // Order
            // 
            this.Order.AutoSize = true;
            this.Order.Checked = true;
            this.Order.Location = new System.Drawing.Point(15, 120);
            this.Order.Name = "Order";
            this.Order.Size = new System.Drawing.Size(608, 17);
            this.Order.TabIndex = 21;
            this.Order.TabStop = true;
            this.Order.Text = "Ik wil een licentie voor een jaar bestellen, of heb deze al besteld en verstuur hierbij de gegevens die nodig zijn voor activatie";
            this.Order.UseVisualStyleBackColor = true;
            this.Order.CheckedChanged += new System.EventHandler(this.Order_CheckedChanged);
            // 
            // TrialRequest
            // 
            this.TrialRequest.AutoSize = true;
            this.TrialRequest.Location = new System.Drawing.Point(15, 102);
            this.TrialRequest.Name = "TrialRequest";
            this.TrialRequest.Size = new System.Drawing.Size(234, 17);
            this.TrialRequest.TabIndex = 20;
            this.TrialRequest.Text = "Ik wil een test licentie die {0} dagen geldig is";
            this.TrialRequest.UseVisualStyleBackColor = true;
            this.TrialRequest.CheckedChanged += new System.EventHandler(this.TrialRequest_CheckedChanged);
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(593, 416);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 2;
            this.CloseButton.Text = "Sluiten";
            this.CloseButton.Click += new System.EventHandler(this.Annuleren_Click);
            // 
            // Apply
            // 
            this.Apply.Location = new System.Drawing.Point(512, 416);
            this.Apply.Name = "Apply";
            this.Apply.Size = new System.Drawing.Size(75, 23);
            this.Apply.TabIndex = 1;
            this.Apply.Text = "Aanvragen";
            this.Apply.Click += new System.EventHandler(this.OK_Click);
            // 
            // Email
            // 
            this.Email.Location = new System.Drawing.Point(97, 18);
            this.Email.Name = "Email";
            this.Email.Size = new System.Drawing.Size(277, 20);
            this.Email.TabIndex = 1;
            this.Email.TextChanged += new System.EventHandler(this.Email_TextChanged);
            // 
            // EmailLabel
            // 
            this.EmailLabel.Location = new System.Drawing.Point(10, 22);
            this.EmailLabel.Name = "EmailLabel";
            this.EmailLabel.Size = new System.Drawing.Size(68, 13);
            this.EmailLabel.TabIndex = 1;
            this.EmailLabel.Text = "E-mailadres";
            // 
            // Naam
            // 
            this.Naam.Enabled = false;
            this.Naam.Location = new System.Drawing.Point(98, 21);
            this.Naam.Name = "Naam";
            this.Naam.Size = new System.Drawing.Size(277, 20);
            this.Naam.TabIndex = 3;
            // 
            // NaamLabel
            // 
            this.NaamLabel.Location = new System.Drawing.Point(11, 25);
            this.NaamLabel.Name = "NaamLabel";
            this.NaamLabel.Size = new System.Drawing.Size(84, 13);
            this.NaamLabel.TabIndex = 5;
            this.NaamLabel.Text = "Naam";
            // 
            // Adres
            // 
            this.Adres.Enabled = false;
            this.Adres.Location = new System.Drawing.Point(98, 42);
            this.Adres.Name = "Adres";
            this.Adres.Size = new System.Drawing.Size(277, 20);
            this.Adres.TabIndex = 5;
            // 
            // AdresLabel
            // 
            this.AdresLabel.Location = new System.Drawing.Point(12, 45);
            this.AdresLabel.Name = "AdresLabel";
            this.AdresLabel.Size = new System.Drawing.Size(44, 13);
            this.AdresLabel.TabIndex = 7;
            this.AdresLabel.Text = "Adres";
            // 
            // Plaats
            // 
            this.Plaats.Enabled = false;
            this.Plaats.Location = new System.Drawing.Point(214, 64);
            this.Plaats.Name = "Plaats";
            this.Plaats.Size = new System.Drawing.Size(161, 20);
            this.Plaats.TabIndex = 7;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(172, 67);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(37, 13);
            this.labelControl1.TabIndex = 9;
            this.labelControl1.Text = "Plaats";
            // 
            // Postcode
            // 
            this.Postcode.Enabled = false;
            this.Postcode.Location = new System.Drawing.Point(98, 64);
            this.Postcode.Name = "Postcode";
            this.Postcode.Size = new System.Drawing.Size(65, 20);
            this.Postcode.TabIndex = 6;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(12, 66);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 13);
            this.labelControl2.TabIndex = 10;
            this.labelControl2.Text = "Postcode";
            // 
            // Telefoon
            // 
            this.Telefoon.Enabled = false;
            this.Telefoon.Location = new System.Drawing.Point(459, 43);
            this.Telefoon.Name = "Telefoon";
            this.Telefoon.Size = new System.Drawing.Size(205, 20);
            this.Telefoon.TabIndex = 8;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(397, 45);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(56, 13);
            this.labelControl3.TabIndex = 13;
            this.labelControl3.Text = "Telefoon";
            // 
            // grpKlant
            // 
            this.grpKlant.Controls.Add(this.Registreren);
            this.grpKlant.Controls.Add(this.RememberMe);
            this.grpKlant.Controls.Add(this.LogIn);
            this.grpKlant.Controls.Add(this.Password);
            this.grpKlant.Controls.Add(this.EmailLabel);
            this.grpKlant.Controls.Add(this.Email);
            this.grpKlant.Controls.Add(this.labelControl5);
            this.grpKlant.Location = new System.Drawing.Point(3, 82);
            this.grpKlant.Name = "grpKlant";
            this.grpKlant.Size = new System.Drawing.Size(699, 68);
            this.grpKlant.TabIndex = 2;
            this.grpKlant.TabStop = false;
            this.grpKlant.Text = "Voer het e-mail adres en wachtwoord in waarmee u geregistreerd bent, of kies anders voor registreren";
            // 
            // Registreren
            // 
            this.Registreren.Location = new System.Drawing.Point(385, 41);
            this.Registreren.Name = "Registreren";
            this.Registreren.Size = new System.Drawing.Size(72, 23);
            this.Registreren.TabIndex = 29;
            this.Registreren.Text = "Registreren";
            this.Registreren.Click += new System.EventHandler(this.Registreren_Click);
            // 
            // RememberMe
            // 
            this.RememberMe.AutoSize = true;
            this.RememberMe.Checked = true;
            this.RememberMe.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RememberMe.Location = new System.Drawing.Point(475, 20);
            this.RememberMe.Name = "RememberMe";
            this.RememberMe.Size = new System.Drawing.Size(143, 17);
            this.RememberMe.TabIndex = 28;
            this.RememberMe.Text = "Inloggegevens bewaren";
            this.RememberMe.UseVisualStyleBackColor = true;
            // 
            // LogIn
            // 
            this.LogIn.Enabled = false;
            this.LogIn.Location = new System.Drawing.Point(385, 16);
            this.LogIn.Name = "LogIn";
            this.LogIn.Size = new System.Drawing.Size(72, 23);
            this.LogIn.TabIndex = 15;
            this.LogIn.Text = "Login";
            this.LogIn.Click += new System.EventHandler(this.LogIn_Click);
            // 
            // Password
            // 
            this.Password.Location = new System.Drawing.Point(97, 43);
            this.Password.Name = "Password";
            this.Password.Size = new System.Drawing.Size(277, 20);
            this.Password.TabIndex = 2;
            this.Password.UseSystemPasswordChar = true;
            this.Password.TextChanged += new System.EventHandler(this.Password_TextChanged);
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(11, 47);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(68, 13);
            this.labelControl5.TabIndex = 27;
            this.labelControl5.Text = "Wachtwoord";
            // 
            // labelBedrijfsnaam
            // 
            this.labelBedrijfsnaam.Location = new System.Drawing.Point(388, 24);
            this.labelBedrijfsnaam.Name = "labelBedrijfsnaam";
            this.labelBedrijfsnaam.Size = new System.Drawing.Size(68, 17);
            this.labelBedrijfsnaam.TabIndex = 5;
            this.labelBedrijfsnaam.Text = "Bedrijfsnaam";
            // 
            // textBedrijfsnaam
            // 
            this.textBedrijfsnaam.Enabled = false;
            this.textBedrijfsnaam.Location = new System.Drawing.Point(459, 21);
            this.textBedrijfsnaam.Name = "textBedrijfsnaam";
            this.textBedrijfsnaam.Size = new System.Drawing.Size(205, 20);
            this.textBedrijfsnaam.TabIndex = 4;
            // 
            // ActivatieGroep
            // 
            this.ActivatieGroep.Controls.Add(this.Telefoon);
            this.ActivatieGroep.Controls.Add(this.labelControl3);
            this.ActivatieGroep.Controls.Add(this.ActivatieSleutelGroep);
            this.ActivatieGroep.Controls.Add(this.labelControl2);
            this.ActivatieGroep.Controls.Add(this.Postcode);
            this.ActivatieGroep.Controls.Add(this.TrialRequest);
            this.ActivatieGroep.Controls.Add(this.labelControl1);
            this.ActivatieGroep.Controls.Add(this.Activate);
            this.ActivatieGroep.Controls.Add(this.Plaats);
            this.ActivatieGroep.Controls.Add(this.Order);
            this.ActivatieGroep.Controls.Add(this.AdresLabel);
            this.ActivatieGroep.Controls.Add(this.Adres);
            this.ActivatieGroep.Controls.Add(this.labelBedrijfsnaam);
            this.ActivatieGroep.Controls.Add(this.Naam);
            this.ActivatieGroep.Controls.Add(this.textBedrijfsnaam);
            this.ActivatieGroep.Controls.Add(this.NaamLabel);
            this.ActivatieGroep.Location = new System.Drawing.Point(4, 151);
            this.ActivatieGroep.Name = "ActivatieGroep";
            this.ActivatieGroep.Size = new System.Drawing.Size(698, 261);
            this.ActivatieGroep.TabIndex = 2;
            this.ActivatieGroep.TabStop = false;
            this.ActivatieGroep.Text = "Software activatie en uw klant gegevens";
            // 
            // ActivatieSleutelGroep
            // 
            this.ActivatieSleutelGroep.Controls.Add(this.licentieGrid);
            this.ActivatieSleutelGroep.Location = new System.Drawing.Point(10, 163);
            this.ActivatieSleutelGroep.Name = "ActivatieSleutelGroep";
            this.ActivatieSleutelGroep.Size = new System.Drawing.Size(663, 94);
            this.ActivatieSleutelGroep.TabIndex = 15;
            this.ActivatieSleutelGroep.TabStop = false;
            this.ActivatieSleutelGroep.Text = "Activeer";
            // 
            // licentieGrid
            // 
            this.licentieGrid.AutoGenerateColumns = false;
            this.licentieGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.licentieGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.activatedDataGridViewTextBoxColumn,
            this.isTrialDataGridViewTextBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.productDataGridViewTextBoxColumn,
            this.requestedDataGridViewTextBoxColumn,
            this.validUntilDataGridViewTextBoxColumn});
            this.licentieGrid.DataSource = this.bindingSource1;
            this.licentieGrid.Location = new System.Drawing.Point(9, 19);
            this.licentieGrid.Name = "licentieGrid";
            this.licentieGrid.Size = new System.Drawing.Size(645, 70);
            this.licentieGrid.TabIndex = 24;
            // 
            // activatedDataGridViewTextBoxColumn
            // 
            this.activatedDataGridViewTextBoxColumn.DataPropertyName = "Activated";
            this.activatedDataGridViewTextBoxColumn.HeaderText = "Actief?";
            this.activatedDataGridViewTextBoxColumn.Name = "activatedDataGridViewTextBoxColumn";
            // 
            // isTrialDataGridViewTextBoxColumn
            // 
            this.isTrialDataGridViewTextBoxColumn.DataPropertyName = "IsTrial";
            this.isTrialDataGridViewTextBoxColumn.HeaderText = "Test versie";
            this.isTrialDataGridViewTextBoxColumn.Name = "isTrialDataGridViewTextBoxColumn";
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Naam";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            // 
            // productDataGridViewTextBoxColumn
            // 
            this.productDataGridViewTextBoxColumn.DataPropertyName = "Product";
            this.productDataGridViewTextBoxColumn.HeaderText = "Product";
            this.productDataGridViewTextBoxColumn.Name = "productDataGridViewTextBoxColumn";
            // 
            // requestedDataGridViewTextBoxColumn
            // 
            this.requestedDataGridViewTextBoxColumn.DataPropertyName = "Requested";
            this.requestedDataGridViewTextBoxColumn.HeaderText = "Aangevraagd";
            this.requestedDataGridViewTextBoxColumn.Name = "requestedDataGridViewTextBoxColumn";
            // 
            // validUntilDataGridViewTextBoxColumn
            // 
            this.validUntilDataGridViewTextBoxColumn.DataPropertyName = "ValidUntil";
            this.validUntilDataGridViewTextBoxColumn.HeaderText = "Geldig tot";
            this.validUntilDataGridViewTextBoxColumn.Name = "validUntilDataGridViewTextBoxColumn";
            // 
            // bindingSource1
            // 
            this.bindingSource1.DataSource = typeof(DorlaLor.SoftwareLicenseService.CustomerLicense);
            // 
            // GroepLicentie
            // 
            this.GroepLicentie.Controls.Add(this.Servermelding);
            this.GroepLicentie.Controls.Add(this.HardwareText);
            this.GroepLicentie.Controls.Add(this.licentieTekst);
            this.GroepLicentie.Location = new System.Drawing.Point(3, -1);
            this.GroepLicentie.Name = "GroepLicentie";
            this.GroepLicentie.Size = new System.Drawing.Size(699, 81);
            this.GroepLicentie.TabIndex = 14;
            this.GroepLicentie.TabStop = false;
            this.GroepLicentie.Text = "Licentie";
            // 
            // Servermelding
            // 
            this.Servermelding.Location = new System.Drawing.Point(15, 24);
            this.Servermelding.Name = "Servermelding";
            this.Servermelding.Size = new System.Drawing.Size(0, 13);
            this.Servermelding.TabIndex = 4;
            // 
            // HardwareText
            // 
            this.HardwareText.Location = new System.Drawing.Point(11, 52);
            this.HardwareText.Name = "HardwareText";
            this.HardwareText.Size = new System.Drawing.Size(682, 20);
            this.HardwareText.TabIndex = 0;
            this.HardwareText.Visible = false;
            // 
            // licentieTekst
            // 
            this.licentieTekst.Location = new System.Drawing.Point(11, 34);
            this.licentieTekst.Name = "licentieTekst";
            this.licentieTekst.Size = new System.Drawing.Size(682, 13);
            this.licentieTekst.TabIndex = 2;
            this.licentieTekst.Text = "Geen licentiegegevens gevonden voor deze versie van het programma. Log in om uw licentie te verversen, of om een licentie aan te vragen";
            // 
            // ActivatieControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroepLicentie);
            this.Controls.Add(this.ActivatieGroep);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.Apply);
            this.Controls.Add(this.grpKlant);
            this.Name = "ActivatieControl";
            this.Size = new System.Drawing.Size(705, 439);
            this.grpKlant.ResumeLayout(false);
            this.grpKlant.PerformLayout();
            this.ActivatieGroep.ResumeLayout(false);
            this.ActivatieGroep.PerformLayout();
            this.ActivatieSleutelGroep.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.licentieGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.GroepLicentie.ResumeLayout(false);
            this.GroepLicentie.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.RadioButton Activate;
        private System.Windows.Forms.RadioButton Order;
        private System.Windows.Forms.RadioButton TrialRequest;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button Apply;
        private System.Windows.Forms.TextBox Email;
        private System.Windows.Forms.Label EmailLabel;
        private System.Windows.Forms.TextBox Naam;
        private System.Windows.Forms.Label NaamLabel;
        private System.Windows.Forms.TextBox Adres;
        private System.Windows.Forms.Label AdresLabel;
        private System.Windows.Forms.TextBox Plaats;
        private System.Windows.Forms.Label labelControl1;
        private System.Windows.Forms.TextBox Postcode;
        private System.Windows.Forms.Label labelControl2;
        private System.Windows.Forms.TextBox Telefoon;
        private System.Windows.Forms.Label labelControl3;
        private System.Windows.Forms.GroupBox grpKlant;
        private System.Windows.Forms.GroupBox ActivatieGroep;
        private System.Windows.Forms.GroupBox GroepLicentie;
        private System.Windows.Forms.Label licentieTekst;
        private System.Windows.Forms.GroupBox ActivatieSleutelGroep;
        private System.Windows.Forms.Label labelControl5;
        private System.Windows.Forms.TextBox HardwareText;
        private System.Windows.Forms.Label Servermelding;
        private System.Windows.Forms.Label labelBedrijfsnaam;
        private System.Windows.Forms.TextBox textBedrijfsnaam;
        private System.Windows.Forms.TextBox Password;
        private System.Windows.Forms.Button LogIn;
        private System.Windows.Forms.DataGridView licentieGrid;
        private System.Windows.Forms.BindingSource bindingSource1;
        private System.Windows.Forms.DataGridViewTextBoxColumn activatedDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn isTrialDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn productDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn requestedDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn validUntilDataGridViewTextBoxColumn;
        private System.Windows.Forms.CheckBox RememberMe;
        private System.Windows.Forms.Button Registreren;
    }
}
