namespace LanlaVo.Navigator.UI
{
    partial class NewViewFromView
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
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Node1");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Node0", new System.Windows.Forms.TreeNode[] {
            treeNode1});
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Node1");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Node0", new System.Windows.Forms.TreeNode[] {
            treeNode3});
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnAnnuleer = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnPlaatsMarkering = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.btnOpenBestaandeView = new System.Windows.Forms.Button();
            this.btnDupliceerView = new System.Windows.Forms.Button();
            this.treeView2 = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DarkBlue;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(260, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "U wisselt van view. Wat wilt u doen?";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "maak een snede op basis van een van volgende doorsneden:";
            this.label2.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 117);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(190, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Plaats een nieuwe snede-markering of ";
            this.label3.Visible = false;
            // 
            // btnAnnuleer
            // 
            this.btnAnnuleer.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnuleer.Location = new System.Drawing.Point(402, 416);
            this.btnAnnuleer.Name = "btnAnnuleer";
            this.btnAnnuleer.Size = new System.Drawing.Size(75, 23);
            this.btnAnnuleer.TabIndex = 6;
            this.btnAnnuleer.Text = "Annuleren";
            this.btnAnnuleer.UseVisualStyleBackColor = true;
            this.btnAnnuleer.Click += new System.EventHandler(this.btnAnnuleer_Click);
            // 
            // btnOk
            // 
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(321, 416);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnPlaatsMarkering
            // 
            this.btnPlaatsMarkering.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnPlaatsMarkering.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlaatsMarkering.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPlaatsMarkering.ForeColor = System.Drawing.SystemColors.Highlight;
            this.btnPlaatsMarkering.Location = new System.Drawing.Point(12, 376);
            this.btnPlaatsMarkering.Name = "btnPlaatsMarkering";
            this.btnPlaatsMarkering.Size = new System.Drawing.Size(465, 34);
            this.btnPlaatsMarkering.TabIndex = 4;
            this.btnPlaatsMarkering.Text = "➔ Maak nieuw";
            this.btnPlaatsMarkering.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPlaatsMarkering.UseVisualStyleBackColor = true;
            this.btnPlaatsMarkering.Click += new System.EventHandler(this.btnPlaatsMarkering_Click);
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.Location = new System.Drawing.Point(12, 79);
            this.treeView1.Name = "treeView1";
            treeNode1.Name = "Node1";
            treeNode1.Text = "Node1";
            treeNode2.Name = "Node0";
            treeNode2.Text = "Node0";
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2});
            this.treeView1.Size = new System.Drawing.Size(465, 251);
            this.treeView1.TabIndex = 7;
            this.treeView1.Visible = false;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDoubleClick);
            // 
            // btnOpenBestaandeView
            // 
            this.btnOpenBestaandeView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpenBestaandeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOpenBestaandeView.ForeColor = System.Drawing.SystemColors.Highlight;
            this.btnOpenBestaandeView.Location = new System.Drawing.Point(12, 39);
            this.btnOpenBestaandeView.Name = "btnOpenBestaandeView";
            this.btnOpenBestaandeView.Size = new System.Drawing.Size(465, 34);
            this.btnOpenBestaandeView.TabIndex = 8;
            this.btnOpenBestaandeView.Text = "➔ Open view";
            this.btnOpenBestaandeView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOpenBestaandeView.UseVisualStyleBackColor = true;
            this.btnOpenBestaandeView.Click += new System.EventHandler(this.btnOpenBestaandeView_Click);
            // 
            // btnDupliceerView
            // 
            this.btnDupliceerView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDupliceerView.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDupliceerView.ForeColor = System.Drawing.SystemColors.Highlight;
            this.btnDupliceerView.Location = new System.Drawing.Point(12, 336);
            this.btnDupliceerView.Name = "btnDupliceerView";
            this.btnDupliceerView.Size = new System.Drawing.Size(465, 34);
            this.btnDupliceerView.TabIndex = 9;
            this.btnDupliceerView.Text = "➔ Dupliceer view van...";
            this.btnDupliceerView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDupliceerView.UseVisualStyleBackColor = true;
            this.btnDupliceerView.Click += new System.EventHandler(this.btnDupliceerView_Click);
            // 
            // treeView2
            // 
            this.treeView2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView2.Location = new System.Drawing.Point(12, 203);
            this.treeView2.Name = "treeView2";
            treeNode3.Name = "Node1";
            treeNode3.Text = "Node1";
            treeNode4.Name = "Node0";
            treeNode4.Text = "Node0";
            this.treeView2.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode4});
            this.treeView2.Size = new System.Drawing.Size(465, 96);
            this.treeView2.TabIndex = 10;
            this.treeView2.Visible = false;
            this.treeView2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView2_AfterSelect);
            this.treeView2.DoubleClick += new System.EventHandler(this.treeView2_DoubleClick);
            // 
            // NewViewFromView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(489, 451);
            this.Controls.Add(this.treeView2);
            this.Controls.Add(this.btnDupliceerView);
            this.Controls.Add(this.btnOpenBestaandeView);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.btnPlaatsMarkering);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnAnnuleer);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewViewFromView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Toon View";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.NewViewFromView_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.NewViewFromView_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnAnnuleer;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnPlaatsMarkering;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Button btnOpenBestaandeView;
        private System.Windows.Forms.Button btnDupliceerView;
        private System.Windows.Forms.TreeView treeView2;
    }
}
