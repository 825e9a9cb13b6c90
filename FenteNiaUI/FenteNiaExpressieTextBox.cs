using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenteNiaUI
{
	/// <summary>
	///    Houder
	/// </summary>
	public class FenteNiaExpressieTextBox : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Backs OverschrijfBijDrop: when true a drop replaces the whole text, otherwise the
		/// dropped name is appended.
		/// </summary>
		private bool mOverschrijf;
		private ToolTip mTip;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox ExpressieTextBox;

		public FenteNiaExpressieTextBox()
		{
			mOverschrijf = false;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Created after InitializeComponent because the tip is attached to ExpressieTextBox,
			// which only exists from then on.
			mTip = new ToolTip();
			// Placeholder tip until the first mouse enter replaces it with the evaluated value.
			mTip.SetToolTip(ExpressieTextBox, "waarde onbekend");
		}

		/// <summary>
		/// Tekst
		/// </summary>
		public override string Text
		{
			// Reads and writes go to the inner text box.
			get
			{ 
				return ExpressieTextBox.Text;
			}
			set
			{ 
				ExpressieTextBox.Text = value;
			}
		}
    /// <summary>
    /// meelijnig of niet
    /// </summary>
    [Category("Extra"),DefaultValue(false)]
    public bool Multiline
    {
      get
      {
        return ExpressieTextBox.Multiline;
      }
      set
      {
        ExpressieTextBox.Multiline = value;
      }
    }
    /// <summary>
    /// De schuifbalken
    /// </summary>
    [Category("Extra"), DefaultValue(false)]
    public ScrollBars ScrollBars
    {
      get
      {
        return ExpressieTextBox.ScrollBars;
      }
      set
      {
        ExpressieTextBox.ScrollBars = value;
      }
    }
    /// <summary>
    /// Overschrijf bij drag en drop
    /// </summary>
		[Category("Extra"), DefaultValue(false)]
		public bool OverschrijfBijDrop
		{
			get
			{
				return mOverschrijf;
			}
			set
			{
				mOverschrijf = value;
			}
		}
		/// <summary>
		/// Raised after the inner box has handled a drop, with the inner box as sender.
		/// </summary>
		public event DragEventHandler DragDrop;
		/// <summary>
		/// Only accepts data that DragDropRead turns into a FenteNia.DhReVariabele and inserts its
		/// NaamInExpressie.
		/// </summary>
		private void ExpressieTextBox_DragDrop(object sender, DragEventArgs e)
		{
			FenteNia.DhReVariabele w = DhBasisUI.DhBasisKlembord.DragDropRead(e.Data) as FenteNia.DhReVariabele;
			TextBox x = sender as TextBox;
			if (w != null && x != null)
			{
				string s = w.NaamInExpressie;
				if (mOverschrijf)
				{
					x.Text = s;
				}
				else
				{
					// is er een expressie?
					if (x.Text!="" && x.Text[x.Text.Length-1]!=' ')
					{
						// A space separates the new name from existing text: "a+b" plus "x" gives
						// "a+b x", while "a+ " gives "a+ x".
						x.Text += " ";
					}
					x.Text += s;
				}
			}
			// Runs whether or not text was inserted.
			EldaRio.DhWinControl y = GeefWinControl();
			if (y != null)
			{
				y.Dialoog.MaakOpname(y.NaamObjectIn);
			}
			if (DragDrop != null)
			{
				DragDrop(sender, e);
			}
		}

		private void ExpressieTextBox_DragEnter(object sender, DragEventArgs e)
		{
			IDataObject x = e.Data;
			// The drag is refused unless the data reads as a variable.
			e.Effect = System.Windows.Forms.DragDropEffects.None;
			if (DhBasisUI.DhBasisKlembord.DragDropCheck(x))
			{
				if (DhBasisUI.DhBasisKlembord.DragDropRead(x) as FenteNia.DhReVariabele != null)
				{
					e.Effect = System.Windows.Forms.DragDropEffects.Copy;
				}
			}
		}

		private void ExpressieTextBox_MouseEnter(object sender, System.EventArgs e)
		{
			// Re-evaluated on every mouse enter, so the tip follows the current text and
			// variables.
			string Anders = BerekenExpressie(ExpressieTextBox.Text);
			mTip.SetToolTip(ExpressieTextBox, Anders);
		}

		/// <summary>
		/// Walks up from Parent and returns the nearest DhWinControl ancestor, or null if none
		/// exists.
		/// </summary>
		private EldaRio.DhWinControl GeefWinControl()
		{
			Control x = this.Parent;
			EldaRio.DhWinControl y = null;
			while(x!=null && y == null)
			{
				y = x as EldaRio.DhWinControl;
				x = x.Parent;
			}
			return y;
		}

		/// <summary>
		/// Returns "" when there is no host, no current DhReRecept, or VoerUit fails, and
		/// DhWaarde.NullString when the result is null.
		/// </summary>
		private string BerekenExpressie(string Expressie)
		{
			string s = "";
			EldaRio.DhWinControl y = GeefWinControl();
			if (y!=null)
			{
				FenteNia.DhReRecept z = y.Dialoog.GeefHuidig("DhReRecept") as FenteNia.DhReRecept;
        if (z!=null)
				{
          FenteNia.DhReEval r = new FenteNia.DhReEval();
					r.Expressie = Expressie;
					r.Variabelen = z.Variabelen;
          if (r.VoerUit())
          {
            if (r.Uitkomst==null)
						{
							s = LorsaLin.DhWaarde.NullString;
						}
						else
						{
							s = r.Uitkomst.ToString();
						}
          }
				}
			}
			return s;
		}
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      this.ExpressieTextBox = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // ExpressieTextBox
      // 
      this.ExpressieTextBox.AllowDrop = true;
      this.ExpressieTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ExpressieTextBox.Location = new System.Drawing.Point(0, 0);
      this.ExpressieTextBox.Name = "ExpressieTextBox";
      this.ExpressieTextBox.Size = new System.Drawing.Size(150, 20);
      this.ExpressieTextBox.TabIndex = 0;
      this.ExpressieTextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.ExpressieTextBox_DragDrop);
      this.ExpressieTextBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.ExpressieTextBox_DragEnter);
      this.ExpressieTextBox.MouseEnter += new System.EventHandler(this.ExpressieTextBox_MouseEnter);
      // 
      // FenteNiaExpressieTextBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.ExpressieTextBox);
      this.Name = "FenteNiaExpressieTextBox";
      this.Size = new System.Drawing.Size(150, 20);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
	}
}
