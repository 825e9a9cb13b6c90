namespace BCBPlugin
{
    partial class RenameFamily
    {
        /// <summary>
        /// Required designer variable.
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Annuleren = new System.Windows.Forms.Button();
            this.OK = new System.Windows.Forms.Button();
            this.familyName = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.familyName);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(260, 67);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Geselecteerde family naam";
            // 
            // Annuleren
            // 
            this.Annuleren.Location = new System.Drawing.Point(115, 85);
            this.Annuleren.Name = "Annuleren";
            this.Annuleren.Size = new System.Drawing.Size(75, 23);
            this.Annuleren.TabIndex = 1;
            this.Annuleren.Text = "Annuleren";
            this.Annuleren.UseVisualStyleBackColor = true;
            this.Annuleren.Click += new System.EventHandler(this.Annuleren_Click);
            // 
            // OK
            // 
            this.OK.Enabled = false;
            this.OK.Location = new System.Drawing.Point(196, 85);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.TabIndex = 2;
            this.OK.Text = "OK";
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // familyName
            // 
            this.familyName.Location = new System.Drawing.Point(16, 30);
            this.familyName.Name = "familyName";
            this.familyName.Size = new System.Drawing.Size(223, 20);
            this.familyName.TabIndex = 0;
            this.familyName.TextChanged += new System.EventHandler(this.familyName_TextChanged);
            // 
            // RenameFamily
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 117);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Annuleren);
            this.Controls.Add(this.groupBox1);
            this.Name = "RenameFamily";
            this.Text = "Family hernoemen";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.AcceptButton = this.OK;
            this.CancelButton = this.Annuleren;
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button Annuleren;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.TextBox familyName;
        #endregion
    }
}
