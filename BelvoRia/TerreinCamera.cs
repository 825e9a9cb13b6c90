/*
 * Two cameras derived from Camera build the projection and modelview matrices that the base class
 * requests through MaakProjectieMatrix and MaakModelviewMatrix. TerreinCamera puts the eye at a
 * free Positie, uses a perspective whose angle narrows as zoom grows, and moves that position in
 * Wandel according to a WandelRestrictie. FirmamentCamera looks from a fixed distance at the model
 * after centring and scaling it by a radius. It does zoom and panning by sizing and shifting the
 * frustum or ortho box, not by moving the eye. Setters clear the mIsProjectieVers and
 * mIsModelviewVers flags and raise OnCameraVeranderd, and multi-step edits are bracketed by
 * SuspendUpdate and ResumeUpdate. Conversions between screen and model use GLU gluProject and
 * gluUnProject with a viewport of mBreedte by mHoogte.
 */
using DhGeometrie;

namespace BelvoRia
{
	using FenleRexToolControls;
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Camera voor het bekijken van een terrein vanuit een positie (<see cref="Positie"/>)
	/// met een instelbare kijkhoek.
	/// </summary>
	public class TerreinCamera : Camera
	{
		//// Velden en eigenschappen
		private readonly ReadOnlyCollection<MuisModi> mOndersteundeMuisModi = Array.AsReadOnly(new[] {
		    MuisModi.Selecteren,
			MuisModi.Draaien
		});

		/// <summary>
		/// This camera offers only selecting and rotating; no pan or zoom mode is listed.
		/// </summary>
		internal override ReadOnlyCollection<MuisModi> OndersteundeMuisModi => mOndersteundeMuisModi;

		internal override double Richting
		{
			set
			{
				// MaakProjectieMatrix takes its near and far planes from Kijkrichting, so a change
				// of angle also marks the projection as stale.
				mIsProjectieVers = false;
				base.Richting = value;
			}
		}

		internal override double Helling
		{
			set
			{
				// Marks the projection stale for the same reason as Richting.
				mIsProjectieVers = false;
				base.Helling = value;
			}
		}

		internal override double Rolhoek
		{
			set
			{
				// Marks the projection stale for the same reason as Richting.
				mIsProjectieVers = false;
				base.Rolhoek = value;
			}
		}


		/// <summary>
		/// Eye position in model coordinates, at the origin until it is set.
		/// </summary>
		private DhGePunt mPositie = new DhGePunt(0, 0, 0);
		/// <summary>
		/// Field of view in degrees, as passed to LoadPerspective.
		/// </summary>
		private double mFov = 50;

		public DhGePunt Positie
		{
			get => mPositie;
			set
			{
				mPositie = value;
				// The position drives both matrices: the final translation in the modelview and
				// the near and far distances in the projection.
				mIsProjectieVers = false;
				mIsModelviewVers = false;
				OnCameraVeranderd();
			}
		}

		internal double Fov
		{
			get => mFov;
			set
			{
				// Clamps to [10, 90], so 120 becomes 90 and 5 becomes 10; unlike Positie, this
				// setter neither clears mIsProjectieVers nor raises OnCameraVeranderd.
				mFov = Math.Max(value, 10);
				mFov = Math.Min(mFov, 90);
			}
		}

		private WandelRestrictie mWandelRestrictie;

		/// <summary>
		/// Selects how Wandel turns input into movement; left unset it holds the enum's default
		/// value.
		/// </summary>
		public WandelRestrictie WandelRestrictie
		{
			get => mWandelRestrictie;
			set => mWandelRestrictie = value;
		}

		//// Constructoren en destructor

		/// <summary>
		/// Maakt een ongeïnitialiseerde <see cref="TerreinCamera"/>.
		/// </summary>
		public TerreinCamera()
		{ }

		/// <summary>
		/// Maakt een <see cref="TerreinCamera"/> als kopie van <paramref name="Andere"/>.
		/// </summary>
		public TerreinCamera(TerreinCamera Andere) : base(Andere)
		{
			// Copies the camera-specific state; the angles and shared state are copied by the base
			// constructor.
			mPositie = Andere.Positie;
			mFov = Andere.Fov;
			mWandelRestrictie = Andere.WandelRestrictie;
			ResumeUpdate();
		}

		//// Methoden

		internal static void MaakModelviewMatrix(double Richting, double Helling, double Rolhoek, DhGePunt Positie, Matrix4x4 ModelviewMatrix, Matrix3x3 RotatieMatrix)
		{
			ModelviewMatrix.LoadIdentity();

			ModelviewMatrix.RotateY(1u);

			ModelviewMatrix.RotateX(3u);

			// Roll, pitch and heading are applied negated, in this order, because the view
			// transform is the inverse of the camera's own orientation; angles are converted from
			// degrees with cVanDegNaarRad.
			ModelviewMatrix.RotateX((float)(-Rolhoek * cVanDegNaarRad));
			ModelviewMatrix.RotateY((float)(-Helling * cVanDegNaarRad));
			ModelviewMatrix.RotateZ((float)(-Richting * cVanDegNaarRad));

			// Loaded before the translation, so RotatieMatrix holds the orientation only and not
			// the eye offset.
			RotatieMatrix.Load(ModelviewMatrix);

			// Translating by minus the position last puts the eye at the origin of view space.
			ModelviewMatrix.Translate((float)-Positie.x, (float)-Positie.y, (float)-Positie.z);
		}

		/// <summary>
		/// Zet het zicht op de standaardinstelling.
		/// </summary>
		public override void ZetZichtStandaard()
		{
			SuspendUpdate();

			// Resets the zoom and turns the camera toward mModelCentrum without moving it.
			ZoomSchaal = 1;

			DhGeRichting KR = new DhGeRichting(mModelCentrum - mPositie);
			// If the eye sits exactly on the model centre the difference is a zero vector, so the
			// X axis is used instead.
			if (KR.IsNul())
			{
				KR = DhGeRichting.XAs();
			}

			Kijkrichting = KR;

			ResumeUpdate();
		}

		internal override void Draai(int DeltaX, int DeltaY, double Amplificatie)
		{
			// Pixel deltas are scaled by the shorter viewport side, with Amplificatie raised to at
			// least 1. In an 800x600 view with Amplificatie 0.5, Factor is -2/600, so a 300-pixel
			// drag changes the angle by -1 degree.
			double Factor = -Math.Max(Amplificatie, 1.0) * 2.0 / (Math.Min(mBreedte, mHoogte));
			double DX = DeltaX * Factor;
			double DY = DeltaY * Factor;

			SuspendUpdate();

			double Verschil = 0.001;
			// With no roll, horizontal drag goes straight to heading and vertical drag to pitch.
			if (Math.Abs(mRolhoek) < Verschil)
			{
				Richting = mRichting + DX;
				Helling = mHelling + DY;
			}
			else
			{
				// With roll, the deltas are rotated by the roll angle so the drag follows the
				// tilted screen. At roll 90, Cos is 0 and Sin is 1, so DY goes to Richting and -DX
				// goes to Helling.
				double Cos = Math.Cos(mRolhoek * cVanDegNaarRad);
				double Sin = Math.Sin(mRolhoek * cVanDegNaarRad);
				Richting = mRichting + DX * Cos + DY * Sin;
				Helling = mHelling + DY * Cos - DX * Sin;
			}

			ResumeUpdate();
		}

		internal override void Wandel(double TeWandelenVoorwaarts, double TeWandelenZijwaarts, double TeWandelenOpwaarts, double Amplificatie)
		{
			switch (mWandelRestrictie)
			{
				// Drops the vertical part, then jumps to the shared Mobiel code with goto case.
				case WandelRestrictie.MobielHorizontaal:
					TeWandelenOpwaarts = 0;
					goto case WandelRestrictie.Mobiel;

				case WandelRestrictie.MobielVerticaal:
					// Keeps only the vertical part.
					TeWandelenVoorwaarts = 0;
					TeWandelenZijwaarts = 0;
					goto case WandelRestrictie.Mobiel;

				case WandelRestrictie.Mobiel:
					// Forward and sideways come from the heading alone and lie in the XY plane, so
					// pitch and roll never tilt the walk. At heading 90, forward is (0,1,0) and
					// sideways is (1,0,0).
					double Rad = mRichting * cVanDegNaarRad;
					double Cos = Math.Cos(Rad);
					double Sin = Math.Sin(Rad);
					DhGeRichting Voorwaarts = new DhGeRichting(Cos, Sin, 0);
					DhGeRichting Zijwaarts = new DhGeRichting(Sin, -Cos, 0);
					DhGeRichting Opwaarts = new DhGeRichting(0, 0, 1);

					DhGePunt NieuwePositie = mPositie
						+ (DhGePunt)(Amplificatie * (Voorwaarts * TeWandelenVoorwaarts + Zijwaarts * TeWandelenZijwaarts + Opwaarts * TeWandelenOpwaarts));
					// Goes through the Positie setter so both matrices are marked stale and
					// OnCameraVeranderd is raised.
					Positie = NieuwePositie;
					break;

				case WandelRestrictie.Immobiel:
					// Immobiel ignores all movement input.
					break;

				default:
					throw new Exception("Onbekend enumeratiewaarde aangetroffen.");
			}
		}

		protected override void MaakProjectieMatrix(Matrix4x4 ProjectieMatrix)
		{
			//// Projectie

			float Asratio = (float)mBreedte / mHoogte;

			// Inzoomen verkleint de hoek van de piramide.
			double Term = 1.0 + Math.Log10(mZoomSchaal);
			// With Fov 50 and zoom 10, Term is 2 and the angle is 25; at zoom 1 it stays 50.
			float Terreinhoek = (float)(mFov / Term);

			DhGePunt VanCentraal = mModelCentrum - mPositie;
			// The dot product gives the depth of the model centre along the view direction.
			double AfstandCentrum = Kijkrichting.InProduct(VanCentraal);

			// Near and far enclose the model sphere around that depth but stay at least 100 and
			// 1000. With depth 500 and radius 300, near is 200 and far 800 is raised to 1000.
			float Nabij = (float)Math.Max(AfstandCentrum - mModelStraal, 100);
			float Veraf = (float)Math.Max(AfstandCentrum + mModelStraal, 1000);
			ProjectieMatrix.LoadPerspective(Terreinhoek, Asratio, Nabij, Veraf);
		}

		protected override void MaakModelviewMatrix(Matrix4x4 ModelviewMatrix, Matrix3x3 RotatieMatrix)
		{
			MaakModelviewMatrix(mRichting, mHelling, mRolhoek, mPositie, ModelviewMatrix, RotatieMatrix);
		}

		internal override double SchaalNaarModelview(double Afstand)
		{
			// This camera works in model units directly, so distances are not rescaled.
			return Afstand;
		}
	}

	/// <summary>
	/// Camera die het model vanaf een vaste afstand bekijkt, met zoom, verschuiving
	/// en draaien rond een draaipunt.
	/// </summary>
	public class FirmamentCamera : Camera
	{
		/// <summary>
		/// 1 / sin(22.5°) is about 2.613, the fixed distance between eye and model in this camera's
		/// scaled view space; the clip planes lie at this distance plus and minus 1.
		/// </summary>
		internal static readonly float cAfstand = (float)(1 / Math.Sin(22.5 * cVanDegNaarRad));

		/// <summary>
		/// ZetZoomGeheel enlarges the model box by this factor around the centre, leaving a 10%
		/// margin.
		/// </summary>
		private const double cZoomSchaalGeheel = 1.1;
		private readonly ReadOnlyCollection<MuisModi> mOndersteundeMuisModi;
		private double mVerschuivingRechts = 0;
		private double mVerschuivingOmhoog = 0;
		private bool mOrthografischeProjectie = false;
		/// <summary>
		/// Null means no pivot is set, and DraaiOm then does nothing.
		/// </summary>
		private DhGePunt mDraaiPunt = null;
		/// <summary>
		/// Offsets between the pivot's centring shift and the actual shift, recorded by InitDraaiOm
		/// so DraaiOm can restore them.
		/// </summary>
		private double mRelDraaiPuntVerschuivingRechts = 0;
		private double mRelDraaiPuntVerschuivingOmhoog = 0;

		//// Eigenschappen

		internal override ReadOnlyCollection<MuisModi> OndersteundeMuisModi => mOndersteundeMuisModi;

		/// <summary>
		/// De verschuiving van het model over de lokale rechtse as van de
		/// camera, begrensd tot [-10, 10].
		/// </summary>
		private double VerschuivingRechts
		{
			get => mVerschuivingRechts;
			set
			{
				mVerschuivingRechts = value;
				mVerschuivingRechts = Math.Max(mVerschuivingRechts, -10);
				mVerschuivingRechts = Math.Min(mVerschuivingRechts, 10);
				// The shift lives in the projection box, so only the projection is marked stale.
				mIsProjectieVers = false;
				OnCameraVeranderd();
			}
		}

		/// <summary>
		/// De verschuiving van het model over de lokale opwaartse as van de
		/// camera, begrensd tot [-10, 10].
		/// </summary>
		private double VerschuivingOmhoog
		{
			get => mVerschuivingOmhoog;
			set
			{
				mVerschuivingOmhoog = value;
				mVerschuivingOmhoog = Math.Max(mVerschuivingOmhoog, -10);
				mVerschuivingOmhoog = Math.Min(mVerschuivingOmhoog, 10);
				mIsProjectieVers = false;
				OnCameraVeranderd();
			}
        }

		/// <summary>
		/// Of de projectie orthografisch is i.p.v. de standaard frustrumprojectie.
		/// </summary>
		public bool OrthografischeProjectie
		{
			get => mOrthografischeProjectie;
            set
			{
				mOrthografischeProjectie = value;
				// Switching between ortho and frustum changes only the projection.
				mIsProjectieVers = false;
                OnCameraVeranderd();
			}
		}

		/// <summary>
		/// Het centrum van het beeld in modelcoördinaten.
		/// </summary>
		public DhGePunt Centrum
		{
			// Both directions go through screen conversions with the shift-free reference
			// projection.
			get => GeefCentrum();
			set => ZetCentrum(value);
		}

		public FirmamentCamera()
			: base()
		{
			mOndersteundeMuisModi = Array.AsReadOnly(new[] {
				MuisModi.Selecteren,
				MuisModi.Draaien,
				MuisModi.Draaien,
				MuisModi.Verschuiven
			});

			mVerschuivingRechts = 0;
			mVerschuivingOmhoog = 0;

			mOrthografischeProjectie = false;

			mDraaiPunt = null;
		}

		//// Methoden

		internal static void MaakProjectieMatrix(float AspectRatio, bool OrthografischeProjectie, double ZoomSchaal, double VerschuivingRechts, double VerschuivingOmhoog, Matrix4x4 ProjectieMatrix)
		{
			// The half-size of the view box is 1/ZoomSchaal; zoom 2 gives ±0.5.
			float Zoom = (float)(1 / ZoomSchaal);

			// De linker-, rechter-, boven- en onderkant behouden dezelfde verhoudingen als de afmetingen van
			// het viewport zodat het beeld vervormingsvrij wordt gerenderd.
			float Links = -Zoom, Rechts = Zoom, Boven = Zoom, Onder = -Zoom;
			// The shorter side keeps ±Zoom and the longer side is stretched. At 800x400 (aspect 2)
			// left and right become ±2; at 400x800 (aspect 0.5) bottom and top become ±2.
			if (AspectRatio < 1)
			{
				Onder /= AspectRatio;
				Boven /= AspectRatio;
			}
			else
			{
				Links *= AspectRatio;
				Rechts *= AspectRatio;
			}

			// The box moves opposite to the shift, so the model appears moved by it; the shift is
			// not divided by zoom here, and Verschuif accounts for that.
			float VerschuivingZijwaarts = (float)(-1 * VerschuivingRechts);
			float VerschuivingOpwaarts = (float)(-1 * VerschuivingOmhoog);

			Links += VerschuivingZijwaarts;
			Rechts += VerschuivingZijwaarts;

			Onder += VerschuivingOpwaarts;
			Boven += VerschuivingOpwaarts;

			// The near and far planes lie 1 unit either side of cAfstand.
			float KnipstadMin = cAfstand - 1;
			float KnipstadMax = cAfstand + 1;

			// Both modes share the same bounds; for the frustum they lie on the near plane.
			if (OrthografischeProjectie)
			{
				ProjectieMatrix.LoadOrtho(Links, Rechts, Onder, Boven, KnipstadMin, KnipstadMax);
			}
			else
			{
				ProjectieMatrix.LoadFrustum(Links, Rechts, Onder, Boven, KnipstadMin, KnipstadMax);
			}
		}

		internal static void MaakModelviewMatrix(double Richting, double Helling, double Rolhoek, double ModelStraal, DhGePunt ModelCentrum, Matrix4x4 ModelviewMatrix, Matrix3x3 RotatieMatrix)
		{
			ModelviewMatrix.LoadIdentity();

			ModelviewMatrix.RotateY(1u);
			ModelviewMatrix.RotateX(3u);

			// Translating by cAfstand before the angle rotations keeps the rotation about the
			// model centre while the model sits at the fixed viewing distance.
			ModelviewMatrix.Translate(cAfstand, 0, 0);

			ModelviewMatrix.RotateX((float)(-Rolhoek * cVanDegNaarRad));
			ModelviewMatrix.RotateY((float)(-Helling * cVanDegNaarRad));
			ModelviewMatrix.RotateZ((float)(-Richting * cVanDegNaarRad));

			RotatieMatrix.Load(ModelviewMatrix);

			// Dividing by the radius and moving the centre to the origin brings the model to about
			// unit size, so the ±1 clip range around cAfstand contains it.
			ModelviewMatrix.Scale((float)(1.0 / ModelStraal));
			ModelviewMatrix.Translate((float)-ModelCentrum.x, (float)-ModelCentrum.y, (float)-ModelCentrum.z);
		}

		internal override void ZoomOp(double TeZoomen, int X, int Y)
		{
			// Niet een zoom in het centrum, maar op de positie van de muis.

			SuspendUpdate();

			// Bepaal het punt waarop gezoomd moet worden
			DhGePunt ZoomPunt;
			// Conversion uses the current zoom but no shift, as the helper builds its own
			// projection with the shift at zero.
			ConverteerVanSchermNaarModel(X, Y, out ZoomPunt, ZoomSchaal);

			// Zoom in het centrum
			Zoom(TeZoomen);

			// Bepaal dat punt na het zoomen
			double NieuweX;
			double NieuweY;
			// Converting the same model point after Zoom changed ZoomSchaal gives its new pixel;
			// shifting by the difference puts it back under the cursor.
			ConverteerVanModelNaarScherm(ZoomPunt, out NieuweX, out NieuweY, ZoomSchaal);

			// Verschuif terug naar het oude punt
			Verschuif(X - NieuweX, Y - NieuweY);

			ResumeUpdate();
		}

		internal override void Verschuif(double DeltaX, double DeltaY)
		{
			// Turns pixels into shift units. With a 600-pixel shorter side at zoom 1, a 300-pixel
			// drag changes the shift by 1; at zoom 2 by 0.5. The setters clamp the result to [-10,
			// 10].
			double Factor = 2.0 / (Math.Min(mBreedte, mHoogte) * mZoomSchaal);

			SuspendUpdate();

			VerschuivingRechts = mVerschuivingRechts + DeltaX * Factor;
			VerschuivingOmhoog = mVerschuivingOmhoog + DeltaY * Factor;

			ResumeUpdate();
		}

		internal override void VerschuifNaarRato(double TeVerschuivenX, double TeVerschuivenY)
		{
			SuspendUpdate();
			// The input is already in view units, so it is only divided by zoom.
			VerschuivingRechts = mVerschuivingRechts + TeVerschuivenX / mZoomSchaal;
			VerschuivingOmhoog = mVerschuivingOmhoog + TeVerschuivenY / mZoomSchaal;
			ResumeUpdate();
		}

		internal override void VerschuifNaarCentrum(int X, int Y)
		{
			// Shifts by the distance from (X, Y) to the viewport centre, so that pixel ends up in
			// the middle.
			Verschuif(0.5 * mBreedte - X, 0.5 * mHoogte - Y);
		}

		internal override void Draai(int DeltaX, int DeltaY, double Amplificatie)
		{
			// Same as the terrain camera, but also divided by zoom, so at zoom 2 the same drag
			// turns half as far.
			double Factor = -Math.Max(Amplificatie, 1.0) * 2.0 / (Math.Min(mBreedte, mHoogte) * mZoomSchaal);
			double DX = DeltaX * Factor;
			double DY = DeltaY * Factor;

			SuspendUpdate();

			double Verschil = 0.001;
			if (Math.Abs(mRolhoek) < Verschil)
			{
				Richting = mRichting + DX;
				Helling = mHelling + DY;
			}
			else
			{
				double Cos = Math.Cos(mRolhoek * cVanDegNaarRad);
				double Sin = Math.Sin(mRolhoek * cVanDegNaarRad);
				Richting = mRichting + DX * Cos + DY * Sin;
				Helling = mHelling + DY * Cos - DX * Sin;
			}

			ResumeUpdate();
		}

		internal void InitDraaiOm(DhGePunt DraaiPunt)
		{
			if (DraaiPunt == null)
			{
				// A null pivot clears the pivot state, and DraaiOm then returns early.
				mDraaiPunt = null;
				mRelDraaiPuntVerschuivingRechts = 0;
				mRelDraaiPuntVerschuivingOmhoog = 0;
				return;
			}
			mDraaiPunt = DraaiPunt;
			double DraaipuntSchermX;
			double DraaipuntSchermY;
			// Uses the helper's defaults, zoom 1 and no shift.
			ConverteerVanModelNaarScherm(mDraaiPunt, out DraaipuntSchermX, out DraaipuntSchermY);

			double Factor = 1.0 / Math.Min(mBreedte, mHoogte);
			// The shift that would centre a pixel is 0 for the viewport centre. For the right edge
			// of an 800x600 view it is -(1/600)*(1600-800), about -1.333.
			double RelDraaiPuntVerschuivingRechts = -Factor * (2.0 * DraaipuntSchermX - mBreedte);
			double RelDraaiPuntVerschuivingOmhoog = -Factor * (2.0 * DraaipuntSchermY - mHoogte);
			// Only the difference from the current shift is stored, so DraaiOm can keep the same
			// relation after rotating.
			mRelDraaiPuntVerschuivingRechts = RelDraaiPuntVerschuivingRechts - VerschuivingRechts;
			mRelDraaiPuntVerschuivingOmhoog = RelDraaiPuntVerschuivingOmhoog - VerschuivingOmhoog;
		}

		internal void DraaiOm(int DeltaX, int DeltaY, double Amplificatie)
		{
			// Draai en verschuif daarna zodat het draaipunt op dezelfde plaats op het scherm blijft.

			if (mDraaiPunt == null)
			{
				return;
			}

			SuspendUpdate();

			// Draai's own SuspendUpdate and ResumeUpdate pair runs nested inside this method's
			// pair.
			Draai(DeltaX, DeltaY, Amplificatie);

			double DraaiPuntVanSchermX;
			double DraaiPuntVanSchermY;
			ConverteerVanModelNaarScherm(mDraaiPunt, out DraaiPuntVanSchermX, out DraaiPuntVanSchermY);
			double Factor = 1.0 / Math.Min(mBreedte, mHoogte);

			double DraaiPuntVerschuivingRechts = -Factor * (2.0 * DraaiPuntVanSchermX - mBreedte);
			double DraaiPuntVerschuivingOmhoog = -Factor * (2.0 * DraaiPuntVanSchermY - mHoogte);
			// After rotation the pivot lands on another pixel; its new centring shift minus the
			// stored offset puts it back on the same screen spot.
			VerschuivingRechts = DraaiPuntVerschuivingRechts - mRelDraaiPuntVerschuivingRechts;
			VerschuivingOmhoog = DraaiPuntVerschuivingOmhoog - mRelDraaiPuntVerschuivingOmhoog;

			ResumeUpdate();
		}

		public void ZetZoom(DhGePunten Punten)
		{
			// Bij minder dan twee punten niets doen.
			if (Punten.Count < 2)
			{
				// Fewer than two points leave zoom and shift unchanged.
				return;
			}

			// Initialiseer min- en max-waarden
			double VanSchermX = 0;
			double VanSchermY = 0;
			double MinSchermX = double.MaxValue;
			double MaxSchermX = double.MinValue;
			double MinSchermY = double.MaxValue;
			double MaxSchermY = double.MinValue;

			//// Bepaal minimum- en maximumschermcoördinaten
			for (int I = 0; I < Punten.Count; I++)
			{
				DhGePunt Punt = Punten[I];
				// Pixels come from the reference projection at zoom 1 with no shift, so the bounds
				// do not depend on the current view box.
				ConverteerVanModelNaarScherm(Punt, out VanSchermX, out VanSchermY);

				MinSchermX = Math.Min(MinSchermX, VanSchermX);
				MaxSchermX = Math.Max(MaxSchermX, VanSchermX);
				MinSchermY = Math.Min(MinSchermY, VanSchermY);
				MaxSchermY = Math.Max(MaxSchermY, VanSchermY);
			}

			SuspendUpdate();

			//// Bepaal zoomschaal
			double Breedte = MaxSchermX - MinSchermX;
			double Hoogte = MaxSchermY - MinSchermY;
			// The larger ratio makes both extents fit. Points spanning 400x150 pixels in an
			// 800x600 view give max(0.5, 0.25) = 0.5, so ZoomSchaal becomes 2.
			double AlZoomSchaal = Math.Max(Breedte / mBreedte, Hoogte / mHoogte);

			// Voorkom een deling door nul.
			double Controlegetal = 0.000000001;
			// If all points land on one pixel the ratio is 0; it is clamped to 1e-9, so ZoomSchaal
			// becomes 1e9.
			if (AlZoomSchaal < Controlegetal)
			{
				AlZoomSchaal = Controlegetal;
			}

			ZoomSchaal = 1.0 / AlZoomSchaal;

			//// Bepaal verschuiving

			double Factor = 1.0 / Math.Min(mBreedte, mHoogte);
			// Min plus max is twice the midpoint, so this is the centring-shift formula of
			// InitDraaiOm applied to the box centre; a midpoint of (400, 300) in 800x600 gives
			// shift 0.
			VerschuivingRechts = -Factor * (MinSchermX + MaxSchermX - mBreedte);
			VerschuivingOmhoog = -Factor * (MinSchermY + MaxSchermY - mHoogte);

			ResumeUpdate();
		}

		public void ZetZoom(DhGeBoundingBox Blok)
		{
			double[,] Eindpunten = { { Blok.XMin, Blok.XMax }, { Blok.YMin, Blok.YMax }, { Blok.ZMin, Blok.ZMax } };

			DhGePunten Punten = new DhGePunten();
			for (int I = 0; I < 8; I++)
			{
				Punten.Add(new DhGePunt(Eindpunten[0, I / 4], Eindpunten[1, (I / 2) % 2], Eindpunten[2, I % 2]));
			}

			ZetZoom(Punten);
		}

		public void ZetZoomGeheel()
		{
			DhGeBoundingBox Model = mModelBlok;

			// Alleen zoomen als het model niet leeg is.
			if (Model.Empty == false)
			{
				DhGeTransformatie Transformatie = new DhGeTransformatie();
				Transformatie.Schaal(cZoomSchaalGeheel, mModelCentrum);
				Model = Model.Transformeer(Transformatie);
				ZetZoom(Model);
			}
		}

		public override void ZetZichtStandaard()
		{
			// The standard view fits the whole model and keeps the current angles.
			ZetZoomGeheel();
		}

		#region Centrum

		private void ZetCentrum(DhGePunt Centrum)
		{
			double DraaipuntSchermX;
			double DraaipuntSchermY;
			ConverteerVanModelNaarScherm(Centrum, out DraaipuntSchermX, out DraaipuntSchermY);

			SuspendUpdate();
			double Factor = 1.0 / Math.Min(mBreedte, mHoogte);

			double DraaiPuntVerschuivingRechts = -Factor * (2.0 * DraaipuntSchermX - mBreedte);
			double DraaiPuntVerschuivingOmhoog = -Factor * (2.0 * DraaipuntSchermY - mHoogte);
			// Sets the shift outright, unlike DraaiOm, which keeps a stored offset.
			VerschuivingRechts = DraaiPuntVerschuivingRechts;
			VerschuivingOmhoog = DraaiPuntVerschuivingOmhoog;

			ResumeUpdate();
		}

		private DhGePunt GeefCentrum()
		{
			double Zijde = Math.Min(mBreedte, mHoogte);

			// Inverts the centring-shift formula: shift 0 maps to the viewport centre pixel, and
			// the model point there is unprojected at depth 0.5.
			double x = 0.5 * (-mVerschuivingRechts * Zijde + mBreedte);
			double y = 0.5 * (-mVerschuivingOmhoog * Zijde + mHoogte);

			ConverteerVanSchermNaarModel(x, y, out DhGePunt Punt);
			return Punt;

		}

		internal void ZetCentrumStandaard()
		{
			SuspendUpdate();
			// Resets only the shift; zoom and angles stay as they are.
			VerschuivingRechts = 0;
			VerschuivingOmhoog = 0;
			ResumeUpdate();
		}

		#endregion


		protected override void MaakProjectieMatrix(Matrix4x4 ProjectieMatrix)
		{
			MaakProjectieMatrix((float)mBreedte / mHoogte, mOrthografischeProjectie, mZoomSchaal, mVerschuivingRechts, mVerschuivingOmhoog, ProjectieMatrix);
		}

		protected override void MaakModelviewMatrix(Matrix4x4 ModelviewMatrix, Matrix3x3 RotatieMatrix)
		{
			// Passes mStelselStraal as the radius, matching SchaalNaarModelview below.
			MaakModelviewMatrix(mRichting, mHelling, mRolhoek, mStelselStraal, mModelCentrum, ModelviewMatrix, RotatieMatrix);
		}

		internal override double SchaalNaarModelview(double Afstand)
		{
			// Model distances are divided by the same radius used to scale the modelview.
			return Afstand / mStelselStraal;
		}

		private void GeefProjectielijn(double XScherm, double YScherm, out DhGePunt Start, out DhGeRichting Richting)
		{
			// The direction object must exist before the call, because the overload fills its x, y
			// and z.
			Richting = new DhGeRichting();
			ConverteerVanSchermNaarModel(ModelviewMatrix, ProjectieMatrix, XScherm, YScherm, out Start, Richting);
		}

		private void ConverteerVanSchermNaarModel(double XScherm, double YScherm, out DhGePunt PuntModel, double ZoomSchaal = 1.0)
		{
			Matrix4x4 tempProjectionMatrix = new Matrix4x4();
			// A temporary projection at the given zoom but with the shift at zero, combined with
			// the current ModelviewMatrix.
			MaakProjectieMatrix((float)mBreedte / mHoogte, mOrthografischeProjectie, ZoomSchaal, 0, 0, tempProjectionMatrix);
			ConverteerVanSchermNaarModel(ModelviewMatrix, tempProjectionMatrix, XScherm, YScherm, out PuntModel);
		}

		internal void ConverteerVanSchermNaarModel(double XScherm, double YScherm, double ZScherm, out DhGePunt PuntModel)
		{
			ConverteerVanSchermNaarModel(ModelviewMatrix, ProjectieMatrix, XScherm, YScherm, ZScherm, out PuntModel);
		}

		private void ConverteerVanSchermNaarModel(Matrix4x4 ModelviewMatrix, Matrix4x4 ProjectieMatrix, double XScherm, double YScherm, double ZScherm, out DhGePunt PuntModel)
		{
			int[] VensterView = { 0, 0, mBreedte, mHoogte };

			double[] MVView = Array.ConvertAll(ModelviewMatrix.Raw, F => (double)F);

			double[] PrView = Array.ConvertAll(ProjectieMatrix.Raw, F => (double)F);

			// Window depth is clamped to [0, 1], the range gluUnProject maps onto the near and far
			// planes.
			ZScherm = Math.Min(Math.Max(ZScherm, 0.0), 1.0);

			double PuntMx = 0;
			double PuntMy = 0;
			double PuntMz = 0;
			OpenGL.GLU.gluUnProject(XScherm, YScherm, ZScherm, MVView, PrView, VensterView, ref PuntMx, ref PuntMy, ref PuntMz);
			PuntModel = new DhGePunt(PuntMx, PuntMy, PuntMz);
		}

		private void ConverteerVanSchermNaarModel(Matrix4x4 ModelviewMatrix, Matrix4x4 ProjectieMatrix, double XScherm, double YScherm, out DhGePunt PuntModel, DhGeRichting RichtingModel = null)
		{
			int[] VensterView = { 0, 0, mBreedte, mHoogte };

			double[] MVView = Array.ConvertAll(ModelviewMatrix.Raw, F => (double)F);
            double[] PrView = Array.ConvertAll(ProjectieMatrix.Raw, F => (double)F);

			// Without a direction, one point at depth 0.5 is returned. With one, the start lies on
			// the near plane (depth 0) and a second unprojection at depth 1 gives the far point.
			// The direction is their unnormalised difference.
			double ZScherm = RichtingModel != null ? 0 : 0.5;
			double PuntMx = 0;
			double PuntMy = 0;
			double PuntMz = 0;
			OpenGL.GLU.gluUnProject(XScherm, YScherm, ZScherm, MVView, PrView, VensterView, ref PuntMx, ref PuntMy, ref PuntMz);
			PuntModel = new DhGePunt(PuntMx, PuntMy, PuntMz);

			// Voer alleen uit als het gevraagd wordt vanuit de GeefProjectielijn methode.
			if(RichtingModel != null)
            {
				ZScherm = 1.0;
				OpenGL.GLU.gluUnProject(XScherm, YScherm, ZScherm, MVView, PrView, VensterView, ref PuntMx, ref PuntMy, ref PuntMz);
				RichtingModel.x = PuntMx - PuntModel.x;
				RichtingModel.y = PuntMy - PuntModel.y;
				RichtingModel.z = PuntMz - PuntModel.z;
			}
		}

		private void ConverteerVanModelNaarScherm(DhGePunt PuntModel, out double XScherm, out double YScherm, double ZoomSchaal = 1.0)
		{
			Matrix4x4 tempProjectionMatrix = new Matrix4x4();
			// Uses the same shift-free projection at the given zoom as the screen-to-model helper,
			// so the two conversions match.
			MaakProjectieMatrix((float)mBreedte / mHoogte, mOrthografischeProjectie, ZoomSchaal, 0, 0, tempProjectionMatrix);
			ConverteerVanModelNaarScherm(ModelviewMatrix, tempProjectionMatrix, PuntModel, out XScherm, out YScherm);
		}

		private void ConverteerVanModelNaarScherm(Matrix4x4 ModelviewMatrix, Matrix4x4 ProjectieMatrix, DhGePunt PuntModel, out double XScherm, out double YScherm)
		{
			int[] VensterView = { 0, 0, mBreedte, mHoogte };

			double[] MVView = Array.ConvertAll(ModelviewMatrix.Raw, F => (double)F);

			double[] PrView = Array.ConvertAll(ProjectieMatrix.Raw, F => (double)F);

			XScherm = 0;
			YScherm = 0;
			double DiepteScherm = 0;
			// Returns window coordinates as gluProject defines them; the depth value is discarded.
			OpenGL.GLU.gluProject(PuntModel.x, PuntModel.y, PuntModel.z, MVView, PrView, VensterView, ref XScherm, ref YScherm, ref DiepteScherm);
		}
	}
}
