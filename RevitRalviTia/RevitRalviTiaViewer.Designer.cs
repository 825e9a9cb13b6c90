namespace RevitRalviTia
{
    partial class RevitRalviTiaViewer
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.klapFoutenUit = new System.Windows.Forms.Button();
            this.zoekVorige = new System.Windows.Forms.Button();
            this.zoekVolgende = new System.Windows.Forms.Button();
            this.zoekTerm = new System.Windows.Forms.TextBox();
            this.opties = new System.Windows.Forms.GroupBox();
            this.opslaan = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.klapVolledigInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.klapVolledigUitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kopieerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.opties.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(446, 297);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabControl1_KeyDown);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.klapFoutenUit);
            this.panel1.Controls.Add(this.zoekVorige);
            this.panel1.Controls.Add(this.zoekVolgende);
            this.panel1.Controls.Add(this.zoekTerm);
            this.panel1.Controls.Add(this.opties);
            this.panel1.Controls.Add(this.opslaan);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 297);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(446, 188);
            this.panel1.TabIndex = 1;
            // 
            // klapFoutenUit
            // 
            this.klapFoutenUit.Enabled = false;
            this.klapFoutenUit.Location = new System.Drawing.Point(4, 33);
            this.klapFoutenUit.Name = "klapFoutenUit";
            this.klapFoutenUit.Size = new System.Drawing.Size(98, 23);
            this.klapFoutenUit.TabIndex = 8;
            this.klapFoutenUit.Text = "Klap fouten uit";
            this.klapFoutenUit.UseVisualStyleBackColor = true;
            this.klapFoutenUit.Click += new System.EventHandler(this.klapFoutenUit_Click);
            // 
            // zoekVorige
            // 
            this.zoekVorige.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.zoekVorige.Enabled = false;
            this.zoekVorige.Location = new System.Drawing.Point(351, 6);
            this.zoekVorige.Name = "zoekVorige";
            this.zoekVorige.Size = new System.Drawing.Size(91, 23);
            this.zoekVorige.TabIndex = 7;
            this.zoekVorige.Text = "Zoek vorige";
            this.zoekVorige.UseVisualStyleBackColor = true;
            this.zoekVorige.Click += new System.EventHandler(this.zoekVorige_Click);
            // 
            // zoekVolgende
            // 
            this.zoekVolgende.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.zoekVolgende.Enabled = false;
            this.zoekVolgende.Location = new System.Drawing.Point(254, 6);
            this.zoekVolgende.Name = "zoekVolgende";
            this.zoekVolgende.Size = new System.Drawing.Size(91, 23);
            this.zoekVolgende.TabIndex = 6;
            this.zoekVolgende.Text = "Zoek volgende";
            this.zoekVolgende.UseVisualStyleBackColor = true;
            this.zoekVolgende.Click += new System.EventHandler(this.zoekVolgende_Click);
            // 
            // zoekTerm
            // 
            this.zoekTerm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zoekTerm.Enabled = false;
            this.zoekTerm.Location = new System.Drawing.Point(4, 6);
            this.zoekTerm.Name = "zoekTerm";
            this.zoekTerm.Size = new System.Drawing.Size(244, 20);
            this.zoekTerm.TabIndex = 5;
            // 
            // opties
            // 
            this.opties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.opties.Location = new System.Drawing.Point(4, 64);
            this.opties.Name = "opties";
            this.opties.Size = new System.Drawing.Size(438, 89);
            this.opties.TabIndex = 2;
            this.opties.TabStop = false;
            this.opties.Text = "Opties";
            // 
            // opslaan
            // 
            this.opslaan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.opslaan.Enabled = false;
            this.opslaan.Location = new System.Drawing.Point(325, 35);
            this.opslaan.Name = "opslaan";
            this.opslaan.Size = new System.Drawing.Size(117, 23);
            this.opslaan.TabIndex = 1;
            this.opslaan.Text = "Geometrie opslaan";
            this.opslaan.UseVisualStyleBackColor = true;
            this.opslaan.Click += new System.EventHandler(this.opslaan_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Font = new System.Drawing.Font("Wingdings 2", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.button1.Location = new System.Drawing.Point(426, 1);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(19, 19);
            this.button1.TabIndex = 0;
            this.button1.Text = "Í";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.klapVolledigInToolStripMenuItem,
            this.klapVolledigUitToolStripMenuItem,
            this.kopieerToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(160, 92);
            // 
            // klapVolledigInToolStripMenuItem
            // 
            this.klapVolledigInToolStripMenuItem.Name = "klapVolledigInToolStripMenuItem";
            this.klapVolledigInToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.klapVolledigInToolStripMenuItem.Text = "Klap volledig in";
            this.klapVolledigInToolStripMenuItem.Click += new System.EventHandler(this.klapVolledigInToolStripMenuItem_Click);
            // 
            // klapVolledigUitToolStripMenuItem
            // 
            this.klapVolledigUitToolStripMenuItem.Name = "klapVolledigUitToolStripMenuItem";
            this.klapVolledigUitToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.klapVolledigUitToolStripMenuItem.Text = "Klap volledig uit";
            this.klapVolledigUitToolStripMenuItem.Click += new System.EventHandler(this.klapVolledigUitToolStripMenuItem_Click);
            // 
            // kopieerToolStripMenuItem
            // 
            this.kopieerToolStripMenuItem.Name = "kopieerToolStripMenuItem";
            this.kopieerToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.kopieerToolStripMenuItem.Text = "Kopieer";
            this.kopieerToolStripMenuItem.Click += new System.EventHandler(this.kopieerToolStripMenuItem_Click);
            // 
            // DhStackTraceViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.Name = "DhStackTraceViewer";
            this.Size = new System.Drawing.Size(446, 485);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.opties.ResumeLayout(false);
            this.opties.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button opslaan;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox opties;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem kopieerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem klapVolledigUitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem klapVolledigInToolStripMenuItem;
        private System.Windows.Forms.Button klapFoutenUit;
        private System.Windows.Forms.Button zoekVorige;
        private System.Windows.Forms.Button zoekVolgende;
        private System.Windows.Forms.TextBox zoekTerm;
    }
}
