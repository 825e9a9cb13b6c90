namespace DorlaLor
{
    partial class MijnLicentieBeheren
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
            this.moduleGroep = new System.Windows.Forms.GroupBox();
            this.ModuleLicentieSynchroniseren = new System.Windows.Forms.RadioButton();
            this.lblInfo = new System.Windows.Forms.Label();
            this.ModuleDeactiveren = new System.Windows.Forms.RadioButton();
            this.ModuleActiveren = new System.Windows.Forms.RadioButton();
            this.ModuleAanvraag = new System.Windows.Forms.RadioButton();
            this.Toepassen = new System.Windows.Forms.Button();
            this.moduleGroep.SuspendLayout();
            this.SuspendLayout();
            // 
            // moduleGroep
            // 
            this.moduleGroep.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.moduleGroep.Controls.Add(this.Toepassen);
            this.moduleGroep.Controls.Add(this.ModuleLicentieSynchroniseren);
            this.moduleGroep.Controls.Add(this.lblInfo);
            this.moduleGroep.Controls.Add(this.ModuleDeactiveren);
            this.moduleGroep.Controls.Add(this.ModuleActiveren);
            this.moduleGroep.Controls.Add(this.ModuleAanvraag);
            this.moduleGroep.Location = new System.Drawing.Point(8, 3);
            this.moduleGroep.Name = "moduleGroep";
            this.moduleGroep.Size = new System.Drawing.Size(653, 158);
            this.moduleGroep.TabIndex = 1;
            this.moduleGroep.TabStop = false;
            // 
            // ModuleLicentieSynchroniseren
            // 
            this.ModuleLicentieSynchroniseren.AutoSize = true;
            this.ModuleLicentieSynchroniseren.Location = new System.Drawing.Point(15, 63);
            this.ModuleLicentieSynchroniseren.Name = "ModuleLicentieSynchroniseren";
            this.ModuleLicentieSynchroniseren.Size = new System.Drawing.Size(297, 17);
            this.ModuleLicentieSynchroniseren.TabIndex = 5;
            this.ModuleLicentieSynchroniseren.Text = "Synchroniseer lokale licentie gegevens met licentie server";
            this.ModuleLicentieSynchroniseren.UseVisualStyleBackColor = true;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(15, 19);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(35, 13);
            this.lblInfo.TabIndex = 4;
            this.lblInfo.Text = "lblInfo";
            // 
            // ModuleDeactiveren
            // 
            this.ModuleDeactiveren.AutoSize = true;
            this.ModuleDeactiveren.Location = new System.Drawing.Point(15, 105);
            this.ModuleDeactiveren.Name = "ModuleDeactiveren";
            this.ModuleDeactiveren.Size = new System.Drawing.Size(328, 17);
            this.ModuleDeactiveren.TabIndex = 2;
            this.ModuleDeactiveren.Text = "Deactiveren (licentie beschikbaar maken voor andere computer)";
            this.ModuleDeactiveren.UseVisualStyleBackColor = true;
            // 
            // ModuleActiveren
            // 
            this.ModuleActiveren.AutoSize = true;
            this.ModuleActiveren.Location = new System.Drawing.Point(15, 84);
            this.ModuleActiveren.Name = "ModuleActiveren";
            this.ModuleActiveren.Size = new System.Drawing.Size(273, 17);
            this.ModuleActiveren.TabIndex = 1;
            this.ModuleActiveren.Text = "Activeren (licentie actief maken voor deze computer)";
            this.ModuleActiveren.UseVisualStyleBackColor = true;
            // 
            // ModuleAanvraag
            // 
            this.ModuleAanvraag.AutoSize = true;
            this.ModuleAanvraag.Checked = true;
            this.ModuleAanvraag.Location = new System.Drawing.Point(15, 42);
            this.ModuleAanvraag.Name = "ModuleAanvraag";
            this.ModuleAanvraag.Size = new System.Drawing.Size(182, 17);
            this.ModuleAanvraag.TabIndex = 0;
            this.ModuleAanvraag.TabStop = true;
            this.ModuleAanvraag.Text = "Licentie aanvraag formulier tonen";
            this.ModuleAanvraag.UseVisualStyleBackColor = true;
            // 
            // Toepassen
            // 
            this.Toepassen.Location = new System.Drawing.Point(258, 128);
            this.Toepassen.Name = "Toepassen";
            this.Toepassen.Size = new System.Drawing.Size(75, 23);
            this.Toepassen.TabIndex = 4;
            this.Toepassen.Text = "Toepassen";
            this.Toepassen.UseVisualStyleBackColor = true;
            this.Toepassen.Click += new System.EventHandler(this.Toepassen_Click);
            // 
            // MijnLicentieBeheren
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.moduleGroep);
            this.Name = "MijnLicentieBeheren";
            this.Size = new System.Drawing.Size(673, 187);
            this.moduleGroep.ResumeLayout(false);
            this.moduleGroep.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox moduleGroep;
        private System.Windows.Forms.RadioButton ModuleDeactiveren;
        private System.Windows.Forms.RadioButton ModuleActiveren;
        private System.Windows.Forms.RadioButton ModuleAanvraag;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.RadioButton ModuleLicentieSynchroniseren;
        private System.Windows.Forms.Button Toepassen;
    }
}
