using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BelnoNor
{
	/// <summary>
	/// Basisclass voor het organiseren van de InklapbaarVak <see cref="Panel"/>
	/// </summary>
	[ToolboxItem(false)]
	public class InklapbaarVakContainer : Panel, ISupportInitialize
	{
		private const int DEF_RAND_SPATIERING = 3;
		private const int DEF_VAKKEN_SPATIERING = 3;
		private const int DEF_VAK_SPATIERING = 1;

		private int mRandSpatiering = DEF_RAND_SPATIERING;
		private int mVakkenSpatiering = DEF_VAKKEN_SPATIERING;
		private int mVakSpatiering = DEF_VAK_SPATIERING;
		private int mBorderSpatiering;

		/// <summary>Geeft aan of de initialisatie bezig is (herschikken wordt dan uitgesteld)</summary>
		//
		protected bool mInitialiserende;

		/// <summary><see cref="ScrollableControl.AutoScroll"/></summary>
		//
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool AutoScroll
		{
			get { return base.AutoScroll; }
			protected set { base.AutoScroll=value; }
		}

		/// <summary><see cref="Control.AutoScrollMargin"/></summary>
		//
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new Size AutoScrollMargin
		{
			get { return base.AutoScrollMargin; }
			protected set { base.AutoScrollMargin=value; }
		}

		/// <summary><see cref="Control.AutoScrollMinSize"/></summary>
		//
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new Size AutoScrollMinSize
		{
			get { return base.AutoScrollMinSize; }
			protected set { base.AutoScrollMinSize=value; }
		}

		/// <summary>instellen van het randproces</summary>
		//
		public new BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }

			set
			{
				switch(value)
				{
					case BorderStyle.None:
						// mBorderSpatiering is subtracted twice from width and height in the
						// layout, so it must match the border actually drawn.
						mBorderSpatiering=0;
						break;

					case BorderStyle.FixedSingle:
						mBorderSpatiering=SystemInformation.BorderSize.Width;
						break;

					case BorderStyle.Fixed3D:
						mBorderSpatiering=SystemInformation.Border3DSize.Width;
						break;

					default:
						mBorderSpatiering=0;
						break;
				}
				// The spacing is updated before the base property, whose change can trigger a
				// resize and thus a relayout that reads it.
				base.BorderStyle=value;
			}
		}

		/// <summary>de breedte van de rand volgens de BorderStyle</summary>
		//
		protected int BorderSpatiering
		{
			get { return mBorderSpatiering; }
		}

		/// <remarks>
		/// Afstand vanaf de buitenrand van het window tot de andere vakken
		/// </remarks>
		/// <summary>de randspatiering standaardinstelling 3</summary>
		//
		[Category("Extra")]
		[DefaultValue(DEF_RAND_SPATIERING)]
		public int RandSpatiering
		{
			get { return mRandSpatiering; }

			set
			{
				// Negative values are ignored silently, leaving the previous spacing in place.
				if(value>=0)
				{
					mRandSpatiering=value;
					// The scroll margin follows the edge spacing so scrolled content keeps the
					// same border as the laid-out sections.
					SetAutoScrollMargin(mRandSpatiering, mRandSpatiering);
					HerschikAlleVakken();
				}
			}
		}

		/// <summary>de vakkenspatiering instellen (standaard instelling 3)</summary>
		//
		[Category("Extra")]
		[DefaultValue(DEF_VAKKEN_SPATIERING)]
		public int VakkenSpatiering
		{
			get { return mVakkenSpatiering; }

			set
			{
				if(value>=0)
				{
					mVakkenSpatiering=value;
					HerschikAlleVakken();
				}
			}
		}

		/// <summary>de vakspatiering instellen (standaard instelling 1)</summary>
		//
		[Category("Extra")]
		[DefaultValue(DEF_VAK_SPATIERING)]
		public int VakSpatiering
		{
			get { return mVakSpatiering; }

			set
			{
				if(value>=0)
				{
					mVakSpatiering=value;
					HerschikAlleVakken();
				}
			}
		}

		/// <summary>lijst van de vakken</summary>
		//
		protected List<InklapbaarVak> mVakkenLijst = new List<InklapbaarVak>();

		/// <summary>Alleen-lezen lijst van de vakken</summary>
		//
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ReadOnlyCollection<InklapbaarVak> VakkenLijst
		{
			// AsReadOnly wraps the live list, so callers see later additions and removals but
			// cannot change the list.
			get { return mVakkenLijst.AsReadOnly(); }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		protected InklapbaarVakContainer()
		{
		}

		/// <summary>
		/// BeginInit - Begin van de initialisatie, het herschikken wordt uitgesteld
		/// </summary>
		public virtual void BeginInit()
		{
			// While true, HerschikVakken in the derived class returns without doing anything;
			// EndInit must follow or the sections are never laid out.
			mInitialiserende=true;
		}

		/// <summary>
		/// EndInit - Einde van de initialisatie, alle vakken worden herschikt
		/// </summary>
		public virtual void EndInit()
		{
			mInitialiserende=false;
			HerschikAlleVakken();
		}

		/// <summary>
		/// Herschik van alle vakken
		/// </summary>
		protected virtual void HerschikAlleVakken()
		{
			// The base HerschikVakken does nothing; a derived class supplies the layout.
			HerschikVakken(0);
		}

		/// <summary>
		/// Herschik van de vakken vanaf BeginIndex
		/// </summary>
		/// <param name="BeginIndex"></param>
		protected virtual void HerschikVakken(int BeginIndex)
		{
		}
	}
}
