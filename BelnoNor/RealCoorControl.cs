/*
 * A WinForms user control that edits one named variable as three RealBox fields for X, Y and Z,
 * each with a small "…" button beside it, plus a name label with its own button. Display and
 * editing settings are copied into all three boxes by the property setters, while each getter
 * reads only the X box. Value and validity changes from the boxes, and clicks on the buttons, are
 * re-raised as this control's own events, tagged with coordinate index 0, 1 or 2. The indexer,
 * ZetWaarden and GeefWaarden read and write the three values directly, and pressing Enter moves
 * focus down through the boxes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace BelnoNor
{
	public class RealCoorControl : UserControl
	{
		#region Constantes

		/// <summary>
		/// Coordinate indices shared by the indexer, SelecteerWaarde and CoordinaatEventArgs; X, Y
		/// and Z are also the positions in the arrays returned by GeefWaarden and GeefGeldigheden.
		/// </summary>
		public const int X = 0;
		public const int Y = 1;
		public const int Z = 2;
		public const int Var = 3;

		#endregion

		#region EventArgs-klassen en -delegates

		/// <summary>
		/// Event data naming which coordinate (the X, Y or Z constant) caused the event; the value
		/// is fixed at construction and read-only afterwards.
		/// </summary>
		public class CoordinaatEventArgs : EventArgs
		{
			private int mCoordinaat;

			public int Coordinaat { get { return mCoordinaat; } }

			public CoordinaatEventArgs(int Coordinaat)
			{
				mCoordinaat = Coordinaat;
			}
		}

		public delegate void GeldigheidVeranderdEventHandler(object sender, CoordinaatEventArgs e);
		public delegate void VarKnopIngedruktEventHandler(object sender, EventArgs e);
		public delegate void WaardeKnopIngedruktEventHandler(object sender, CoordinaatEventArgs e);
		public delegate void WaardeVeranderdEventHandler(object sender, CoordinaatEventArgs e);

		#endregion

		#region Form-designer-variabelen

		private Panel pnInvoer;
		private Label lVarNaam;
		private System.Windows.Forms.Button btnVar;
		private System.Windows.Forms.Button btnWaardeX;
		private System.Windows.Forms.Button btnWaardeY;
		private System.Windows.Forms.Button btnWaardeZ;
		private RealBox rbWaardeX;
		private RealBox rbWaardeY;
		private RealBox rbWaardeZ;
		private Label lWaardeX;
		private Label lWaardeY;
		private Label lWaardeZ;
		private System.ComponentModel.Container components;

		#endregion

		#region Eigenschappen

		[Category("Extra")]
		[Description("De naam van de variabele.")]
		public string VarNaam
		{
			get { return this.lVarNaam.Text; }
			set { this.lVarNaam.Text = value; }
		}
		[Category("Extra")]
		[Description("Geeft aan of de naam van de variabele zichtbaar is.")]
		[DefaultValue(true)]
		public bool VarNaamZichtbaar
		{
			get { return this.lVarNaam.Visible; }
			set { this.lVarNaam.Visible = value; }
		}
		/// <summary>
		/// Hidden from the property grid and from designer serialization, so the three values are
		/// set only at run time through this indexer or ZetWaarden.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double this[int Coordinaat]
		{
			get
			{
				// Index 1 returns the Y box's value; any index outside 0 to 2, including Var,
				// yields double.NaN instead of throwing.
				if (Coordinaat >= 0 && Coordinaat <= 2)
					switch (Coordinaat)
					{
						default:
							return double.NaN;
						case X:
							return this.rbWaardeX.Waarde;
						case Y:
							return this.rbWaardeY.Waarde;
						case Z:
							return this.rbWaardeZ.Waarde;
					}
				else
					return double.NaN;
			}
			set
			{
				// An out-of-range index is ignored, so this[3] = 5 changes nothing.
				if (Coordinaat >= 0 && Coordinaat <= 2)
					switch (Coordinaat)
					{
						case X:
							this.rbWaardeX.Waarde = value;
							break;
						case Y:
							this.rbWaardeY.Waarde = value;
							break;
						case Z:
							this.rbWaardeZ.Waarde = value;
							break;
					}
			}
		}
		[Category("Extra")]
		[Description("Geeft aan of de waarden door de gebruiker te veranderen zijn.")]
		[DefaultValue(false)]
		public bool WaardenAlleenLezen
		{
			// The getter reports only the X box; the setter writes all three, so the boxes agree
			// as long as they are changed through this property.
			get { return this.rbWaardeX.ReadOnly; }
			set
			{
				this.rbWaardeX.ReadOnly = value;
				this.rbWaardeY.ReadOnly = value;
				this.rbWaardeZ.ReadOnly = value;
			}
		}
		[Category("Extra")]
		[Description("Geeft aan of de knop van de variabele zichtbaar is.")]
		[DefaultValue(true)]
		public bool VarKnopZichtbaar
		{
			get { return this.btnVar.Visible; }
			set { this.btnVar.Visible = value; }
		}
		[Category("Extra")]
		[Description("Geeft aan of de knop van de variabele ingeschakeld is.")]
		[DefaultValue(true)]
		public bool VarKnopAan
		{
			get { return this.btnVar.Enabled; }
			set { this.btnVar.Enabled = value; }
		}
		[Category("Extra")]
		[Description("Geeft aan of de knoppen van de waarden zichtbaar zijn.")]
		[DefaultValue(true)]
		public bool WaardeKnoppenZichtbaar
		{
			get { return this.btnWaardeX.Visible; }
			set
			{
				this.btnWaardeX.Visible = value;
				this.btnWaardeY.Visible = value;
				this.btnWaardeZ.Visible = value;
			}
		}
		[Category("Extra")]
		[Description("Geeft aan of de knoppen van de waarden ingeschakeld zijn.")]
		[DefaultValue(true)]
		public bool WaardeKnoppenAan
		{
			get { return this.btnWaardeX.Enabled; }
			set
			{
				this.btnWaardeX.Enabled = value;
				this.btnWaardeY.Enabled = value;
				this.btnWaardeZ.Enabled = value;
			}
		}
		[Category("Extra")]
		[Description("Het maximaal aantal decimalen dat moet worden afgebeeld.")]
		[DefaultValue(15)]
		public int AantalDecimalen
		{
			// The same read-X, write-all pattern is used by the formatting properties below; each
			// box formats its own value with the copied setting.
			get { return this.rbWaardeX.AantalDecimalen; }
			set
			{
				this.rbWaardeX.AantalDecimalen = value;
				this.rbWaardeY.AantalDecimalen = value;
				this.rbWaardeZ.AantalDecimalen = value;
			}
		}
		[Category("Extra")]
		[Description("Geeft aan of het maximale aantal decimalen moet worden afgebeeld (true) of alleen de significante decimalen (false).")]
		[DefaultValue(false)]
		public bool AltijdDecimalen
		{
			get { return this.rbWaardeX.AltijdDecimalen; }
			set
			{
				this.rbWaardeX.AltijdDecimalen = value;
				this.rbWaardeY.AltijdDecimalen = value;
				this.rbWaardeZ.AltijdDecimalen = value;
			}
		}
		[Category("Extra")]
		[Description("Een tekenreeks die aangeeft dat er decimalen zijn die niet weergegeven worden.")]
		[DefaultValue(" …")]
		public string VerborgenDecimalenSymbool
		{
			get { return this.rbWaardeX.VerborgenDecimalenSymbool; }
			set
			{
				this.rbWaardeX.VerborgenDecimalenSymbool = value;
				this.rbWaardeY.VerborgenDecimalenSymbool = value;
				this.rbWaardeZ.VerborgenDecimalenSymbool = value;
			}
		}
		[Category("Extra")]
		[Description("Geeft aan of door middel van een symbool aangegeven moet worden of er decimalen zijn die niet worden afgebeeld.")]
		[DefaultValue(false)]
		public bool ToonVerborgenDecimalenSymbool
		{
			get { return this.rbWaardeX.ToonVerborgenDecimalenSymbool; }
			set
			{
				this.rbWaardeX.ToonVerborgenDecimalenSymbool = value;
				this.rbWaardeY.ToonVerborgenDecimalenSymbool = value;
				this.rbWaardeZ.ToonVerborgenDecimalenSymbool = value;
			}
		}

		#endregion

		#region Events

		[Category("Extra")]
		[Description("Vindt plaats wanneer een waarde veranderd is.")]
		public event WaardeVeranderdEventHandler WaardeVeranderd;
		[Category("Extra")]
		[Description("Vindt plaats wanneer een waarde geldig of ongeldig wordt.")]
		public event GeldigheidVeranderdEventHandler GeldigheidVeranderd;
		[Category("Extra")]
		[Description("Vindt plaats wanneer de knop van de variabele ingedrukt wordt.")]
		public event VarKnopIngedruktEventHandler VarKnopIngedrukt;
		[Category("Extra")]
		[Description("Vindt plaats wanneer een knop van de waarden ingedrukt wordt.")]
		public event WaardeKnopIngedruktEventHandler WaardeKnopIngedrukt;

		#endregion

		#region Constructor

		/// <summary>
		/// Every property delegates to a child control, so InitializeComponent must run before any
		/// property is touched.
		/// </summary>
		public RealCoorControl()
		{
			// This call is required by the WinForms Designer.
			this.InitializeComponent();
		}

		#endregion

		#region Klas overrides

		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the base Control disposal also
			// disposes the child controls in the Controls collection.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#endregion

		#region Subs voor Windows Form Designer-gegenereerde code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnVar = new System.Windows.Forms.Button();
			this.btnWaardeX = new System.Windows.Forms.Button();
			this.btnWaardeY = new System.Windows.Forms.Button();
			this.btnWaardeZ = new System.Windows.Forms.Button();
			this.pnInvoer = new System.Windows.Forms.Panel();
			this.lVarNaam = new System.Windows.Forms.Label();
			this.lWaardeX = new System.Windows.Forms.Label();
			this.lWaardeY = new System.Windows.Forms.Label();
			this.lWaardeZ = new System.Windows.Forms.Label();
			this.rbWaardeZ = new BelnoNor.RealBox();
			this.rbWaardeY = new BelnoNor.RealBox();
			this.rbWaardeX = new BelnoNor.RealBox();
			this.pnInvoer.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnVar
			// 
			this.btnVar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnVar.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnVar.Location = new System.Drawing.Point(65, 0);
			this.btnVar.Name = "btnVar";
			this.btnVar.Size = new System.Drawing.Size(20, 20);
			this.btnVar.TabIndex = 4;
			this.btnVar.Text = "…";
			this.btnVar.Click += new System.EventHandler(this.btnVar_Click);
			// 
			// btnWaardeX
			// 
			this.btnWaardeX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWaardeX.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnWaardeX.Location = new System.Drawing.Point(65, 21);
			this.btnWaardeX.Name = "btnWaardeX";
			this.btnWaardeX.Size = new System.Drawing.Size(20, 20);
			this.btnWaardeX.TabIndex = 5;
			this.btnWaardeX.Text = "…";
			this.btnWaardeX.Click += new System.EventHandler(this.btnWaardeX_Click);
			// 
			// btnWaardeY
			// 
			this.btnWaardeY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWaardeY.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnWaardeY.Location = new System.Drawing.Point(65, 42);
			this.btnWaardeY.Name = "btnWaardeY";
			this.btnWaardeY.Size = new System.Drawing.Size(20, 20);
			this.btnWaardeY.TabIndex = 6;
			this.btnWaardeY.Text = "…";
			this.btnWaardeY.Click += new System.EventHandler(this.btnWaardeY_Click);
			// 
			// btnWaardeZ
			// 
			this.btnWaardeZ.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWaardeZ.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnWaardeZ.Location = new System.Drawing.Point(65, 63);
			this.btnWaardeZ.Name = "btnWaardeZ";
			this.btnWaardeZ.Size = new System.Drawing.Size(20, 20);
			this.btnWaardeZ.TabIndex = 7;
			this.btnWaardeZ.Text = "…";
			this.btnWaardeZ.Click += new System.EventHandler(this.btnWaardeZ_Click);
			// 
			// pnInvoer
			// 
			this.pnInvoer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnInvoer.Controls.Add(this.rbWaardeZ);
			this.pnInvoer.Controls.Add(this.rbWaardeY);
			this.pnInvoer.Controls.Add(this.rbWaardeX);
			this.pnInvoer.Controls.Add(this.btnVar);
			this.pnInvoer.Controls.Add(this.btnWaardeX);
			this.pnInvoer.Controls.Add(this.btnWaardeY);
			this.pnInvoer.Controls.Add(this.btnWaardeZ);
			this.pnInvoer.Location = new System.Drawing.Point(32, 0);
			this.pnInvoer.Name = "pnInvoer";
			this.pnInvoer.Size = new System.Drawing.Size(85, 88);
			this.pnInvoer.TabIndex = 12;
			// 
			// lVarNaam
			// 
			this.lVarNaam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lVarNaam.AutoSize = true;
			this.lVarNaam.Location = new System.Drawing.Point(0, 0);
			this.lVarNaam.Name = "lVarNaam";
			this.lVarNaam.Size = new System.Drawing.Size(35, 13);
			this.lVarNaam.TabIndex = 0;
			this.lVarNaam.Text = "Naam";
			this.lVarNaam.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lWaardeX
			// 
			this.lWaardeX.Location = new System.Drawing.Point(8, 21);
			this.lWaardeX.Name = "lWaardeX";
			this.lWaardeX.Size = new System.Drawing.Size(16, 20);
			this.lWaardeX.TabIndex = 0;
			this.lWaardeX.Text = "X";
			this.lWaardeX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lWaardeY
			// 
			this.lWaardeY.Location = new System.Drawing.Point(8, 42);
			this.lWaardeY.Name = "lWaardeY";
			this.lWaardeY.Size = new System.Drawing.Size(16, 20);
			this.lWaardeY.TabIndex = 0;
			this.lWaardeY.Text = "Y";
			this.lWaardeY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lWaardeZ
			// 
			this.lWaardeZ.Location = new System.Drawing.Point(8, 63);
			this.lWaardeZ.Name = "lWaardeZ";
			this.lWaardeZ.Size = new System.Drawing.Size(16, 20);
			this.lWaardeZ.TabIndex = 0;
			this.lWaardeZ.Text = "Z";
			this.lWaardeZ.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rbWaardeZ
			// 
			this.rbWaardeZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbWaardeZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.rbWaardeZ.Location = new System.Drawing.Point(0, 63);
			this.rbWaardeZ.Name = "rbWaardeZ";
			this.rbWaardeZ.Size = new System.Drawing.Size(64, 20);
			this.rbWaardeZ.TabIndex = 3;
			this.rbWaardeZ.Text = "0";
			this.rbWaardeZ.Waarde = 0;
			this.rbWaardeZ.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(this.rbWaardeZ_WaardeVeranderd);
			this.rbWaardeZ.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbWaardeZ_GeldigheidVeranderd);
			// 
			// rbWaardeY
			// 
			this.rbWaardeY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbWaardeY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.rbWaardeY.Location = new System.Drawing.Point(0, 42);
			this.rbWaardeY.Name = "rbWaardeY";
			this.rbWaardeY.Size = new System.Drawing.Size(64, 20);
			this.rbWaardeY.TabIndex = 2;
			this.rbWaardeY.Text = "0";
			this.rbWaardeY.Waarde = 0;
			this.rbWaardeY.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(this.rbWaardeY_WaardeVeranderd);
			this.rbWaardeY.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbWaardeY_GeldigheidVeranderd);
			// 
			// rbWaardeX
			// 
			this.rbWaardeX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbWaardeX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.rbWaardeX.Location = new System.Drawing.Point(0, 21);
			this.rbWaardeX.Name = "rbWaardeX";
			this.rbWaardeX.Size = new System.Drawing.Size(64, 20);
			this.rbWaardeX.TabIndex = 1;
			this.rbWaardeX.Text = "0";
			this.rbWaardeX.Waarde = 0;
			this.rbWaardeX.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(this.rbWaardeX_WaardeVeranderd);
			this.rbWaardeX.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbWaardeX_GeldigheidVeranderd);
			// 
			// RealCoorControl
			// 
			this.Controls.Add(this.lVarNaam);
			this.Controls.Add(this.pnInvoer);
			this.Controls.Add(this.lWaardeY);
			this.Controls.Add(this.lWaardeX);
			this.Controls.Add(this.lWaardeZ);
			this.Name = "RealCoorControl";
			this.Size = new System.Drawing.Size(120, 88);
			this.pnInvoer.ResumeLayout(false);
			this.pnInvoer.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Interne sub-events

		/// <summary>
		/// Turns a RealBox change into a coordinate-tagged event. The RealBox event data is
		/// dropped, so a subscriber reads the new value through the indexer, e.g.
		/// this[e.Coordinaat].
		/// </summary>
		private void rbWaardeX_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
		{
			this.OnWaardeVeranderd(new CoordinaatEventArgs(X));
		}

		private void rbWaardeY_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
		{
			this.OnWaardeVeranderd(new CoordinaatEventArgs(Y));
		}

		private void rbWaardeZ_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
		{
			this.OnWaardeVeranderd(new CoordinaatEventArgs(Z));
		}

		/// <summary>
		/// Validity changes are forwarded the same way; a subscriber calls GeefGeldigheden or
		/// GeefGeldigheid to learn the new state.
		/// </summary>
		private void rbWaardeX_GeldigheidVeranderd(object sender, RealBox.GeldigheidEventArgs e)
		{
			this.OnGeldigheidVeranderd(new CoordinaatEventArgs(X));
		}

		private void rbWaardeY_GeldigheidVeranderd(object sender, RealBox.GeldigheidEventArgs e)
		{
			this.OnGeldigheidVeranderd(new CoordinaatEventArgs(Y));
		}

		private void rbWaardeZ_GeldigheidVeranderd(object sender, RealBox.GeldigheidEventArgs e)
		{
			this.OnGeldigheidVeranderd(new CoordinaatEventArgs(Z));
		}

		/// <summary>
		/// The name button has no coordinate, so it raises an event with plain EventArgs.
		/// </summary>
		private void btnVar_Click(object sender, EventArgs e)
		{
			this.OnVarKnopIngedrukt();
		}

		/// <summary>
		/// Each value button reports its own coordinate, letting one handler serve all three
		/// buttons.
		/// </summary>
		private void btnWaardeX_Click(object sender, EventArgs e)
		{
			this.OnWaardeKnopIngedrukt(new CoordinaatEventArgs(X));
		}

		private void btnWaardeY_Click(object sender, EventArgs e)
		{
			this.OnWaardeKnopIngedrukt(new CoordinaatEventArgs(Y));
		}

		private void btnWaardeZ_Click(object sender, EventArgs e)
		{
			this.OnWaardeKnopIngedrukt(new CoordinaatEventArgs(Z));
		}

		#endregion

		#region Eigen subs

		protected void OnWaardeVeranderd(CoordinaatEventArgs e)
		{
			// The null check lets the control raise events with no subscribers without a
			// NullReferenceException; the same guard is used by all four raisers.
			if (this.WaardeVeranderd != null)
				this.WaardeVeranderd(this, e);
		}

		protected void OnGeldigheidVeranderd(CoordinaatEventArgs e)
		{
			if (this.GeldigheidVeranderd != null)
				this.GeldigheidVeranderd(this, e);
		}
		
		protected void OnVarKnopIngedrukt()
		{
			if (this.VarKnopIngedrukt != null)
				this.VarKnopIngedrukt(this, EventArgs.Empty);
		}

		protected void OnWaardeKnopIngedrukt(CoordinaatEventArgs e)
		{
			if (this.WaardeKnopIngedrukt != null)
				this.WaardeKnopIngedrukt(this, e);
		}

		/// <summary>
		/// The values are written one box at a time, in X, Y, Z order.
		/// </summary>
		public void ZetWaarden(double WaardeX, double WaardeY, double WaardeZ)
		{
			this.rbWaardeX.Waarde = WaardeX;
			this.rbWaardeY.Waarde = WaardeY;
			this.rbWaardeZ.Waarde = WaardeZ;
		}

		/// <summary>
		/// Returns a new array on each call, indexed by the coordinate constants, so
		/// GeefWaarden()[Z] equals this[Z].
		/// </summary>
		public double[] GeefWaarden()
		{
			return new double[3] {this.rbWaardeX.Waarde, this.rbWaardeY.Waarde, this.rbWaardeZ.Waarde};
		}

		public bool[] GeefGeldigheden()
		{
			// The order matches GeefWaarden, so index Y tells whether the Y value is valid.
			return new bool[] {this.rbWaardeX.Geldigheid, this.rbWaardeY.Geldigheid, this.rbWaardeZ.Geldigheid};
		}

		public bool GeefGeldigheid()
		{
			// True only if all three boxes are valid; evaluation stops at the first invalid box.
			return this.rbWaardeX.Geldigheid && this.rbWaardeY.Geldigheid && this.rbWaardeZ.Geldigheid;
		}

		/// <summary>
		/// Focuses the box and selects its whole text, so the user's next typing replaces the
		/// value; the cast reaches TextBox.SelectAll. Indices outside 0 to 2 do nothing.
		/// </summary>
		public void SelecteerWaarde(int Coordinaat)
		{
			if (Coordinaat >= 0 && Coordinaat <= 2)
				switch (Coordinaat)
				{
					case X:
						this.rbWaardeX.Focus();
						((TextBox)this.rbWaardeX).SelectAll();
						break;
					case Y:
						this.rbWaardeY.Focus();
						((TextBox)this.rbWaardeY).SelectAll();
						break;
					case Z:
						this.rbWaardeZ.Focus();
						((TextBox)this.rbWaardeZ).SelectAll();
						break;
				}
		}

		#endregion

		#region Override voor keydown events die alleen in Form verwerkt worden.

		/// <summary>
		/// Makes Enter in a value box act like moving to the next field: X goes to Y, Y goes to Z.
		/// From Z, focus leaves the control by way of the Z button and a simulated Tab. Enter in
		/// any other child control, and every other key, goes to the base handling.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if ((keyData == Keys.Enter) && (this.ActiveControl is RealBox))
			{
				if (this.ActiveControl == this.rbWaardeX)
				    this.rbWaardeY.Focus();
				else if (this.ActiveControl == this.rbWaardeY)
				    this.rbWaardeZ.Focus();
				else if (this.ActiveControl == this.rbWaardeZ)
				{
					this.ActiveControl = this.btnWaardeZ; // Eerst de knop activeren, zodat het invoervak niet actief wordt bij een ongeldige waarde.
					SendKeys.Send("{TAB}"); // Focus op het volgende field zetten.
				}

				// Returning true marks Enter as handled, so a form's default accept button is not
				// triggered from inside a value box.
				return true;
			}

			// Keys not handled above keep their normal dialog behaviour, such as Tab navigation
			// and Escape.
			return base.ProcessDialogKey(keyData);
		}

		#endregion
	}
}
