using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhGeometrieBewerkingen
{
	public partial class DhGeSnede
	{
		#region MaakSnedeAanzicht

		/// <summary>
		/// Een onderdeel van een aanzicht: cad-code, element, zijn omtrek en materiaal, en de segmenten van die omtrek.
		/// </summary>
		private class ElementPolyline<TCode, TElement, TPolylijn, TId>
		{
			public TCode code;
			public TElement element;
			public TPolylijn polylijn;
			public TId id;
			public List<Tuple<TCode, DhGeSegment, TId>> segments;

			public ElementPolyline(TCode code, TElement element, TPolylijn polylijn, TId id)
			{
				this.code = code;
				this.element = element;
				this.polylijn = polylijn;
				this.id = id;
			}
		}

		private partial class SectionContext
		{
			/// <summary>
			/// Diepte langs x: kleiner is dichter bij de kijker.
			/// </summary>
			public double ScaleXByViewDirection(DhGePunt punt)
			{
				return punt.x * plaatsingsGegevens.LokaleKijkrichting.x;
			}

			public double ScaleYByViewDirection(DhGePunt punt)
			{
				return punt.y * plaatsingsGegevens.LokaleKijkrichting.y;
			}

			public bool IsShown(Tuple<string, DhGeElement> onderdeel)
			{
				return MoetGetoondWorden(onderdeel.Item2, schaalsetIndex);
			}

			/// <summary>
			/// De segmenten van de omtrek die in de kijkrichting een hoogte beslaan; segmenten die
			/// op hun kant gezien worden vallen weg.
			/// </summary>
			public ElementPolyline<string, DhGeElement, DhGePolylijn, DhGeObjectId> BuildSegments(ElementPolyline<string, DhGeElement, DhGePolylijn, DhGeObjectId> bron)
			{
				bron.segments = bron.polylijn
					.Where(segment => Math.Abs(hoogte(segment.BeginPunt) - hoogte(segment.EindPunt)) >= DhGePunt.PuntTolerantie)
					.Select(segment => Tuple.Create(bron.code, segment, bron.id))
					.ToList();
				return bron;
			}

			/// <summary>
			/// Elk segment als verticaal vlak van de referentiehoogte tot de elementhoogte van zijn element.
			/// </summary>
			public IEnumerable<Tuple<string, DhGeElement>> ToElements(ElementPolyline<string, DhGeElement, DhGePolylijn, DhGeObjectId> bron)
			{
				DhGeHoogteInfo hoogteInfo = bron.element.HoogteInfo ?? new DhGeHoogteInfo();
				DhGePunt onder = new DhGePunt(0, 0, hoogteInfo.ReferentieHoogte);
				DhGePunt boven = new DhGePunt(0, 0, hoogteInfo.ReferentieHoogte + hoogteInfo.ElementHoogte);
				foreach (var segment in bron.segments)
				{
					DhGePolygoon vlak = new DhGePolygoon(new[] { segment.Item2.BeginPunt + onder, segment.Item2.BeginPunt + boven, segment.Item2.EindPunt + boven, segment.Item2.EindPunt + onder });
					yield return Tuple.Create(segment.Item1, (DhGeElement)new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), vlak))
					{
						StijlObjectId = bron.element.StijlObjectId,
						AfbeeldInfo = new DhGeAfbeeldInfo { Kijkwijze = plaatsingsGegevens.SnijdtSnedeVlak ? KijkwijzeType.Snede : KijkwijzeType.Aanzicht },
						AfbeeldenIn2D = true,
						MateriaalId = segment.Item3,
						SchaalSet = new DhGeSchaalSet(true)
					});
				}
			}

			/// <summary>
			/// Voeg de zichtbare delen van segment toe; wat segment verbergt gaat uit lijst.
			/// </summary>
			public List<Tuple<string, DhGeSegment, DhGeObjectId>> AccumulateVisibleSegments(List<Tuple<string, DhGeSegment, DhGeObjectId>> lijst, Tuple<string, DhGeSegment, DhGeObjectId> segment)
			{
				lijst.AddRange(Zichtbaar(segment, lijst, hoogte, diepte, plaatsingsGegevens.LokaleKijkrichting));
				return lijst;
			}
		}
		#endregion
	}
}
