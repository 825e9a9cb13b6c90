using System;
using System.Windows.Forms;
using DorlaLor;
using System.Collections.Generic;
namespace DorlaLor
{
    partial class LicenseReminder : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox1;
        private GroupBox GroepLicentie;
        private Label Servermelding;
        private Button CloseButton;
        private Label label1;
        private CheckBox NomoreRemindingToday;
        private Label label2;
        private LinkLabel NaarWebWinkel;

        public void ZetProduct(String product)
        {
            _product = product;
        }

        private String _product = "BCB";
        private ListBox licentieAfTeller;
        private Label licentieAfTellerLabel;
        public LicenseReminder(List<String[]> LicenceCheckResults, String EmailAdres)
        {
            InitializeComponent();
            Text = string.Format(Text, LicenceCheckResults.Count, EmailAdres);
            licentieAfTellerLabel.Text = String.Format(licentieAfTellerLabel.Text, LicenceCheckResults.Count);
            var msgWaarden = licentieAfTeller.Items[0].ToString();
            licentieAfTeller.Items.Clear();
            foreach (var s in LicenceCheckResults)
            {
                String isTrial = "";
                if (s[2] == bool.TrueString)
                {
                    isTrial = "trial";
                }
                licentieAfTeller.Items.Add(string.Format(msgWaarden, s[0], s[1], isTrial));
            }



        }

        /// <summary>
        /// Bij sluiten worden de waarden opgeslagen, haha
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, EventArgs e)
        {
            StorageHelper.SaveData(StorageSetting.lrm, _product, NomoreRemindingToday.Checked.ToString());
            StorageHelper.SaveData(StorageSetting.drm, _product, DateTime.Now.ToString("dd-MM-yyyy"));
            Close();
        }


        /// <summary>
        /// Link die verwijst naar de webwinkel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NaarWebWinkel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            String link = @"https://webwinkel.licentieservice.example/";
            if (!string.IsNullOrEmpty(link))
            {
                System.Diagnostics.Process.Start(link);
            }
        }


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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseReminder));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.GroepLicentie = new System.Windows.Forms.GroupBox();
            this.NaarWebWinkel = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.NomoreRemindingToday = new System.Windows.Forms.CheckBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.Servermelding = new System.Windows.Forms.Label();
            this.licentieAfTeller = new System.Windows.Forms.ListBox();
            this.licentieAfTellerLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.GroepLicentie.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(598, 127);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // GroepLicentie
            // 
            this.GroepLicentie.Controls.Add(this.NaarWebWinkel);
            this.GroepLicentie.Controls.Add(this.label2);
            this.GroepLicentie.Controls.Add(this.label1);
            this.GroepLicentie.Controls.Add(this.Servermelding);
            this.GroepLicentie.Location = new System.Drawing.Point(12, 297);
            this.GroepLicentie.Name = "GroepLicentie";
            this.GroepLicentie.Size = new System.Drawing.Size(598, 56);
            this.GroepLicentie.TabIndex = 15;
            this.GroepLicentie.TabStop = false;
            this.GroepLicentie.Text = "Mogelijke acties";
            // 
            // NaarWebWinkel
            // 
            this.NaarWebWinkel.AutoSize = true;
            this.NaarWebWinkel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.NaarWebWinkel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(116)))), ((int)(((byte)(4)))));
            this.NaarWebWinkel.Location = new System.Drawing.Point(496, 17);
            this.NaarWebWinkel.Name = "NaarWebWinkel";
            this.NaarWebWinkel.Size = new System.Drawing.Size(57, 13);
            this.NaarWebWinkel.TabIndex = 9;
            this.NaarWebWinkel.TabStop = true;
            this.NaarWebWinkel.Text = "webwinkel";
            this.NaarWebWinkel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.NaarWebWinkel_LinkClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(419, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "en bestel direct of neem contact met ons op via info@licentieservice.example of 012-3456789" +
    ".";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(494, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Wanneer u de BCB Pro wilt blijven gebruiken, kunt u een abonnement afsluiten. Ga h" +
    "iervoor naar onze ";
            // 
            // NomoreRemindingToday
            // 
            this.NomoreRemindingToday.AutoSize = true;
            this.NomoreRemindingToday.Location = new System.Drawing.Point(16, 376);
            this.NomoreRemindingToday.Name = "NomoreRemindingToday";
            this.NomoreRemindingToday.Size = new System.Drawing.Size(211, 17);
            this.NomoreRemindingToday.TabIndex = 7;
            this.NomoreRemindingToday.Text = "Deze melding vandaag niet meer tonen";
            this.NomoreRemindingToday.UseVisualStyleBackColor = true;
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(539, 372);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 6;
            this.CloseButton.Text = "Sluiten";
            this.CloseButton.Click += new System.EventHandler(this.Close_Click);
            // 
            // Servermelding
            // 
            this.Servermelding.Location = new System.Drawing.Point(15, 24);
            this.Servermelding.Name = "Servermelding";
            this.Servermelding.Size = new System.Drawing.Size(0, 13);
            this.Servermelding.TabIndex = 4;
            // 
            // licentieAfTeller
            // 
            this.licentieAfTeller.FormattingEnabled = true;
            this.licentieAfTeller.Items.AddRange(new object[] {
            "{2}licentie {1} is nog {0} dagen geldig"});
            this.licentieAfTeller.Location = new System.Drawing.Point(12, 183);
            this.licentieAfTeller.Name = "licentieAfTeller";
            this.licentieAfTeller.Size = new System.Drawing.Size(598, 108);
            this.licentieAfTeller.TabIndex = 17;
            // 
            // licentieAfTellerLabel
            // 
            this.licentieAfTellerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licentieAfTellerLabel.Location = new System.Drawing.Point(12, 142);
            this.licentieAfTellerLabel.Name = "licentieAfTellerLabel";
            this.licentieAfTellerLabel.Size = new System.Drawing.Size(595, 37);
            this.licentieAfTellerLabel.TabIndex = 16;
            this.licentieAfTellerLabel.Text = "De onderstaande {0} licenties zijn (bijna) verlopen:";
            this.licentieAfTellerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LicenseReminder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(619, 407);
            this.Controls.Add(this.licentieAfTeller);
            this.Controls.Add(this.licentieAfTellerLabel);
            this.Controls.Add(this.GroepLicentie);
            this.Controls.Add(this.NomoreRemindingToday);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.CloseButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseReminder";
            this.Text = "{0} licenties zijn (bijna) verlopen voor {1}";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.GroepLicentie.ResumeLayout(false);
            this.GroepLicentie.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
