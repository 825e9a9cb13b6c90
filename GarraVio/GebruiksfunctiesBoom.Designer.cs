namespace GarraVio
{
    partial class GebruiksfunctiesBoom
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
            this.gebruiksfunctiesTreeView = new System.Windows.Forms.TreeView();
            this.allesDeselecterenButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // gebruiksfunctiesTreeView
            // 
            this.gebruiksfunctiesTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gebruiksfunctiesTreeView.CheckBoxes = true;
            this.gebruiksfunctiesTreeView.Location = new System.Drawing.Point(0, 0);
            this.gebruiksfunctiesTreeView.Name = "gebruiksfunctiesTreeView";
            this.gebruiksfunctiesTreeView.Size = new System.Drawing.Size(267, 308);
            this.gebruiksfunctiesTreeView.TabIndex = 5;
            this.gebruiksfunctiesTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.gebruiksfunctiesTreeView_AfterCheck);
            // 
            // allesDeselecterenButton
            // 
            this.allesDeselecterenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.allesDeselecterenButton.Location = new System.Drawing.Point(156, 314);
            this.allesDeselecterenButton.Name = "allesDeselecterenButton";
            this.allesDeselecterenButton.Size = new System.Drawing.Size(111, 23);
            this.allesDeselecterenButton.TabIndex = 6;
            this.allesDeselecterenButton.Text = "Alles deselecteren";
            this.allesDeselecterenButton.UseVisualStyleBackColor = true;
            this.allesDeselecterenButton.Click += new System.EventHandler(this.allesDeselecterenButton_Click);
            // 
            // GebruiksfunctiesBoom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.allesDeselecterenButton);
            this.Controls.Add(this.gebruiksfunctiesTreeView);
            this.Name = "GebruiksfunctiesBoom";
            this.Size = new System.Drawing.Size(267, 337);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TreeView gebruiksfunctiesTreeView;
        private System.Windows.Forms.Button allesDeselecterenButton;


    }
}
