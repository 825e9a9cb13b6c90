using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenleRexToolForms
{
	#region Control

	/// <summary>
	/// Toont een ringcontrol, waarmee de richting van een lichtval kan worden ingesteld
	/// </summary>
	internal class LichtvalRichtingControl : System.Windows.Forms.UserControl
	{
		#region Published routines

		/// <summary>
		/// Maakt een nieuw object aan, waarmee de richting van een lichtval kan worden ingesteld
		/// </summary>
		public LichtvalRichtingControl()
		{
			InitializeComponent();

			// Every value change calls Refresh, so double buffering with all painting in WM_PAINT
			// keeps dragging free of flicker.
			SetStyle( System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true );
			SetStyle( System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( System.Windows.Forms.ControlStyles.UserPaint, true );
		}

		/// <summary>
		/// Geef aan dat een Value-waarde is bijgewerkt
		/// </summary>
		public event System.EventHandler ValueChanged;
		#endregion

		#region Windows Forms Designer support

		/// <summary>
		/// Verwijdert alle gebruikte resources.
		/// </summary>
		/// <param name="disposing">Bij <c>True</c>, dan worden alle beheerde en onbeheerde resources verwijderd; bij <c>False</c> alleen de onbeheerde resources</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialiseert alle onderdelen van deze control voor de Windows Forms Designer
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		}
		#endregion
		#region Properties

		/// <summary>
		/// Geef of bepaal de bijbehorende waarde van het object
		/// </summary>
		[System.ComponentModel.Category( "Extra" )]
		[System.ComponentModel.DefaultValue( 0.0 )]
		public double Value { get { return GetValue(); } }

		/// <summary>
		/// Geef of bepaal de weergavewaarde van het object
		/// </summary>
		private double GraphicValue
		{
			// C# % keeps the dividend's sign, hence the extra +360 and second %: −30 gives 330 and
			// 370 gives 10. The event and the repaint only fire when the wrapped value differs.
			set
			{
				// Pas de waarde aan t.b.v. de nullijn van het object
				value = ((value % 360.0) + 360.0) % 360.0;

				// Sla ongewijzigde waarden over
				if ( value != mGraphicValue )
				{
					// Wijzig de waarde
					mGraphicValue = value;

					// Geef aan dat de waarde is gewijzigd
					OnValueChanged();

					// Teken de control opnieuw
					Refresh();
				}
			}
			get { return mGraphicValue; }
		}

		/// <summary>
		/// Geef of bepaal dat het object een cameralight is
		/// </summary>
		[System.ComponentModel.Category( "Extra" )]
		[System.ComponentModel.DefaultValue( true )]
		public bool IsCameraLicht
		{
			get { return mIsCameraLicht; }
			set
			{
				// GraphicValue is left as it is, so switching the mode here shifts Value by 90
				// degrees without raising ValueChanged.
				if ( value != mIsCameraLicht )
				{
					mIsCameraLicht = value;
					Refresh();
				}
			}
		}
		private bool mIsCameraLicht = true;
		#endregion

		#region Eigen routines

		/// <summary>
		/// Stelt de bijbehorende waarde in van het object
		/// </summary>
		/// <param name="Value">Waarde van het object</param>
		/// <param name="IsCameraLicht">Indicatie dat het object een cameralicht is</param>
		public void SetValue( double Value, bool IsCameraLicht )
		{
			// Bepaal en controleer het bijbehorende type
			this.IsCameraLicht = IsCameraLicht;

			// Bepaal de gewenste grafische waarde
			double GraphicValue = Value;
			// This reads the property set just above, so the mode must be set before the
			// conversion for the 90-degree offset to match.
			if ( this.IsCameraLicht )
				GraphicValue += 90.0;
			// The graphic angle is 180 minus the value (plus 90 for a camera light), so values run
			// the other way round from screen angles. Value 0 gives graphic 90 (below the centre)
			// for a camera light and 180 (left of it) otherwise.
			GraphicValue = 180.0 - GraphicValue;

			// Pas de waarde aan t.b.v. de nullijn van het object
			GraphicValue = ((GraphicValue % 360.0) + 360.0) % 360.0;

			// Geef de gevraagde waarde
			this.GraphicValue = GraphicValue;
		}

		/// <summary>
		/// Geef of bepaal de bijbehorende waarde van het object
		/// </summary>
		public double GetValue()
		{
			// Bepaal de echte waarde uit de grafische waarde
			double Value = GraphicValue;
			if ( IsCameraLicht )
				Value += 90.0;
			// This undoes SetValue: 180 − (g + c) reverses g = 180 − v − c, so a round trip
			// returns the value modulo 360. Camera graphic 90 gives 180 − 180 = 0.
			Value = 180.0 - Value;

			// Pas de waarde aan t.b.v. de nullijn van het object
			Value = ((Value % 360.0) + 360.0) % 360.0;

			// Geef de gevraagde waarde
			return Value;
		}

		/// <summary>
		/// Geeft aan dat de waarde van het object is bijgewerkt
		/// </summary>
		private void OnValueChanged()
		{
			if ( ValueChanged != null )
				ValueChanged( this, System.EventArgs.Empty );
		}

		/// <summary>
		/// Handelt de gebeurtenis 'Control laden' af
		/// </summary>
		/// <param name="e">Genereerde gebeurtenissen</param>
		protected override void OnLoad( System.EventArgs e )
		{
			// OnPaint indexes mHoeken and mKleuren, which are only built here, so painting relies
			// on Load having run.
			base.OnLoad( e );

			// Bepaal diverse sleuteleigenschappen
			BepaalAfmetingen();
			BepaalKleuren();
		}

		/// <summary>
		/// Handelt de gebeurtenis 'Omvangswijziging' af
		/// </summary>
		/// <param name="e">Genereerde gebeurtenissen</param>
		protected override void OnSizeChanged( System.EventArgs e )
		{
			base.OnSizeChanged( e );

			// Hernieuw diverse afmetingen
			BepaalAfmetingen();
		}

		/// <summary>
		/// Handelt de gebeurtenis 'Muisknop ingedrukt' af
		/// </summary>
		/// <param name="e">Genereerde gebeurtenissen</param>
		protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
		{
			// Lever commentaar op de gebeurtenis
			base.OnMouseDown( e );

			// Sla weinig relevante knopaanslagen over
			if ( e.Button != MouseButtons.Left )
				return;

			// Bepaal de toestand van de ctrl-toets en shift-toets
			bool MetCtrlToets = (ModifierKeys & Keys.Control) != 0;
			bool MetShiftToets = (ModifierKeys & Keys.Shift) != 0;

			// Hernieuw mogelijk de waarde
			UpdateGraphicValue( e.Location, false, MetCtrlToets, MetShiftToets );
		}

		/// <summary>
		/// Handelt de gebeurtenis 'Muis verplaatst' af
		/// </summary>
		/// <param name="e">Genereerde gebeurtenissen</param>
		protected override void OnMouseMove( System.Windows.Forms.MouseEventArgs e )
		{
			// Lever commentaar op de gebeurtenis
			base.OnMouseMove( e );

			// Sla gebeurtenissen zonder relevante knop over
			if ( e.Button != MouseButtons.Left )
				return;

			// Bepaal de toestand van de ctrl-toets en shift-toets
			bool MetCtrlToets = (ModifierKeys & Keys.Control) != 0;
			// Modifier keys are read on every move, so the snap step can change during a drag.
			bool MetShiftToets = (ModifierKeys & Keys.Shift) != 0;

			// Hernieuw mogelijk de waarde
			UpdateGraphicValue( e.Location, true, MetCtrlToets, MetShiftToets );
		}

		/// <summary>
		/// Handelt de gebeurtenis 'Tekenen' af
		/// </summary>
		/// <param name="e">Genereerde gebeurtenissen</param>
		protected override void OnPaint( System.Windows.Forms.PaintEventArgs e )
		{
			base.OnPaint( e );

			// Bepaal een venster naar het te tekenen oppervlak
			Graphics DC = e.Graphics;

			// Initialiseer de plaatselijke gegevens
			Pen Kwast = null;
			// The Graphics object belongs to the paint event, so its smoothing mode is restored at
			// the end.
			SmoothingMode OudeSmoothingMode = DC.SmoothingMode;
			DC.SmoothingMode = SmoothingMode.AntiAlias;

			// Teken het lichtschema
			using ( Kwast = new Pen( Color.Empty, 1.0f ) )
			{
				// Bepaal de hoek van de eerste boogsegment
				float Hoek = 0.0f;

				// Bepaal iedere boogsegment en teken deze
				for ( int Index = 0; Index < mHoeken.Count; Index++ )
				{
					// Bepaal de kleur van het segment
					int Kleur = mKleuren[Index];
					// Equal components give a grey; all values lie between 147 and 255.
					Kwast.Color = Color.FromArgb( Kleur, Kleur, Kleur );

					// Bepaal de boog van de te tekenen segment
					float Boog = mHoeken[Index];
					// The −22.5 offset turns the whole pattern; the first, lightest segment runs
					// from −22.5 to 97.5 degrees.
					DC.DrawArc( Kwast, mBuitenOmtrek, Hoek - 22.5f, Boog );
					// The inner outline starts 180 degrees further, so each shade on the inner rim
					// lies opposite the same shade on the outer rim.
					DC.DrawArc( Kwast, mBinnenOmtrek, Hoek + 180.0f - 22.5f, Boog );

					// Ga naar de volgende boogsegment
					Hoek += Boog;
				}
			}

			// Bepaal de hoek in radialen
			double Radiaal = GraphicValue * System.Math.PI / 180.0;

			// Bepaal de straal in pixels
			float Radius = 10.0f;

			// Bepaal de positie van het middelpunt
			PointF Center = new PointF( mCentrum.X + (float)(mStraal * System.Math.Cos( Radiaal )),
															mCentrum.Y + (float)(mStraal * System.Math.Sin( Radiaal )) );

			// Bepaal het rechthoek van het middelpunt
			RectangleF Lichtval = new RectangleF( Center.X - Radius, Center.Y - Radius, Radius * 2.0f, Radius * 2.0f );

			// Teken het schema van de lichtval
			DC.FillEllipse( SystemBrushes.Control, Lichtval );
			// Starting at 157.5 turns the marker's shading half a turn from the ring's pattern.
			using ( Kwast = new Pen( Color.Empty, 2.0f ) )
			{
				// Bepaal de hoek van de eerste boogsegment
				float Hoek = 180.0f - 22.5f;

				// Bepaal iedere boogsegment en teken deze
				for ( int Index = 0; Index < mHoeken.Count; Index++ )
				{
					// Bepaal de kleur van het segment
					int Kleur = mKleuren[Index];
					Kwast.Color = Color.FromArgb( Kleur, Kleur, Kleur );

					// Bepaal de boog van de te tekenen segment
					float Boog = mHoeken[Index];
					DC.DrawArc( Kwast, Lichtval, Hoek, Boog );

					// Ga naar de volgende boogsegment
					Hoek += Boog;
				}
			}

			// Teken het schema van de richting van de lichtval
			using ( Kwast = new Pen( Color.Goldenrod ) )
			{
				// Teken de omtrek van de lichtval
				Lichtval.Inflate( -6.0f, -6.0f );
				// After shrinking by 6 on each side, the 20-pixel marker box is 8 wide. The circle
				// then has radius 4, and the 12 rays, one per 30 degrees, run from 4 to 7 pixels
				// out.
				DC.DrawEllipse( Kwast, Lichtval );

				// Teken de lijntjes om de omtrek van de lichtval
				for ( int Index = 0; Index < 12; Index++ )
				{
					// Bepaal de Cos en de Sin van de hoek
					double radiaal = Index * 2.0 * System.Math.PI / 12.0;
					float Cos = (float)System.Math.Cos( radiaal );
					float Sin = (float)System.Math.Sin( radiaal );

					// Teken het lijntje
					DC.DrawLine( Kwast, new PointF( Center.X + Cos * 4.0f, Center.Y + Sin * 4.0f ), new PointF( Center.X + Cos * 7.0f, Center.Y + Sin * 7.0f ) );
				}
			}

			// Bepaal het schema van de view-richting van de camera op basis van het type lichtval
			if ( IsCameraLicht )
			{
				// Maak het schema aan
				GraphicsPath Camera = new GraphicsPath();
				Rectangle r = new Rectangle( 0, 0, 30, 20 );
				int SegmentGrootte = 4;
				Camera.AddArc( r.X, r.Y, SegmentGrootte, SegmentGrootte, 180.0f, 90.0f );
				Camera.AddArc( r.X + r.Width - SegmentGrootte, r.Y, SegmentGrootte, SegmentGrootte, 270.0f, 90.0f );
				Camera.AddArc( r.X + r.Width - SegmentGrootte, r.Y + r.Height - SegmentGrootte, SegmentGrootte, SegmentGrootte, 0.0f, 90.0f );
				Camera.AddArc( r.X, r.Y + r.Height - SegmentGrootte, SegmentGrootte, SegmentGrootte, 90.0f, 90.0f );
				Camera.CloseFigure();
				// With the path's default alternate fill, the 14-pixel circle is cut out of the
				// body and the 8-pixel circle filled again, so the lens shows as a ring.
				Camera.AddEllipse( 8, 3, 14, 14 );
				Camera.AddEllipse( 11, 6, 8, 8 );
				Camera.AddRectangle( new Rectangle( 4, -2, 3, 2 ) );
				// The arrow above the body points up (negative Y); together the figures span X
				// 0..30 and Y −16..20.
				Camera.AddLines( new Point[] { new Point( 10, -5 ), new Point( 10, -9 ), new Point( 5, -9 ), new Point( 15, -16 ),
				                               new Point( 25, -9 ), new Point( 20, -9 ), new Point( 20, -5 ) } );
				Camera.CloseFigure();

				// Bepaal het middelpunt van het schema
				Matrix Matrix = new Matrix();
				// The path is built around its own origin, and shifting by centre minus bounds
				// midpoint puts it on mCentrum. Bounds midpoint (15, 2) and mCentrum (50, 50) give
				// a shift of (35, 48).
				RectangleF r1 = Camera.GetBounds();
				Matrix.Translate( mCentrum.X - r1.X - r1.Width * 0.5f,
													mCentrum.Y - r1.Y - r1.Height * 0.5f );
				Camera.Transform( Matrix );

				// Teken nu het schema
				using ( SolidBrush Kwast1 = new SolidBrush( Color.Black ) )
					DC.FillPath( Kwast1, Camera );
			}
			else
			{
				// Teken nu het schema. Gebruik een liggend kruis
				using ( Kwast = new Pen( Color.Empty, 2.0f ) )
				{
					// Red marks X and green marks Y. Each 2-pixel arrow points to the positive
					// side, and the opposite half is a 1-pixel line. At 0.67 of the mean radius
					// the axes stay inside the ring.
					Kwast.Color = Color.FromArgb( 128, 00, 00 );
					PointF Pt = new PointF( mCentrum.X + 0.67f * mStraal, mCentrum.Y );

					DC.DrawLine( Kwast, mCentrum, Pt );
					DC.DrawLine( Kwast, Pt, new PointF( Pt.X - 8.0f, Pt.Y - 3.0f ) );
					DC.DrawLine( Kwast, Pt, new PointF( Pt.X - 8.0f, Pt.Y + 3.0f ) );

					Kwast.Width = 1.0f;
					Pt = new PointF( mCentrum.X - 0.67f * mStraal, mCentrum.Y );
					DC.DrawLine( Kwast, mCentrum, Pt );

					Kwast.Width = 2.0f;
					Kwast.Color = Color.FromArgb( 00, 128, 00 );
					// Subtracting from Y makes the green arrow point up on screen.
					Pt = new PointF( mCentrum.X, mCentrum.Y - 0.67f * mStraal );

					DC.DrawLine( Kwast, mCentrum, Pt );
					DC.DrawLine( Kwast, Pt, new PointF( Pt.X - 3.0f, Pt.Y + 8.0f ) );
					DC.DrawLine( Kwast, Pt, new PointF( Pt.X + 3.0f, Pt.Y + 8.0f ) );

					Kwast.Width = 1.0f;
					Pt = new PointF( mCentrum.X, mCentrum.Y + 0.67f * mStraal );

					DC.DrawLine( Kwast, mCentrum, Pt );
				}
			}

			// Herstel de oorspronkelijke settings van de DC
			DC.SmoothingMode = OudeSmoothingMode;
		}
		#endregion

		#region Eigen routines - deellogica

		/// <summary>
		/// Bepaal de afmetingen van de tekenobjecten
		/// </summary>
		private void BepaalAfmetingen()
		{
			// Bepaal de minimale afmetingen
			float Afmeting = System.Math.Min( Width, Height );

			// Bepaal het middelpunt van de ring
			mCentrum = new PointF( Afmeting * 0.5f, Afmeting * 0.5f );

			// Bepaal de afmetingen van de rechthoek van de buitenste omtrek
			mBuitenOmtrek = new RectangleF( 0.0f, 0.0f, Afmeting, Afmeting );
			// Min keeps the ring round, anchored top-left. The 10-pixel margin leaves room for the
			// 10-pixel marker on the mean radius. For 100×100 the outer square is 80, the inner 72
			// and mStraal 38, so the marker reaches 50 + 38 + 10 = 98.
			mBuitenOmtrek.Inflate( -10.0f, -10.0f );

			// Bepaal de afmetingen van de rechthoek van de binnenste omtrek
			mBinnenOmtrek = new RectangleF( mBuitenOmtrek.Location, mBuitenOmtrek.Size );
			mBinnenOmtrek.Inflate( -4.0f, -4.0f );

			// Bepaal de gemiddelde straal van de ring
			mStraal = (mBuitenOmtrek.Width + mBinnenOmtrek.Width) * 0.25f;
		}

		/// <summary>
		/// Bepaal de kleuren van het tekenobject
		/// </summary>
		private void BepaalKleuren()
		{
			// Bepaal het aantal schaduwsegmenten
			const int Schaduwsegmenten = 8;

			// Bepaal de spanwijdte van de diverse segmenten en kleurelementen
			mHoeken = new System.Collections.Generic.List<float>();
			// The spans add up to 360 (120 + 8×7.5 + 120 + 8×7.5), so the ring closes. mKleuren
			// must get the same 18 entries because OnPaint indexes both lists together.
			mHoeken.Add( 120.0f );
			System.Collections.Generic.List<float> SubhoekenHoeken
					= new System.Collections.Generic.List<float>();
			float SubhoekenBoog = 60.0f / Schaduwsegmenten;
			for ( int Index = 0; Index < Schaduwsegmenten; Index++ )
				SubhoekenHoeken.Add( SubhoekenBoog );
			mHoeken.AddRange( SubhoekenHoeken );
			mHoeken.Add( 120.0f );
			SubhoekenHoeken.Reverse();
			mHoeken.AddRange( SubhoekenHoeken );

			// Bepaal de diverse kleurelementen
			mKleuren = new System.Collections.Generic.List<int>();
			int KleurElement = 255;
			mKleuren.Add( KleurElement );
			System.Collections.Generic.List<int> SubKleuren
					= new System.Collections.Generic.List<int>();
			// With integer division 96/8 = 12, the greys run 255, then 243 down to 159, then 147
			// for the dark 120-degree segment, then back up. A count that does not divide 96
			// truncates the step.
			int KleurStap = 96 / Schaduwsegmenten;
			KleurElement -= KleurStap;
			for ( int Index = 0; Index < Schaduwsegmenten; Index++ )
			{
				SubKleuren.Add( KleurElement );
				KleurElement -= KleurStap;
			}
			mKleuren.AddRange( SubKleuren );
			mKleuren.Add( KleurElement );
			SubKleuren.Reverse();
			mKleuren.AddRange( SubKleuren );
		}

		/// <summary>
		/// Bepaal de weaergavewaarde van een ingedrukte muisknop
		/// </summary>
		/// <param name="MuisPositie">Positie van de muis in de control</param>
		/// <param name="IsSlepend">Geeft aan dat de muisknop wordt versleept</param>
		/// <param name="MetCtrlToets">De ctrl-toets was ingedrukt</param>
		/// <param name="MetShiftToets">De shift-toets was ingedrukt</param>
		private void UpdateGraphicValue( Point MuisPositie, bool IsSlepend, bool MetCtrlToets, bool MetShiftToets )
		{
			// Bepaal de positie van de muisaanwijzer ten opzichte van het middelpunt
			float DX = MuisPositie.X - mCentrum.X;
			// Screen Y grows downward, so the Atan2 angle runs clockwise from the right, the same
			// sense as the GDI+ arcs and the Cos/Sin placement in OnPaint.
			float DY = MuisPositie.Y - mCentrum.Y;
			float DF = DX * DX + DY * DY;
			float F = mStraal * mStraal;

			// Bepaal dat de muisknop een aanwijzer blokkeert.  Wijzig dan de gerefereerde waarde.
			if ( IsSlepend && DF > F * 0.125f || DF > F * 0.6f && DF < F * 1.5f )
			{
				// Bepaal de aanwijzende hoek
				double Waarde = System.Math.Atan2( DY, DX ) * 180.0 / System.Math.PI;

				// Stel de hoek zo nodig bij t.b.v. de stap die kan worden ingesteld
				if ( MetCtrlToets && MetShiftToets )
					Waarde = System.Math.Round( Waarde / 5.0, System.MidpointRounding.AwayFromZero ) * 5.0;
				else if ( MetShiftToets )
					Waarde = System.Math.Round( Waarde / 10.0, System.MidpointRounding.AwayFromZero ) * 10.0;
				else if ( MetCtrlToets )
					Waarde = System.Math.Round( Waarde / 15.0, System.MidpointRounding.AwayFromZero ) * 15.0;

				// Wijzig de gerefereerde waarde
				GraphicValue = Waarde;
				Refresh();
			}
		}
		#endregion

		#region Class variables

		/// <summary>
		/// Geven de huidige grafische waarde van de ring
		/// </summary>
		private double mGraphicValue = 0.0;

		/// <summary>
		/// Geeft het middelpunt van de ring
		/// </summary>
		private PointF mCentrum;

		/// <summary>
		/// Geeft de rechthoek om de buitenste omtrek van de ring
		/// </summary>
		private RectangleF mBuitenOmtrek;

		/// <summary>
		/// Geeft de rechthoek om de binnenste omtrek van de ring
		/// </summary>
		private RectangleF mBinnenOmtrek;

		/// <summary>
		/// Geeft de gemiddelde straal van de ring = (mBuitenOmtrek.Width + mBinnenOmtrek.Width) / 4
		/// </summary>
		private float mStraal;

		/// <summary>
		/// Geeft de hoeken van alle segmenten tussen de binnen- en buitenomtrek van de ring
		/// </summary>
		private System.Collections.Generic.List<float> mHoeken;

		/// <summary>
		/// Geeft de kleuren van alle segmenten tussen de binnen- en buitenomtrek van de ring
		/// </summary>
		private System.Collections.Generic.List<int> mKleuren;

		/// <summary>
		/// Vereiste variabele van de designer
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
	}
	#endregion
}
