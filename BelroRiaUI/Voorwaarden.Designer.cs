namespace BelroRiaUI
{
    partial class Voorwaarden
    {
        private System.ComponentModel.IContainer components;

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
            this.sgdVoorwaarden = new SourceGrid3.Grid();
            this.SuspendLayout();
            // 
            // sgdVoorwaarden
            // 
            this.sgdVoorwaarden.GridToolTipActive = true;
            this.sgdVoorwaarden.Location = new System.Drawing.Point(50, 23);
            this.sgdVoorwaarden.Name = "sgdVoorwaarden";
            this.sgdVoorwaarden.Size = new System.Drawing.Size(424, 212);
            this.sgdVoorwaarden.SpecialKeys = SourceGrid3.GridSpecialKeys.Arrows | SourceGrid3.GridSpecialKeys.Tab | SourceGrid3.GridSpecialKeys.PageDownUp | SourceGrid3.GridSpecialKeys.Enter | SourceGrid3.GridSpecialKeys.Escape | SourceGrid3.GridSpecialKeys.Control | SourceGrid3.GridSpecialKeys.Shift;
            this.sgdVoorwaarden.StyleGrid = null;
            this.sgdVoorwaarden.TabIndex = 2;
            // 
            // Voorwaarden
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sgdVoorwaarden);
            this.Name = "Voorwaarden";
            this.Size = new System.Drawing.Size(582, 276);
            this.Load += new System.EventHandler(this.Voorwaarden2_Load);
            this.LocationChanged += new System.EventHandler(this.Voorwaarden2_VisibleChanged);
            this.Resize += new System.EventHandler(this.Voorwaarden2_Resize);
            this.ResumeLayout(false);

        }

        private SourceGrid3.Grid sgdVoorwaarden;
    }
}
