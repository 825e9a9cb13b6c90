/*
 * Lets the user pick a subset of a fixed set of layers with a checked list. Lagen set to null
 * stands for "every present layer". When LagenOmgekeerd is true, Lagen instead lists the layers
 * that are left out. Load turns Lagen into check marks, and OK turns the check marks back into
 * Lagen. For example, with present layers A, B and C, LagenOmgekeerd true and Lagen {B}, A and C
 * start checked, and OK with those two checked gives {B} again. VerzamelLagen builds the
 * present-layer array from elements.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DhGeometrie;

namespace FenleRexToolForms
{

	public class LagenForm: Form
	{

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuleren;
		private System.Windows.Forms.CheckedListBox clbLijst;
		private System.Windows.Forms.Button btnSorteerActief;
		private System.Windows.Forms.Button btnSorteerNaam;
		private System.Windows.Forms.Button btnAllesSelecteren;
		private System.Windows.Forms.Button btnAllesDeselecteren;
		private System.Windows.Forms.Button btnSelectieOmkeren;
		private System.ComponentModel.IContainer components;

		//-- constructor -------------------------------------------------------

		public LagenForm
		(
			DhGeLaag[] LagenAanwezig,
			DhGeLaag[] Lagen,
			bool LagenOmgekeerd
		)
		{
			InitializeComponent();
			// Only the present layers are required. Lagen may be null.
			if (LagenAanwezig == null)
				throw new ArgumentNullException("Geen aanwezige lagen aangeleverd.");
			mLagenAanwezig = LagenAanwezig;
			mLagen = Lagen;
			mLagenOmgekeerd = LagenOmgekeerd;
		}

		//-- destructor --------------------------------------------------------

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		//-- properties --------------------------------------------------------

		private readonly DhGeLaag[] mLagenAanwezig;

		/// <summary>
		/// Replaced only in btnOK_Click, so Annuleren leaves the array passed to the constructor.
		/// </summary>
		private DhGeLaag[] mLagen;
		public DhGeLaag[] Lagen
		{
			get { return mLagen; }
		}
		
		private readonly bool mLagenOmgekeerd;
		public bool LagenOmgekeerd
		{
  get { return mLagenOmgekeerd; }
		}
		
		//-- methods -----------------------------------------------------------

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuleren = new System.Windows.Forms.Button();
			this.clbLijst = new System.Windows.Forms.CheckedListBox();
			this.btnSorteerActief = new System.Windows.Forms.Button();
			this.btnSorteerNaam = new System.Windows.Forms.Button();
			this.btnAllesSelecteren = new System.Windows.Forms.Button();
			this.btnAllesDeselecteren = new System.Windows.Forms.Button();
			this.btnSelectieOmkeren = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(308, 185);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnAnnuleren
			// 
			this.btnAnnuleren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAnnuleren.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuleren.Location = new System.Drawing.Point(308, 217);
			this.btnAnnuleren.Name = "btnAnnuleren";
			this.btnAnnuleren.Size = new System.Drawing.Size(75, 23);
			this.btnAnnuleren.TabIndex = 1;
			this.btnAnnuleren.Text = "Annuleren";
			// 
			// clbLijst
			// 
			this.clbLijst.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.clbLijst.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.clbLijst.CheckOnClick = true;
			this.clbLijst.HorizontalScrollbar = true;
			this.clbLijst.Location = new System.Drawing.Point(8, 28);
			this.clbLijst.Name = "clbLijst";
			this.clbLijst.Size = new System.Drawing.Size(260, 212);
			this.clbLijst.TabIndex = 2;
			// 
			// btnSorteerActief
			// 
			this.btnSorteerActief.Location = new System.Drawing.Point(8, 7);
			this.btnSorteerActief.Name = "btnSorteerActief";
			this.btnSorteerActief.Size = new System.Drawing.Size(18, 21);
			this.btnSorteerActief.TabIndex = 6;
			this.btnSorteerActief.Click += new System.EventHandler(this.btnSorteerActief_Click);
			// 
			// btnSorteerNaam
			// 
			this.btnSorteerNaam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSorteerNaam.Location = new System.Drawing.Point(26, 7);
			this.btnSorteerNaam.Name = "btnSorteerNaam";
			this.btnSorteerNaam.Size = new System.Drawing.Size(242, 21);
			this.btnSorteerNaam.TabIndex = 7;
			this.btnSorteerNaam.Text = "Laagnaam";
			this.btnSorteerNaam.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSorteerNaam.Click += new System.EventHandler(this.btnSorteerNaam_Click);
			// 
			// btnAllesSelecteren
			// 
			this.btnAllesSelecteren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAllesSelecteren.Location = new System.Drawing.Point(278, 7);
			this.btnAllesSelecteren.Name = "btnAllesSelecteren";
			this.btnAllesSelecteren.Size = new System.Drawing.Size(105, 23);
			this.btnAllesSelecteren.TabIndex = 3;
			this.btnAllesSelecteren.Text = "Alles selecteren";
			this.btnAllesSelecteren.Click += new System.EventHandler(this.btnAllesSelecteren_Click);
			// 
			// btnAllesDeselecteren
			// 
			this.btnAllesDeselecteren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAllesDeselecteren.Location = new System.Drawing.Point(278, 39);
			this.btnAllesDeselecteren.Name = "btnAllesDeselecteren";
			this.btnAllesDeselecteren.Size = new System.Drawing.Size(105, 23);
			this.btnAllesDeselecteren.TabIndex = 4;
			this.btnAllesDeselecteren.Text = "Alles deselecteren";
			this.btnAllesDeselecteren.Click += new System.EventHandler(this.btnAllesDeselecteren_Click);
			// 
			// btnSelectieOmkeren
			// 
			this.btnSelectieOmkeren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectieOmkeren.Location = new System.Drawing.Point(278, 71);
			this.btnSelectieOmkeren.Name = "btnSelectieOmkeren";
			this.btnSelectieOmkeren.Size = new System.Drawing.Size(105, 23);
			this.btnSelectieOmkeren.TabIndex = 5;
			this.btnSelectieOmkeren.Text = "Selectie omkeren";
			this.btnSelectieOmkeren.Click += new System.EventHandler(this.btnSelectieOmkeren_Click);
			// 
			// LagenForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnnuleren;
			this.ClientSize = new System.Drawing.Size(392, 251);
			this.Controls.Add(this.btnSorteerActief);
			this.Controls.Add(this.clbLijst);
			this.Controls.Add(this.btnSelectieOmkeren);
			this.Controls.Add(this.btnAllesDeselecteren);
			this.Controls.Add(this.btnAllesSelecteren);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnAnnuleren);
			this.Controls.Add(this.btnSorteerNaam);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LagenForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Lagen";
			this.Load += new System.EventHandler(this.LagenForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void LagenForm_Load(object sender, EventArgs e)
		{
			if (mLagen == null)
			{
				for (int i = 0; i < mLagenAanwezig.Length; i++)
				{
					DhGeLaag Laag = mLagenAanwezig[i];
					clbLijst.Items.Add(new LijstItem(Laag), true);
				}
			}
			else
			{
				List<DhGeLaag> GeselecteerdeLagen = new List<DhGeLaag>(mLagen);
				for (int i = 0; i < mLagenAanwezig.Length; i++)
				{
					DhGeLaag Laag = mLagenAanwezig[i];
					// The comparison with != works as an exclusive or: membership is inverted when
					// LagenOmgekeerd is true.
					bool Geselecteerd = (GeselecteerdeLagen.Contains(Laag) != mLagenOmgekeerd);
					clbLijst.Items.Add(new LijstItem(Laag), Geselecteerd);
				}
			}
			// Sorts alphabetically by LijstItem.ToString, which is the layer name.
			clbLijst.Sorted = true;
		}
		
		private void btnOK_Click(object sender, EventArgs e)
		{
			// When every layer is checked, the result collapses to null whatever LagenOmgekeerd
			// is.
			if (clbLijst.CheckedItems.Count == mLagenAanwezig.Length)
			{
				mLagen = null;
				return;
			}
			List<DhGeLaag> LagenLijst = new List<DhGeLaag>();
			// The loop follows the list's current display order, so the result array follows it
			// too.
			for (int i = 0; i < clbLijst.Items.Count; i++)
			{
				DhGeLaag Laag = ((LijstItem)clbLijst.Items[i]).Laag;
				if (clbLijst.GetItemChecked(i) != mLagenOmgekeerd)
					LagenLijst.Add(Laag);
			}
			mLagen = LagenLijst.ToArray();
		}
		
		private void btnSorteerActief_Click(object sender, EventArgs e)
		{
			// Sorting is switched off first; while Sorted is true, Insert places items
			// alphabetically and ignores index 0.
			clbLijst.Sorted = false;
			LijstItem[] GeselecteerdeItems = new LijstItem[clbLijst.CheckedItems.Count];
			clbLijst.CheckedItems.CopyTo(GeselecteerdeItems, 0);
			// Walking backwards and inserting at 0 moves the checked items to the top in their
			// original relative order.
			for (int i = GeselecteerdeItems.Length - 1; i >= 0; i--)
			{
				LijstItem Item = GeselecteerdeItems[i];
				clbLijst.Items.Remove(Item);
				clbLijst.Items.Insert(0, Item);
				// The item inserted by Insert is unchecked, so its check mark must be set again.
				clbLijst.SetItemChecked(0, true);
			}
		}

		private void btnSorteerNaam_Click(object sender, EventArgs e)
		{
			clbLijst.Sorted = true;
		}
		
		private void btnAllesSelecteren_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < clbLijst.Items.Count; i++)
			{
				clbLijst.SetItemChecked(i, true);
			}
		}
		
		private void btnAllesDeselecteren_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < clbLijst.Items.Count; i++)
			{
				clbLijst.SetItemChecked(i, false);
			}
		}

		private void btnSelectieOmkeren_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < clbLijst.Items.Count; i++)
			{
				clbLijst.SetItemChecked(i, !clbLijst.GetItemChecked(i));
			}
		}
		
		internal class LijstItem
		{
			
			//-- constructor -----------------------------------------------
			
			public LijstItem(DhGeLaag Laag)
			{
				mLaag = Laag;
			}
			
			//-- properties ------------------------------------------------
			
			private DhGeLaag mLaag;
			public DhGeLaag Laag
			{
				get { return mLaag; }
			}
			
			//-- methods ---------------------------------------------------
			
			public override string ToString()
			{
				// This text is both what the list shows and the sort key.
				return mLaag.Naam;
			}
			
		}
		
		//-- static functions --------------------------------------------------

		public static DhGeLaag[] VerzamelLagen(DhGeElementen DeElementen)
		{
			return VerzamelLagen(new List<DhGeElement>(DeElementen));
		}

		/// <summary>
		/// Returns each distinct layer once, in order of first appearance; a null list gives an
		/// empty array. Duplicates are found with List.Contains, that is, with DhGeLaag's equality.
		/// </summary>
		public static DhGeLaag[] VerzamelLagen(List<DhGeElement> DeElementen)
		{
			if (DeElementen == null)
				return new DhGeLaag[0];
			List<DhGeLaag> LagenLijst = new List<DhGeLaag>();
			for (int i = 0; i < DeElementen.Count; i++)
			{
				DhGeLaag Laag = DeElementen[i].Laag;
				if (!LagenLijst.Contains(Laag))
					LagenLijst.Add(Laag);
			}
			return LagenLijst.ToArray();
		}

	}

}
