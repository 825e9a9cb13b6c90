using System;
using System.Drawing;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms;
using LorsaLin;
using DhObject;
using FenteNia;
using DhBasisUI;
using System.Runtime;


namespace FenteNiaUI {
  /// <summary>
  /// Een dialogje dat iets misschien kan onderbreken
  /// </summary>
  public class OnderbrekingsDialoog : Form {
    private bool mOnderbreken;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Maakt een nieuw onderbrekingsdialoogje aan 
    /// </summary>
    public OnderbrekingsDialoog() {
      this.InitializeComponent();		// Moet om de componenten uit de designer te zetten.
      
      // Wie heeft er op onderbreken geklikt
      mOnderbreken = false;
    }

    /// <summary>
    /// Kijkt of er op onderbreken is geklikt.
    /// </summary>
    public bool IsOnderbroken {
      get {
        return mOnderbreken;
      }
    }

    public bool GraagOpruimen {
      get {
        return GCCheckBox.Checked;
      }
    }

    public bool GraagCacheOpruimen {
      get {
        return RemoveCacheCheckBox.Checked;
      }
    }
    /// <summary>
    /// Onderbrekendknopf
    /// </summary>
    private void OnderbrekenButton_Click(object sender, System.EventArgs e) {
      mOnderbreken = true;
    }

    /// <summary>
    /// Ruimt de zooi na gebruik op.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing )      {
        if( this.components != null ) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button OnderbrekenButton;
    private System.Windows.Forms.CheckBox GCCheckBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.CheckBox RemoveCacheCheckBox;

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      label1 = new System.Windows.Forms.Label();
      OnderbrekenButton = new System.Windows.Forms.Button();
      GCCheckBox = new System.Windows.Forms.CheckBox();
      label2 = new System.Windows.Forms.Label();
      RemoveCacheCheckBox = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(22, 18);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(354, 13);
      label1.TabIndex = 0;
      label1.Text = "Dit lijkt erg lang te gaan duren. Geef maar een seintje als ik moet stoppen.";
      // 
      // OnderbrekenButton
      // 
      OnderbrekenButton.Location = new System.Drawing.Point(156, 60);
      OnderbrekenButton.Name = "OnderbrekenButton";
      OnderbrekenButton.Size = new System.Drawing.Size(110, 23);
      OnderbrekenButton.TabIndex = 1;
      OnderbrekenButton.Text = "Onderbreken";
      OnderbrekenButton.UseVisualStyleBackColor = true;
      OnderbrekenButton.Click += new System.EventHandler(this.OnderbrekenButton_Click);
      // 
      // GCCheckBox
      // 
      GCCheckBox.AutoSize = true;
      GCCheckBox.Location = new System.Drawing.Point(25, 94);
      GCCheckBox.Name = "GCCheckBox";
      GCCheckBox.Size = new System.Drawing.Size(252, 17);
      GCCheckBox.TabIndex = 2;
      GCCheckBox.Text = "Rotzooi tussendoor opruimen (werkt vertragend)";
      GCCheckBox.UseVisualStyleBackColor = true;
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(22, 36);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(173, 13);
      label2.TabIndex = 3;
      label2.Text = "Ondertussen werk ik dapper door...";
      // 
      // RemoveCacheCheckBox
      // 
      RemoveCacheCheckBox.AutoSize = true;
      RemoveCacheCheckBox.Location = new System.Drawing.Point(25, 117);
      RemoveCacheCheckBox.Name = "RemoveCacheCheckBox";
      RemoveCacheCheckBox.Size = new System.Drawing.Size(336, 17);
      RemoveCacheCheckBox.TabIndex = 4;
      RemoveCacheCheckBox.Text = "Bestandencache tussendoor opruimen (werkt nog vertragender...)";
      RemoveCacheCheckBox.UseVisualStyleBackColor = true;
      // 
      // OnderbrekingsDialoog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(408, 139);
      this.ControlBox = false;
      this.Controls.Add(RemoveCacheCheckBox);
      this.Controls.Add(label2);
      this.Controls.Add(GCCheckBox);
      this.Controls.Add(OnderbrekenButton);
      this.Controls.Add(label1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "OnderbrekingsDialoog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "St. Juttemis?";
      this.TopMost = true;
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    
    #endregion
  }
}
