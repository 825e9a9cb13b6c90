using System;
using System.Drawing.Drawing2D;
using DhGeometrie;

namespace EvviFen
{
	/// <summary>
	/// Routines ten behoeve van lijntypen.
	/// </summary>
	internal static class Lijn2D
	{
		public enum LijntypeMedium
		{
			Doc = 0,
			Scherm,
			Oblero
		} // End of enumeration LijntypeMedium

		private const float cDash = 0.8f;
		private const float cLongDash = 6.3f;
		private const float cDot = 0.3f;
		private const float cTightDot = 0.1f;
		private const float cSpace = 0.7f;

		/// <summary>
		/// Conversie lijnpatroon naar dash en dash-offset voor
		/// GDI+ (in eenheden in document).
		/// zie https://docs.microsoft.com/en-us/dotnet/api/system.drawing.pen.dashpattern?view=netcore-3.1.
		/// </summary>
		/// <param name="Lijnpatroon">Kennelijk [l1, g1, l2, g2, ...], gT. Ca 500, 300</param>
		/// <param name="GDIDashPattern">[g1, l1, g2, l2, ...], gT. Ca 300, 500</param>
		/// <param name="GDIDashOffset">Offset in eenheid document</param>
		/// <returns>True indien geconverteerd kon worden</returns>
		public static bool ConverteerLijnpatroon(double[] Lijnpatroon, out float[] GDIDashPattern, out float GDIDashOffset)
		{
			GDIDashPattern = null;
			GDIDashOffset = 0;

			// Both converters need a non-empty pattern of dash and gap pairs; an odd length is
			// refused.
			if (Lijnpatroon == null || Lijnpatroon.Length < 2 || Lijnpatroon.Length % 2 == 1)
			{
				return false;
			}

			bool lNegatiefStart = Math.Sign(Lijnpatroon[0]) == -1;
			float lTotaleLengte = 0;
			const double cMinWaarde = 0.01;
			GDIDashPattern = new float[Lijnpatroon.Length];
			for (int i = 0; i < Lijnpatroon.Length; i++)
			{
				// Signs only mark where the pattern starts; each value is made positive with a
				// floor of 0.01, because GDI+ does not allow dash lengths of zero.
				float lWaarde = (float)Math.Max(Math.Abs(Lijnpatroon[i]), cMinWaarde);
				// When the first value is negative it is moved to the end, so [-3,5] becomes
				// [5,3].
				int lIndex = lNegatiefStart ? (i == 0 ? GDIDashPattern.Length - 1 : i - 1) : i;
				GDIDashPattern[lIndex] = lWaarde;
				lTotaleLengte += lWaarde;
			}

			if (lNegatiefStart)
			{
				// With the offset at the total minus the moved value, the pattern starts at that
				// value; e.g. [-3,5] gives [5,3] with offset 5, starting on the 3.
				GDIDashOffset = lTotaleLengte - GDIDashPattern[GDIDashPattern.Length - 1];
			}

			return true;
		}

		/// <summary>
		/// Conversie lijnpatroon naar HTML5 SVG dashed pattern
		/// </summary>
		/// <param name="Lijnpatroon">Kennelijk [l1, g1, l2, g2, ...], gT. Ca 500, 300</param>
		/// <param name="SVGDashArray">Uitvoer [l1, g1, l2, g2, ...], gT. Ca 500, 300, ivm decode SVG javascript</param>
		/// <returns>True indien geconverteerd kon worden</returns>
		public static bool ConverteerLijnpatroon(double[] Lijnpatroon, out float[] SVGDashArray)
		{
			SVGDashArray = null;

			if (Lijnpatroon == null || Lijnpatroon.Length < 2 || Lijnpatroon.Length % 2 == 1)
			{
				return false;
			}

			bool lNegatiefStart = Math.Sign(Lijnpatroon[0]) == -1;
			int lReeksLengte = Lijnpatroon.Length;
			if (lNegatiefStart)
			{
				// Tovenaarstruukje nodig met jscript.
				// Het wordt langer omdat er een laag startstuk moet komen.
				lReeksLengte += 2;
			}

			const double cMinWaarde = 0.01;
			SVGDashArray = new float[lReeksLengte];
			for (int i = 0; i < Lijnpatroon.Length; i++)
			{
				double lWaarde = Math.Max(Math.Abs(Lijnpatroon[i]), cMinWaarde);
				int lIndex = lNegatiefStart ? (i + 1) : i;
				SVGDashArray[lIndex] = (float)lWaarde;
			}

			return true;
		}

		/// <summary>
		/// Geeft de gewenste dash, dot verhoudingen in eenheid van het document.
		/// </summary>
		/// <param name="Lijntype">weergavetype lijn</param>
		/// <returns>Verhoudingslijst.</returns>
		public static float[] GeefDashes(DashStyle Lijntype, float[] EigenDashes, LijntypeMedium Medium, float Factor)
		{
			// Solid, or Custom without its own dashes, means no pattern and the caller draws a
			// solid line.
			if (Lijntype == DashStyle.Solid || (Lijntype == DashStyle.Custom && EigenDashes == null))
			{
				return null;
			}

			float lDot = Medium == LijntypeMedium.Oblero ? cTightDot : cDot;

			float[] lDashes = null;

			switch (Lijntype)
			{
				case DashStyle.Dash:
					{
						lDashes = new float[2] {
							cDash,
							cSpace
						};
					}
					break;
				case DashStyle.Dot:
					{
						lDashes = new float[2] {
							lDot,
							cSpace
						};
					}
					break;
				case DashStyle.DashDot:
					{
						lDashes = new float[4] {
							cLongDash,
							cSpace,
							lDot,
							cSpace
						};
					}
					break;
				case DashStyle.DashDotDot:
					{
						lDashes = new float[6] {
							cLongDash,
							cSpace,
							lDot,
							cSpace,
							lDot,
							cSpace
						};
					}
					break;
				case DashStyle.Custom:
					{
						// The caller's array is scaled in place below, so the caller sees its
						// EigenDashes changed.
						lDashes = EigenDashes;
					}
					break;
			} // End of switch statement DashStyle

			for (int i = 0; i < lDashes.Length; i++)
			{
				// Vergroot of verklein weergave van stippellijn in documenten bij scherm
				float lDash = lDashes[i] * Factor;

				if (Medium == LijntypeMedium.Scherm)
				{
					// De lijntypen worden in HTML meteen geraken onzichtbaar bij weergave over honderden regelpixels.
					//  [0.8000000, 0.7000000] -> [1, 1]
					//  [6.3000000, 0.7000000, 0.3000000, 0.7000000] -> [6, 1, 1, 1]
					//  [6.3000000, 0.7000000, 0.3000000, 0.7000000, 0.3000000, 0.7000000] -> [6, 1, 1, 1, 1, 1]
					lDash = (float)Math.Max(Math.Round(lDash, 0, MidpointRounding.AwayFromZero), 1);
				}

				lDashes[i] = lDash;
			}

			return lDashes;
		} // End of GeefDashes

	} // End of class Lijn2D
} // End of namespace
