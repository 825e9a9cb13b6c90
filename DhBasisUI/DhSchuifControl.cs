/*
 * Shows a grid of toggle-button checkboxes, with a row label per row and a vertical header per
 * column, in which the user drags across a row to select a contiguous run of cells. ControlIndelen
 * builds the headers and cells into panel_SchuifControl and keeps them in parallel ArrayLists:
 * mVakjesOpEenRegel holds one list of CheckBox per row, and mOnderliggendGeselecteerd holds a
 * matching list of bools that only changes the cell colors. The mouse down, move and up handlers
 * follow a drag through each cell's Tag, which holds (column, row). On release they fill the
 * range, can uncheck the same columns in the other rows, and raise WaardeGewijzigd. Layout setters
 * dispose and rebuild the whole grid through HerInitialiseerControl, while the ZetSelectie and
 * GeefSelectie overloads write and read selections by name, index or set.
 */
#region Uses

using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;



using System.Collections.Specialized;
using System.ComponentModel;


#endregion



namespace DhBasisUI
{
	/// <summary>
	/// Eerste indexering is de rij die van boven naar beneden zijn verschillende hokjes horen. Er wordt in de rij gezocht naar de hokjes waarvan de naam gelijk is aan de
	/// ingegeven naam.
	/// </summary>
	public class DhSchuifControl : System.Windows.Forms.UserControl
	{

		#region Delegates

		/// <summary>
		/// Raised from checkBox_MouseUp, both after a plain click that clears the row and after a
		/// drag; the ZetSelectie and ZetOndergrondSelectie methods do not raise it.
		/// </summary>
		public delegate void WaardeGewijzigdDelegate();

		#endregion

		#region Attributes

		/// <summary>
		/// Grid size and pixel layout, which the setters rebuild on change while mOpnieuwIndelen is
		/// true. A column sits every mKolomBreedte + mKolomAfstand pixels (22 by default) and a row
		/// every mRijHoogte + mRijAfstand pixels (18 by default).
		/// </summary>
		private int mAantalRijen = 9;
		private int mAantalKolommen = 15;
		private int mKolomHeaderHoogte = 50;
		private int mKolomBreedte = 20;
		private int mKolomAfstand = 2;
		private int mRijHoogte = 16;
		private int mRijAfstand = 2;
		private int mRijHeaderBreedte = 100;
		private Color mSelectieKleur = Color.Azure;
		private Color mNietSelectieKleur = Color.White;
		private Color mHeaderAchtergrondKleur = Color.Gray;
		/// <summary>
		/// When false, KolomHeaderAanmaken and RijAanmaken build nothing and the setters store
		/// values without rebuilding, so several settings can be changed before a single rebuild.
		/// </summary>
		private bool mOpnieuwIndelen = true;
		private ArrayList mKolHeaders;
		private ArrayList mRijHeaders;
		/// <summary>
		/// Indexed [row][column] with one CheckBox per cell; mOnderliggendGeselecteerd mirrors it
		/// with one boxed bool per cell, and both are filled and cleared together so the same
		/// indexes are valid in each.
		/// </summary>
		private ArrayList mVakjesOpEenRegel;
		private string mRijHeaderOmschrijving;
		private string mKolomHeaderOmschrijving;
		private ArrayList mOnderliggendGeselecteerd;
		private bool mOverlapToegestaan;
		private System.Windows.Forms.BorderStyle mBorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		/// <summary>
		/// Header texts are read only when the headers are built; GeefSelectie and ZetSelectie look
		/// names up in them with IndexOf.
		/// </summary>
		private StringCollection mKolomTeksten;
		private StringCollection mRijTeksten;
		/// <summary>
		/// Used only while mGebruikOnderkleur is true: the first color is for a cell that is
		/// unchecked but underlying-selected, the second for one that is checked but not
		/// underlying-selected.
		/// </summary>
		private Color mOnderkleurBovenNietOnderWelGeselecteerd = Color.Gainsboro;
		private Color mOnderkleurBovenWelOnderNietGeselecteerd = Color.LightSteelBlue;
		private bool mGebruikOnderkleur;
		private System.Windows.Forms.Panel panel_SchuifControl;
		/// <summary>
		/// Set on mouse down and cleared on mouse up, and checkBox_MouseMove acts only while it is
		/// set. mIndrukPlaats keeps the press point, relative to the pressed cell, so that mouse up
		/// can tell a click from a drag.
		/// </summary>
		private bool mMuisGedrukt;
		private Point mIndrukPlaats = new Point(0, 0);
		private System.ComponentModel.Container components = null;

		#endregion

		#region Events

		public event WaardeGewijzigdDelegate WaardeGewijzigd;

		#endregion

		#region Constructors

		public DhSchuifControl()
		{
			// The lists must exist before ControlIndelen fills them, and InitializeComponent must
			// run first because every header and cell is added to panel_SchuifControl. MaakOpMaat
			// is not called here, so the first size is the designer's.
			mKolHeaders = new ArrayList();
			mRijHeaders = new ArrayList();
			mVakjesOpEenRegel = new ArrayList();
			mOnderliggendGeselecteerd = new ArrayList();
			mKolomTeksten = new StringCollection();
			mRijTeksten = new StringCollection();
			InitializeComponent();
			this.SuspendLayout();
			this.ControlIndelen();
			this.ResumeLayout(false);
		}

		#endregion

		#region Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent( )
		{
            this.panel_SchuifControl = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel_SchuifControl
            // 
            this.panel_SchuifControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_SchuifControl.AutoScroll = true;
            this.panel_SchuifControl.Location = new System.Drawing.Point(0, 0);
            this.panel_SchuifControl.Name = "panel_SchuifControl";
            this.panel_SchuifControl.Size = new System.Drawing.Size(320, 762);
            this.panel_SchuifControl.TabIndex = 0;
            this.panel_SchuifControl.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_SchuifControl_Paint);
            // 
            // DhSchuifControl
            // 
            this.Controls.Add(this.panel_SchuifControl);
            this.Name = "DhSchuifControl";
            this.Size = new System.Drawing.Size(328, 770);
            this.EnabledChanged += new System.EventHandler(this.DhSchuifControl_EnabledChanged);
            this.ResumeLayout(false);

		}

		#endregion

		#region Properties

		public int AantalRijen
		{
			get{ return mAantalRijen; }
			set
			{
				// Like the other layout setters, a rebuild disposes every cell and makes new ones,
				// so all checked states and underlying bools start again at false.
				mAantalRijen = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public int AantalKolommen
		{
			get{ return mAantalKolommen; }
			set
			{
				mAantalKolommen = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public int KolomHeaderHoogte
		{
			get{ return mKolomHeaderHoogte; }
			set
			{
				mKolomHeaderHoogte = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public int KolomBreedte
		{
			get{ return mKolomBreedte; }
			set
			{
				mKolomBreedte = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public int KolomAfstand
		{
			get{ return mKolomAfstand; }
			set
			{
				mKolomAfstand = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public int RijHoogte
		{
			get{ return mRijHoogte; }
			set
			{
				mRijHoogte = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public int RijAfstand
		{
			get{ return mRijAfstand; }
			set
			{
				mRijAfstand = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public int RijHeaderBreedte
		{
			get{ return mRijHeaderBreedte; }
			set
			{
				mRijHeaderBreedte = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public Color SelectieKleur
		{
			get{ return mSelectieKleur; }
			set
			{
				mSelectieKleur = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public Color NietSelectieKleur
		{
			get{ return mNietSelectieKleur; }
			set
			{
				mNietSelectieKleur = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public Color HeaderAchtergrondKleur
		{
			get{ return mHeaderAchtergrondKleur; }
			// Only headers created on a later rebuild pick this color up.
			set{ mHeaderAchtergrondKleur = value; }
		}


		public bool OpnieuwIndelen
		{
			get{ return mOpnieuwIndelen; }
			set
			{
				// Switching back to true rebuilds at once with every value set in the meantime.
				mOpnieuwIndelen = value;
				if (mOpnieuwIndelen)
				{
					this.HerInitialiseerControl();
				}
			}
		}


		public string RijHeaderOmschrijving
		{
			get{ return mRijHeaderOmschrijving; }
			set
			{
				mRijHeaderOmschrijving = value;
				this.Invalidate();
			}
		}


		public string KolomHeaderOmschrijving
		{
			get{ return mKolomHeaderOmschrijving; }
			set{ mKolomHeaderOmschrijving = value; }
		}


		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public StringCollection KolomHeaderNamen
		{
			get{ return mKolomTeksten; }
			set
			{
				// Header labels take their text only when they are built, so new names show after
				// the next HerInitialiseerControl.
				mKolomTeksten = value;
				this.Invalidate();
			}
		}

		public bool OverlapToegestaan
		{
			get{ return mOverlapToegestaan; }
			// Read in checkBox_MouseUp: when false, a drag in one row unchecks the same columns in
			// every other row.
			set{ mOverlapToegestaan = value; }
		}

		public BorderStyle Borderstijl
		{
			get{ return mBorderStyle; }
			set
			{
				mBorderStyle = value;
				this.panel_SchuifControl.BorderStyle = value;
			}
		}

		public Color OnderkleurBovenNietOnderWelGeselecteerd
		{
			get{ return mOnderkleurBovenNietOnderWelGeselecteerd; }
			set{ mOnderkleurBovenNietOnderWelGeselecteerd = value; }
		}

		public Color OnderkleurBovenWelOnderNietGeselecteerd
		{
			get{ return mOnderkleurBovenWelOnderNietGeselecteerd; }
			set{ mOnderkleurBovenWelOnderNietGeselecteerd = value; }
		}

		public bool GebruikOnderkleur
		{
			get{ return mGebruikOnderkleur; }
			// Changing this does not recolor existing cells; the new coloring shows on the next
			// HerschrijfOnderKleur or mouse action on that row.
			set{ mGebruikOnderkleur = value; }
		}

		#endregion

		#region Publics

		private void ControlIndelen()
		{
			// KolomHeaderAanmaken returns the Y where the first row starts (the header height, or
			// 0 when no headers are built), and each RijAanmaken call returns the Y of the next
			// row.
			Point BeginPos = new Point(0, 0);
			BeginPos = KolomHeaderAanmaken();
			for( int i = 0; i < mAantalRijen; i++ )
			{
				BeginPos = RijAanmaken(BeginPos);
			}
		}


		public void ZetRijNamen( StringCollection Namen )
		{
			this.mRijTeksten.Clear();
			// The row labels keep their old text until the rows are rebuilt.
			this.mRijTeksten = Namen;
		}


		/// <summary>
		/// niet gebruiken, gebruikt RijHeaderNaamIngeven ipv Row index
		/// </summary>
		public bool GeefSelectie( string RijHeaderNaam, ref string BeginKolomNaam, ref string EindKolomNaam )
		{
			BeginKolomNaam = null;
			EindKolomNaam = null;
			// Only the first and last checked columns are reported, so gaps stay hidden: with
			// cells 2, 3 and 6 checked it returns the names of columns 2 and 6. The result is
			// false when the name is not found or no cell is checked.
			int Rij = this.mRijTeksten.IndexOf(RijHeaderNaam);
			if( Rij >= 0 )
			{
				ArrayList r = (ArrayList)mVakjesOpEenRegel[Rij];
				for( int KolomIndex = 0; KolomIndex < r.Count; KolomIndex++ )
				{
					if( ((CheckBox)r[KolomIndex]).Checked )
					{
						if( BeginKolomNaam == null )
						{
							BeginKolomNaam = this.mKolomTeksten[KolomIndex];
							EindKolomNaam = this.mKolomTeksten[KolomIndex];
						}
						else
						{
							EindKolomNaam = this.mKolomTeksten[KolomIndex];
						}
					}
				}
			}
			if( BeginKolomNaam == null )
			{
				return false;
			}
			return true;
		}


		public bool ZetSelectie( string RijNaam, string Begin, string Eind )
		{
			int Rij = this.mRijTeksten.IndexOf(RijNaam);
			// A null Begin or Eind becomes 1000, beyond every column of a grid with fewer than
			// 1000 columns. A null Begin leaves every cell out of range and clears the row, and a
			// null Eind with a Begin checks from Begin to the last column. A name missing from
			// mKolomTeksten gives -1, and the call then returns false without changes.
			int BeginIndex = 1000;
			if( Begin != null )
			{
				BeginIndex = mKolomTeksten.IndexOf(Begin);
			}
			int EindIndex = 1000;
			if( Eind != null )
			{
				EindIndex = this.mKolomTeksten.IndexOf(Eind);
			}
			if( Rij < 0 || BeginIndex < 0 || EindIndex < 0 )
			{
				return false;
			}
			ArrayList r = (ArrayList)this.mVakjesOpEenRegel[Rij];
			for( int Hokje = 0; Hokje < r.Count; Hokje++ )
			{
				// Only the plain selection colors are set here, without the underlying selection,
				// and no WaardeGewijzigd is raised; HerschrijfOnderKleur reapplies the underlying
				// colors.
				if( Hokje >= BeginIndex && Hokje <= EindIndex )
				{
					((CheckBox)r[Hokje]).Checked = true;
					((CheckBox)r[Hokje]).BackColor = mSelectieKleur;
				}
				else
				{
					((CheckBox)r[Hokje]).Checked = false;
					((CheckBox)r[Hokje]).BackColor = mNietSelectieKleur;
				}
			}
			return true;
		}


		public bool ZetSelectie( int RijIndex, string Begin, string Eind )
		{
			// Null handling is the same as in the name overload; RijIndex is only rejected when it
			// is negative.
			int BeginIndex = 1000;
			if( Begin != null )
			{
				BeginIndex = this.mKolomTeksten.IndexOf(Begin);
			}
			int EindIndex = 1000;
			if( Eind != null )
			{
				EindIndex = this.mKolomTeksten.IndexOf(Eind);
			}
			if( RijIndex < 0 || BeginIndex < 0 || EindIndex < 0 )
			{
				return false;
			}
			ArrayList r = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
			for( int Hokje = 0; Hokje < r.Count; Hokje++ )
			{
				if( Hokje >= BeginIndex && Hokje <= EindIndex )
				{
					((CheckBox)r[Hokje]).Checked = true;
					((CheckBox)r[Hokje]).BackColor = mSelectieKleur;
				}
				else
				{
					((CheckBox)r[Hokje]).Checked = false;
					((CheckBox)r[Hokje]).BackColor = mNietSelectieKleur;
				}
			}
			return true;
		}


		public bool ZetSelectie( int RijIndex, long BeginNr, long EindNr )
		{
			if( RijIndex < 0 || RijIndex >= mAantalRijen )
			{
				return false;
			}
			// A value of -1 for both bounds is accepted and clears the row, and Begin may not
			// exceed Eind. For (2, 3, 5), cells 3 to 5 of row 2 are checked. For (2, -1, 4) the
			// checks pass, but the BeginNr != -1 test fails in every cell, so the row is cleared.
			if( BeginNr < -1 || BeginNr > EindNr || BeginNr >= mAantalKolommen )
			{
				return false;
			}
			if( EindNr < -1 || EindNr >= mAantalKolommen )
			{
				return false;
			}
			ArrayList r = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
			for( int Hokje = 0; Hokje < r.Count; Hokje++ )
			{
				if( Hokje >= BeginNr && Hokje <= EindNr && BeginNr != -1 && EindNr != -1 )
				{
					((CheckBox)r[Hokje]).Checked = true;
					((CheckBox)r[Hokje]).BackColor = mSelectieKleur;
				}
				else
				{
					((CheckBox)r[Hokje]).Checked = false;
					((CheckBox)r[Hokje]).BackColor = mNietSelectieKleur;
				}
			}
			return true;
		}


		public bool ZetSelectie( int RijIndex, DhGeometrie.DhGeSchaalSet Set )
		{
			if( RijIndex < 0 || RijIndex >= mAantalRijen )
			{
				return false;
			}
			ArrayList r = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
			for( int Hokje = 0; Hokje < r.Count; Hokje++ )
			{
				// Cells at or past Set.Count keep their state; the values are read through a cast
				// of Set to DhGeometrie.DhGeSet.
				if( Hokje < Set.Count )
				{
					((CheckBox)r[Hokje]).Checked = ((DhGeometrie.DhGeSet)Set)[Hokje];
					if( ((DhGeometrie.DhGeSet)Set)[Hokje] )
					{
						((CheckBox)r[Hokje]).BackColor = mSelectieKleur;
					}
					else
					{
						((CheckBox)r[Hokje]).BackColor = mNietSelectieKleur;
					}
				}
			}
			return true;
		}


		public bool ZetOndergrondSelectie( int RijIndex, long BeginNr, long EindNr )
		{
			if( RijIndex < 0 || RijIndex >= mAantalRijen )
			{
				return false;
			}
			// The range rules match ZetSelectie(int, long, long), but only the underlying bools
			// change: checked states stay, and HerschrijfOnderKleur then recolors the row.
			if( BeginNr < -1 || BeginNr > EindNr || BeginNr >= mAantalKolommen )
			{
				return false;
			}
			if( EindNr < -1 || EindNr >= mAantalKolommen )
			{
				return false;
			}
			ArrayList alHokjes = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
			ArrayList bools = (ArrayList)this.mOnderliggendGeselecteerd[RijIndex];
			for( int Hokje = 0; Hokje < alHokjes.Count; Hokje++ )
			{
				if( Hokje >= BeginNr && Hokje <= EindNr && BeginNr != -1 && EindNr != -1 )
				{
					bools[Hokje] = true;
				}
				else
				{
					bools[Hokje] = false;
				}
			}
			HerschrijfOnderKleur(RijIndex);
			return true;
		}


		public bool ZetOndergrondSelectie( int RijIndex, ArrayList bools )
		{
			if( RijIndex < 0 || RijIndex >= mAantalRijen )
			{
				return false;
			}
			ArrayList alHokjes = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
			ArrayList r = (ArrayList)this.mOnderliggendGeselecteerd[RijIndex];
			// At most as many values as the row has cells are copied and extra ones are ignored;
			// each entry must be a boxed bool for the cast.
			for( int Hokje = 0; Hokje < bools.Count; Hokje++ )
			{
				if( Hokje < r.Count )
				{
					r[Hokje] = (bool)bools[Hokje];
				}
			}
			HerschrijfOnderKleur(RijIndex);
			return true;
		}


		#endregion

		#region Privates

		protected Point KolomHeaderAanmaken()
		{
			// Header i sits at X = mRijHeaderBreedte + i*(mKolomBreedte + mKolomAfstand), the same
			// X as the cells of column i; with the defaults, column 2 starts at 100 + 2*22 = 144.
			Point BeginPos = new Point(mRijHeaderBreedte + mKolomAfstand, 0);
			Point EindPos = new Point(0, 0);
			// Nothing is built when any of these sizes is zero or negative, and the (0, 0)
			// returned below then starts the first row at the top.
			if( mOpnieuwIndelen && mKolomHeaderHoogte > 0 && mAantalKolommen > 0 && mKolomBreedte > 0 )
			{
				for( int i = 0; i < mAantalKolommen; i++ )
				{
					LabelVerticaal l = new LabelVerticaal();
					l.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
					l.BackColor = mHeaderAchtergrondKleur;
					l.Name = "KolomHeader" + Convert.ToString(i);
					l.Size = new Size(mKolomBreedte, mKolomHeaderHoogte);
					int HeaderHor = mRijHeaderBreedte + i*(mKolomBreedte + mKolomAfstand);
					l.Location = new Point(HeaderHor, 0);
					l.Tag = i;
					if( mKolomTeksten.Count > i )
					{
						l.Text = mKolomTeksten[i].ToString();
					}
					mKolHeaders.Add(l);
					this.panel_SchuifControl.Controls.Add(l);
				}
				// The header height becomes the Y of the first row of cells.
				EindPos = new Point(0, mKolomHeaderHoogte);
				return EindPos;
			}
			return new Point(0, 0);
		}


		/// <summary>
		/// Rows are only built when every size is positive; RijAfstand may also be 0. With a negative
		/// RijAfstand no rows are made at all, the row lists stay empty and index-based calls on them fail.
		/// Returns the Y position for the next row, one row pitch further down.
		/// </summary>
		protected Point RijAanmaken(Point BeginPos)
		{
			if( !mOpnieuwIndelen || mAantalKolommen <= 0 || mRijHoogte <= 0 || mKolomBreedte <= 0 || mRijAfstand < 0 )
			{
				return BeginPos;
			}

			// The index of the new row is the number of row labels built so far, which
			// HerInitialiseerControl resets by clearing mRijHeaders.
			int RijIndex = mRijHeaders.Count;
			Label rh = new Label();
			rh.BackColor = mHeaderAchtergrondKleur;
			rh.Name = "RijHeader" + Convert.ToString(RijIndex);
			rh.Size = new Size(mRijHeaderBreedte, mRijHoogte);
			rh.Tag = RijIndex;
			// Row label Y: with the defaults row 0 is at 50 and row 1 at 50 + 18 = 68. The cells
			// use BeginPos.Y instead, which ControlIndelen chains so that the two agree when
			// column headers are built.
			int HorPos = mKolomHeaderHoogte + RijIndex*(mRijHoogte + mRijAfstand);
			rh.Location = new Point(0, HorPos);
			if( mRijTeksten.Count > RijIndex )
			{
				rh.Text = this.mRijTeksten[RijIndex].ToString();
			}
			this.mRijHeaders.Add(rh);
			this.panel_SchuifControl.Controls.Add(rh);
			// Placeholders make the row index exist in both lists, and are replaced by the filled
			// lists after the loop.
			this.mVakjesOpEenRegel.Add(new ArrayList());
			this.mOnderliggendGeselecteerd.Add(new ArrayList());

			ArrayList alCb = new ArrayList();
			ArrayList alBools = new ArrayList();
			for( int Kolom = 0; Kolom < mAantalKolommen; Kolom++ )
			{
				// Each cell is a flat toggle button whose Tag holds (column, row) for the mouse
				// handlers.
				alCb.Add(new CheckBox());
				alBools.Add(false);
				alBools[Kolom] = false;
				((CheckBox)alCb[Kolom]).Appearance = Appearance.Button;
				((CheckBox)alCb[Kolom]).FlatStyle = FlatStyle.Flat;
				((CheckBox)alCb[Kolom]).BackColor = mNietSelectieKleur;
				int VerPos = BeginPos.Y;
				((CheckBox)alCb[Kolom]).Location = new Point(mRijHeaderBreedte + Kolom*(mKolomBreedte + mKolomAfstand), VerPos);
				((CheckBox)alCb[Kolom]).Name = "CheckBox" + Convert.ToString(RijIndex) + "_" + Convert.ToString(Kolom);
				((CheckBox)alCb[Kolom]).Size = new Size(mKolomBreedte, mRijHoogte);
				((CheckBox)alCb[Kolom]).Tag = new Point(Kolom, RijIndex);
				((CheckBox)alCb[Kolom]).MouseDown += new System.Windows.Forms.MouseEventHandler(this.checkBox_MouseDown);
				((CheckBox)alCb[Kolom]).MouseUp += new System.Windows.Forms.MouseEventHandler(this.checkBox_MouseUp);
				((CheckBox)alCb[Kolom]).MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBox_MouseMove);
				panel_SchuifControl.Controls.Add((CheckBox)alCb[Kolom]);
			}
			mVakjesOpEenRegel[RijIndex] = alCb;
			mOnderliggendGeselecteerd[RijIndex] = alBools;
			HorPos += mRijHoogte + mRijAfstand;
			return new Point(0, HorPos);
		}


		private void checkBox_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			// WinForms captures the mouse on a press, so the move and up events go to this same
			// cell with coordinates relative to it, which BepaalHokje relies on.
			mIndrukPlaats.X = e.X;
			mIndrukPlaats.Y = e.Y;
			CheckBox cb = new CheckBox();
			cb = (CheckBox)sender;
			Point p = new Point();
			p = (Point)cb.Tag;
			int Row = p.Y;
			int Kolom = p.X;
			// A drag starts from a cleared row: every cell is unchecked, then only the pressed one
			// is checked again.
			ZetNiksGedrukt(Row);
			ArrayList row = (ArrayList)this.mVakjesOpEenRegel[Row];
			ArrayList onderliggend = (ArrayList)this.mOnderliggendGeselecteerd[Row];
			((CheckBox)row[Kolom]).Checked = true;
			if( (bool)onderliggend[Kolom] || !mGebruikOnderkleur )
			{
				((CheckBox)row[Kolom]).BackColor = mSelectieKleur;
			}
			else
			{
				((CheckBox)row[Kolom]).BackColor = mOnderkleurBovenWelOnderNietGeselecteerd;
			}
			this.mMuisGedrukt = true;
		}


		private void checkBox_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			// A release at the exact press point counts as a click: the whole row is cleared,
			// including the cell that mouse down checked, and the change is reported.
			if( e.X == this.mIndrukPlaats.X && e.Y == this.mIndrukPlaats.Y )
			{
				Point pi = (Point)((CheckBox)sender).Tag;
				ZetNiksGedrukt(pi.Y);
				this.mMuisGedrukt = false;
				if( WaardeGewijzigd != null )
				{
					WaardeGewijzigd();
				}
				return;
			}
			CheckBox cb = new CheckBox();
			cb = (CheckBox)sender;
			Point p = new Point();
			p = (Point)cb.Tag;
			int Row = p.Y;
			int Kolom = p.X;
			// The end cell is taken from the release point, and the range runs from Kolom to
			// KolomAmplitude in either direction.
			int KolomAmplitude = BepaalHokje(cb, e.X, e.Y);
			ArrayList row = (ArrayList)this.mVakjesOpEenRegel[Row];
			ArrayList onderliggend = (ArrayList)this.mOnderliggendGeselecteerd[Row];
			((CheckBox)row[KolomAmplitude]).Checked = true;
			if( (bool)onderliggend[Kolom] || !mGebruikOnderkleur )
			{
				((CheckBox)row[KolomAmplitude]).BackColor = mSelectieKleur;
			}
			else
			{
				((CheckBox)row[KolomAmplitude]).BackColor = mOnderkleurBovenWelOnderNietGeselecteerd;
			}
			this.mMuisGedrukt = false;
			// Every cell between the first and last checked cell of the row gets checked, which
			// closes gaps where MouseMove skipped cells.
			DrukTussenLiggendeHokjes(Row);
			if( !this.mOverlapToegestaan )
			{
				for( int i = 0; i < this.mVakjesOpEenRegel.Count; i++ )
				{
					if( i != Row )
					{
						ArrayList r = (ArrayList)this.mVakjesOpEenRegel[i];
						ArrayList oi = (ArrayList)this.mOnderliggendGeselecteerd[i];
						// Drag columns in ascending order: a drag from column 5 to column 2 gives
						// 2..5, and those columns are unchecked in every other row.
						int BeginIndex = Kolom;
						if( KolomAmplitude < Kolom )
						{
							BeginIndex = KolomAmplitude;
						}
						int EindIndex = KolomAmplitude;
						if( EindIndex < Kolom )
						{
							EindIndex = Kolom;
						}
						for( int j = BeginIndex; j <= EindIndex; j++ )
						{
							((CheckBox)r[j]).Checked = false;
							if( (bool)oi[j] && mGebruikOnderkleur )
							{
								((CheckBox)r[j]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
							}
							else
							{
								((CheckBox)r[j]).BackColor = mNietSelectieKleur;
							}
						}
						// If another row still has checked cells on both sides of the cleared
						// range, it would fall into two runs, so one side is cleared. It clears
						// the right side when the release X, relative to the pressed cell, is
						// positive, and otherwise the left side. A range touching the first or
						// last column cannot split and skips this.
						if( BeginIndex != 0 && EindIndex != (r.Count - 1) )
						{
							if( ((CheckBox)r[BeginIndex - 1]).Checked && ((CheckBox)r[EindIndex + 1]).Checked )
							{
								if( e.X > 0 )
								{
									for( int j = EindIndex + 1; j < r.Count; j++ )
									{
										((CheckBox)r[j]).Checked = false;
										if( (bool)oi[j] && mGebruikOnderkleur )
										{
											((CheckBox)r[j]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
										}
										else
										{
											((CheckBox)r[j]).BackColor = mNietSelectieKleur;
										}
									}
								}
								else
								{
									for( int j = BeginIndex - 1; j >= 0; j-- )
									{
										((CheckBox)r[j]).Checked = false;
										if( (bool)oi[j] && mGebruikOnderkleur )
										{
											((CheckBox)r[j]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
										}
										else
										{
											((CheckBox)r[j]).BackColor = mNietSelectieKleur;
										}
									}
								}
							}
						}
					}
				}
			}
			if( WaardeGewijzigd != null )
			{
				WaardeGewijzigd();
			}
		}

		
		private void checkBox_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			if( !this.mMuisGedrukt )
			{
				return;
			}
			CheckBox cb = new CheckBox();
			cb = (CheckBox)sender;
			Point p = new Point();
			p = (Point)cb.Tag;
			int RijIndex = p.Y;
			int BeginIndex = p.X;
			// The cell under the pointer becomes the current end of the drag and is checked.
			int EindIndex = BepaalHokje(cb, e.X, e.Y);
			ArrayList alHokjes = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
			ArrayList onderliggend = (ArrayList)this.mOnderliggendGeselecteerd[RijIndex];
			((CheckBox)alHokjes[EindIndex]).Checked = true;
			if( (bool)onderliggend[EindIndex] || !mGebruikOnderkleur )
			{
				((CheckBox)alHokjes[EindIndex]).BackColor = mSelectieKleur;
			}
			else
			{
				((CheckBox)alHokjes[EindIndex]).BackColor = mOnderkleurBovenWelOnderNietGeselecteerd;
			}
			// With the pointer at or right of the pressed cell's left edge, cells after the end
			// and before the start are cleared; to its left, cells before the end and after the
			// start are cleared. Cells between start and end are only checked as the pointer
			// passes over them.
			if( e.X >= 0 )
			{
				for( int i = EindIndex + 1; i < alHokjes.Count; i++ )
				{
					((CheckBox)alHokjes[i]).Checked = false;
					if( (bool)onderliggend[i] && mGebruikOnderkleur )
					{
						((CheckBox)alHokjes[i]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
					}
					else
					{
						((CheckBox)alHokjes[i]).BackColor = mNietSelectieKleur;
					}
				}
				for( int i = BeginIndex - 1; i >= 0; i-- )
				{
					((CheckBox)alHokjes[i]).Checked = false;
					if( (bool)onderliggend[i] && mGebruikOnderkleur )
					{
						((CheckBox)alHokjes[i]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
					}
					else
					{
						((CheckBox)alHokjes[i]).BackColor = mNietSelectieKleur;
					}
				}
			}
			else
			{
				for( int i = EindIndex - 1; i >= 0; i-- )
				{
					((CheckBox)alHokjes[i]).Checked = false;
					if( (bool)onderliggend[i] && mGebruikOnderkleur )
					{
						((CheckBox)alHokjes[i]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
					}
					else
					{
						((CheckBox)alHokjes[i]).BackColor = mNietSelectieKleur;
					}
				}
				for( int i = BeginIndex + 1; i < alHokjes.Count; i++ )
				{
					((CheckBox)alHokjes[i]).Checked = false;
					if( (bool)onderliggend[i] && mGebruikOnderkleur )
					{
						((CheckBox)alHokjes[i]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
					}
					else
					{
						((CheckBox)alHokjes[i]).BackColor = mNietSelectieKleur;
					}
				}
			}
		}

		
		protected int BepaalHokje( CheckBox Begin, int DeltaX, int DeltaY )
		{
			Point begin = (Point)Begin.Tag;
			long Index = begin.X;
			double Nummer = 0;
			double Breedte = 0;
			// The X offset divided by the column pitch, rounded down, is the number of columns to
			// move from the start cell. With a pitch of 22 and start column 3, X = 50 gives
			// floor(2.27) = 2 and column 5, and X = -5 gives floor(-0.23) = -1 and column 2. The
			// result is then clamped to 0..mAantalKolommen-1.
			Nummer = DeltaX;
			Breedte = mKolomBreedte + mKolomAfstand;
			Nummer = Nummer/Breedte;
			Nummer = System.Math.Floor(Nummer);
			int KolomAmplitude = (int)Index + (int)Nummer;
			if( KolomAmplitude < 0 )
			{
				KolomAmplitude = 0;
			}
			else if( KolomAmplitude >= mAantalKolommen )
			{
				KolomAmplitude = mAantalKolommen - 1;
			}
			return KolomAmplitude;
		}


		public void DrukTussenLiggendeHokjes( int RijIndex )
		{
			int BeginIndex = -1;
			int EindIndex = -1;
			ArrayList alHokjes = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
			ArrayList onderliggend = (ArrayList)this.mOnderliggendGeselecteerd[RijIndex];
			// The first and last checked cells are found from both ends of the row, and every cell
			// between them is checked and colored with the underlying selection taken into
			// account.
			for( int HokjeIndex = 0; HokjeIndex < mAantalKolommen; HokjeIndex++ )
			{
				if( ((CheckBox)alHokjes[HokjeIndex]).Checked )
				{
					BeginIndex = HokjeIndex;
					break;
				}
			}

			for( int HokjeIndex = mAantalKolommen - 1; HokjeIndex >= 0; HokjeIndex-- )
			{
				if( ((CheckBox)alHokjes[HokjeIndex]).Checked )
				{
					EindIndex = HokjeIndex;
					break;
				}
			}

			for( int i = BeginIndex; i <= EindIndex; i++ )
			{
				if( (bool)onderliggend[i] || !mGebruikOnderkleur )
				{
					((CheckBox)alHokjes[i]).BackColor = mSelectieKleur;
				}
				else
				{
					((CheckBox)alHokjes[i]).BackColor = mOnderkleurBovenWelOnderNietGeselecteerd;
				}
				((CheckBox)alHokjes[i]).Checked = true;
			}
		}


		public void ZetNiksGedrukt( int RijIndex )
		{
			// Every cell of the row is unchecked, and the underlying bool only picks which
			// unchecked color it gets.
			for( int Kolom = 0; Kolom < mAantalKolommen; Kolom++ )
			{
				ArrayList alCb = (ArrayList)this.mVakjesOpEenRegel[RijIndex];
				ArrayList onder = (ArrayList)this.mOnderliggendGeselecteerd[RijIndex];
				((CheckBox)alCb[Kolom]).Checked = false;
				if( (bool)onder[Kolom] && mGebruikOnderkleur )
				{
					((CheckBox)alCb[Kolom]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
				}
				else
				{
					((CheckBox)alCb[Kolom]).BackColor = this.NietSelectieKleur;
				}
			}
		}


		private void HerInitialiseerControl()
		{
			// All cells and headers are disposed and the lists emptied before ControlIndelen runs,
			// since RijAanmaken takes each new row index from mRijHeaders.Count; without this, new
			// rows would be numbered after the old ones.
			this.SuspendLayout();
			for( int RowIndex = 0; RowIndex < mVakjesOpEenRegel.Count; RowIndex++ )
			{
				ArrayList row = (ArrayList)mVakjesOpEenRegel[RowIndex];
				for( int kol = 0; kol < row.Count; kol++ )
				{
					((CheckBox)row[kol]).Dispose();
				}
			}
			mVakjesOpEenRegel.Clear();
			mOnderliggendGeselecteerd.Clear();
			for( int i = 0; i < mRijHeaders.Count; i++ )
			{
				((Label)mRijHeaders[i]).Dispose();
			}
			mRijHeaders.Clear();
			for( int i = 0; i < mKolHeaders.Count; i++ )
			{
				((LabelVerticaal)mKolHeaders[i]).Dispose();
			}
			mKolHeaders.Clear();

			ControlIndelen();
			// The control is then sized to fit the new grid.
			MaakOpMaat();
			this.ResumeLayout(false);
			this.Invalidate();
		}

		private void panel_SchuifControl_Paint( object sender, System.Windows.Forms.PaintEventArgs e )
		{
			// Both descriptions are drawn only when there is header space. The row description
			// goes 15 pixels above the bottom of the header (Y 35 with a height of 50), and the
			// column description goes at X 25 on the top edge.
			if( KolomHeaderHoogte > 0 && RijHeaderBreedte > 0 )
			{
				Pen p = new Pen(Brushes.Black, 1);
				Font oF = new Font("Arial", 8);
				if( mRijHeaderOmschrijving != null )
				{
					StringFormat sf = new StringFormat(StringFormatFlags.NoClip);
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Near;
					e.Graphics.DrawString(mRijHeaderOmschrijving, oF, Brushes.Black, 0, KolomHeaderHoogte - 15, sf);
				}
				if( mKolomHeaderOmschrijving != null )
				{
					StringFormat sf = new StringFormat(StringFormatFlags.NoClip);
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Near;
					e.Graphics.DrawString(mKolomHeaderOmschrijving, oF, Brushes.Black, 25, 0, sf);
				}
			}
		}


		public void PoetsAlleHokjesLeeg()
		{
			// Clears every row that was built; the underlying bools remain and still color the
			// cells.
			for( int rij = 0; rij < this.mVakjesOpEenRegel.Count; rij++ )
			{
				ZetNiksGedrukt(rij);
			}
		}
		

		/// <summary>
		/// A type editor that only reports a modal edit style to the designer.
		/// </summary>
		public class DhStringCollectionEditor : System.Drawing.Design.UITypeEditor
		{
			public DhStringCollectionEditor()
			{}

			public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
			{
				return System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
		}
		

		public void GeefAlleRijNamen( StringCollection Namen )
		{
			// Row names are appended to Namen through an array copy, and entries already in Namen
			// stay.
			string[] s = new string[this.mRijTeksten.Count];
			mRijTeksten.CopyTo(s, 0);
			Namen.AddRange(s);
		}


		public bool GeefSelectie( int Rij, ref string BeginKolomNaam, ref string EindKolomNaam )
		{
			BeginKolomNaam = null;
			EindKolomNaam = null;
			// Works like the name overload with the row given by index; only a negative index is
			// rejected.
			if( Rij >= 0 )
			{
				ArrayList r = (ArrayList)this.mVakjesOpEenRegel[Rij];
				for( int KolomIndex = 0; KolomIndex < r.Count; KolomIndex++ )
				{
					if( ((CheckBox)r[KolomIndex]).Checked )
					{
						if( BeginKolomNaam == null )
						{
							BeginKolomNaam = mKolomTeksten[KolomIndex];
							EindKolomNaam = mKolomTeksten[KolomIndex];
						}
						else
						{
							EindKolomNaam = mKolomTeksten[KolomIndex];
						}
					}
				}
			}
			if( BeginKolomNaam == null )
			{
				return false;
			}
			return true;
		}


		public bool GeefSelectie( int Rij, DhGeometrie.DhGeSchaalSet Set )
		{
			bool EenHokje = false;
			if( Rij >= 0 && Rij < mAantalRijen )
			{
				ArrayList r = (ArrayList)this.mVakjesOpEenRegel[Rij];
				// Each cell's state is written into the set for indexes below Set.Count, and the
				// result is true when at least one of them is checked; other set entries are left
				// unchanged.
				for( int Hokje = 0; Hokje < r.Count; Hokje++ )
				{
					if( Hokje < Set.Count )
					{
						((DhGeometrie.DhGeSet)Set)[Hokje] = ((CheckBox)r[Hokje]).Checked;
						if( ((DhGeometrie.DhGeSet)Set)[Hokje] )
						{
							EenHokje = true;
						}
					}
				}
			}
			return EenHokje;
		}


		public long GeefSelectie( int RijNr, int KolomNr )
		{
			// Returns 1 for a checked cell and -1 for an unchecked cell or out-of-range indexes,
			// so -1 does not tell these cases apart.
			if( RijNr < 0 || RijNr >= mAantalRijen )
			{
				return -1;
			}
			if( KolomNr < 0 || KolomNr >= mAantalKolommen )
			{
				return -1;
			}
			ArrayList r = (ArrayList)this.mVakjesOpEenRegel[RijNr];
			if( ((CheckBox)r[KolomNr]).Checked )
			{
				return 1;
			}
			return -1;
		}


		private void MaakOpMaat()
		{
			// Header size plus one pitch per column or row plus 12 extra pixels; with the
			// defaults, width = 100 + 2 + 15*22 + 12 = 444 and height = 50 + 2 + 9*18 + 12 = 226.
			int Breedte = mRijHeaderBreedte + mKolomAfstand + mAantalKolommen*(mKolomBreedte + mKolomAfstand) + 12;
			int Hoogte = mKolomHeaderHoogte + mRijAfstand + mAantalRijen*(mRijHoogte + mRijAfstand) + 12;
			this.Size = new Size(Breedte, Hoogte);
		}


		private void HerschrijfOnderKleur( int RijNr )
		{
			// Out-of-range rows are ignored. A cell that is checked and underlying-selected, or
			// checked while mGebruikOnderkleur is false, gets mSelectieKleur. A cell that is only
			// checked gets mOnderkleurBovenWelOnderNietGeselecteerd, one that is only
			// underlying-selected gets mOnderkleurBovenNietOnderWelGeselecteerd, and any other
			// cell gets mNietSelectieKleur.
			if( RijNr < 0 || RijNr >= mAantalRijen )
			{
				return;
			}
			ArrayList alHokjes = (ArrayList)this.mVakjesOpEenRegel[RijNr];
			ArrayList bools = (ArrayList)this.mOnderliggendGeselecteerd[RijNr];
			for( int Hokje = 0; Hokje < alHokjes.Count; Hokje++ )
			{
				if( ((CheckBox)alHokjes[Hokje]).Checked )
				{
					if( (bool)bools[Hokje] || !mGebruikOnderkleur )
					{
						((CheckBox)alHokjes[Hokje]).BackColor = mSelectieKleur;
					}
					else
					{
						((CheckBox)alHokjes[Hokje]).BackColor = mOnderkleurBovenWelOnderNietGeselecteerd;
					}
				}
				else
				{
					if( (bool)bools[Hokje] && mGebruikOnderkleur )
					{
						((CheckBox)alHokjes[Hokje]).BackColor = mOnderkleurBovenNietOnderWelGeselecteerd;
					}
					else
					{
						((CheckBox)alHokjes[Hokje]).BackColor = mNietSelectieKleur;
					}
				}
			}
		}


		#endregion

		/// <summary>
		/// Rows are walked over the cell lists that were actually built.
		/// </summary>
		private void DhSchuifControl_EnabledChanged( object sender, System.EventArgs e )
		{
			// Column headers get the new Enabled value and are invalidated so they redraw; the
			// cells below get the same value.
			for( int i = 0; i < mKolHeaders.Count; i++ )
			{
				((LabelVerticaal)mKolHeaders[i]).Enabled = Enabled;
				((LabelVerticaal)mKolHeaders[i]).Invalidate();
			}
			for( int Rij = 0; Rij < this.mVakjesOpEenRegel.Count; Rij++ )
			{
				ArrayList r = (ArrayList)mVakjesOpEenRegel[Rij];
				for( int Kolom = 0; Kolom < r.Count; Kolom++ )
				{
					((CheckBox)r[Kolom]).Enabled = Enabled;
				}
			}
		}

	}
}
