/*
 * Shows the text of one bestek line in a rich text box and lets the user edit only its free part.
 * VoerAktieUit receives the line and passes it to ToonTekst, which works out from Soort, Schrap,
 * Geselecteerd, Post and Variant whether the text is editable. ToonTekst then sets VrijeTekstPos,
 * the upper-case mode and the red/green colouring. KeyDown keeps edits out of the part before
 * VrijeTekstPos, and TextChanged marks the text as changed. When the box loses focus after a
 * change, the new text is sent on as a DhAktieBestekregelTekstBewerken for the remembered line.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using BelroRia;

namespace BelroRiaUI
{
	public class Bestekstekst : EldaRio.DhWinControl
	{
		#region Members

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Line last shown by ToonTekst; LostFocus reports edits against this line.
		/// </summary>
		private BelroRia.DhBestekRegel mHuidigeRegel;
		private System.Windows.Forms.RichTextBox rtfTekst;
		/// <summary>
		/// True only for two-letter Soort codes; while set, every text change upper-cases the whole
		/// text.
		/// </summary>
		private bool mUpperCase;

		/// <summary>
		/// Set by every TextChanged, including programmatic ones, so ToonTekst clears it again
		/// after filling the box.
		/// </summary>
		private bool Gewijzigd;
		/// <summary>
		/// Characters before this position may not be typed over; 0 leaves the whole text free, and
		/// 999 leaves the box disabled.
		/// </summary>
		private int VrijeTekstPos;

		#endregion		

		#region Constructors

		public Bestekstekst()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// EldaRio Aktieafhandeling
			//
			Titel = "Bestekstekst";
			NaamObjectIn = "DhBestekRegel"; 
			NaamObjectUit = "DhBestekRegel"; 
		}
		#endregion		

		#region Admin Methoden
		/// <summary>
		/// Returns true for every action; only a DhAktieBestekregelBewerken with a non-null Regel
		/// changes what is shown.
		/// </summary>
		public override bool VoerAktieUit(DhAktieObject Aktie)
		{
			// bij elke aktie kijken of iets voor ons is
			if (Aktie is DhAktieBestekregelBewerken)
			{
				DhAktieBestekregelBewerken BestekregelAktie = Aktie as DhAktieBestekregelBewerken;

				if (BestekregelAktie.Regel != null)
				{
					if (BestekregelAktie.Regel != null)
					{
						// preventief
						DhBestekRegel Regel;
						Regel = BestekregelAktie.Regel;
						ToonTekst(Regel);
					}
				}
				// op basis van huidige regel de teksten laten zien	
			}
			return true;
		}

		#endregion

		#region Eventhandlers
		private void Bestekstekst_Load(object sender, System.EventArgs e)
		{		
			// The box starts empty and disabled until ToonTekst finds a line whose text may be
			// edited.
			rtfTekst.Text = "";
			rtfTekst.BorderStyle = BorderStyle.None;
			rtfTekst.Enabled = false;
		}

		private void rtfTekst_LostFocus(object sender, System.EventArgs e)
		{
			if (Gewijzigd && mHuidigeRegel != null)
			{
				// Sends the whole current text, not only the free part, for the line that was last
				// shown.
				DhAktieEventArgs Args = new DhAktieEventArgs(new DhAktieBestekregelTekstBewerken { HuidigeRegel = mHuidigeRegel, Tekst = rtfTekst.Text });
				OnAktie(this,Args);
			}
		}
		#endregion

		private void Bestekstekst_Resize(object sender, System.EventArgs e)
		{
			rtfTekst.SetBounds(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
		}

		private void rtfTekst_TextChanged(object sender, System.EventArgs e)
		{
			// voorwaarden... blijven
			if (mUpperCase)
			{
				// Assigning Text moves the caret to the start, so the old position is saved and
				// put back.
				int oldpos = rtfTekst.SelectionStart;
				rtfTekst.Text = rtfTekst.Text.ToUpper();
				rtfTekst.SelectionStart = oldpos;
			}
			Gewijzigd = true;
		}

		private void ToonTekst(DhBestekRegel BestekRegel)
		{
			mHuidigeRegel = BestekRegel;
			Gewijzigd = false;
			string Tekst = BestekRegel.Tekst;

			// Cleared before Text is assigned so that TextChanged does not upper-case the stored
			// text while loading; the box is then disabled until a rule below enables it.
			mUpperCase = false;
			rtfTekst.Text = Tekst;
			rtfTekst.Enabled = false;
			if (BestekRegel == null)
			{
				return;
			}

			bool TekstNodig = false;
			// kiem voor teksten invoerbaar bestek

			if (BestekRegel.Soort == "SPT" || BestekRegel.Soort == "BDT")
			{
				// SPT and BDT lines need text only when Schrap is not "00" and the line is
				// selected.
				if (BestekRegel.Schrap != "00" && BestekRegel.Geselecteerd)
				{
					TekstNodig = true;
				}
			}
			// toegevoegde kortteksttekst
			else
				if (BestekRegel.Soort == "KT" && BestekRegel.Post.IndexOf("9") >= 0 && BestekRegel.Post.Substring(2,1) == "0")
			{
				TekstNodig = true;
			}
			else
				if (BestekRegel.Soort == "SP" ||BestekRegel.Soort == "BD")
			{
				// SP and BD lines need text only when Variant has 13 characters ending in "99".
				if (BestekRegel.Variant.Length == 13 && BestekRegel.Variant.Substring(11,2) == "99")
				{
					TekstNodig = true;
				}
			}
			else
				if (BestekRegel.Soort == "NOT")
			{
				TekstNodig = true;
			}

			if (!TekstNodig)
			{
				return;
			}

			VrijeTekstPos = 0;
	
			// voor tekst ( voor soort 2 hardwerken)
			if (BestekRegel.Soort.Length == 2)
			{
				VrijeTekstPos = 0;
				mUpperCase = true;
			}
			else
			{
				VrijeTekstPos = BestekRegel.Vrijetekstpos;
				mUpperCase = false;
			}
		
			// teksten niet vrij --> rood
			if (VrijeTekstPos == 999)
			{
				// With 999 the whole text is coloured red and protected, and the box stays
				// disabled.
				rtfTekst.SelectAll();
				rtfTekst.SelectionColor = Color.Red;
				rtfTekst.SelectionProtected = true;

				rtfTekst.SelectionStart = 0;
				rtfTekst.SelectionLength = 0;
			}
			else
			{
				// heel bestek is variabel
				if (VrijeTekstPos == 0)
				{
					rtfTekst.Enabled = true;
					rtfTekst.SelectAll();
					rtfTekst.SelectionProtected = false;
					// A text of exactly "....." is a placeholder, so the user starts from an empty
					// box; any other text is coloured green.
					if (Tekst.CompareTo(".....") == 0)
					{
						rtfTekst.Text = "";
					}
					else
					{
						rtfTekst.SelectionColor = Color.Green;
						rtfTekst.SelectionStart = 0;
						rtfTekst.SelectionLength = 0;
					}
				}
				else
				{
					// Dots ending exactly at the free position are stripped, e.g. "Kleur: ....."
					// with position 7 gives 7+5=12, so the text becomes "Kleur: ".
					if (Tekst.EndsWith(".....") && VrijeTekstPos+5 == Tekst.Length)
					{
						rtfTekst.Text = Tekst.Substring(0,VrijeTekstPos);
					}
					// voorkomen dat cursor in rood zit
					if (rtfTekst.Text.Length == VrijeTekstPos)
					{
						rtfTekst.Text = rtfTekst.Text + " ";
					}

					rtfTekst.Enabled = true;
					rtfTekst.SelectAll();
					rtfTekst.SelectionProtected = false;
					// Everything is first coloured green, then the fixed prefix [0, VrijeTekstPos)
					// is recoloured red, and the caret is left at the start of the free part.
					rtfTekst.SelectionColor = Color.Green;
					rtfTekst.SelectionStart = 0;
					rtfTekst.SelectionLength = VrijeTekstPos;

					rtfTekst.SelectionColor = Color.Red;
					rtfTekst.SelectionStart = VrijeTekstPos;
					rtfTekst.SelectionLength = 0;
				}
			}
			// Resets the flag that the Text assignments above set through TextChanged.
			Gewijzigd = false;
		}

		private void rtfTekst_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// 46 is Delete; keys with code 48 or higher include digits and letters. These are
			// blocked while the caret is before the free part, e.g. with position 7 and caret 5.
			if (e.KeyValue >= 48 || e.KeyValue == 46)
			{
				// niet teken
				if (rtfTekst.SelectionStart < VrijeTekstPos)
				{
					e.SuppressKeyPress = true;
					return;
				}
				// wel teken
				else
				{
					e.SuppressKeyPress = false;
					rtfTekst.SelectionColor = Color.Green;
				}
			}

			// 8 is Backspace, which removes the character before the caret, so it is also blocked
			// at the boundary itself: with position 7 and caret 7, Delete works but Backspace does
			// not.
			if (e.KeyValue == 8)
			{
				// niet teken
				if (rtfTekst.SelectionStart <= VrijeTekstPos)
				{
					e.SuppressKeyPress = true;
					return;
				}
				// wel teken
				else
				{
					e.SuppressKeyPress = false;
					rtfTekst.SelectionColor = Color.Green;
				}
			}

		}

		#region Component Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.rtfTekst = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// rtfTekst
			// 
			this.rtfTekst.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rtfTekst.Location = new System.Drawing.Point(8, 8);
			this.rtfTekst.Name = "rtfTekst";
			this.rtfTekst.Size = new System.Drawing.Size(400, 128);
			this.rtfTekst.TabIndex = 0;
			this.rtfTekst.Text = "richTextBox1";
			this.rtfTekst.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rtfTekst_KeyDown);
			this.rtfTekst.LostFocus += new System.EventHandler(this.rtfTekst_LostFocus);
			this.rtfTekst.TextChanged += new System.EventHandler(this.rtfTekst_TextChanged);
			// 
			// Bestekstekst
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rtfTekst);
			this.Name = "Bestekstekst";
			this.Size = new System.Drawing.Size(429, 235);
			this.Load += new System.EventHandler(this.Bestekstekst_Load);
			this.Resize += new System.EventHandler(this.Bestekstekst_Resize);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
