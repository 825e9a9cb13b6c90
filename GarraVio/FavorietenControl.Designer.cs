namespace GarraVio
{
    partial class FavorietenControl
    {
        /// <summary> 
        /// Vereiste designervariabele.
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FavorietenControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.verwijderFavorietToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.favorietenListBox = new System.Windows.Forms.ListBox();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.verwijderFavorietToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(336, 25);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // verwijderFavorietToolStripButton
            // 
            this.verwijderFavorietToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.verwijderFavorietToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("verwijderFavorietToolStripButton.Image")));
            this.verwijderFavorietToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.verwijderFavorietToolStripButton.Name = "verwijderFavorietToolStripButton";
            this.verwijderFavorietToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.verwijderFavorietToolStripButton.Text = "Uit favorieten verwijderen";
            this.verwijderFavorietToolStripButton.Click += new System.EventHandler(this.verwijderFavorietToolStripButton_Click);
            // 
            // favorietenListBox
            // 
            this.favorietenListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.favorietenListBox.FormattingEnabled = true;
            this.favorietenListBox.Location = new System.Drawing.Point(0, 26);
            this.favorietenListBox.Name = "favorietenListBox";
            this.favorietenListBox.Size = new System.Drawing.Size(336, 368);
            this.favorietenListBox.TabIndex = 2;
            this.favorietenListBox.SelectedIndexChanged += new System.EventHandler(this.favorietenListBox_SelectedIndexChanged);
            // 
            // FavorietenControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.favorietenListBox);
            this.Name = "FavorietenControl";
            this.Size = new System.Drawing.Size(336, 399);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton verwijderFavorietToolStripButton;
        private System.Windows.Forms.ListBox favorietenListBox;
    }
}
