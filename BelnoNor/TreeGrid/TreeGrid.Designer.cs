namespace BelnoNor.TreeGrid
{
    partial class TreeGrid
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

        #region Component Designer generated code

        /// <summary>
        /// Vereiste methode voor de ontwerpondersteuning. De inhoud van de methode niet met de code-editor wijzigen.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeGridBrowser1 = new TreeGridBrowser();
            this.SuspendLayout();
            // 
            // treeGridBrowser1
            // 
            this.treeGridBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeGridBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.treeGridBrowser1.Location = new System.Drawing.Point(0, 0);
            this.treeGridBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.treeGridBrowser1.Name = "treeGridBrowser1";
            this.treeGridBrowser1.Size = new System.Drawing.Size(510, 393);
            this.treeGridBrowser1.TabIndex = 1;
            this.treeGridBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.Treegridbrowser1_documentcompleted);
            // 
            // TreeGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeGridBrowser1);
            this.Name = "TreeGrid";
            this.Size = new System.Drawing.Size(510, 393);
            this.ResumeLayout(false);

        }

        #endregion

        private TreeGridBrowser treeGridBrowser1;
    }
}
