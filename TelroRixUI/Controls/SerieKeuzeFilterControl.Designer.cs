namespace TelroRixUI.Controls
{
    partial class SerieKeuzeFilterControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel pan_beperkt;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox edit_filter;
        private System.Windows.Forms.ComboBox cmb_materiaal;
        private System.Windows.Forms.TreeView treeSerie;
        private GroepSubHeader groepSubHeader1;
        private GroepSubHeader groepSubHeader2;
        private GroepSubHeader groepSubHeader3;
        private System.Windows.Forms.ToolTip toolTip1;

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pan_beperkt = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.edit_filter = new System.Windows.Forms.TextBox();
            this.cmb_materiaal = new System.Windows.Forms.ComboBox();
            this.treeSerie = new System.Windows.Forms.TreeView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groepSubHeader3 = new GroepSubHeader(this.components);
            this.groepSubHeader2 = new GroepSubHeader(this.components);
            this.groepSubHeader1 = new GroepSubHeader(this.components);
            this.pan_beperkt.SuspendLayout();
            this.SuspendLayout();
            // 
            // pan_beperkt
            // 
            this.pan_beperkt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pan_beperkt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.pan_beperkt.Controls.Add(this.label1);
            this.pan_beperkt.Location = new System.Drawing.Point(104, 280);
            this.pan_beperkt.Name = "pan_beperkt";
            this.pan_beperkt.Size = new System.Drawing.Size(166, 56);
            this.pan_beperkt.TabIndex = 18;
            this.pan_beperkt.Visible = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(8, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 56);
            this.label1.TabIndex = 0;
            this.label1.Text = "LET OP: deze serie is mogelijk incourant, hiermee kunt u de kozijnwizard niet voltooien.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // edit_filter
            // 
            this.edit_filter.Location = new System.Drawing.Point(0, 84);
            this.edit_filter.Name = "edit_filter";
            this.edit_filter.Size = new System.Drawing.Size(96, 20);
            this.edit_filter.TabIndex = 17;
            this.toolTip1.SetToolTip(this.edit_filter, "Series filteren op naam");
            this.edit_filter.TextChanged += new System.EventHandler(this.edit_filter_TextChanged);
            this.edit_filter.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edit_filter_KeyUp);
            this.edit_filter.Leave += new System.EventHandler(this.edit_filter_Leave);
            // 
            // cmb_materiaal
            // 
            this.cmb_materiaal.BackColor = System.Drawing.SystemColors.Window;
            this.cmb_materiaal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_materiaal.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmb_materiaal.FormattingEnabled = true;
            this.cmb_materiaal.Location = new System.Drawing.Point(0, 28);
            this.cmb_materiaal.Name = "cmb_materiaal";
            this.cmb_materiaal.Size = new System.Drawing.Size(96, 21);
            this.cmb_materiaal.TabIndex = 16;
            this.cmb_materiaal.SelectedIndexChanged += new System.EventHandler(this.cmb_materiaal_SelectedIndexChanged);
            // 
            // treeSerie
            // 
            this.treeSerie.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeSerie.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeSerie.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeSerie.Indent = 12;
            this.treeSerie.Location = new System.Drawing.Point(104, 32);
            this.treeSerie.Margin = new System.Windows.Forms.Padding(2);
            this.treeSerie.Name = "treeSerie";
            this.treeSerie.Size = new System.Drawing.Size(166, 304);
            this.treeSerie.TabIndex = 12;
            this.treeSerie.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeSerie_DrawNode);
            this.treeSerie.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeSerie_AfterSelect);
            this.treeSerie.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeSerie_NodeMouseDoubleClick);
            this.treeSerie.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeSerie_KeyUp);
            this.treeSerie.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeSerie_MouseDown);
            // 
            // groepSubHeader3
            // 
            this.groepSubHeader3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groepSubHeader3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepSubHeader3.Location = new System.Drawing.Point(104, 0);
            this.groepSubHeader3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groepSubHeader3.Name = "groepSubHeader3";
            this.groepSubHeader3.Size = new System.Drawing.Size(168, 23);
            this.groepSubHeader3.TabIndex = 21;
            this.groepSubHeader3.Text = "Series";
            this.groepSubHeader3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groepSubHeader2
            // 
            this.groepSubHeader2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepSubHeader2.Location = new System.Drawing.Point(0, 0);
            this.groepSubHeader2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groepSubHeader2.Name = "groepSubHeader2";
            this.groepSubHeader2.Size = new System.Drawing.Size(96, 23);
            this.groepSubHeader2.TabIndex = 20;
            this.groepSubHeader2.Text = "Materiaal";
            this.groepSubHeader2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groepSubHeader1
            // 
            this.groepSubHeader1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepSubHeader1.Location = new System.Drawing.Point(0, 56);
            this.groepSubHeader1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groepSubHeader1.Name = "groepSubHeader1";
            this.groepSubHeader1.Size = new System.Drawing.Size(96, 23);
            this.groepSubHeader1.TabIndex = 19;
            this.groepSubHeader1.Text = "Serienaam";
            this.groepSubHeader1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SerieKeuzeFilterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.groepSubHeader3);
            this.Controls.Add(this.groepSubHeader2);
            this.Controls.Add(this.groepSubHeader1);
            this.Controls.Add(this.pan_beperkt);
            this.Controls.Add(this.edit_filter);
            this.Controls.Add(this.cmb_materiaal);
            this.Controls.Add(this.treeSerie);
            this.Name = "SerieKeuzeFilterControl";
            this.Size = new System.Drawing.Size(273, 339);
            this.pan_beperkt.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
