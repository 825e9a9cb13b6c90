namespace ZenmeRio
  {
  partial class SelecteerFabrikantForm
    {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    System.ComponentModel.IContainer components = null;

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
    void InitializeComponent()
      {
      this.buttonOk = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.comboBoxFabrikantLijst = new System.Windows.Forms.ComboBox();
      this.chbTeksten = new System.Windows.Forms.CheckBox();
      this.chbMaatlijnen = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // buttonOk
      // 
      this.buttonOk.Location = new System.Drawing.Point(350, 79);
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.Size = new System.Drawing.Size(75, 23);
      this.buttonOk.TabIndex = 1;
      this.buttonOk.Text = "OK";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Location = new System.Drawing.Point(431, 79);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // comboBoxFabrikantLijst
      // 
      this.comboBoxFabrikantLijst.FormattingEnabled = true;
      this.comboBoxFabrikantLijst.Location = new System.Drawing.Point(12, 12);
      this.comboBoxFabrikantLijst.Name = "comboBoxFabrikantLijst";
      this.comboBoxFabrikantLijst.Size = new System.Drawing.Size(494, 21);
      this.comboBoxFabrikantLijst.TabIndex = 0;
      this.comboBoxFabrikantLijst.SelectedIndexChanged += new System.EventHandler(this.comboBoxFabrikantLijst_SelectedIndexChanged);
      // 
      // chbTeksten
      // 
      this.chbTeksten.AutoSize = true;
      this.chbTeksten.Location = new System.Drawing.Point(12, 48);
      this.chbTeksten.Name = "chbTeksten";
      this.chbTeksten.Size = new System.Drawing.Size(118, 17);
      this.chbTeksten.TabIndex = 3;
      this.chbTeksten.Text = "Teksten exporteren";
      this.chbTeksten.UseVisualStyleBackColor = true;
      // 
      // chbMaatlijnen
      // 
      this.chbMaatlijnen.AutoSize = true;
      this.chbMaatlijnen.Location = new System.Drawing.Point(148, 48);
      this.chbMaatlijnen.Name = "chbMaatlijnen";
      this.chbMaatlijnen.Size = new System.Drawing.Size(127, 17);
      this.chbMaatlijnen.TabIndex = 4;
      this.chbMaatlijnen.Text = "Maatlijnen exporteren";
      this.chbMaatlijnen.UseVisualStyleBackColor = true;
      // 
      // SelecteerFabrikantForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(518, 116);
      this.Controls.Add(this.chbMaatlijnen);
      this.Controls.Add(this.chbTeksten);
      this.Controls.Add(this.comboBoxFabrikantLijst);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "SelecteerFabrikantForm";
      this.Text = "SelecteerFabrikant";
      this.Load += new System.EventHandler(this.SelecteerFabrikantForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
      }

    #endregion

    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.ComboBox comboBoxFabrikantLijst;
    public System.Windows.Forms.CheckBox chbTeksten;
    public System.Windows.Forms.CheckBox chbMaatlijnen;
    }
  }
