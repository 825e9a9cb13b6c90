/*
 * Shows a dialog where the user picks one of four feedback modes for each of three range-violation
 * categories: Absoluut, Bouwkundig and Courant. On Load it reads
 * DhGlobaleInstellingen.BereikOpties and checks the matching radio button in each group. When OK
 * is clicked, the handler writes each group's checked choice back into the same option objects,
 * and the button's DialogResult then closes the form. Annuleren closes the form without writing
 * anything. The load and save handlers must map the same buttons to the same enum values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using LorsaLin;
using EldaRio;

namespace DhDocumentUI
{
	/// <summary>
	/// Interne Dialoog voor het bepalen van de bereik terugkoppelings-opties
	/// </summary>
	public class BereikOpties : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each group box holds its own four radio buttons, so Windows Forms keeps one choice per
		/// category rather than one across the whole dialog.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// groupBox2 and groupBox3 hold the Bouwkundig and Courant buttons, just as groupBox1 holds
		/// the Absoluut buttons.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		/// <summary>
		/// Each button name joins a category and a mode. Each button maps to one
		/// eBereikTerugkoppeling value in both BereikOpties_Load and OKButton_Click, so adding or
		/// renaming a mode means editing both handlers.
		/// </summary>
		private System.Windows.Forms.RadioButton AbsoluutWeigerenRadio;
		private System.Windows.Forms.RadioButton AbsoluutAktiefRadio;
		private System.Windows.Forms.RadioButton AbsoluutPassiefRadio;
		private System.Windows.Forms.RadioButton AbsoluutToestaanRadio;
		private System.Windows.Forms.RadioButton BouwkundigToestaanRadio;
		private System.Windows.Forms.RadioButton BouwkundigPassiefRadio;
		private System.Windows.Forms.RadioButton BouwkundigAktiefRadio;
		private System.Windows.Forms.RadioButton BouwkundigWeigerenRadio;
		private System.Windows.Forms.RadioButton CourantToestaanRadio;
		private System.Windows.Forms.RadioButton CourantPassiefRadio;
		private System.Windows.Forms.RadioButton CourantAktiefRadio;
		private System.Windows.Forms.RadioButton CourantWeigerenRadio;
		/// <summary>
		/// DialogResult.OK makes the form close after OKButton_Click returns. The values are
		/// therefore written before the caller sees the result.
		/// </summary>
		private System.Windows.Forms.Button OKButton;
		/// <summary>
		/// DialogResult.Cancel closes the form, and no Click handler is attached, so no setting
		/// changes.
		/// </summary>
		private System.Windows.Forms.Button AnnulerenButton;
		/// <summary>
		/// Verplichte designer variabele.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor 
		/// </summary>
		public BereikOpties()
		{
			//
			// Vereist voor Windows Form Designer-ondersteuning
			//
			InitializeComponent();
		}

		/// <summary>
		/// Maak alle gebruikte resources leeg
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so it stays null and this branch is
			// skipped.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			// Form's base Dispose also disposes the child controls added in InitializeComponent.
			base.Dispose( disposing );
		}

		#region Designer ondersteuning
		/// <summary>
		/// Deze methode is vereist voor Designer-ondersteuning. 
		/// De inhoud van deze methode wordt niet gewijzigd in de Code-editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BereikOpties));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.AbsoluutWeigerenRadio = new System.Windows.Forms.RadioButton();
			this.AbsoluutAktiefRadio = new System.Windows.Forms.RadioButton();
			this.AbsoluutPassiefRadio = new System.Windows.Forms.RadioButton();
			this.AbsoluutToestaanRadio = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.BouwkundigToestaanRadio = new System.Windows.Forms.RadioButton();
			this.BouwkundigPassiefRadio = new System.Windows.Forms.RadioButton();
			this.BouwkundigAktiefRadio = new System.Windows.Forms.RadioButton();
			this.BouwkundigWeigerenRadio = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.CourantToestaanRadio = new System.Windows.Forms.RadioButton();
			this.CourantPassiefRadio = new System.Windows.Forms.RadioButton();
			this.CourantAktiefRadio = new System.Windows.Forms.RadioButton();
			this.CourantWeigerenRadio = new System.Windows.Forms.RadioButton();
			this.OKButton = new System.Windows.Forms.Button();
			this.AnnulerenButton = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.AbsoluutToestaanRadio);
			this.groupBox1.Controls.Add(this.AbsoluutPassiefRadio);
			this.groupBox1.Controls.Add(this.AbsoluutAktiefRadio);
			this.groupBox1.Controls.Add(this.AbsoluutWeigerenRadio);
			this.groupBox1.Location = new System.Drawing.Point(8, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(120, 120);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Absoluut";
			// 
			// AbsoluutWeigerenRadio
			// 
			this.AbsoluutWeigerenRadio.Location = new System.Drawing.Point(8, 16);
			this.AbsoluutWeigerenRadio.Name = "AbsoluutWeigerenRadio";
			this.AbsoluutWeigerenRadio.Size = new System.Drawing.Size(72, 24);
			this.AbsoluutWeigerenRadio.TabIndex = 1;
			this.AbsoluutWeigerenRadio.Text = "Weigeren";
			// 
			// AbsoluutAktiefRadio
			// 
			this.AbsoluutAktiefRadio.Location = new System.Drawing.Point(8, 40);
			this.AbsoluutAktiefRadio.Name = "AbsoluutAktiefRadio";
			this.AbsoluutAktiefRadio.Size = new System.Drawing.Size(96, 24);
			this.AbsoluutAktiefRadio.TabIndex = 2;
			this.AbsoluutAktiefRadio.Text = "Aktief melden";
			// 
			// AbsoluutPassiefRadio
			// 
			this.AbsoluutPassiefRadio.Location = new System.Drawing.Point(8, 64);
			this.AbsoluutPassiefRadio.Name = "AbsoluutPassiefRadio";
			this.AbsoluutPassiefRadio.TabIndex = 3;
			this.AbsoluutPassiefRadio.Text = "Passief melden";
			// 
			// AbsoluutToestaanRadio
			// 
			this.AbsoluutToestaanRadio.Location = new System.Drawing.Point(8, 88);
			this.AbsoluutToestaanRadio.Name = "AbsoluutToestaanRadio";
			this.AbsoluutToestaanRadio.Size = new System.Drawing.Size(96, 24);
			this.AbsoluutToestaanRadio.TabIndex = 4;
			this.AbsoluutToestaanRadio.Text = "Toestaan";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(328, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Bij bereikovertredingen wil ik de volgende terugkoppeling:";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.BouwkundigToestaanRadio);
			this.groupBox2.Controls.Add(this.BouwkundigPassiefRadio);
			this.groupBox2.Controls.Add(this.BouwkundigAktiefRadio);
			this.groupBox2.Controls.Add(this.BouwkundigWeigerenRadio);
			this.groupBox2.Location = new System.Drawing.Point(137, 32);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(120, 120);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Bouwkundig";
			// 
			// BouwkundigToestaanRadio
			// 
			this.BouwkundigToestaanRadio.Location = new System.Drawing.Point(8, 88);
			this.BouwkundigToestaanRadio.Name = "BouwkundigToestaanRadio";
			this.BouwkundigToestaanRadio.Size = new System.Drawing.Size(96, 24);
			this.BouwkundigToestaanRadio.TabIndex = 4;
			this.BouwkundigToestaanRadio.Text = "Toestaan";
			// 
			// BouwkundigPassiefRadio
			// 
			this.BouwkundigPassiefRadio.Location = new System.Drawing.Point(8, 64);
			this.BouwkundigPassiefRadio.Name = "BouwkundigPassiefRadio";
			this.BouwkundigPassiefRadio.TabIndex = 3;
			this.BouwkundigPassiefRadio.Text = "Passief melden";
			// 
			// BouwkundigAktiefRadio
			// 
			this.BouwkundigAktiefRadio.Location = new System.Drawing.Point(8, 40);
			this.BouwkundigAktiefRadio.Name = "BouwkundigAktiefRadio";
			this.BouwkundigAktiefRadio.Size = new System.Drawing.Size(96, 24);
			this.BouwkundigAktiefRadio.TabIndex = 2;
			this.BouwkundigAktiefRadio.Text = "Aktief melden";
			// 
			// BouwkundigWeigerenRadio
			// 
			this.BouwkundigWeigerenRadio.Location = new System.Drawing.Point(8, 16);
			this.BouwkundigWeigerenRadio.Name = "BouwkundigWeigerenRadio";
			this.BouwkundigWeigerenRadio.Size = new System.Drawing.Size(72, 24);
			this.BouwkundigWeigerenRadio.TabIndex = 1;
			this.BouwkundigWeigerenRadio.Text = "Weigeren";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.CourantToestaanRadio);
			this.groupBox3.Controls.Add(this.CourantPassiefRadio);
			this.groupBox3.Controls.Add(this.CourantAktiefRadio);
			this.groupBox3.Controls.Add(this.CourantWeigerenRadio);
			this.groupBox3.Location = new System.Drawing.Point(272, 32);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(120, 120);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Courant";
			// 
			// CourantToestaanRadio
			// 
			this.CourantToestaanRadio.Location = new System.Drawing.Point(8, 88);
			this.CourantToestaanRadio.Name = "CourantToestaanRadio";
			this.CourantToestaanRadio.Size = new System.Drawing.Size(96, 24);
			this.CourantToestaanRadio.TabIndex = 4;
			this.CourantToestaanRadio.Text = "Toestaan";
			// 
			// CourantPassiefRadio
			// 
			this.CourantPassiefRadio.Location = new System.Drawing.Point(8, 64);
			this.CourantPassiefRadio.Name = "CourantPassiefRadio";
			this.CourantPassiefRadio.TabIndex = 3;
			this.CourantPassiefRadio.Text = "Passief melden";
			// 
			// CourantAktiefRadio
			// 
			this.CourantAktiefRadio.Location = new System.Drawing.Point(8, 40);
			this.CourantAktiefRadio.Name = "CourantAktiefRadio";
			this.CourantAktiefRadio.Size = new System.Drawing.Size(96, 24);
			this.CourantAktiefRadio.TabIndex = 2;
			this.CourantAktiefRadio.Text = "Aktief melden";
			// 
			// CourantWeigerenRadio
			// 
			this.CourantWeigerenRadio.Location = new System.Drawing.Point(8, 16);
			this.CourantWeigerenRadio.Name = "CourantWeigerenRadio";
			this.CourantWeigerenRadio.Size = new System.Drawing.Size(72, 24);
			this.CourantWeigerenRadio.TabIndex = 1;
			this.CourantWeigerenRadio.Text = "Weigeren";
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(240, 160);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(72, 24);
			this.OKButton.TabIndex = 4;
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// AnnulerenButton
			// 
			this.AnnulerenButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.AnnulerenButton.Location = new System.Drawing.Point(320, 160);
			this.AnnulerenButton.Name = "AnnulerenButton";
			this.AnnulerenButton.Size = new System.Drawing.Size(72, 24);
			this.AnnulerenButton.TabIndex = 5;
			this.AnnulerenButton.Text = "Annuleren";
			// 
			// BereikOpties
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(402, 192);
			this.Controls.Add(this.AnnulerenButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BereikOpties";
			this.ShowInTaskbar = false;
			this.Text = "Bereik terugkoppelings opties";
			this.Load += new System.EventHandler(this.BereikOpties_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shows the current global setting for each category. A value outside the four known
		/// options leaves that group with no button checked.
		/// </summary>
		private void BereikOpties_Load(object sender, System.EventArgs e)
		{
			// Each indexer call on this object returns the option for one category.
			DhBereikOpties opties = DhGlobaleInstellingen.BereikOpties;

			// The three switches differ only in category and target buttons. Keep them in step
			// with the assignments in OKButton_Click.
			switch (opties[eBereikKategorie.DhAbsoluut].Terugkoppeling)
			{
				case eBereikTerugkoppeling.DhWeigeren:
					AbsoluutWeigerenRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhAktief:
					AbsoluutAktiefRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhPassief:
					AbsoluutPassiefRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhToestaan:
					AbsoluutToestaanRadio.Checked = true;
					break;
			}
			// Setting Checked on one button clears the other buttons in the same group box. So
			// after all three switches, each group has at most one button checked.
			switch (opties[eBereikKategorie.DhBouwkundig].Terugkoppeling)
			{
				case eBereikTerugkoppeling.DhWeigeren:
					BouwkundigWeigerenRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhAktief:
					BouwkundigAktiefRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhPassief:
					BouwkundigPassiefRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhToestaan:
					BouwkundigToestaanRadio.Checked = true;
					break;
			}
			switch (opties[eBereikKategorie.DhCourant].Terugkoppeling)
			{
				case eBereikTerugkoppeling.DhWeigeren:
					CourantWeigerenRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhAktief:
					CourantAktiefRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhPassief:
					CourantPassiefRadio.Checked = true;
					break;
				case eBereikTerugkoppeling.DhToestaan:
					CourantToestaanRadio.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Runs before the OK button's DialogResult closes the dialog. Cancel has no handler, so
		/// settings change only here.
		/// </summary>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// Writes into the option objects returned by the indexer of the global settings.
			// Nothing is stored or saved beyond that here.
			DhBereikOpties bereikopties = DhGlobaleInstellingen.BereikOpties;
			// A single variable is reused for all three categories. Each reassignment must come
			// before that group's checks, or a choice would land in the wrong category.
			DhBereikOptie opties = bereikopties[eBereikKategorie.DhAbsoluut];
			// If no button in a group is checked, that category keeps its existing value.
			if (AbsoluutWeigerenRadio.Checked )
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhWeigeren;
			}
			else if (AbsoluutAktiefRadio.Checked )
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhAktief;
			}
			else if (AbsoluutPassiefRadio.Checked )
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhPassief;
			}
			else if (AbsoluutToestaanRadio.Checked )
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhToestaan;
			}

			opties = bereikopties[eBereikKategorie.DhBouwkundig];
			// The buttons in a group are mutually exclusive, so at most one branch applies and the
			// order of the tests does not change the result.
			if (BouwkundigWeigerenRadio.Checked)
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhWeigeren;
			}
			else if (BouwkundigAktiefRadio.Checked)
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhAktief;
			}
			else if (BouwkundigPassiefRadio.Checked)
			{
				// For example, if Bouwkundig was DhAktief on load and the user checked Passief
				// melden, this line sets that option to DhPassief. The untouched Absoluut and
				// Courant groups write back the value they showed on load.
				opties.Terugkoppeling = eBereikTerugkoppeling.DhPassief;
			}
			else if (BouwkundigToestaanRadio.Checked)
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhToestaan;
			}

			// This is the last category, so after these branches all three options match what the
			// dialog displays.
			opties = bereikopties[eBereikKategorie.DhCourant];
			if (CourantWeigerenRadio.Checked)
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhWeigeren;
			}
			else if (CourantAktiefRadio.Checked)
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhAktief;
			}
			else if (CourantPassiefRadio.Checked)
			{
				opties.Terugkoppeling = eBereikTerugkoppeling.DhPassief;
			}
			else if (CourantToestaanRadio.Checked)
			{
				// Nothing is persisted here. Any saving of the changed global options happens
				// elsewhere, if at all.
				opties.Terugkoppeling = eBereikTerugkoppeling.DhToestaan;
			}
		}
	}
}
