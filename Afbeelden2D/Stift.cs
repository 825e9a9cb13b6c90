/*
 * Provides a pooled GDI+ pen. The Attributen constructors that take a thickness convert it from
 * millimetres to pixels, using the screen DPI read once in the static constructor, with a minimum
 * of one pixel. Vul builds the pen. It either converts a custom model-unit pattern into stored
 * dash values, or applies a standard pattern from Lijn2D.GeefDashes. GeefPen rescales a stored
 * custom pattern to the current viewport scale on every call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using EvviFen;

namespace Afbeelden2D
{
	[System.Diagnostics.DebuggerDisplay("Stift, Kleur={GDIPen.Color}, Dikte={mAttributen.Value.Dikte}, Lijntype={mAttributen.Value.Lijntype}, Teller={Teller}")]
	internal class Stift : Tekengerei<Stift.Attributen>
	{
		const float cMmPerInch = 25.4F;
		static readonly float mPixelsPerMm;
		const float cMinDikte = 1F;

		public struct Attributen
		{
			public Color Kleur;
			public float Dikte;
			public DashStyle Lijntype;
			public double[] Lijnpatroon;
			public Attributen(Color Kleur, float Dikte, DashStyle Lijntype)
			{
				this.Kleur = Kleur;
				// Example at 96 dpi: 0.25 mm × 3.78 ≈ 0.94 pixels, raised to 1. Custom is turned
				// into Solid because this constructor carries no pattern.
				this.Dikte = Math.Max(Dikte * mPixelsPerMm, cMinDikte);
				this.Lijntype = Lijntype == DashStyle.Custom ? DashStyle.Solid : Lijntype;
				this.Lijnpatroon = null;
			}
			public Attributen(Color Kleur, float Dikte) : this(Kleur, Dikte, DashStyle.Solid) { }
			/// <summary>
			/// Here Dikte is set to 1 pixel directly, without millimetre conversion.
			/// </summary>
			public Attributen(Color Kleur)
			{
				this.Kleur = Kleur;
				this.Dikte = 1F;
				this.Lijntype = DashStyle.Solid;
				this.Lijnpatroon = null;
			}
			public Attributen(Color Kleur, float Dikte, double[] Lijnpatroon)
			{
				this.Kleur = Kleur;
				this.Dikte = Math.Max(Dikte * mPixelsPerMm, cMinDikte);
				this.Lijntype = DashStyle.Custom;
				this.Lijnpatroon = Lijnpatroon;
			}
		}

		#region Members

		private Pen mGDIPen;
		public Pen GDIPen { get { return mGDIPen; } }

		private float[] mLijnpatroonDashPattern = null;
		private float mLijnpatroonDashOffset;

		#endregion

		#region Constructors and Destructors

		public Stift() { }


		static Stift()
		{
			mPixelsPerMm = 3.7795275591F;//96 dpi
			// Reads the DPI of the screen through a Graphics for window handle zero; 96 dpi gives
			// 96 / 25.4 ≈ 3.78 pixels per mm.
			using (Graphics lGraph = Graphics.FromHwnd(System.IntPtr.Zero))
				mPixelsPerMm = lGraph.DpiX / cMmPerInch;
		}

		#endregion

		#region Tekengerei Members

		public override void Dispose()
		{
			if (mGDIPen != null)
			{
				mGDIPen.Dispose();
				mGDIPen = null;
			}
		}

		public override void Vul(Stift.Attributen Attributen)
		{
			mAttributen = Attributen;

			mGDIPen = new System.Drawing.Pen(Attributen.Kleur, Attributen.Dikte);
			if (Attributen.Lijntype == System.Drawing.Drawing2D.DashStyle.Custom)
			{
				Lijn2D.ConverteerLijnpatroon(Attributen.Lijnpatroon, out mLijnpatroonDashPattern, out mLijnpatroonDashOffset);
			}
			else
			{
				// When GeefDashes returns null the pen keeps its default solid dash style.
				float[] lLijntypes = Lijn2D.GeefDashes(Attributen.Lijntype, null, Lijn2D.LijntypeMedium.Scherm, mPixelsPerMm / Attributen.Dikte);
				if (lLijntypes != null)
					mGDIPen.DashPattern = lLijntypes;
			}
		}

		public override bool Match(Stift.Attributen Attributen)
		{
			if (mAttributen.HasValue)
			{
				Stift.Attributen lAttributen = mAttributen.Value;
				if (lAttributen.Kleur.ToArgb() != Attributen.Kleur.ToArgb() ||
					lAttributen.Dikte != Attributen.Dikte || lAttributen.Lijntype != Attributen.Lijntype)
					return false;
				// Patterns only matter for Custom; the other constructors leave Lijnpatroon null.
				if (lAttributen.Lijntype != DashStyle.Custom) return true;

				// Patterns are compared element by element, not by reference.
				if (lAttributen.Lijnpatroon.Length != Attributen.Lijnpatroon.Length) return false;
				for (int i = 0; i < lAttributen.Lijnpatroon.Length; ++i)
					if (lAttributen.Lijnpatroon[i] != Attributen.Lijnpatroon[i]) return false;
				return true;
			}
			else
				return false;
		}

		#endregion

		/// <summary>
		/// Same as the overload below, discarding the pattern length.
		/// </summary>
		public System.Drawing.Pen GeefPen(double SchaalFactorVanModelNaarViewport)
		{
			float lImplicietePatroonSomLengte;
			return GeefPen(SchaalFactorVanModelNaarViewport, out lImplicietePatroonSomLengte);
		}

		/// <summary>
		/// DashPatternLengte is -1 without a custom pattern or pen; otherwise it is the summed
		/// pattern length in viewport units. GDI+ dash values are multiples of pen width, hence the
		/// division. Example: entry 2 at scale 3 gives 6 units, and with width 2 the dash value is
		/// 3.
		/// </summary>
		public System.Drawing.Pen GeefPen(double SchaalFactorVanModelNaarViewport, out float DashPatternLengte)
		{
			DashPatternLengte = -1f;
			if (mGDIPen == null) return null;
			if (mLijnpatroonDashPattern != null)
			{
				DashPatternLengte = 0f;
				float lBreedte = mGDIPen.Width;
				//Dash Offset en DashPattern aanpassen voor Scale
				float[] lPattern = new float[mLijnpatroonDashPattern.Length];
				// Works on a copy so the stored model-unit pattern is never overwritten by scaled
				// values.
				Array.Copy(mLijnpatroonDashPattern, lPattern, lPattern.Length);

				for (int i = 0; i < lPattern.Length; i++)
				{
					float lWaarde = (float)(lPattern[i] * SchaalFactorVanModelNaarViewport);
					DashPatternLengte += lWaarde;
					lPattern[i] = lWaarde / lBreedte;
				}
				float lOffset = (float)(mLijnpatroonDashOffset * SchaalFactorVanModelNaarViewport / lBreedte);
				// The pen object is shared by every user of this Stift, so the scale of the latest
				// call is the one in effect.
				mGDIPen.DashPattern = lPattern;
				mGDIPen.DashOffset = lOffset;
			}
			return mGDIPen;
		}
	}
}
