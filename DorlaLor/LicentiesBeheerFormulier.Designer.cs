namespace DorlaLor
{
    partial class LicentiesBeheerFormulier
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DorlaLor.Controls.LicentiesOverzicht licentiesOverzicht1;
        private System.Windows.Forms.Button Sluiten;
        private System.Windows.Forms.Button PlatformRegistratie;
        private System.Windows.Forms.Button Verversen;
        private System.Windows.Forms.Button Inloggen;
        private System.Windows.Forms.Button OnlineVrijgeven;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicentiesBeheerFormulier));
            this.Sluiten = new System.Windows.Forms.Button();
            this.PlatformRegistratie = new System.Windows.Forms.Button();
            this.Verversen = new System.Windows.Forms.Button();
            this.Inloggen = new System.Windows.Forms.Button();
            this.licentiesOverzicht1 = new DorlaLor.Controls.LicentiesOverzicht();
            this.OnlineVrijgeven = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Sluiten
            // 
            this.Sluiten.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.Sluiten.Location = new System.Drawing.Point(751, 335);
            this.Sluiten.Name = "Sluiten";
            this.Sluiten.Size = new System.Drawing.Size(72, 23);
            this.Sluiten.TabIndex = 16;
            this.Sluiten.Text = "Sluiten";
            this.Sluiten.Click += new System.EventHandler(this.Sluiten_Click);
            // 
            // PlatformRegistratie
            // 
            this.PlatformRegistratie.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.PlatformRegistratie.Location = new System.Drawing.Point(331, 335);
            this.PlatformRegistratie.Name = "PlatformRegistratie";
            this.PlatformRegistratie.Size = new System.Drawing.Size(138, 23);
            this.PlatformRegistratie.TabIndex = 17;
            this.PlatformRegistratie.Text = "Registreren op platform";
            this.PlatformRegistratie.Visible = false;
            this.PlatformRegistratie.Click += new System.EventHandler(this.PlatformRegistratie_Click);
            // 
            // Verversen
            // 
            this.Verversen.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.Verversen.Location = new System.Drawing.Point(248, 335);
            this.Verversen.Name = "Verversen";
            this.Verversen.Size = new System.Drawing.Size(77, 23);
            this.Verversen.TabIndex = 18;
            this.Verversen.Text = "Verversen";
            this.Verversen.Click += new System.EventHandler(this.Verversen_Click);
            // 
            // Inloggen
            // 
            this.Inloggen.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.Inloggen.Location = new System.Drawing.Point(21, 335);
            this.Inloggen.Name = "Inloggen";
            this.Inloggen.Size = new System.Drawing.Size(77, 23);
            this.Inloggen.TabIndex = 19;
            this.Inloggen.Text = "Inloggen als....";
            this.Inloggen.Click += new System.EventHandler(this.Inloggen_Click);
            // 
            // licentiesOverzicht1
            // 
            this.licentiesOverzicht1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.licentiesOverzicht1.Location = new System.Drawing.Point(12, 12);
            this.licentiesOverzicht1.Name = "licentiesOverzicht1";
            this.licentiesOverzicht1.Size = new System.Drawing.Size(820, 317);
            this.licentiesOverzicht1.TabIndex = 3;
            // 
            // OnlineVrijgeven
            // 
            this.OnlineVrijgeven.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.OnlineVrijgeven.Location = new System.Drawing.Point(104, 335);
            this.OnlineVrijgeven.Name = "OnlineVrijgeven";
            this.OnlineVrijgeven.Size = new System.Drawing.Size(138, 23);
            this.OnlineVrijgeven.TabIndex = 19;
            this.OnlineVrijgeven.Text = "Online licenties vrijgeven";
            this.OnlineVrijgeven.Click += new System.EventHandler(this.OnlineVrijGeven_Click);
            // 
            // LicentiesBeheerFormulier
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(835, 370);
            this.Controls.Add(this.OnlineVrijgeven);
            this.Controls.Add(this.Inloggen);
            this.Controls.Add(this.Verversen);
            this.Controls.Add(this.PlatformRegistratie);
            this.Controls.Add(this.Sluiten);
            this.Controls.Add(this.licentiesOverzicht1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "LicentiesBeheerFormulier";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Licenties tonen / beheren";
            this.Load += new System.EventHandler(this.LicentiesBeheerFormulier_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
