namespace ZenneZo.UI
{
	partial class NewVersionUpdate
	{
		private static string m_LinkLabelURL = "https://www.sellavel.nl/bouwkundigen/software/solradex-voor-revit/download/";

		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Button btnClose;

		private System.Windows.Forms.Label labelMainInstruction;

		private System.Windows.Forms.Label labelMainContent1;

		private System.Windows.Forms.Label labelMainContent2;

		private System.Windows.Forms.LinkLabel linkLabel1;

		private System.Windows.Forms.ComboBox tijdsuitstel;

		/// <summary>
		///  Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnClose = new System.Windows.Forms.Button();
            this.labelMainInstruction = new System.Windows.Forms.Label();
            this.labelMainContent1 = new System.Windows.Forms.Label();
            this.labelMainContent2 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.tijdsuitstel = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(319, 175);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Sluiten";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // labelMainInstruction
            // 
            this.labelMainInstruction.AutoSize = true;
            this.labelMainInstruction.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMainInstruction.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
            this.labelMainInstruction.Location = new System.Drawing.Point(10, 9);
            this.labelMainInstruction.Name = "labelMainInstruction";
            this.labelMainInstruction.Size = new System.Drawing.Size(330, 25);
            this.labelMainInstruction.TabIndex = 1;
            this.labelMainInstruction.Text = "Er is een nieuwere versie beschikbaar.";
            // 
            // labelMainContent1
            // 
            this.labelMainContent1.AutoSize = true;
            this.labelMainContent1.Location = new System.Drawing.Point(12, 50);
            this.labelMainContent1.Name = "labelMainContent1";
            this.labelMainContent1.Size = new System.Drawing.Size(305, 13);
            this.labelMainContent1.TabIndex = 2;
            this.labelMainContent1.Text = "Op dit systeem is een verouderde versie van BCB / SOLRADEX actief.";
            // 
            // labelMainContent2
            // 
            this.labelMainContent2.AutoSize = true;
            this.labelMainContent2.Location = new System.Drawing.Point(12, 63);
            this.labelMainContent2.Name = "labelMainContent2";
            this.labelMainContent2.Size = new System.Drawing.Size(370, 13);
            this.labelMainContent2.TabIndex = 3;
            this.labelMainContent2.Text = "U kunt een nieuwere versie downloaden en installeren via onderstaande link.";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(39, 103);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(154, 13);
            this.linkLabel1.TabIndex = 5;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Download-locatie laatste versie";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // tijdsuitstel
            // 
            this.tijdsuitstel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tijdsuitstel.FormattingEnabled = true;
            this.tijdsuitstel.Items.AddRange(new object[] {
            "Herinner mij morgen opnieuw.",
            "Herinner mij over een week.",
            "Herinner mij over twee weken.",
            "Herinner mij voorlopig niet meer."});
            this.tijdsuitstel.Location = new System.Drawing.Point(15, 140);
            this.tijdsuitstel.Name = "tijdsuitstel";
            this.tijdsuitstel.Size = new System.Drawing.Size(267, 21);
            this.tijdsuitstel.TabIndex = 6;
            this.tijdsuitstel.Text = "Herinner mij morgen opnieuw.";
            // 
            // NewVersionUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(406, 210);
            this.Controls.Add(this.tijdsuitstel);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.labelMainContent2);
            this.Controls.Add(this.labelMainContent1);
            this.Controls.Add(this.labelMainInstruction);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewVersionUpdate";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Update";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
	}
}
