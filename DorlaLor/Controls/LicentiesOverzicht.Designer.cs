namespace DorlaLor.Controls
{
    partial class LicentiesOverzicht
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
			this.LicentieOverzichtGroep = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.TrailButton = new System.Windows.Forms.Button();
			this.Aanvragen = new System.Windows.Forms.Button();
			this.BeschikbareLicentiesGroep = new System.Windows.Forms.GroupBox();
			this.DeActivate = new System.Windows.Forms.RadioButton();
			this.ReActivate = new System.Windows.Forms.RadioButton();
			this.ApplyMove = new System.Windows.Forms.Button();
			this.Licenties = new System.Windows.Forms.ListView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.selecteerAllesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deselecteerAllesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.inverteerSelectieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selecteerAlleActieveLicentiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selecteerAlleInactieveLicentiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.LicentieOverzichtGroep.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.BeschikbareLicentiesGroep.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// LicentieOverzichtGroep
			// 
			this.LicentieOverzichtGroep.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.LicentieOverzichtGroep.Controls.Add(this.groupBox2);
			this.LicentieOverzichtGroep.Controls.Add(this.BeschikbareLicentiesGroep);
			this.LicentieOverzichtGroep.Controls.Add(this.Licenties);
			this.LicentieOverzichtGroep.Location = new System.Drawing.Point(3, 3);
			this.LicentieOverzichtGroep.Name = "LicentieOverzichtGroep";
			this.LicentieOverzichtGroep.Size = new System.Drawing.Size(761, 282);
			this.LicentieOverzichtGroep.TabIndex = 2;
			this.LicentieOverzichtGroep.TabStop = false;
			this.LicentieOverzichtGroep.Text = "Producten en licenties";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox2.Controls.Add(this.TrailButton);
			this.groupBox2.Controls.Add(this.Aanvragen);
			this.groupBox2.Location = new System.Drawing.Point(17, 229);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(217, 46);
			this.groupBox2.TabIndex = 11;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Nog niet beschikbare licenties in selectie";
			// 
			// TrailButton
			// 
			this.TrailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.TrailButton.Enabled = false;
			this.TrailButton.Location = new System.Drawing.Point(123, 18);
			this.TrailButton.Name = "TrailButton";
			this.TrailButton.Size = new System.Drawing.Size(88, 23);
			this.TrailButton.TabIndex = 8;
			this.TrailButton.Text = "Gratis trial";
			this.TrailButton.Click += new System.EventHandler(this.TrailButton_Click);
			// 
			// Aanvragen
			// 
			this.Aanvragen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Aanvragen.Enabled = false;
			this.Aanvragen.Location = new System.Drawing.Point(6, 17);
			this.Aanvragen.Name = "Aanvragen";
			this.Aanvragen.Size = new System.Drawing.Size(88, 23);
			this.Aanvragen.TabIndex = 7;
			this.Aanvragen.Text = "Aanvragen";
			this.Aanvragen.Click += new System.EventHandler(this.Aanvragen_Click);
			// 
			// BeschikbareLicentiesGroep
			// 
			this.BeschikbareLicentiesGroep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.BeschikbareLicentiesGroep.Controls.Add(this.DeActivate);
			this.BeschikbareLicentiesGroep.Controls.Add(this.ReActivate);
			this.BeschikbareLicentiesGroep.Controls.Add(this.ApplyMove);
			this.BeschikbareLicentiesGroep.Location = new System.Drawing.Point(240, 229);
			this.BeschikbareLicentiesGroep.Name = "BeschikbareLicentiesGroep";
			this.BeschikbareLicentiesGroep.Size = new System.Drawing.Size(505, 46);
			this.BeschikbareLicentiesGroep.TabIndex = 9;
			this.BeschikbareLicentiesGroep.TabStop = false;
			this.BeschikbareLicentiesGroep.Text = "Geselecteerde licenties";
			// 
			// DeActivate
			// 
			this.DeActivate.AutoSize = true;
			this.DeActivate.Location = new System.Drawing.Point(199, 19);
			this.DeActivate.Name = "DeActivate";
			this.DeActivate.Size = new System.Drawing.Size(196, 17);
			this.DeActivate.TabIndex = 12;
			this.DeActivate.TabStop = true;
			this.DeActivate.Text = "Beschikbaar maken voor andere PC";
			this.DeActivate.UseVisualStyleBackColor = true;
			// 
			// ReActivate
			// 
			this.ReActivate.AutoSize = true;
			this.ReActivate.Location = new System.Drawing.Point(7, 18);
			this.ReActivate.Name = "ReActivate";
			this.ReActivate.Size = new System.Drawing.Size(186, 17);
			this.ReActivate.TabIndex = 11;
			this.ReActivate.TabStop = true;
			this.ReActivate.Text = "Beschikbaar maken voor deze PC";
			this.ReActivate.UseVisualStyleBackColor = true;
			// 
			// ApplyMove
			// 
			this.ApplyMove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ApplyMove.Enabled = false;
			this.ApplyMove.Location = new System.Drawing.Point(405, 15);
			this.ApplyMove.Name = "ApplyMove";
			this.ApplyMove.Size = new System.Drawing.Size(88, 23);
			this.ApplyMove.TabIndex = 10;
			this.ApplyMove.Text = "Toepassen";
			this.ApplyMove.Click += new System.EventHandler(this.ApplyMove_Click);
			// 
			// Licenties
			// 
			this.Licenties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.Licenties.HideSelection = false;
			this.Licenties.Location = new System.Drawing.Point(23, 19);
			this.Licenties.Name = "Licenties";
			this.Licenties.Size = new System.Drawing.Size(710, 195);
			this.Licenties.TabIndex = 0;
			this.Licenties.UseCompatibleStateImageBehavior = false;
			this.Licenties.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.Licenties_ItemChecked);
			this.Licenties.SelectedIndexChanged += new System.EventHandler(this.Licenties_SelectedIndexChanged);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selecteerAllesToolStripMenuItem,
            this.deselecteerAllesToolStripMenuItem,
            this.inverteerSelectieToolStripMenuItem,
            this.selecteerAlleActieveLicentiesToolStripMenuItem,
            this.selecteerAlleInactieveLicentiesToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(239, 114);
			this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
			// 
			// selecteerAllesToolStripMenuItem
			// 
			this.selecteerAllesToolStripMenuItem.Name = "selecteerAllesToolStripMenuItem";
			this.selecteerAllesToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
			this.selecteerAllesToolStripMenuItem.Text = "Selecteer alles";
			// 
			// deselecteerAllesToolStripMenuItem
			// 
			this.deselecteerAllesToolStripMenuItem.Name = "deselecteerAllesToolStripMenuItem";
			this.deselecteerAllesToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
			this.deselecteerAllesToolStripMenuItem.Text = "Deselecteer alles";
			// 
			// inverteerSelectieToolStripMenuItem
			// 
			this.inverteerSelectieToolStripMenuItem.Name = "inverteerSelectieToolStripMenuItem";
			this.inverteerSelectieToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
			this.inverteerSelectieToolStripMenuItem.Text = "Inverteer selectie";
			// 
			// selecteerAlleActieveLicentiesToolStripMenuItem
			// 
			this.selecteerAlleActieveLicentiesToolStripMenuItem.Name = "selecteerAlleActieveLicentiesToolStripMenuItem";
			this.selecteerAlleActieveLicentiesToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
			this.selecteerAlleActieveLicentiesToolStripMenuItem.Text = "Selecteer alle actieve licenties";
			// 
			// selecteerAlleInactieveLicentiesToolStripMenuItem
			// 
			this.selecteerAlleInactieveLicentiesToolStripMenuItem.Name = "selecteerAlleInactieveLicentiesToolStripMenuItem";
			this.selecteerAlleInactieveLicentiesToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
			this.selecteerAlleInactieveLicentiesToolStripMenuItem.Text = "Selecteer alle inactieve licenties";
			// 
			// LicentiesOverzicht
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ContextMenuStrip = this.contextMenuStrip1;
			this.Controls.Add(this.LicentieOverzichtGroep);
			this.Name = "LicentiesOverzicht";
			this.Size = new System.Drawing.Size(776, 295);
			this.LicentieOverzichtGroep.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.BeschikbareLicentiesGroep.ResumeLayout(false);
			this.BeschikbareLicentiesGroep.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox LicentieOverzichtGroep;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button Aanvragen;
        private System.Windows.Forms.GroupBox BeschikbareLicentiesGroep;
        private System.Windows.Forms.RadioButton DeActivate;
        private System.Windows.Forms.RadioButton ReActivate;
        private System.Windows.Forms.Button ApplyMove;
        private System.Windows.Forms.ListView Licenties;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem selecteerAllesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deselecteerAllesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inverteerSelectieToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem selecteerAlleActieveLicentiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem selecteerAlleInactieveLicentiesToolStripMenuItem;
        private System.Windows.Forms.Button TrailButton;
	}

	public enum Actie
	{ 
		Niets,
		SelecteerAlles, 
		DeselecteerAlles, 
		InverteerSelectie,
		SelecteerAllesActief,
		SelecteerAllesInActief
	}
}
