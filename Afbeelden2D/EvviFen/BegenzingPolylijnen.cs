using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace EvviFen
{
	/// <summary>
	/// Polygoon die de begrenzing weergeeft van een verzameling 2DModellen.
	/// Voor gebruik in de JsonPackage weergave.
	/// </summary>
	public class BegenzingPolylijnen
	{
		/// <summary>
		/// Segments shorter than this are rejected after rounding, so every serialised segment
		/// spans at least 10 whole units.
		/// </summary>
		private const double cMinSegmentLengte = 10;
		private List<DhGeLijnSegment> mSegmenten;
        /// <summary>
        /// Filled on the first Serialiseer call and never cleared; mSegmenten is only set during
        /// construction, so the cached text stays valid.
        /// </summary>
        private string mSerialisatieCache;

		#region Constructoren

		/// <summary>
		/// Construeer de modelpolygoon.
		/// </summary>
		/// <param name="Rechthoek">Rechthoek die de polygoon omsluit.</param>
		public BegenzingPolylijnen(System.Drawing.RectangleF Rechthoek)
		{
			if (Rechthoek.IsEmpty)
			{
				throw new ArgumentException("Rechthoek is leeg.");
			}

			var punten = new DhGePunten();
			punten.Add(new DhGePunt(Rechthoek.Left, Rechthoek.Bottom, 0));
			punten.Add(new DhGePunt(Rechthoek.Right, Rechthoek.Bottom, 0));
			punten.Add(new DhGePunt(Rechthoek.Right, Rechthoek.Top, 0));
			punten.Add(new DhGePunt(Rechthoek.Left, Rechthoek.Top, 0));
			var polylijn = new DhGePolygoon(punten);
			polylijn.Sluit();

			var polylijnen = new List<DhGePolylijn>() { polylijn };
			this.Maak(polylijnen);
		} // End of Constructor

		/// <summary>
		/// Construeer de modelpolygoon.
		/// </summary>
		/// <param name="Polylijn">Polylijn die de polygoon omsluit.</param>
		public BegenzingPolylijnen(DhGePolylijn Polylijn)
		{
			if (Polylijn == null)
			{
				throw new ArgumentNullException("Geen polylijn aangeleverd.");
			}

			var polylijnen = new List<DhGePolylijn>() { Polylijn };
			this.Maak(polylijnen);
		} // End of Constructor

		/// <summary>
		/// Construeer de modelpolygoon.
		/// </summary>
		/// <param name="Polylijnen">Polylijnen die de polygoon omsluit.</param>
		public BegenzingPolylijnen(IEnumerable<DhGePolylijn> Polylijnen)
		{
			if (Polylijnen == null)
			{
				throw new ArgumentNullException("Geen polylijnen aangeleverd.");
			}

			this.Maak(Polylijnen);
		} // End of Constructor

		#endregion

		#region Methodes

		private void Maak(IEnumerable<DhGePolylijn> Polylijnen)
		{
			// The tolerances are static and shared, so they are raised only for the duration of
			// compiling and restored in the finally block, even when compiling throws.
			double lOldTolerance = DhGePunt.PuntTolerantie;
			DhGePunt.PuntTolerantie = 0.05;

			double lOldAngleTolerance = DhGeRichting.HoekTolerantie;
			DhGeRichting.HoekTolerantie = 0.00001;

			try
			{
				this.Compileer(Polylijnen);
			}
			finally
			{
				DhGePunt.PuntTolerantie = lOldTolerance;
				DhGeRichting.HoekTolerantie = lOldAngleTolerance;
			}
		}

		/// <summary>
		/// Compileert polylijnen.
		/// </summary>
		/// <param name="Polylijnen">Polylijnen om te compileren.</param>
		private void Compileer(IEnumerable<DhGePolylijn> Polylijnen)
		{
			List<DhGeLijnSegment> segmenten = new List<DhGeLijnSegment>();

			// Counts finished polylines, so the wrapped error names the zero-based index of the
			// polyline that failed.
			int lPolylijn = 0;
			try
			{
				foreach (DhGePolylijn polylijn in Polylijnen)
				{
					List<DhGeLijnSegment> polylijnSegmenten = this.CompileerPolylijn(polylijn);

					segmenten.AddRange(polylijnSegmenten);

					lPolylijn++;
				}
			}
			catch (Exception e)
			{
				throw new Exception("Fout bij compileren van polylijn " + lPolylijn + " van begrenzing.", e);
			}

			// An empty sequence of polylines yields no segments and is rejected here rather than
			// producing an empty "segmenten" array.
			if (segmenten.Count == 0)
			{
				throw new Exception("Geen polylijnen aangeleverd.");
			}

			this.mSegmenten = segmenten;
		} // End of method Compileer

		private List<DhGeLijnSegment> CompileerPolylijn(DhGePolylijn Polylijn)
		{
			if (Polylijn == null)
			{
				throw new ArgumentNullException("Geen polylijn aangeleverd.");
			}

			if (Polylijn.Count == 0)
			{
				throw new ArgumentException("Polylijn heeft geen segmenten.");
			}

			// Checked with the raised tolerance of 0.05 set by Maak, so only nearly flat input
			// passes.
			if (Polylijn.BoundingBox.Diepte > DhGePunt.PuntTolerantie)
			{
				throw new ArgumentException("Polylijn is niet horizontaal.");
			}

			if (Polylijn.BevatBoogSegmenten())
			{
				throw new ArgumentException("Polylijn bevat boogsegmenten.");
			}

			// Kopieer polylijn
			Polylijn = Polylijn.Copy() as DhGePolylijn;

			// Maak polylijn optimaal
			Polylijn.Opschonen();

			// Rond de polylijnpunten af (het is toch een parallelwereld en pixelnauwkeurigheid is meer dan veilig)
			foreach (DhGePunt lPunt in Polylijn.PolylijnPunten)
			{
				// Rounding to whole units lets Serialiseer write F0 values without losing
				// anything; 12.5 becomes 13 and -12.5 becomes -13.
				lPunt.x = Math.Round(lPunt.x, 0, MidpointRounding.AwayFromZero);
				lPunt.y = Math.Round(lPunt.y, 0, MidpointRounding.AwayFromZero);
				lPunt.z = 0;
			}

			List<DhGeLijnSegment> segmenten = new List<DhGeLijnSegment>();

			// Voeg segmenten toe
			foreach (DhGeSegment segment in Polylijn.Segmenten)
			{
				if (!(segment is DhGeLijnSegment))
				{
					throw new ArgumentException("Polylijn bevat boogsegmenten.");
				}

				// Measured after rounding, so a segment of 9.6 that rounds to 10 passes, while one
				// that rounds to 9 fails.
				if (segment.Lengte() < cMinSegmentLengte)
				{
					throw new ArgumentException("Polylijn bevat te korte segmenten.");
				}

				// Draai segment om zodat het in een vast volgorde zit (rechts, of als het verticaal is, boven)
				if (segment.BeginPunt.x > segment.EindPunt.x || (segment.BeginPunt.x == segment.EindPunt.x && segment.BeginPunt.y > segment.EindPunt.y))
				{
					// Normalises direction so the same edge is always written from the lower x
					// (or, at equal x, the lower y) end, e.g. (30,5)-(10,5) becomes (10,5)-(30,5).
					segment.DraaiOm();
				}

				segmenten.Add(segment as DhGeLijnSegment);
			}

			return segmenten;
		} // End of method CompileerPolylijn

		public string Serialiseer()
		{
			if (mSegmenten == null)
			{
				throw new InvalidOperationException("Lijnstukken zijn niet gecompileerd.");
			}

			if (mSerialisatieCache == null)
			{
				StringBuilder lSegments = new StringBuilder();
				lSegments.Append("\"segmenten\":[");

				foreach (DhGeLijnSegment lijnSegment in mSegmenten)
				{
					lSegments.AppendFormat(NumberFormatInfo.InvariantInfo, "[{0:F0},{1:F0},{2:F0},{3:F0}],"
						, lijnSegment.BeginPunt.x, lijnSegment.BeginPunt.y
						, lijnSegment.EindPunt.x, lijnSegment.EindPunt.y);
				}

				// Drops the trailing comma after the last segment; at least one segment always
				// exists because Compileer rejects an empty result.
				lSegments.Remove(lSegments.Length - 1, 1);
				lSegments.Append(']');

				int versie = 1;
				// Doubled braces are literal braces in string.Format, giving
				// {"wat":"begrenzingpolylijnen","versie":1,"segmenten":[[x1,y1,x2,y2],...]}.
				string lResultaat = string.Format(
						 "{{\"wat\":\"begrenzingpolylijnen\",\"versie\":{0},{1}}}"
						, versie
						, lSegments.ToString());

				mSerialisatieCache = lResultaat;
			}

			return mSerialisatieCache;
		} // End of method Serialiseer
		#endregion Methodes
	} // End of class BegenzingPolylijnen
} // End of Namespace
