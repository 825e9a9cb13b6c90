/*
 * Draws a text string at a model point, scaled so its height matches a model height, rotated, and
 * optionally on a background colour. Overlap tests use the outline points given at construction.
 * It holds pooled Kwast and Lettertype tools and keeps their usage counters balanced: the
 * constructor and the setters register, and Dispose unregisters once. The measured text size is
 * cached on the first draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DhDocument;
using DhGeometrie;
using EvviFen;

namespace Afbeelden2D
{
	internal class TekstAfbeelding : ITekenAfbeelding, IOverlaptAfbeelding, IDisposable
	{
		private Kwast mKwastGeselecteerd;
		internal Kwast KwastGeselecteerd
		{
			get
			{
				return mKwastGeselecteerd;
			}
			set
			{
				// Releasing the old brush before registering the new one keeps the counter
				// balanced; assigning the same brush again nets zero.
				if (mKwastGeselecteerd != null) mKwastGeselecteerd.Afmelden();
				mKwastGeselecteerd = value;
				if (mKwastGeselecteerd != null) mKwastGeselecteerd.Aanmelden();
			}
		}

		private Kwast mKwastOngeselecteerd;
		internal Kwast KwastOngeselecteerd
		{
			get
			{
				return mKwastOngeselecteerd;
			}
			set
			{
				// Same counter bookkeeping as the selected brush.
				if (mKwastOngeselecteerd != null) mKwastOngeselecteerd.Afmelden();
				mKwastOngeselecteerd = value;
				if (mKwastOngeselecteerd != null) mKwastOngeselecteerd.Aanmelden();
			}
		}

		private DhGeometrie.DhGePunt[] mPunten;
		private DhGeometrie.DhGeBoundingBox mRechthoek;
		private string mTekst;
		private Lettertype mLettertype;
		private DhGeometrie.DhGePunt mOorsprong;
		private float mRotatieHoek;
		private float mHoogte = 1f;
		private Color? mAchtergrondKleur;
		/// <summary>
		/// Size of the text at the font's own size, filled lazily in Teken and reused afterwards.
		/// </summary>
		private SizeF? mAfmetingenCache;
		protected bool mIsDisposed = false;

		public TekstAfbeelding(string Tekst, DhGeometrie.DhGePunten OmtrekPunten, Lettertype Lettertype,
			DhGeometrie.DhGePunt Oorsprong, float Hoogte, float RotatieHoek, Color? AchtergrondKleur)
		{
			mTekst = Tekst;
			mLettertype = Lettertype;
			mLettertype.Aanmelden();
			mOorsprong = Oorsprong;
			mHoogte = Hoogte;
			mRotatieHoek = RotatieHoek;
			mAchtergrondKleur = AchtergrondKleur;

			// The outline is copied into an array and its bounding box is built point by point for
			// the quick test in Overlapt.
			mPunten = new DhGeometrie.DhGePunt[OmtrekPunten.Count];
			OmtrekPunten.CopyTo(mPunten, 0);

			mRechthoek = new DhGeometrie.DhGeBoundingBox();
			for (int i = 0; i < OmtrekPunten.Count; ++i)
				mRechthoek.Verenig(OmtrekPunten[i]);
		}

		#region IDisposable Members

		public bool IsDisposed
		{
			get
			{
				return mIsDisposed;
			}
		}

		public void Dispose()
		{
			// The flag keeps a repeated Dispose from decrementing the counters twice.
			if (!mIsDisposed)
			{
				if (mKwastGeselecteerd != null) mKwastGeselecteerd.Afmelden();
				if (mKwastOngeselecteerd != null) mKwastOngeselecteerd.Afmelden();
				mLettertype.Afmelden();
				mIsDisposed = true;
			}
		}

		#endregion

		#region ITekenAfbeelding Members

		private SolidBrush GeefBrush(bool IsGeselecteerd)
		{
			// Yields null when no brush is set for the requested state.
			return IsGeselecteerd ? (mKwastGeselecteerd != null ? mKwastGeselecteerd.GDIBrush : null) : (mKwastOngeselecteerd != null ? mKwastOngeselecteerd.GDIBrush : null);
		}

		public void Teken(Graphics Graph, DhGeometrie.DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd)
		{
			if (!mAfmetingenCache.HasValue)
			{
				StringFormat lFormaat = StringFormat.GenericTypographic;
				// Trailing blanks are measured too; empty text is measured as one space so the
				// height is nonzero.
				lFormaat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				mAfmetingenCache = Graph.MeasureString(string.IsNullOrEmpty(mTekst) ? " " : mTekst,
					mLettertype.GDIFont, int.MaxValue, lFormaat);
			}

			// Example: model height 2.5 at scale 2 gives 5 pixels; below 3 pixels nothing is
			// drawn.
			double lHoogte = mHoogte * VanModelNaarViewport.BepaalSchaal();
			if (lHoogte < 3D)
				return; //Niet te klein

			// Ratio of wanted pixel height to measured height, e.g. 5 / 20 = 0.25; above 4000
			// nothing is drawn.
			float lFactor = (float)(lHoogte / mAfmetingenCache.Value.Height);
			if (lFactor > 4000f)
				return; //Niet te groot

			DhGeometrie.DhGePunt lOorsprong = new DhGeometrie.DhGePunt(mOorsprong);
			VanModelNaarViewport.Transformeer(lOorsprong);

			System.Drawing.PointF lOrigin = new System.Drawing.PointF((float)lOorsprong.x, (float)lOorsprong.y);
			Matrix lVorigeMatrix = Graph.Transform;
			// GDI+ prepends each call, so points are rotated first, then scaled, then moved to the
			// origin; rotation turns around the text origin.
			Graph.TranslateTransform(lOrigin.X, lOrigin.Y);
			Graph.ScaleTransform(lFactor, lFactor);
			Graph.RotateTransform(mRotatieHoek);
			if (mAchtergrondKleur.HasValue)
			{
				// The background fills the measured rectangle in transformed space, so it scales
				// and rotates with the text.
				Graph.SetClip(new RectangleF(new PointF(0, 0), mAfmetingenCache.Value));
				Graph.Clear(mAchtergrondKleur.Value);
				Graph.ResetClip();
			}
			try
			{
				Graph.DrawString(mTekst, mLettertype.GDIFont, GeefBrush(IsGeselecteerd), new System.Drawing.PointF(0f, 0f)
					, StringFormat.GenericTypographic);
			}
			finally
			{
				// Restores the caller's transform even if DrawString throws.
				Graph.Transform = lVorigeMatrix;
			}
		}

		#endregion

		#region IOverlaptAfbeelding Members

		public virtual bool Overlapt(DhGeBoundingBox Rechthoek)
		{
			// A box miss rejects at once and a positive BoxIn test accepts at once; only other
			// cases reach the edge tests.
			if (!mRechthoek.Overlapt(Rechthoek)) return false;
			if (Rechthoek.BoxIn(mRechthoek)) return true;

			double lXMax = Rechthoek.XMax;
			double lXMin = Rechthoek.XMin;
			double lYMax = Rechthoek.YMax;
			double lYMin = Rechthoek.YMin;

			// Tests edges between consecutive points; an edge from the last point back to the
			// first is tested only if the outline repeats its first point.
			for (int i = 0; i < mPunten.Length - 1; ++i)
			{
				DhGePunt lBegin = mPunten[i];
				DhGePunt lEind = mPunten[i + 1];

				if (PadAfbeelding.InRechthoek(lBegin.x, lBegin.y,
					lEind.x - lBegin.x, lEind.y - lBegin.y,
					lXMin, lXMax, lYMin, lYMax))
					return true;
			}

			//Volledig in een veld, mag bijvoorbeeld alleen gebeuren voor buitenste polylijn
			return VullingAfbeelding.WindingGetal(Rechthoek.LinksBovenVoor, mPunten) != 0;
		}

		#endregion
	}
}
