/*
 * Detects two surface placements with the same code and reference height whose outer boundaries
 * share edges, and records those shared segments. Detecteer filters on slope and height info and
 * requires each placement to resolve bevelling on at least one of its two edge kinds. It then
 * trims each boundary's segment list to the edges allowed to take part. It brings the second
 * boundary into the first placement's local plane and compares all segment pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
	[ComVisible(false)]
  public class DhGeElementRelatieVlakAansluitingGelijkwaardig:DhGeElementRelatie
  {
		private List<DhGeSegment> mSegmenten;

		public DhGeElementRelatieVlakAansluitingGelijkwaardig()
			: base()
		{
			mSegmenten = null;
		}

		public DhGeElementRelatieVlakAansluitingGelijkwaardig(DhGeElement _Element1, DhGeElement _Element2)
			: base(_Element1, _Element2)
		{
			mSegmenten = null;
		}

		public static new DhGeElementRelatie Detecteer(DhGeElement _Element1, DhGeElement _Element2, DhGeGeometrie Container)
		{
			DhGe2DVlakvormigePlaatsing Plt1 = null;
			DhGe2DVlakvormigePlaatsing Plt2 = null;
			if (_Element1 is DhGe2DVlakvormigePlaatsing)
				Plt1 = _Element1 as DhGe2DVlakvormigePlaatsing;
			else
				return null;
			if (_Element2 is DhGe2DVlakvormigePlaatsing)
				Plt2 = _Element2 as DhGe2DVlakvormigePlaatsing;
			else
				return null;

			if (Plt1.HellingInfo == null || Plt2.HellingInfo == null)
				return null;
			if (Plt1.Code != Plt2.Code)
				return null;
			if (Plt1.HoogteInfo == null || Plt2.HoogteInfo == null)
				return null;
			// Reference heights may differ by at most HoekTolerantie.
			if (Math.Abs(Plt1.HoogteInfo.ReferentieHoogte - Plt2.HoogteInfo.ReferentieHoogte) >
					DhGeRichting.HoekTolerantie)
				return null;

			// voorwaarden:
			// - afschuinen mag alleen worden opgelost op buitenrand
			if ((Plt1.Afschuining.RandAfschuiningType != RandAfschuiningInfoType.Oplossen) &&
					(Plt1.AfschuiningVoorRotatieAs.RandAfschuiningType != RandAfschuiningInfoType.Oplossen))
				return null;
			// Because a placement is rejected when neither edge kind is Oplossen, at most one of
			// the two trims below applies to each boundary.
			if ((Plt2.Afschuining.RandAfschuiningType != RandAfschuiningInfoType.Oplossen) &&
					(Plt2.AfschuiningVoorRotatieAs.RandAfschuiningType != RandAfschuiningInfoType.Oplossen))
				return null;

			DhGePolygoon OpprvPl1;

			OpprvPl1 = Plt1.Oppervlak.Buitenkant;
			List<DhGeSegment> Segmenten1 = OpprvPl1.Segmenten;
			// For example, with 5 segments: if Afschuining is not Oplossen, only segment 4
			// remains. If AfschuiningVoorRotatieAs is not Oplossen, segments 0 to 3 remain.
			if (Plt1.Afschuining.RandAfschuiningType != RandAfschuiningInfoType.Oplossen)
				// verwijder alle segmenten behalve het laatste
				Segmenten1.RemoveRange(0, Segmenten1.Count - 1);
			if (Plt1.AfschuiningVoorRotatieAs.RandAfschuiningType != RandAfschuiningInfoType.Oplossen)
				// verwijder het laatste segment
				Segmenten1.RemoveRange(Segmenten1.Count - 1, 1);

			DhGePolygoon OpprvPl2 = Plt2.GlobaalOppervlak.Buitenkant;
			// zet de polygoon om in het vlak van de eerste plaatsing zodat alles goed overlapt
			OpprvPl2.Transformeer(Plt1.GeefLokatieTransformatie());
			// Plt2's global boundary is moved by Plt1's location transformation and then into
			// Plt1's base plane. This makes it comparable with Plt1's local Oppervlak.
			OpprvPl2 = Plt1.Oppervlak.BasisVlak.TransformeerNaarLokaal(OpprvPl2);
			List<DhGeSegment> Segmenten2 = OpprvPl2.Segmenten;
			if (Plt2.Afschuining.RandAfschuiningType != RandAfschuiningInfoType.Oplossen)
				// verwijder alle segmenten behalve het laatste
				Segmenten2.RemoveRange(0, Segmenten2.Count - 1);
			if (Plt2.AfschuiningVoorRotatieAs.RandAfschuiningType != RandAfschuiningInfoType.Oplossen)
				// verwijder het laatste segment
				Segmenten2.RemoveRange(Segmenten2.Count - 1, 1);

			List<DhGeSegment> Opl = new List<DhGeSegment>();

			for (int i = 0; i < Segmenten1.Count; i++)
			{
				for (int j = 0; j < Segmenten2.Count; j++)
				{
					// Segments match when equal in either direction. A segment of the first list
					// is added once per matching segment of the second list, so it can appear more
					// than once.
					if (Segmenten1[i].IsGelijkOfOmgedraaid(Segmenten2[j]))
						Opl.Add(Segmenten1[i]);
				}
			}
			if (Opl.Count == 0)
				return null;

			DhGeElementRelatieVlakAansluitingGelijkwaardig Result =
				new DhGeElementRelatieVlakAansluitingGelijkwaardig(Plt1, Plt2);
			Result.mSegmenten = Opl;
			return Result;
		}

		public override void Verwerk(DhGeGeometrie Container)
		{
		}
  }
}
