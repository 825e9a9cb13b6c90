/*
 * A picker dialog that lists the level-1 lines of a DhBestekRegels with their group number,
 * formatted post and text. Items holds the lines in the same order as the list box, so a selected
 * index maps back to its line. OK or a double-click runs Kiezen, which stores the chosen line in
 * Bestekregel and disposes the form. Cancelling disposes the form without setting Bestekregel.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using BelroRia;

namespace BelroRiaUI
{
	/// <summary>
	/// Summary description for GaNaar.
	/// </summary>
	public class GaNaar : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stays null unless Kiezen runs while a list entry is selected.
		/// </summary>
		public DhBestekRegel Bestekregel;

		/// <summary>
		/// Index-parallel to lstGanaar.Items; both are filled together in the constructor.
		/// </summary>
		private ArrayList Items = new ArrayList();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button cmdAnnuleren;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.ListBox lstGanaar;

		public GaNaar(DhBestekRegels Regels)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (Regels != null)
			{
				// Running group number: each GR line sets it for the lines that follow, and lines
				// before the first GR show group 0.
				int Groep = 0;
				foreach (DhBestekRegel Regel in Regels)
				{
					// LR lines are skipped entirely, including for group tracking.
					if (Regel.Soort != "LR")
					{
						if (Regel.Soort == "GR")
						{
							Groep = Regel.Groep;
						}

						if (Regel.Level == 1)
						{
							lstGanaar.Items.Add("Groep " + Groep.ToString() + "  " + Postnr(Regel.Post) + "  " + Regel.Tekst);
							Items.Add(Regel);
						}

					}
				}
			}

		}

		private void cmdAnnuleren_Click(object sender, System.EventArgs e)
		{
			this.Dispose();
		}

		private void GaNaar_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Formats a post code for display, e.g. "1203" becomes "12.03" and "120305" becomes
		/// "12.03.05". A 7-character post "1213054" becomes "12.13.05-4", but "1203054" drops its
		/// seventh character because the third one is 0. Any other length is returned unchanged.
		/// </summary>
		private string Postnr(string Post)
		{
			switch (Post.Length)
			{
				case 2:
					return Post;
				case 4:
					return Post.Substring(0,2) + "." + Post.Substring(2,2);
				case 6:
					return Post.Substring(0,2) + "." + Post.Substring(2,2)+ "." + Post.Substring(4,2);
				case 7:
					if (Post.Substring(2,1) == "0")
					{
						return Post.Substring(0,2) + "." + Post.Substring(2,2)+ "." + Post.Substring(4,2);
					}
					return Post.Substring(0,2) + "." + Post.Substring(2,2)+ "." + Post.Substring(4,2)+ "-"+ Post.Substring(6,1);
				default:
					return Post;
			}
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			Kiezen();
		}

		private void lstGanaar_DoubleClick(object sender, System.EventArgs e)
		{
			Kiezen();
		}

		private void Kiezen()
		{
			if (lstGanaar.SelectedIndex >= 0)
			{
				Bestekregel = Items[lstGanaar.SelectedIndex] as BelroRia.DhBestekRegel;
			}
			this.Dispose();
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
			this.cmdAnnuleren = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.lstGanaar = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// cmdAnnuleren
			// 
			this.cmdAnnuleren.Location = new System.Drawing.Point(325, 230);
			this.cmdAnnuleren.Name = "cmdAnnuleren";
			this.cmdAnnuleren.Size = new System.Drawing.Size(88, 24);
			this.cmdAnnuleren.TabIndex = 5;
			this.cmdAnnuleren.Text = "Annuleren";
			this.cmdAnnuleren.Click += new System.EventHandler(this.cmdAnnuleren_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(234, 230);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(88, 24);
			this.cmdOK.TabIndex = 4;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// lstGanaar
			// 
			this.lstGanaar.FormattingEnabled = true;
			this.lstGanaar.HorizontalScrollbar = true;
			this.lstGanaar.Location = new System.Drawing.Point(4, 4);
			this.lstGanaar.Name = "lstGanaar";
			this.lstGanaar.Size = new System.Drawing.Size(409, 212);
			this.lstGanaar.TabIndex = 6;
			this.lstGanaar.DoubleClick += new System.EventHandler(this.lstGanaar_DoubleClick);
			// 
			// GaNaar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(417, 260);
			this.Controls.Add(this.lstGanaar);
			this.Controls.Add(this.cmdAnnuleren);
			this.Controls.Add(this.cmdOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GaNaar";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Ga naar";
			this.Load += new System.EventHandler(this.GaNaar_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
