using System;
using System.Collections.ObjectModel;
using DhGeometrie;
using FenleRexToolControls;

namespace BelvoRia
{
	public delegate void CameraVeranderdDelegate();

	/// <summary>
	/// Basis van de camera's: kijkhoeken in graden (richting vanaf de X-as, helling omlaag, rolhoek),
	/// zoomschaal, afmetingen van het viewport en van het model; de afgeleide camera maakt daaruit de
	/// projectie- en modelviewmatrix, die pas na een wijziging opnieuw worden gemaakt.
	/// </summary>
	public abstract class Camera
	{
		protected const double cVanDegNaarRad = Math.PI / 180;

		protected double mRichting;
		protected double mHelling;
		protected double mRolhoek;
		protected double mZoomSchaal = 1;
		protected int mBreedte = 1;
		protected int mHoogte = 1;
		protected DhGeBoundingBox mModelBlok = new DhGeBoundingBox();
		protected DhGePunt mModelCentrum = new DhGePunt(0, 0, 0);
		protected double mModelStraal = 1;
		protected double mStelselStraal = 1;
		protected bool mIsProjectieVers;
		protected bool mIsModelviewVers;

		private readonly Matrix4x4 mProjectieMatrix = new Matrix4x4();
		private readonly Matrix4x4 mModelviewMatrix = new Matrix4x4();
		private readonly Matrix3x3 mRotatieMatrix = new Matrix3x3();
		private int mOnderbrekingen;
		private bool mIsVeranderdTijdensOnderbreking;

		/// <summary>
		/// Na elke wijziging van de camera, of bij <see cref="ResumeUpdate"/> eenmaal voor alle
		/// wijzigingen tijdens de onderbreking.
		/// </summary>
		public event CameraVeranderdDelegate CameraVeranderd;

		protected Camera() { }

		/// <summary>
		/// Kopie van de instellingen van <paramref name="Andere"/>; de bijwerking blijft onderbroken tot
		/// de afgeleide camera na het kopiëren van zijn eigen velden <see cref="ResumeUpdate"/> aanroept.
		/// </summary>
		protected Camera(Camera Andere)
		{
			SuspendUpdate();
			mRichting = Andere.mRichting;
			mHelling = Andere.mHelling;
			mRolhoek = Andere.mRolhoek;
			mZoomSchaal = Andere.mZoomSchaal;
			mBreedte = Andere.mBreedte;
			mHoogte = Andere.mHoogte;
			mModelBlok = Andere.mModelBlok;
			mModelCentrum = Andere.mModelCentrum;
			mModelStraal = Andere.mModelStraal;
			mStelselStraal = Andere.mStelselStraal;
		}

		internal abstract ReadOnlyCollection<MuisModi> OndersteundeMuisModi { get; }

		internal virtual double Richting
		{
			get { return mRichting; }
			set { mRichting = (value % 360 + 360) % 360; mIsModelviewVers = false; OnCameraVeranderd(); }
		}

		internal virtual double Helling
		{
			get { return mHelling; }
			set { mHelling = value; mIsModelviewVers = false; OnCameraVeranderd(); }
		}

		internal virtual double Rolhoek
		{
			get { return mRolhoek; }
			set { mRolhoek = value; mIsModelviewVers = false; OnCameraVeranderd(); }
		}

		/// <summary>
		/// Kijkrichting in modelcoördinaten, uit richting en helling; de rolhoek blijft.
		/// </summary>
		public DhGeRichting Kijkrichting
		{
			get
			{
				double R = mRichting * cVanDegNaarRad, H = mHelling * cVanDegNaarRad;
				return new DhGeRichting(Math.Cos(R) * Math.Cos(H), Math.Sin(R) * Math.Cos(H), -Math.Sin(H));
			}
			set
			{
				double Lengte = value.Lengte();
				if (Lengte == 0) return;
				SuspendUpdate();
				Richting = Math.Atan2(value.y, value.x) / cVanDegNaarRad;
				Helling = -Math.Asin(Math.Max(-1, Math.Min(1, value.z / Lengte))) / cVanDegNaarRad;
				ResumeUpdate();
			}
		}

		/// <summary>
		/// Zet richting, helling en rolhoek (graden) in een keer.
		/// </summary>
		public void ZetKijkrichting(double richting, double helling, double rolhoek)
		{
			SuspendUpdate();
			Richting = richting;
			Helling = helling;
			Rolhoek = rolhoek;
			ResumeUpdate();
		}

		public virtual double ZoomSchaal
		{
			get { return mZoomSchaal; }
			set { mZoomSchaal = Math.Max(value, 1e-9); mIsProjectieVers = false; OnCameraVeranderd(); }
		}

		public int Breedte
		{
			get { return mBreedte; }
			set { mBreedte = Math.Max(value, 1); mIsProjectieVers = false; OnCameraVeranderd(); }
		}

		public int Hoogte
		{
			get { return mHoogte; }
			set { mHoogte = Math.Max(value, 1); mIsProjectieVers = false; OnCameraVeranderd(); }
		}

		public Matrix4x4 ProjectieMatrix
		{
			get
			{
				if (!mIsProjectieVers) { MaakProjectieMatrix(mProjectieMatrix); mIsProjectieVers = true; }
				return mProjectieMatrix;
			}
		}

		public Matrix4x4 ModelviewMatrix
		{
			get { MaakModelviewVers(); return mModelviewMatrix; }
		}

		public Matrix3x3 RotatieMatrix
		{
			get { MaakModelviewVers(); return mRotatieMatrix; }
		}

		private void MaakModelviewVers()
		{
			if (!mIsModelviewVers) { MaakModelviewMatrix(mModelviewMatrix, mRotatieMatrix); mIsModelviewVers = true; }
		}

		protected abstract void MaakProjectieMatrix(Matrix4x4 ProjectieMatrix);
		protected abstract void MaakModelviewMatrix(Matrix4x4 ModelviewMatrix, Matrix3x3 RotatieMatrix);

		/// <summary>
		/// Zet een afstand in modelmaat om naar de maat van de modelview.
		/// </summary>
		internal abstract double SchaalNaarModelview(double Afstand);

		public abstract void ZetZichtStandaard();

		/// <summary>
		/// De afmetingen van het model zijn veranderd.
		/// </summary>
		public void OnDimensiesVeranderd(DhGeBoundingBox ModelBlok, DhGePunt ModelCentrum, double ModelStraal, double StelselStraal)
		{
			mModelBlok = ModelBlok;
			mModelCentrum = ModelCentrum;
			mModelStraal = ModelStraal;
			mStelselStraal = StelselStraal;
			mIsProjectieVers = false;
			mIsModelviewVers = false;
			OnCameraVeranderd();
		}

		/// <summary>
		/// Zoomt in het centrum: een positieve stap vergroot met (1 + stap), een negatieve verkleint met
		/// dezelfde factor, zodat heen en terug weer de oude schaal geeft.
		/// </summary>
		internal virtual void Zoom(double TeZoomen)
		{
			ZoomSchaal = TeZoomen >= 0 ? mZoomSchaal * (1 + TeZoomen) : mZoomSchaal / (1 - TeZoomen);
		}

		internal virtual void ZoomOp(double TeZoomen, int X, int Y)
		{
			Zoom(TeZoomen);
		}

		// Verschuiven, draaien en wandelen doen alleen de camera's die ze ondersteunen.
		internal virtual void Verschuif(double DeltaX, double DeltaY) { }
		internal virtual void VerschuifNaarRato(double TeVerschuivenX, double TeVerschuivenY) { }
		internal virtual void VerschuifNaarCentrum(int X, int Y) { }
		internal virtual void Draai(int DeltaX, int DeltaY, double Amplificatie) { }
		internal virtual void Wandel(double TeWandelenVoorwaarts, double TeWandelenZijwaarts, double TeWandelenOpwaarts, double Amplificatie) { }

		public void SuspendUpdate()
		{
			mOnderbrekingen++;
		}

		public void ResumeUpdate()
		{
			if (mOnderbrekingen > 0 && --mOnderbrekingen == 0 && mIsVeranderdTijdensOnderbreking)
			{
				mIsVeranderdTijdensOnderbreking = false;
				CameraVeranderd?.Invoke();
			}
		}

		protected void OnCameraVeranderd()
		{
			if (mOnderbrekingen > 0)
				mIsVeranderdTijdensOnderbreking = true;
			else
				CameraVeranderd?.Invoke();
		}
	}
}
