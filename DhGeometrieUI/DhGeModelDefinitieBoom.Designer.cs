namespace DhGeometrieUI
{
    partial class DhGeModelDefinitieBoom
    {
        /// <summary> Vereiste ontwerpvariabele. </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> Ruim de gebruikte resources op. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Door de componentontwerper gegenereerde code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ModelDefBoom = new System.Windows.Forms.TreeView();
            this.OmschrijvingTextBox = new System.Windows.Forms.TextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.InfoCheckBox = new System.Windows.Forms.CheckBox();
            this.NavigatieMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ModelDefinitieItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TekenStijlItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AfbeeldstijlDefinitieItem = new System.Windows.Forms.ToolStripMenuItem();
            this.VorigeItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.KopieerItem = new System.Windows.Forms.ToolStripMenuItem();
            this.KnipItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PlakItem = new System.Windows.Forms.ToolStripMenuItem();
            this.VerwijderItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.VergelijkItem = new System.Windows.Forms.ToolStripMenuItem();
            this.KopieerCodeItem = new System.Windows.Forms.ToolStripMenuItem();
            this.KopieerWuidItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ExportNaarDhgItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportNaarRDFItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.NavigatieMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ModelDefBoom
            // 
            this.ModelDefBoom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ModelDefBoom.HideSelection = false;
            this.ModelDefBoom.Location = new System.Drawing.Point(0, 0);
            this.ModelDefBoom.Margin = new System.Windows.Forms.Padding(0);
            this.ModelDefBoom.Name = "ModelDefBoom";
            this.ModelDefBoom.ShowNodeToolTips = true;
            this.ModelDefBoom.Size = new System.Drawing.Size(360, 100);
            this.ModelDefBoom.TabIndex = 0;
            this.ModelDefBoom.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.ModelDefBoom_BeforeExpand);
            this.ModelDefBoom.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ModelDefBoom_AfterSelect);
            this.ModelDefBoom.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.ModelDefBoom_NodeMouseDoubleClick);
            // 
            // OmschrijvingTextBox
            // 
            this.OmschrijvingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OmschrijvingTextBox.Location = new System.Drawing.Point(3, 22);
            this.OmschrijvingTextBox.Multiline = true;
            this.OmschrijvingTextBox.Name = "OmschrijvingTextBox";
            this.OmschrijvingTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.OmschrijvingTextBox.Size = new System.Drawing.Size(354, 89);
            this.OmschrijvingTextBox.TabIndex = 1;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ModelDefBoom);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.OmschrijvingTextBox);
            this.splitContainer1.Panel2.Controls.Add(this.InfoCheckBox);
            this.splitContainer1.Size = new System.Drawing.Size(360, 218);
            this.splitContainer1.SplitterDistance = 100;
            this.splitContainer1.TabIndex = 2;
            this.splitContainer1.ClientSizeChanged += new System.EventHandler(this.splitContainer1_ClientSizeChanged);
            // 
            // InfoCheckBox
            // 
            this.InfoCheckBox.AutoSize = true;
            this.InfoCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.InfoCheckBox.Location = new System.Drawing.Point(3, 5);
            this.InfoCheckBox.Name = "InfoCheckBox";
            this.InfoCheckBox.Size = new System.Drawing.Size(71, 17);
            this.InfoCheckBox.TabIndex = 2;
            this.InfoCheckBox.Text = "Toon info";
            this.InfoCheckBox.UseVisualStyleBackColor = false;
            this.InfoCheckBox.CheckedChanged += new System.EventHandler(this.InfoCheckBox_CheckedChanged);
            // 
            // NavigatieMenu
            // 
            this.NavigatieMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ModelDefinitieItem,
            this.TekenStijlItem,
            this.AfbeeldstijlDefinitieItem,
            this.VorigeItem,
            this.toolStripSeparator3,
            this.KopieerItem,
            this.KnipItem,
            this.PlakItem,
            this.VerwijderItem,
            this.toolStripSeparator1,
            this.VergelijkItem,
            this.KopieerCodeItem,
            this.KopieerWuidItem,
            this.toolStripSeparator2,
            this.ExportNaarDhgItem,
            this.ExportNaarRDFItem});
            this.NavigatieMenu.Name = "NavigatieMenu";
            this.NavigatieMenu.Size = new System.Drawing.Size(229, 286);
            this.NavigatieMenu.Opening += new System.ComponentModel.CancelEventHandler(this.NavigatieMenu_Opening);
            // 
            // ModelDefinitieItem
            // 
            this.ModelDefinitieItem.Name = "ModelDefinitieItem";
            this.ModelDefinitieItem.Size = new System.Drawing.Size(228, 22);
            this.ModelDefinitieItem.Text = "Naar modeldefinitie";
            this.ModelDefinitieItem.Click += new System.EventHandler(this.ModelDefinitieItem_Click);
            // 
            // TekenStijlItem
            // 
            this.TekenStijlItem.Name = "TekenStijlItem";
            this.TekenStijlItem.ShortcutKeys = System.Windows.Forms.Keys.F12;
            this.TekenStijlItem.Size = new System.Drawing.Size(228, 22);
            this.TekenStijlItem.Text = "Naar tekenstijl";
            this.TekenStijlItem.Click += new System.EventHandler(this.TekenStijlItem_Click);
            // 
            // AfbeeldstijlDefinitieItem
            // 
            this.AfbeeldstijlDefinitieItem.Name = "AfbeeldstijlDefinitieItem";
            this.AfbeeldstijlDefinitieItem.ShortcutKeys = System.Windows.Forms.Keys.F11;
            this.AfbeeldstijlDefinitieItem.Size = new System.Drawing.Size(228, 22);
            this.AfbeeldstijlDefinitieItem.Text = "Naar afbeeldstijldefinitie";
            this.AfbeeldstijlDefinitieItem.Click += new System.EventHandler(this.AfbeeldstijlDefinitieItem_Click);
            // 
            // VorigeItem
            // 
            this.VorigeItem.Name = "VorigeItem";
            this.VorigeItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.OemMinus)));
            this.VorigeItem.Size = new System.Drawing.Size(228, 22);
            this.VorigeItem.Text = "Naar vorige";
            this.VorigeItem.Click += new System.EventHandler(this.VorigeItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(225, 6);
            // 
            // KopieerItem
            // 
            this.KopieerItem.Name = "KopieerItem";
            this.KopieerItem.ShortcutKeyDisplayString = "Ctrl+C";
            this.KopieerItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.KopieerItem.Size = new System.Drawing.Size(228, 22);
            this.KopieerItem.Text = "Kopiëren";
            this.KopieerItem.Click += new System.EventHandler(this.KopieerItem_Click);
            // 
            // KnipItem
            // 
            this.KnipItem.Name = "KnipItem";
            this.KnipItem.ShortcutKeyDisplayString = "Ctrl+X";
            this.KnipItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.KnipItem.Size = new System.Drawing.Size(228, 22);
            this.KnipItem.Text = "Knippen";
            this.KnipItem.Click += new System.EventHandler(this.KnipItem_Click);
            // 
            // PlakItem
            // 
            this.PlakItem.Name = "PlakItem";
            this.PlakItem.ShortcutKeyDisplayString = "Ctrl+V";
            this.PlakItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.PlakItem.Size = new System.Drawing.Size(228, 22);
            this.PlakItem.Text = "Plakken";
            this.PlakItem.Click += new System.EventHandler(this.PlakItem_Click);
            // 
            // VerwijderItem
            // 
            this.VerwijderItem.Name = "VerwijderItem";
            this.VerwijderItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Delete)));
            this.VerwijderItem.Size = new System.Drawing.Size(228, 22);
            this.VerwijderItem.Text = "Verwijderen";
            this.VerwijderItem.Click += new System.EventHandler(this.VerwijderItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(225, 6);
            // 
            // VergelijkItem
            // 
            this.VergelijkItem.Name = "VergelijkItem";
            this.VergelijkItem.Size = new System.Drawing.Size(228, 22);
            this.VergelijkItem.Text = "Vergelijken met klembord";
            this.VergelijkItem.ToolTipText = "Vergelijkt element/model met element/model op klembord";
            this.VergelijkItem.Click += new System.EventHandler(this.VergelijkItem_Click);
            // 
            // KopieerCodeItem
            // 
            this.KopieerCodeItem.Name = "KopieerCodeItem";
            this.KopieerCodeItem.Size = new System.Drawing.Size(228, 22);
            this.KopieerCodeItem.Text = "Kopieer code naar klembord";
            this.KopieerCodeItem.Click += new System.EventHandler(this.KopieerCodeItem_Click);
            // 
            // KopieerWuidItem
            // 
            this.KopieerWuidItem.Name = "KopieerWuidItem";
            this.KopieerWuidItem.Size = new System.Drawing.Size(228, 22);
            this.KopieerWuidItem.Text = "Kopieer WUID naar klembord";
            this.KopieerWuidItem.Click += new System.EventHandler(this.KopieerWuidItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(225, 6);
            // 
            // ExportNaarDhgItem
            // 
            this.ExportNaarDhgItem.Name = "ExportNaarDhgItem";
            this.ExportNaarDhgItem.Size = new System.Drawing.Size(228, 22);
            this.ExportNaarDhgItem.Text = "Export naar Dhg";
            this.ExportNaarDhgItem.Click += new System.EventHandler(this.ExportNaarDhgItem_Click);
            // 
            // ExportNaarRDFItem
            // 
            this.ExportNaarRDFItem.Name = "ExportNaarRDFItem";
            this.ExportNaarRDFItem.Size = new System.Drawing.Size(228, 22);
            this.ExportNaarRDFItem.Text = "Export naar RDF";
            this.ExportNaarRDFItem.Click += new System.EventHandler(this.ExportNaarRDFItem_Click);
            // 
            // DhGeModelDefinitieBoom
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.ScrollBar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.NavigatieMenu;
            this.Controls.Add(this.splitContainer1);
            this.Name = "DhGeModelDefinitieBoom";
            this.Size = new System.Drawing.Size(360, 218);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.NavigatieMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TreeView ModelDefBoom;
        private System.Windows.Forms.TextBox OmschrijvingTextBox;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.CheckBox InfoCheckBox;
        private System.Windows.Forms.ContextMenuStrip NavigatieMenu;
        private System.Windows.Forms.ToolStripMenuItem ModelDefinitieItem;
        private System.Windows.Forms.ToolStripMenuItem TekenStijlItem;
        private System.Windows.Forms.ToolStripMenuItem AfbeeldstijlDefinitieItem;
        private System.Windows.Forms.ToolStripMenuItem VorigeItem;
        private System.Windows.Forms.ToolStripMenuItem VerwijderItem;
        private System.Windows.Forms.ToolStripMenuItem ExportNaarDhgItem;
        private System.Windows.Forms.ToolStripMenuItem ExportNaarRDFItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem KopieerCodeItem;
        private System.Windows.Forms.ToolStripMenuItem KopieerWuidItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem KopieerItem;
        private System.Windows.Forms.ToolStripMenuItem KnipItem;
        private System.Windows.Forms.ToolStripMenuItem PlakItem;
        private System.Windows.Forms.ToolStripMenuItem VergelijkItem;
    }
}
