/*
 * Shows a fixed dialog reporting too little disk space for the update; its OK button sets
 * DialogResult.OK, and the public lStatus and label1 let callers change the shown text.
 */
namespace CYMELIA.Updater
{
    using CYMELIA.Updater;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class OnvoldoendeSchijfRuimteVoorUpdate : Form
    {
        private IContainer components = null;
        private PictureBox pictureBox3;
        private PictureBox pictureBox1;
        private Label lActie;
        public Label lStatus;
        private Button btnJa;
        public Label label1;


        public OnvoldoendeSchijfRuimteVoorUpdate()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SuspendLayout before and ResumeLayout after the property settings keep layout from
        /// running on half-set controls.
        /// </summary>
        private void InitializeComponent()
        {
			Label lInfo;
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OnvoldoendeSchijfRuimteVoorUpdate));
			this.pictureBox3 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.lActie = new Label();
            this.lStatus = new Label();
            this.btnJa = new Button();
            this.label1 = new Label();
			lInfo = new Label();

			((ISupportInitialize)this.pictureBox3).BeginInit();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();

			lInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lInfo.AutoSize = true;
			lInfo.BackColor = Color.FromArgb(60, 60, 60);
			lInfo.Font = new Font("Open Sans", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lInfo.ForeColor = Color.White;
			lInfo.Location = new Point(0x14b, 20);
			lInfo.Name = "lInfo";
			lInfo.Size = new Size(111, 22);
			lInfo.TabIndex = 12;
			lInfo.Text = "Data-update";

			this.pictureBox3.BackColor = Color.FromArgb(60, 60, 60);
            this.pictureBox3.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBox3.Image = (Image)resources.GetObject("pictureBox3.Image");
            this.pictureBox3.Location = new Point(14, 13);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(288, 0x25);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 14;
            this.pictureBox3.TabStop = false;
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.BackColor = Color.FromArgb(60, 60, 60);
            this.pictureBox1.Location = new Point(0, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x1de, 60);
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            this.lActie.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.lActie.AutoEllipsis = true;
            this.lActie.Font = new Font("Open Sans", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lActie.Location = new Point(0x10, 0x4b);
            this.lActie.Name = "lActie";
            this.lActie.Size = new Size(0x1b6, 0x12);
            this.lActie.TabIndex = 15;
            this.lActie.Text = "Onvoldoende schijfruimte...";
            this.lActie.TextAlign = ContentAlignment.MiddleCenter;
            this.lStatus.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lStatus.AutoEllipsis = true;
            this.lStatus.Font = new Font("Open Sans", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lStatus.Location = new Point(0x10, 100);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new Size(0x1b6, 0x3e);
            this.lStatus.TabIndex = 0x10;
            this.lStatus.Text = "Voorbereiden...";
            this.lStatus.TextAlign = ContentAlignment.MiddleCenter;

			this.btnJa.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnJa.BackColor = Color.FromArgb(210, 210, 210);
			this.btnJa.DialogResult = DialogResult.OK;
			this.btnJa.FlatAppearance.BorderSize = 0;
			this.btnJa.FlatStyle = FlatStyle.Flat;
			this.btnJa.Font = new Font("Open Sans", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.btnJa.ForeColor = Color.FromArgb(0x3d, 0x3d, 0x3d);
			this.btnJa.Location = new Point(0xad, 0xd4);
			this.btnJa.Name = "btnJa";
			this.btnJa.Size = new Size(0x81, 0x28);
			this.btnJa.TabIndex = 0x12;
			this.btnJa.Text = "OK";
			this.btnJa.UseVisualStyleBackColor = true;
			
			this.label1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.label1.AutoEllipsis = true;
			this.label1.Font = new Font("Open Sans", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label1.Location = new Point(0x10, 0xb3);
			this.label1.Name = "label1";
			this.label1.Size = new Size(0x1c2, 0x20);
			this.label1.TabIndex = 0x10;
			this.label1.Text = "Download afgebroken en update niet uitgevoerd.";
			this.label1.TextAlign = ContentAlignment.MiddleCenter;

			base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			base.ClientSize = new Size(0x1de, 0x108);
			base.Controls.Add(this.btnJa);
            base.Controls.Add(this.lActie);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.lStatus);
            base.Controls.Add(lInfo);
            base.Controls.Add(this.pictureBox3);
            base.Controls.Add(this.pictureBox1);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "OnvoldoendeSchijfRuimteVoorUpdate";
            this.Text = " SellaVel Bibliotheek Data-Update";

			((ISupportInitialize)this.pictureBox3).EndInit();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
	}
}
