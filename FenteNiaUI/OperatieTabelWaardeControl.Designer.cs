namespace FenteNiaUI
{
  partial class OperatieTabelWaardeControl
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
      this.KiezenButton = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.labelTabelbestand = new System.Windows.Forms.Label();
      this.labelZoekcode = new System.Windows.Forms.Label();
      this.labelResultaat = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.labelKolomindex = new System.Windows.Forms.Label();
      this.comboBoxKolomindex = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.comboBoxScheidingsteken = new System.Windows.Forms.ComboBox();
      this.ZoekCodeTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
      this.TabelBestandsnaamTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
      this.ResultaatTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
      this.SuspendLayout();
      // 
      // KiezenButton
      // 
      this.KiezenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.KiezenButton.Location = new System.Drawing.Point(329, 72);
      this.KiezenButton.Name = "KiezenButton";
      this.KiezenButton.Size = new System.Drawing.Size(73, 21);
      this.KiezenButton.TabIndex = 39;
      this.KiezenButton.Text = "Kiezen...";
      this.KiezenButton.UseVisualStyleBackColor = true;
      this.KiezenButton.Click += new System.EventHandler(this.KiezenButton_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(10, 7);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(72, 13);
      this.label1.TabIndex = 29;
      this.label1.Text = "TabelWaarde";
      // 
      // labelTabelbestand
      // 
      this.labelTabelbestand.AutoSize = true;
      this.labelTabelbestand.Location = new System.Drawing.Point(13, 80);
      this.labelTabelbestand.Name = "labelTabelbestand";
      this.labelTabelbestand.Size = new System.Drawing.Size(232, 13);
      this.labelTabelbestand.TabIndex = 30;
      this.labelTabelbestand.Text = "Tabelbestand: (de naam begint altijd met Data\\)";
      // 
      // labelZoekcode
      // 
      this.labelZoekcode.AutoSize = true;
      this.labelZoekcode.Location = new System.Drawing.Point(13, 180);
      this.labelZoekcode.Name = "labelZoekcode";
      this.labelZoekcode.Size = new System.Drawing.Size(64, 13);
      this.labelZoekcode.TabIndex = 31;
      this.labelZoekcode.Text = "Te zoeken: ";
      // 
      // labelResultaat
      // 
      this.labelResultaat.AutoSize = true;
      this.labelResultaat.Location = new System.Drawing.Point(13, 24);
      this.labelResultaat.Name = "labelResultaat";
      this.labelResultaat.Size = new System.Drawing.Size(48, 13);
      this.labelResultaat.TabIndex = 32;
      this.labelResultaat.Text = "Waarde:";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(72, 24);
      this.label2.Margin = new System.Windows.Forms.Padding(3);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(16, 13);
      this.label2.TabIndex = 33;
      this.label2.Text = ":=";
      // 
      // labelKolomindex
      // 
      this.labelKolomindex.AutoSize = true;
      this.labelKolomindex.Location = new System.Drawing.Point(13, 127);
      this.labelKolomindex.Name = "labelKolomindex";
      this.labelKolomindex.Size = new System.Drawing.Size(39, 13);
      this.labelKolomindex.TabIndex = 35;
      this.labelKolomindex.Text = "Kolom:";
      // 
      // comboBoxKolomindex
      // 
      this.comboBoxKolomindex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBoxKolomindex.FormattingEnabled = true;
      this.comboBoxKolomindex.Location = new System.Drawing.Point(13, 143);
      this.comboBoxKolomindex.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.comboBoxKolomindex.Name = "comboBoxKolomindex";
      this.comboBoxKolomindex.Size = new System.Drawing.Size(389, 21);
      this.comboBoxKolomindex.TabIndex = 42;
      // 
      // label3
      // 
      this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(300, 26);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(89, 13);
      this.label3.TabIndex = 38;
      this.label3.Text = "Scheidingsteken:";
      // 
      // comboBoxScheidingsteken
      // 
      this.comboBoxScheidingsteken.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBoxScheidingsteken.FormattingEnabled = true;
      this.comboBoxScheidingsteken.Location = new System.Drawing.Point(302, 42);
      this.comboBoxScheidingsteken.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.comboBoxScheidingsteken.Name = "comboBoxScheidingsteken";
      this.comboBoxScheidingsteken.Size = new System.Drawing.Size(100, 21);
      this.comboBoxScheidingsteken.TabIndex = 39;
      this.comboBoxScheidingsteken.Leave += new System.EventHandler(this.comboBoxScheidingsteken_Leave);
      // 
      // ZoekCodeTextBox
      // 
      this.ZoekCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ZoekCodeTextBox.Location = new System.Drawing.Point(12, 196);
      this.ZoekCodeTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.ZoekCodeTextBox.Name = "ZoekCodeTextBox";
      this.ZoekCodeTextBox.OverschrijfBijDrop = true;
      this.ZoekCodeTextBox.Size = new System.Drawing.Size(390, 20);
      this.ZoekCodeTextBox.TabIndex = 43;
      // 
      // TabelBestandsnaamTextBox
      // 
      this.TabelBestandsnaamTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.TabelBestandsnaamTextBox.Location = new System.Drawing.Point(13, 99);
      this.TabelBestandsnaamTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.TabelBestandsnaamTextBox.Name = "TabelBestandsnaamTextBox";
      this.TabelBestandsnaamTextBox.OverschrijfBijDrop = true;
      this.TabelBestandsnaamTextBox.Size = new System.Drawing.Size(389, 20);
      this.TabelBestandsnaamTextBox.TabIndex = 40;
      // 
      // ResultaatTextBox
      // 
      this.ResultaatTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ResultaatTextBox.Location = new System.Drawing.Point(13, 42);
      this.ResultaatTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.ResultaatTextBox.Name = "ResultaatTextBox";
      this.ResultaatTextBox.Size = new System.Drawing.Size(235, 20);
      this.ResultaatTextBox.TabIndex = 15;
      // 
      // OperatieTabelWaardeControl
      // 
      this.Controls.Add(this.comboBoxScheidingsteken);
      this.Controls.Add(this.comboBoxKolomindex);
      this.Controls.Add(this.labelKolomindex);
      this.Controls.Add(this.KiezenButton);
      this.Controls.Add(this.ZoekCodeTextBox);
      this.Controls.Add(this.TabelBestandsnaamTextBox);
      this.Controls.Add(this.ResultaatTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.labelResultaat);
      this.Controls.Add(this.labelZoekcode);
      this.Controls.Add(this.labelTabelbestand);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.label3);
      this.MinimumSize = new System.Drawing.Size(300, 160);
      this.Name = "OperatieTabelWaardeControl";
      this.Size = new System.Drawing.Size(412, 231);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label labelTabelbestand;
    private FenteNiaExpressieTextBox TabelBestandsnaamTextBox;
    private System.Windows.Forms.Button KiezenButton;
    private System.Windows.Forms.Label labelZoekcode;
    private FenteNiaExpressieTextBox ZoekCodeTextBox;
    private System.Windows.Forms.Label labelResultaat;
    private FenteNiaExpressieTextBox ResultaatTextBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label labelKolomindex;
    private System.Windows.Forms.ComboBox comboBoxKolomindex;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ComboBox comboBoxScheidingsteken;
  }
}
