namespace CYMELIA.Updater
{
    internal partial class UpdaterForm
    {
        private System.Windows.Forms.Label lStatus;
        private System.Windows.Forms.Label lActie;
        private System.ComponentModel.BackgroundWorker bgwWerker;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ProgressBar pbPrimVoortgang;
        private System.Windows.Forms.ProgressBar pbSecVoortgang;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.Label lInfo;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdaterForm));
            this.lStatus = new System.Windows.Forms.Label();
            this.pbPrimVoortgang = new System.Windows.Forms.ProgressBar();
            this.pbSecVoortgang = new System.Windows.Forms.ProgressBar();
            this.lActie = new System.Windows.Forms.Label();
            this.bgwWerker = new System.ComponentModel.BackgroundWorker();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            lInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lStatus
            // 
            this.lStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lStatus.AutoEllipsis = true;
            this.lStatus.Font = new System.Drawing.Font("Open Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lStatus.Location = new System.Drawing.Point(10, 104);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(528, 19);
            this.lStatus.TabIndex = 0;
            this.lStatus.Text = "Voorbereiden...";
            // 
            // pbPrimVoortgang
            // 
            this.pbPrimVoortgang.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbPrimVoortgang.Location = new System.Drawing.Point(12, 129);
            this.pbPrimVoortgang.Name = "pbPrimVoortgang";
            this.pbPrimVoortgang.Size = new System.Drawing.Size(525, 16);
            this.pbPrimVoortgang.Step = 1;
            this.pbPrimVoortgang.TabIndex = 0;
            // 
            // pbSecVoortgang
            // 
            this.pbSecVoortgang.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbSecVoortgang.Location = new System.Drawing.Point(12, 155);
            this.pbSecVoortgang.MarqueeAnimationSpeed = 25;
            this.pbSecVoortgang.Name = "pbSecVoortgang";
            this.pbSecVoortgang.Size = new System.Drawing.Size(525, 16);
            this.pbSecVoortgang.Step = 1;
            this.pbSecVoortgang.TabIndex = 0;
            // 
            // lActie
            // 
            this.lActie.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lActie.AutoEllipsis = true;
            this.lActie.Font = new System.Drawing.Font("Open Sans", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lActie.Location = new System.Drawing.Point(11, 80);
            this.lActie.Name = "lActie";
            this.lActie.Size = new System.Drawing.Size(528, 18);
            this.lActie.TabIndex = 0;
            this.lActie.Text = "Bezig met...";
            // 
            // bgwWerker
            // 
            this.bgwWerker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwWerker_DoWork);
            this.bgwWerker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwWerker_RunWorkerCompleted);
            // 
            // lInfo
            // 
            lInfo.AutoSize = true;
            lInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            lInfo.Font = new System.Drawing.Font("Open Sans", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lInfo.ForeColor = System.Drawing.Color.White;
            lInfo.Location = new System.Drawing.Point(420, 20);
            lInfo.Name = "lInfo";
            lInfo.Size = new System.Drawing.Size(111, 22);
            lInfo.TabIndex = 9;
            lInfo.Text = "Data-update";
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(12, 13);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(288, 37);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 11;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this.pictureBox1.Location = new System.Drawing.Point(0, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(607, 60);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // UpdaterForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(549, 185);
            this.Controls.Add(lInfo);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lActie);
            this.Controls.Add(this.pbPrimVoortgang);
            this.Controls.Add(this.pbSecVoortgang);
            this.Controls.Add(this.lStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdaterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " SellaVel Bibliotheek Data-Update";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
