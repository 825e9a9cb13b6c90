using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhGeometrieBewerkingen
{
	/// <summary>
	/// Met DhGeSnede lijnen (meestal in een tekening) snijden door een object (een <see cref="DhGe2DElement"/>),
	/// waarbij we de snede in het 2D-vlak krijgen.
	/// </summary>
	/// <example>
	///	Een snede door een dak. Het is alsof we van het dak een deel afzagen, en we krijgen dan de lijnen die het snedevlak
	/// aanraken. We krijgen dus lijnen van boven- en onderkant van het dak, maar doorsneden van nokken of kilkepers in het vlak
	/// worden dus niet gegeven. (Zie <see cref="GeefProjectie"/> indien we nokken, kilkepers e.d. wel willen hebben.)
	/// </example>
	public partial class DhGeSnede
	{
		#region MaakSnedeAanzicht

		private partial class SectionContext
		{
			public PlaatsingsGegevens plaatsingsGegevens;
			public int schaalsetIndex;
			public Func<DhGePunt, double> hoogte;
			public Func<DhGePunt, double> diepte;
			public List<Tuple<string, DhGeSegment, DhGeObjectId>> result;
		}

		private static SnedeAanzicht MaakSnedeAanzicht(string code, List<Tuple<string, DhGeElement>> onderdelen,
								PlaatsingsGegevens plaatsingsGegevens, int schaalsetIndex, Guid defaultVlakStijl, string defaultCadCode)
		{
			var me = new SectionContext
			{
				plaatsingsGegevens = plaatsingsGegevens,
				schaalsetIndex = schaalsetIndex
			};

			double puntTol = DhGePunt.PuntTolerantie;
			double hoekTol = DhGeRichting.HoekTolerantie;

			// Als de kijkrichting de z-as volgt, dan hebben we een horizontale snede
			if (Math.Abs(((DhGePunt)me.plaatsingsGegevens.LokaleKijkrichting).z) > puntTol)
			{
				// A nonzero z in the viewing direction means a horizontal cut, which is handled
				// separately using the cut plane.
				return MaakSnedeAanzichtLoodrecht(code, onderdelen, me.plaatsingsGegevens.SnijdtSnedeVlak, defaultVlakStijl, hoekTol, defaultCadCode);
			}

			// De hoogtecoordinaat kunnen we bepalen aan de hand van de kijkrichting, om constructies te kunnen plaatsen
			// op de andere coördinaten binnen het snedevlak, moeten we deze in voor de hoogte gebruikte coordinaat opnemen
			if (Math.Abs(((DhGePunt)me.plaatsingsGegevens.LokaleKijkrichting).x) > puntTol)
			{
				// The viewing direction picks the axes. If it has an x part, height comes from y
				// and depth from x scaled by the view. An x part takes precedence over a y part.
				me.hoogte = p => p.y;
				me.diepte = me.ScaleXByViewDirection;
			}
			else if (Math.Abs(((DhGePunt)me.plaatsingsGegevens.LokaleKijkrichting).y) > puntTol)
			{
				me.hoogte = p => p.x;
				me.diepte = me.ScaleYByViewDirection;
			}
			else
			{
				// A viewing direction with no x, y or z part beyond the point tolerance is not
				// supported.
				throw new NotImplementedException();
			}

			var alleSegmentLijsten = onderdelen.Where(tuple => tuple.Item2 is DhGe2DElement)
					.Where(tuple => me.IsShown(tuple))
					.Select(tuple => new ElementPolyline<string, DhGeElement, DhGePolylijn, DhGeObjectId>(tuple.Item1, tuple.Item2,
										(tuple.Item2 as DhGe2DElement).Oppervlak.BasisVlak.TransformeerNaarGlobaal((tuple.Item2 as DhGe2DElement).Oppervlak.Buitenkant.Copy() as DhGePolylijn),
										tuple.Item2.MateriaalId))
					.Concat(onderdelen.Where(tuple => tuple.Item2 is DhGe1DElement)
									  .Select(tuple => new ElementPolyline<string, DhGeElement, DhGePolylijn, DhGeObjectId>(tuple.Item1, tuple.Item2,
										(tuple.Item2 as DhGe1DElement).Polylijn, tuple.Item2.MateriaalId)))
					.ToList()
					.Select(x => me.BuildSegments(x))
					.ToList();

			// If any part has a nonzero element height or reference height, the segments are
			// turned into height elements, and both the visibility pass and the merging are
			// skipped.
			if (onderdelen.Any(tuple => tuple.Item2.HoogteInfo != null && (tuple.Item2.HoogteInfo.ElementHoogte != 0 || tuple.Item2.HoogteInfo.ReferentieHoogte != 0.0)))
			{
				var hoogteElementen = alleSegmentLijsten.SelectMany(os => me.ToElements(os)).ToList();
				return new SnedeAanzicht(code, hoogteElementen);
			}
			var alleDelen = alleSegmentLijsten.SelectMany(os => os.segments).ToList();
			me.result = alleDelen.Aggregate(new List<Tuple<string, DhGeSegment, DhGeObjectId>>(), (lijst, s) => me.AccumulateVisibleSegments(lijst, s));
			if (me.result.Count > 1)
			{
				double puntLimiet = DhGePunt.PuntTolerantie;
				// The merge pass uses looser global tolerances (point 0.01, angle 0.001) so that
				// segments with a slight shift or angle still join. These are static values shared
				// by all geometry code until they are restored after the loop.
				DhGePunt.PuntTolerantie = 0.01;
				while (true)
				{
					// This is set on every pass, but it only needs to hold while the pairs are
					// compared. The original angle tolerance is restored only after the loop ends.
					DhGeRichting.HoekTolerantie = 0.001;

					// Maak de overlap tussen zowel punt als richting wat minder strikt in de eerste berekening, zo kunnen we
					// segmenten samenvoegen die nog een kleine hoek of verplaatsing ten opzichte van elkaar hebben.
					// Na het samenvoegen worden de toleranties weer teruggezet.
					var overlappendeSegmenten = (from i in Enumerable.Range(0, me.result.Count)
												 from j in Enumerable.Range(i + 1, me.result.Count - (i + 1))
												 let a = me.result[i]
												 let b = me.result[j]
												 let aRecht = new DhGeLijnSegment(a.Item2.BeginPunt, a.Item2.EindPunt)
												 let bRecht = new DhGeLijnSegment(b.Item2.BeginPunt, b.Item2.EindPunt)
												 where !ReferenceEquals(a, b) && a.Item1 == b.Item1 &&
													   (a.Item2.BeginPunt.Equals(b.Item2.EindPunt) || a.Item2.EindPunt.Equals(b.Item2.BeginPunt)) &&
													   Normaliseer(aRecht.GeefStartRichting()).Equals(Normaliseer(bRecht.GeefStartRichting())) &&
													   a.Item3.Equals(b.Item3)
												 select new { a, b })
												.ToList();
					if (!overlappendeSegmenten.Any())
					{
						break;
					}
					// Only one pair is merged per pass, because merging changes the list and so
					// the candidate pairs. The pairs are then searched again. Each merge shrinks
					// the list by one, so the loop ends.
					var samen = overlappendeSegmenten.First();
					me.result.Remove(samen.a);
					me.result.Remove(samen.b);
					// The merged segment is a straight line from the free start point to the free
					// end point. For example, b from (0,0) to (1,0) and a from (1,0) to (3,0)
					// become one segment from (0,0) to (3,0). Any curvature of the original
					// segments is lost.
					if (samen.a.Item2.BeginPunt.Equals(samen.b.Item2.EindPunt))
					{
						me.result.Add(Tuple.Create(samen.a.Item1, (DhGeSegment)new DhGeLijnSegment(samen.b.Item2.BeginPunt, samen.a.Item2.EindPunt), samen.a.Item3));
					}
					else
					{
						me.result.Add(Tuple.Create(samen.a.Item1, (DhGeSegment)new DhGeLijnSegment(samen.a.Item2.BeginPunt, samen.b.Item2.EindPunt), samen.a.Item3));
					}
				}
				// This restores the caller's tolerances. If anything above throws, the loosened
				// values stay in effect.
				DhGePunt.PuntTolerantie = puntLimiet;
				DhGeRichting.HoekTolerantie = hoekTol;
			}
			return new SnedeAanzicht(code, me.result);
		}
		#endregion
	}
}
