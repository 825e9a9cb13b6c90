/*
 * Provides a WinForms user control that shows a scrollable list of rows under fixed header labels.
 * Each row has a radio button that selects it and six toggle-style checkboxes, one per vertical
 * header label. Rows are added empty or filled from a DhGeAfbeeldInfoSet, read back into one,
 * cleared all at once, or removed one at a time, with the rows below moving up. Checking a row's
 * radio button raises AfterSelect and frames the row with two gray bars; unchecking one raises
 * BeforeSelect. Toggling a checkbox in an unselected row selects that row, unless mBenDoof is set
 * while the code is changing checkboxes itself.
 */
#region Imports van DhAfbeeldstijlUI.DhAfbeeldInfoSetControl

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Reflection;
using DhBasisUI;
using LorsaLin;
using DhGeometrie;
using System.Collections;


#endregion

namespace DhAfbeeldstijlUI
{
	public class DhAfbeeldInfoSetControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// BeforeSelect is raised with the row index from the Tag of a radio button that becomes
		/// unchecked; AfterSelect is raised with the index of one that becomes checked.
		/// </summary>
		public delegate void BeforeSelectDelegate(int Regel);
		public event BeforeSelectDelegate BeforeSelect;
		public delegate void AfterSelectDelegate(int Regel);
		public event AfterSelectDelegate AfterSelect;
		private DhBasisUI.LabelVerticaal labelVerticaal11;
		private DhBasisUI.LabelVerticaal labelVerticaal13;
		private System.Windows.Forms.Label label4;
		private DhBasisUI.LabelVerticaal labelVerticaal5;
		private DhBasisUI.LabelVerticaal labelVerticaal6;
		private DhBasisUI.LabelVerticaal labelVerticaal3;
		private DhBasisUI.LabelVerticaal labelVerticaal4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Groups one row: its selecting radio button, and in mKnoppenRij the checkboxes in the
		/// same order as mArrLabels.
		/// </summary>
		private class KnoppenRij
		{
			public System.Windows.Forms.RadioButton mRadio;
			public System.Collections.ArrayList mKnoppenRij;
			public KnoppenRij()
			{
				mKnoppenRij = new System.Collections.ArrayList();
			}
			/// <summary>
			/// Box_CheckedChanged finds a checkbox's row by comparing this value with the
			/// checkbox's own Y, which works because both are placed at the same nY.
			/// </summary>
			public int Y
			{
				get
				{
					return mRadio.Location.Y;
				}
			}
			/// <summary>
			/// PerformClick checks the radio button, which raises its CheckedChanged handler.
			/// </summary>
			public void Selecteer()
			{
				mRadio.PerformClick();
			}
		}
		/// <summary>
		/// Height in pixels of every button; each row takes this height plus one pixel.
		/// </summary>
		private int mKnopHoogte = 16;
		private System.Collections.ArrayList mKnoppenRijen;
		/// <summary>
		/// Header labels in column order; entry i gives the X position and width of checkbox i in
		/// every row, and its index matches the ones ZetRegelInfoSet and GeefRegelInfoSet use.
		/// </summary>
		private System.Collections.ArrayList mArrLabels;
		/// <summary>
		/// Gray bars drawn just above and just below the selected row; null when no bars are shown.
		/// </summary>
		private System.Windows.Forms.PictureBox mLijn1;
		private System.Windows.Forms.PictureBox mLijn2;
		/// <summary>
		/// While true, Box_CheckedChanged only updates the check image and does not select a row,
		/// so checkboxes set by code do not move the selection.
		/// </summary>
		private bool mBenDoof;

		public DhAfbeeldInfoSetControl()
		{
			InitializeComponent();
			mKnoppenRijen = new System.Collections.ArrayList();
			mArrLabels = new System.Collections.ArrayList();
			// This order fixes the column order: Technisch, Presentatie, 2D, 3D, Snede, Aanzicht.
			mArrLabels.Add(labelVerticaal13);
			mArrLabels.Add(labelVerticaal11);
			mArrLabels.Add(labelVerticaal4);
			mArrLabels.Add(labelVerticaal3);
			mArrLabels.Add(labelVerticaal6);
			mArrLabels.Add(labelVerticaal5);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelVerticaal5 = new DhBasisUI.LabelVerticaal();
			this.labelVerticaal6 = new DhBasisUI.LabelVerticaal();
			this.labelVerticaal3 = new DhBasisUI.LabelVerticaal();
			this.labelVerticaal4 = new DhBasisUI.LabelVerticaal();
			this.labelVerticaal11 = new DhBasisUI.LabelVerticaal();
			this.labelVerticaal13 = new DhBasisUI.LabelVerticaal();
			this.SuspendLayout();
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.NavajoWhite;
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(24, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(68, 40);
			this.label4.TabIndex = 3;
			this.label4.Text = "Gebruiker smaak";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.NavajoWhite;
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(168, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(66, 40);
			this.label2.TabIndex = 6;
			this.label2.Text = "Kijkwijze";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.NavajoWhite;
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(97, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(66, 40);
			this.label3.TabIndex = 11;
			this.label3.Text = "Dimensie";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel1
			// 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.panel1.AutoScroll = true;
			this.panel1.AutoScrollMinSize = new System.Drawing.Size(0, 80);
			this.panel1.Location = new System.Drawing.Point(8, 128);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(226, 180);
			this.panel1.TabIndex = 17;
			// 
			// labelVerticaal5
			// 
			this.labelVerticaal5.BackColor = System.Drawing.Color.NavajoWhite;
			this.labelVerticaal5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelVerticaal5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelVerticaal5.Location = new System.Drawing.Point(200, 48);
			this.labelVerticaal5.Name = "labelVerticaal5";
			this.labelVerticaal5.Size = new System.Drawing.Size(34, 80);
			this.labelVerticaal5.TabIndex = 10;
			this.labelVerticaal5.Text = "Aanzicht";
			// 
			// labelVerticaal6
			// 
			this.labelVerticaal6.BackColor = System.Drawing.Color.NavajoWhite;
			this.labelVerticaal6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelVerticaal6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelVerticaal6.Location = new System.Drawing.Point(168, 48);
			this.labelVerticaal6.Name = "labelVerticaal6";
			this.labelVerticaal6.Size = new System.Drawing.Size(34, 80);
			this.labelVerticaal6.TabIndex = 9;
			this.labelVerticaal6.Text = "Snede";
			// 
			// labelVerticaal3
			// 
			this.labelVerticaal3.BackColor = System.Drawing.Color.NavajoWhite;
			this.labelVerticaal3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelVerticaal3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelVerticaal3.Location = new System.Drawing.Point(129, 48);
			this.labelVerticaal3.Name = "labelVerticaal3";
			this.labelVerticaal3.Size = new System.Drawing.Size(34, 80);
			this.labelVerticaal3.TabIndex = 8;
			this.labelVerticaal3.Text = "3D";
			// 
			// labelVerticaal4
			// 
			this.labelVerticaal4.BackColor = System.Drawing.Color.NavajoWhite;
			this.labelVerticaal4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelVerticaal4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelVerticaal4.Location = new System.Drawing.Point(97, 48);
			this.labelVerticaal4.Name = "labelVerticaal4";
			this.labelVerticaal4.Size = new System.Drawing.Size(34, 80);
			this.labelVerticaal4.TabIndex = 7;
			this.labelVerticaal4.Text = "2D";
			// 
			// labelVerticaal11
			// 
			this.labelVerticaal11.BackColor = System.Drawing.Color.NavajoWhite;
			this.labelVerticaal11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelVerticaal11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelVerticaal11.Location = new System.Drawing.Point(58, 48);
			this.labelVerticaal11.Name = "labelVerticaal11";
			this.labelVerticaal11.Size = new System.Drawing.Size(34, 80);
			this.labelVerticaal11.TabIndex = 5;
			this.labelVerticaal11.Text = "Presentatie";
			// 
			// labelVerticaal13
			// 
			this.labelVerticaal13.BackColor = System.Drawing.Color.NavajoWhite;
			this.labelVerticaal13.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelVerticaal13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelVerticaal13.Location = new System.Drawing.Point(24, 48);
			this.labelVerticaal13.Name = "labelVerticaal13";
			this.labelVerticaal13.Size = new System.Drawing.Size(34, 80);
			this.labelVerticaal13.TabIndex = 4;
			this.labelVerticaal13.Text = "Technisch";
			// 
			// DhAfbeeldInfoSetControl
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelVerticaal5);
			this.Controls.Add(this.labelVerticaal6);
			this.Controls.Add(this.labelVerticaal3);
			this.Controls.Add(this.labelVerticaal4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelVerticaal11);
			this.Controls.Add(this.labelVerticaal13);
			this.Controls.Add(this.label4);
			this.Name = "DhAfbeeldInfoSetControl";
			this.Size = new System.Drawing.Size(253, 320);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Returns the index of the first row whose radio button is checked, or -1 when none is
		/// checked or there are no rows.
		/// </summary>
		public int GeselecteerdeRegel
		{
			get
			{
				for (int Rij = 0; Rij < mKnoppenRijen.Count; Rij++)
				{
					if (((KnoppenRij)mKnoppenRijen[Rij]).mRadio.Checked)
					{
						return Rij;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Appends Aantal empty rows below the existing ones; zero or a negative value adds none.
		/// </summary>
		public void VoegRegelToe(int Aantal)
		{
			mBenDoof = true;
			this.SuspendLayout();
			for (int NieuweRij = 0; NieuweRij < Aantal; NieuweRij++)
			{
				// The row is added to mKnoppenRijen only at the end of the iteration, so Count is
				// the new row's index. AutoScrollPosition.Y is zero or negative, so adding it
				// places the control correctly inside a scrolled panel.
				int RijNummer = mKnoppenRijen.Count;
				// Each row is one pixel taller than a button, plus a one-pixel top margin; with
				// mKnopHoogte 16, row 2 starts at Y = 2 * 17 + 1 = 35 when the panel is not scrolled.
				int nY = RijNummer * (mKnopHoogte + 1) + 1 + panel1.AutoScrollPosition.Y;
				KnoppenRij rij = new KnoppenRij();
				// Voeg de RadioButton toe.
				System.Windows.Forms.RadioButton radioButton = new System.Windows.Forms.RadioButton();
				radioButton.Appearance = System.Windows.Forms.Appearance.Button;
				radioButton.Location = new System.Drawing.Point(0, nY);
				radioButton.Name = "Radio" + RijNummer.ToString();
				radioButton.Size = new System.Drawing.Size(16, mKnopHoogte);
   			    radioButton.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
				// Tag holds the row index that the select events report;
				// SchuifRegelOmhoogVanafRegel renumbers it after a removal.
				radioButton.Tag = RijNummer;
				panel1.Controls.Add(radioButton);
				rij.mRadio = radioButton;
				// Voeg de checkboxes toe.
				int DistanceAdjust = 8;
				// aanpassing om horizontale afstand te minimaliseren.
				for (int Labelt = 0; Labelt < mArrLabels.Count; Labelt++)
				{
					// panel1 starts at X 8, so subtracting 8 lines each checkbox up with its
					// header label in the control; for example, the 2D label at X 97 gives a
					// checkbox at panel X 89.
					int nX = ((LabelVerticaal)mArrLabels[Labelt]).Location.X - DistanceAdjust;
					CheckBox checkBox = new CheckBox();
					checkBox.Appearance = System.Windows.Forms.Appearance.Button;
					checkBox.Location = new System.Drawing.Point(nX, nY);
					checkBox.Name = "CheckBox" + RijNummer.ToString();
					checkBox.Size = new System.Drawing.Size(((LabelVerticaal)mArrLabels[Labelt]).Width, mKnopHoogte);
					checkBox.CheckedChanged += new System.EventHandler(this.Box_CheckedChanged);
					panel1.Controls.Add(checkBox);
					rij.mKnoppenRij.Add(checkBox);
				}
				mKnoppenRijen.Add(rij);
			}
			this.ResumeLayout(false);
			mBenDoof = false;
		}
		/// <summary>
		/// Appends one row and fills its checkboxes from ISet; mBenDoof keeps the checkbox events
		/// from selecting the new row.
		/// </summary>
		public void VoegRegelToe(DhGeAfbeeldInfoSet ISet)
		{
			VoegRegelToe(1);
			int TeZetten = mKnoppenRijen.Count - 1;
			mBenDoof = true;
			ZetRegelInfoSet(TeZetten, ISet);
			mBenDoof = false;
		}
		/// <summary>
		/// Copies the six flags of InfoSet into row Regel's checkboxes in column order. Only an
		/// index at or beyond Count returns false. mBenDoof is false again on return.
		/// </summary>
		public bool ZetRegelInfoSet(int Regel, DhGeAfbeeldInfoSet InfoSet)
		{
			if (Regel >= mKnoppenRijen.Count) return false;
			mBenDoof = true;
			KnoppenRij KRij = (KnoppenRij)mKnoppenRijen[Regel];
			((CheckBox)KRij.mKnoppenRij[0]).Checked = InfoSet.GebruikerSmaakSet[GebruikerSmaakType.Technisch];
			((CheckBox)KRij.mKnoppenRij[1]).Checked = InfoSet.GebruikerSmaakSet[GebruikerSmaakType.Presentatie];
			((CheckBox)KRij.mKnoppenRij[2]).Checked = InfoSet.DimensieSet[DimensieType.Dimensie2D];
			((CheckBox)KRij.mKnoppenRij[3]).Checked = InfoSet.DimensieSet[DimensieType.Dimensie3D];
			((CheckBox)KRij.mKnoppenRij[4]).Checked = InfoSet.KijkwijzeSet[KijkwijzeType.Snede];
			((CheckBox)KRij.mKnoppenRij[5]).Checked = InfoSet.KijkwijzeSet[KijkwijzeType.Aanzicht];
			mBenDoof = false;
			return true;
		}
		/// <summary>
		/// Writes the row's checkbox states into the set objects taken from InfoSet's properties.
		/// Any CheckState above Unchecked counts as true, so Indeterminate also counts as true.
		/// </summary>
		public bool GeefRegelInfoSet(int Regel, DhGeAfbeeldInfoSet InfoSet)
		{
			if (Regel >= mKnoppenRijen.Count) return false;
			KnoppenRij KRij = (KnoppenRij)mKnoppenRijen[Regel];

			DhGeGebruikerSmaakSet GSmaak = InfoSet.GebruikerSmaakSet;
			GSmaak[GebruikerSmaakType.Technisch]  = ((int)((CheckBox)KRij.mKnoppenRij[0]).CheckState > 0);
			GSmaak[GebruikerSmaakType.Presentatie] = ((int)((CheckBox)KRij.mKnoppenRij[1]).CheckState > 0);

			DhGeDimensieSet Dim = InfoSet.DimensieSet;
			Dim[DimensieType.Dimensie2D] = ((int)((CheckBox)KRij.mKnoppenRij[2]).CheckState > 0) ;
			Dim[DimensieType.Dimensie3D] = ((int)((CheckBox)KRij.mKnoppenRij[3]).CheckState > 0);

			DhGeKijkwijzeSet Kijk = InfoSet.KijkwijzeSet;
			Kijk[KijkwijzeType.Snede] = ((int)((CheckBox)KRij.mKnoppenRij[4]).CheckState > 0) ;
			Kijk[KijkwijzeType.Aanzicht] = ((int)((CheckBox)KRij.mKnoppenRij[5]).CheckState > 0);

			return true;
		}
		/// <summary>
		/// Disposes every row's controls and the selection bars, then empties the row list.
		/// Disposing a control also removes it from panel1.
		/// </summary>
		public void PoetsLeeg()
		{
			this.SuspendLayout();
			for (int Rijt = 0; Rijt < mKnoppenRijen.Count; Rijt++)
			{
				KnoppenRij KRij = (KnoppenRij)mKnoppenRijen[Rijt];
				for (int Boxt = 0; Boxt < KRij.mKnoppenRij.Count; Boxt++)
				{
					((CheckBox)KRij.mKnoppenRij[Boxt]).Dispose();
				}
				KRij.mRadio.Dispose();
			}
			mKnoppenRijen.Clear();
			if (mLijn1 != null)
			{
				mLijn1.Dispose();
				mLijn1 = null;
			}
			if (mLijn2 != null)
			{
				mLijn2.Dispose();
				mLijn2 = null;
			}
			this.ResumeLayout();
		}
		/// <summary>
		/// Removes the selected row, closes the gap and then selects the first remaining row; does
		/// nothing when no row is selected.
		/// </summary>
		public void VerwijderGeselecteerdeRegel()
		{
			int Regel = GeselecteerdeRegel;
			if (Regel < 0) return;
			KnoppenRij KRij = (KnoppenRij)mKnoppenRijen[Regel];
			this.SuspendLayout();
			for (int Boxt = 0; Boxt < KRij.mKnoppenRij.Count; Boxt++)
			{
				((CheckBox)KRij.mKnoppenRij[Boxt]).Dispose();
			}
			KRij.mRadio.Dispose();
			this.ResumeLayout(false);
			// RemoveAt must come before the shift so each later row gets its new index from the
			// loop counter. For example, removing row 1 of 3 moves the old row 2 to Y = 1 * 17 + 1
			// = 18 with Tag 1.
			mKnoppenRijen.RemoveAt(Regel);
			SchuifRegelOmhoogVanafRegel(Regel);
			
			// The bars of the removed row go here; Selecteer below adds new bars around row 0.
			if (mLijn1 != null)
			{
				mLijn1.Dispose();
				mLijn1 = null;
			}
			if (mLijn2 != null)
			{
				mLijn2.Dispose();
				mLijn2 = null;
			}
			if (mKnoppenRijen.Count > 0)
			{
				((KnoppenRij)mKnoppenRijen[0]).Selecteer();
			}
		}
		/// <summary>
		/// Recomputes Y and Tag for every row from VanafRegel on, using the same formula as
		/// VoegRegelToe and keeping each X.
		/// </summary>
		private void SchuifRegelOmhoogVanafRegel(int VanafRegel)
		{
			this.SuspendLayout();
			for (int Rijt = VanafRegel; Rijt < mKnoppenRijen.Count; Rijt++)
			{
				KnoppenRij KRij = (KnoppenRij)mKnoppenRijen[Rijt];
				for (int Boxt = 0; Boxt < KRij.mKnoppenRij.Count; Boxt++)
				{
					Point P = ((CheckBox)KRij.mKnoppenRij[Boxt]).Location;
					P.Y = Rijt * (mKnopHoogte + 1) + 1 + panel1.AutoScrollPosition.Y;
					((CheckBox)KRij.mKnoppenRij[Boxt]).Location = P;
				}
				Point P2 = KRij.mRadio.Location;
				P2.Y = Rijt * (mKnopHoogte + 1) + 1 + panel1.AutoScrollPosition.Y;
				KRij.mRadio.Location = P2;
				KRij.mRadio.Tag = Rijt;
			}
			this.ResumeLayout(false);
		}

 		/// <summary>
 		/// When checked, raises AfterSelect, shows the selection bitmap and adds a gray bar from Y
 		/// - 1 that is one pixel taller than the button, plus a 2-pixel bar just below it; both
 		/// reach label3.Right - 4. When unchecked, raises BeforeSelect, clears the image and
 		/// disposes the bars.
 		/// </summary>
 		private void radioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			System.Windows.Forms.RadioButton rb = (RadioButton)sender;

			if (rb.Checked)
			{
				if (AfterSelect != null)
				{
					int RijNummer = (int)rb.Tag;
					AfterSelect(RijNummer);
				}

				Bitmap B;
				mLijn1 = new PictureBox();
				mLijn2 = new PictureBox();
				B = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("DhAfbeeldstijlUI.Selectie.bmp"));
				rb.Image = B;
				rb.Invalidate();
				mLijn1.Location = new System.Drawing.Point(0, rb.Location.Y - 1);
				mLijn1.Name = "PictureBoxLijn1";
				mLijn1.Size = new System.Drawing.Size(label3.Right - 4, rb.Height + 1);
				mLijn1.BackColor = Color.Gray;
				panel1.Controls.Add(mLijn1);
				mLijn2.Location = new System.Drawing.Point(0, rb.Location.Y + rb.Height );
				mLijn2.Name = "PictureBoxLijn2";
				mLijn2.Size = new System.Drawing.Size(label3.Right - 4, 2);
				mLijn2.BackColor = Color.Gray;
				panel1.Controls.Add(mLijn2);
			}
			else
			{
				if (BeforeSelect != null)
				{
					int RijNummer = (int)rb.Tag;
					BeforeSelect(RijNummer);
				}
				rb.Image = null;
				mLijn1.Dispose();
				mLijn2.Dispose();
			}
		}

		/// <summary>
		/// Shows the check bitmap while the box is checked and removes it otherwise, even while
		/// mBenDoof is set.
		/// </summary>
		private void Box_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;

			if (cb.CheckState == CheckState.Checked)
			{
				Bitmap B = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("DhAfbeeldstijlUI.goed.bmp"));
				cb.Image = B;
				cb.Invalidate();
			}
			else
			{
				cb.Image = null;
			}
			if (mBenDoof) return;
			// The band from mLijn1's top to mLijn2's top contains the selected row's Y, so a
			// change there keeps the current selection; any other change selects the row whose
			// radio button has the same Y.
			if (mLijn1 != null && mLijn2 != null && (cb.Location.Y >= mLijn1.Location.Y) && (cb.Location.Y <= mLijn2.Location.Y)) return;
			for (int Rijt = 0; Rijt < this.mKnoppenRijen.Count; Rijt++)
			{
				KnoppenRij KRij = (KnoppenRij)mKnoppenRijen[Rijt];
				if (KRij.Y == cb.Location.Y)
				{
					KRij.Selecteer();
				}
			}
		}
	}
}
