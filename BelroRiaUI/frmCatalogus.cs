/*
 * Hosts four MeltaLia catalogue controls that share one rectangle, with only one of them visible
 * at a time. Each public method fills its control through that control's Zet method and builds the
 * form title from the result. It then gives the control a frmParent reference to this form and
 * hides the other three. The three RetValue strings are cleared each time the form is activated.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LorsaLin;
using MeltaLia;
using EldaRio;

namespace BelroRiaUI
{
	/// <summary>
	/// Summary description for frmCatalogus.
	/// </summary>
	public class frmCatalogus : System.Windows.Forms.Form
	{
		private MeltaLia.Kortteksten ctlKortteksten;
		private MeltaLia.Varianten ctlVarianten;
		private MeltaLia.Bouwdelen ctlBouwdelen;
		private MeltaLia.Specificatiegroepen ctlSpecificaties;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Public result strings; inside this class they are only reset to "" on activation.
		/// </summary>
		public string RetValue = "";
		public string RetValue2 = "";
		public string RetValue3 = "";

		public frmCatalogus()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctlSpecificaties = new MeltaLia.Specificatiegroepen();
			this.ctlBouwdelen = new MeltaLia.Bouwdelen();
			this.ctlVarianten = new MeltaLia.Varianten();
			this.ctlKortteksten = new MeltaLia.Kortteksten();
			this.SuspendLayout();
			// 
			// ctlSpecificaties
			// 
			this.ctlSpecificaties.Location = new System.Drawing.Point(0, 344);
			this.ctlSpecificaties.Name = "ctlSpecificaties";
			this.ctlSpecificaties.Size = new System.Drawing.Size(384, 64);
			this.ctlSpecificaties.TabIndex = 3;
			// 
			// ctlBouwdelen
			// 
			this.ctlBouwdelen.Location = new System.Drawing.Point(0, 232);
			this.ctlBouwdelen.Name = "ctlBouwdelen";
			this.ctlBouwdelen.Size = new System.Drawing.Size(384, 104);
			this.ctlBouwdelen.TabIndex = 2;
			// 
			// ctlVarianten
			// 
			this.ctlVarianten.Location = new System.Drawing.Point(0, 120);
			this.ctlVarianten.Name = "ctlVarianten";
			this.ctlVarianten.Size = new System.Drawing.Size(384, 104);
			this.ctlVarianten.TabIndex = 1;
			// 
			// ctlKortteksten
			// 
			this.ctlKortteksten.Location = new System.Drawing.Point(0, 8);
			this.ctlKortteksten.Name = "ctlKortteksten";
			this.ctlKortteksten.Size = new System.Drawing.Size(384, 104);
			this.ctlKortteksten.TabIndex = 0;
			// 
			// frmCatalogus
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(580, 604);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ctlSpecificaties,
																		  this.ctlBouwdelen,
																		  this.ctlVarianten,
																		  this.ctlKortteksten});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCatalogus";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Catalogus";
			this.Activated += new System.EventHandler(this.frmCatalogus_Activated);
			this.Load += new System.EventHandler(this.frmCatalogus_Load);
			this.Resize += new System.EventHandler(this.frmCatalogus_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmCatalogus_Load(object sender, System.EventArgs e)
		{
			// Load runs the resize logic once so the controls fit the client area before the form
			// is first shown.
			frmCatalogus_Resize(sender,new System.EventArgs());
		}

		private void frmCatalogus_Resize(object sender, System.EventArgs e)
		{
			// All four controls get the same bounds with a 4-pixel margin, e.g. a 580x604 client
			// area gives 572x596 at (4,4); this stacking works because only one control is
			// visible.
			ctlKortteksten.SetBounds(4,4,this.ClientRectangle.Width-8, this.ClientRectangle.Height-8);
			ctlVarianten.SetBounds(4,4,this.ClientRectangle.Width-8, this.ClientRectangle.Height-8);
			ctlBouwdelen.SetBounds(4,4,this.ClientRectangle.Width-8, this.ClientRectangle.Height-8);
			ctlSpecificaties.SetBounds(4,4,this.ClientRectangle.Width-8, this.ClientRectangle.Height-8);
		}


		/// <summary>
		/// Sets the title from ZetKortteksten's return value before the short-text control is
		/// shown.
		/// </summary>
		public void Kortteksten()
		{
			this.Text =  ctlKortteksten.ZetKortteksten()+" - Kortteksten";
			ctlKortteksten.frmParent = this;
			ctlKortteksten.Visible = true;
			ctlVarianten.Visible = false;
			ctlBouwdelen.Visible = false;
			ctlSpecificaties.Visible = false;
		}

		/// <summary>
		/// Passes Variant and Bestandnaam to ZetVarianten, and its result becomes the title prefix.
		/// </summary>
		public void Varianten(string Variant, string Bestandnaam)
		{
			this.Text =  ctlVarianten.ZetVarianten(Variant, Bestandnaam)+" - Specificatievarianten";
			ctlVarianten.frmParent = this;
			ctlKortteksten.Visible = false;
			ctlVarianten.Visible = true;
			ctlBouwdelen.Visible = false;
			ctlSpecificaties.Visible = false;
		}
		/// <summary>
		/// The title prefix comes from ZetBouwdelen for the given Post.
		/// </summary>
		public void Bouwdelen(string Post)
		{
			this.Text =  ctlBouwdelen.ZetBouwdelen(Post)+" - Bouwdeelgroepen";
			ctlBouwdelen.frmParent = this;
			ctlKortteksten.Visible = false;
			ctlVarianten.Visible = false;
			ctlBouwdelen.Visible = true;
			ctlSpecificaties.Visible = false;
		}

		public void Specificaties()
		{
			this.Text =  ctlSpecificaties.ZetGroepen()+" - Specificatiegroepen";
			ctlSpecificaties.frmParent = this;
			ctlKortteksten.Visible = false;
			ctlVarianten.Visible = false;
			ctlBouwdelen.Visible = false;
			ctlSpecificaties.Visible = true;
		}

		private void frmCatalogus_Activated(object sender, System.EventArgs e)
		{
			RetValue = "";
			RetValue2 = "";
			RetValue3 = "";
			// Puts the cursor back to the arrow whenever the form becomes active.
			Cursor.Current = Cursors.Arrow;
		}

	}
}
