namespace TelroRixUI
{
  partial class ErrorControl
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
            this.errorList = new TelroRixUI.ErrorListControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbl_meer = new System.Windows.Forms.Label();
            this.lbl_info = new System.Windows.Forms.Label();
            this.pict_collapse = new System.Windows.Forms.PictureBox();
            this.pict_errors = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pict_collapse)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_errors)).BeginInit();
            this.SuspendLayout();
            // 
            // errorList
            // 
            this.errorList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorList.Location = new System.Drawing.Point(0, 0);
            this.errorList.Name = "errorList";
            this.errorList.Size = new System.Drawing.Size(665, 203);
            this.errorList.TabIndex = 0;
            this.errorList.ToonDebugInformatie = false;
            this.errorList.ToonOptieInklappen = true;
            this.errorList.ToonOptieOpslaan = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.lbl_meer);
            this.panel1.Controls.Add(this.lbl_info);
            this.panel1.Controls.Add(this.pict_collapse);
            this.panel1.Controls.Add(this.pict_errors);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(664, 24);
            this.panel1.TabIndex = 1;
            // 
            // lbl_meer
            // 
            this.lbl_meer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_meer.Location = new System.Drawing.Point(489, 6);
            this.lbl_meer.Name = "lbl_meer";
            this.lbl_meer.Size = new System.Drawing.Size(149, 13);
            this.lbl_meer.TabIndex = 1;
            this.lbl_meer.Text = "Klik hier voor meer meldingen";
            this.lbl_meer.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lbl_meer.Click += new System.EventHandler(this.lbl_meer_Click);
            // 
            // lbl_info
            // 
            this.lbl_info.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_info.Location = new System.Drawing.Point(27, 6);
            this.lbl_info.Name = "lbl_info";
            this.lbl_info.Size = new System.Drawing.Size(605, 13);
            this.lbl_info.TabIndex = 1;
            this.lbl_info.Text = "Er zijn geen meldingen";
            // 
            // pict_collapse
            // 
            this.pict_collapse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pict_collapse.Location = new System.Drawing.Point(642, 4);
            this.pict_collapse.Name = "pict_collapse";
            this.pict_collapse.Size = new System.Drawing.Size(16, 16);
            this.pict_collapse.TabIndex = 0;
            this.pict_collapse.TabStop = false;
            this.pict_collapse.Click += new System.EventHandler(this.pict_collapse_Click);
            // 
            // pict_errors
            // 
            this.pict_errors.Location = new System.Drawing.Point(6, 4);
            this.pict_errors.Name = "pict_errors";
            this.pict_errors.Size = new System.Drawing.Size(16, 16);
            this.pict_errors.TabIndex = 0;
            this.pict_errors.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ErrorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.errorList);
            this.Name = "ErrorControl";
            this.Size = new System.Drawing.Size(665, 203);
            this.Load += new System.EventHandler(this.ErrorControl_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pict_collapse)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_errors)).EndInit();
            this.ResumeLayout(false);

    }

    #endregion

    private ErrorListControl errorList;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label lbl_info;
    private System.Windows.Forms.PictureBox pict_errors;
    private System.Windows.Forms.PictureBox pict_collapse;
    private System.Windows.Forms.Label lbl_meer;
    private System.Windows.Forms.Timer timer1;
  }
}
