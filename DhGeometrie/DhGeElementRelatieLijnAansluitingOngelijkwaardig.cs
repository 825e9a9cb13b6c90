/*
 * Detects where an end of one line-shaped placement lands on the interior of another line at an
 * angle, and makes the line whose end lands there get a bevelling operation. Detecteer filters on
 * type, height overlap and definition flags, then tests all four end points and records situation
 * codes 1 to 4. Verwerk walks those codes and picks which line stays fixed and which is bevelled.
 * It also chooses the side and sizes the bevel offset from the fixed line's predicted thickness.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
	[ComVisible(false)]
  public class DhGeElementRelatieLijnAansluitingOngelijkwaardig:DhGeElementRelatie
  {
		/// <summary>
		/// Code 1 or 2 means Element1's start or end lies on Element2. Code 3 or 4 means Element2's
		/// start or end lies on Element1. Several codes can hold at once.
		/// </summary>
		private List<int> mSituaties;

		public DhGeElementRelatieLijnAansluitingOngelijkwaardig()
			: base()
		{
			mSituaties = null;
		}

		public DhGeElementRelatieLijnAansluitingOngelijkwaardig(DhGeElement _Element1, DhGeElement _Element2)
			: base(_Element1, _Element2)
		{
			mSituaties = null;
		}

		public static new DhGeElementRelatie Detecteer(DhGeElement _Element1, DhGeElement _Element2, DhGeGeometrie Container)
		{
			DhGe2DLijnvormigePlaatsing Plt1 = null;
			DhGe2DLijnvormigePlaatsing Plt2 = null;
			if (_Element1 is DhGe2DLijnvormigePlaatsing)
				Plt1 = _Element1 as DhGe2DLijnvormigePlaatsing;
			else
				return null;
			if (_Element2 is DhGe2DLijnvormigePlaatsing)
				Plt2 = _Element2 as DhGe2DLijnvormigePlaatsing;
			else
				return null;

			if (Plt1.HoogteInfo == null || Plt2.HoogteInfo == null)
				return null;
			if (Plt1.HoogteInfo.OverlaptKrap(Plt2.HoogteInfo) == false)
				return null;

			DhGe2DLijnvormigeDefinitie Def1 = Container.ModelDefinities[Plt1.Code] as DhGe2DLijnvormigeDefinitie;
			// A line is rejected only when it has neither corner solutions nor is shortenable.
			if (Def1.HeeftHoekoplossingen == false && Def1.Inkortbaar == false)
				return null;
			DhGe2DLijnvormigeDefinitie Def2 = Container.ModelDefinities[Plt2.Code] as DhGe2DLijnvormigeDefinitie;
			if (Def2.HeeftHoekoplossingen == false && Def2.Inkortbaar == false)
				return null;

			DhGePolylijn Pl1 = Plt1.GlobalePolylijn;
			DhGePolylijn Pl2 = Plt2.GlobalePolylijn;
			DhGePunt P1 = Pl1.GeefStartPunt(), P2 = Pl1.GeefEindPunt(), P3 = Pl2.GeefStartPunt(), P4 = Pl2.GeefEindPunt();
			List<int> Situaties = new List<int>();

			// - het beginpunt van Pl1 valt tussen de hoekpunten van Pl2 en sluit niet aan op segmentA van Pl2.
			if ((P1.Equals(P4) == false) && (P1.Equals(P3) == false) && (Pl2.PuntOp(P1) >= 0))
			{
				// The end point must lie on the other polyline (PuntOp >= 0) without being one of
				// its own end points, so end-to-end joints are left out.
				DhGeRichting Ri = Pl2.GeefRichting(P1);
				DhGeRichting Ri2 = Pl1.GeefStartRichting();
				// A parallel meeting adds no situation, which also keeps Cos in Verwerk away from
				// zero.
				if (Ri2.IsParallel(Ri) == false)
					Situaties.Add(1);
			}
			// - het eindpunt van Pl1 valt tussen de hoekpunten van Pl2 en sluit niet aan op segmentB van Pl2.
			if ((P2.Equals(P4) == false) && (P2.Equals(P3) == false) && (Pl2.PuntOp(P2) >= 0))
			{
				DhGeRichting Ri = Pl2.GeefRichting(P2);
				DhGeRichting Ri2 = Pl1.GeefEindRichting();
				if (Ri2.IsParallel(Ri) == false)
					Situaties.Add(2);
			}
			// - het beginpunt van Pl2 valt tussen de hoekpunten van Pl1 en sluit niet aan op segmentA van Pl1
			if ((P3.Equals(P2) == false) && (P3.Equals(P1) == false) && (Pl1.PuntOp(P3) >= 0))
			{
				DhGeRichting Ri = Pl1.GeefRichting(P3);
				DhGeRichting Ri2 = Pl2.GeefStartRichting();
				if (Ri.IsParallel(Ri2) == false)
					Situaties.Add(3);
			}
			// - het eindpunt Pl2 valt tussen de hoekpunten van Pl1 en sluit niet aan op segmentB van Pl1
			if ((P4.Equals(P2) == false) && (P4.Equals(P1) == false) && (Pl1.PuntOp(P4) >= 0))
			{
				DhGeRichting Ri = Pl1.GeefRichting(P4);
				DhGeRichting Ri2 = Pl2.GeefEindRichting();
				if (Ri.IsParallel(Ri2) == false)
					Situaties.Add(4);
			}

			// With no situation there is nothing to bevel, so no relation is created.
			if (Situaties.Count == 0)
				return null;

			DhGeElementRelatieLijnAansluitingOngelijkwaardig Result =
				new DhGeElementRelatieLijnAansluitingOngelijkwaardig(Plt1, Plt2);
			Result.mSituaties = Situaties;
			return Result;
		}

		public override void Verwerk(DhGeGeometrie Container)
		{
			for (int i = 0; i < mSituaties.Count; i++)
			{
				DhGe2DLijnvormigePlaatsing PltVast=null, PltAfschuinen=null;
				// For codes 1 and 2, Element2 stays fixed and Element1 is bevelled. For codes 3
				// and 4, the roles are swapped.
				switch (mSituaties[i])
				{
					case 1:
					case 2:
						PltVast = Element2 as DhGe2DLijnvormigePlaatsing;
						PltAfschuinen = Element1 as DhGe2DLijnvormigePlaatsing;
						break;
					case 3:
					case 4:
						PltVast = Element1 as DhGe2DLijnvormigePlaatsing;
						PltAfschuinen = Element2 as DhGe2DLijnvormigePlaatsing;
						break;
				}

				DhGePolylijn Pl = PltVast.GlobalePolylijn;

				// snijden:
				DhGeElementOperatieLijnAfschuinen Op = new DhGeElementOperatieLijnAfschuinen();
				DhGePunt BeginPt, EindPt;
				DhGeRichting BeginRi;
				// Odd codes act on the bevelled line's start, and even codes act on its end.
				// BeginPt is the touching end and EindPt is the far end.
				if ((mSituaties[i] == 1) || (mSituaties[i] == 3))
				{
					BeginPt = PltAfschuinen.GlobalePolylijn.GeefStartPunt();
					EindPt = PltAfschuinen.GlobalePolylijn.GeefEindPunt();
					BeginRi = PltAfschuinen.GlobalePolylijn.GeefStartRichting();
					Op.IsBegin = true;
				}
				else
				{
					BeginPt = PltAfschuinen.GlobalePolylijn.GeefEindPunt();
					EindPt = PltAfschuinen.GlobalePolylijn.GeefStartPunt();
					BeginRi = PltAfschuinen.GlobalePolylijn.GeefEindRichting();
					Op.IsBegin = false;
				}

				// bepaal snijrichting:
				DhGeRichting Delta = Pl.GeefRichting(BeginPt);

				double offsetLinks, offsetRechts;
				(Container.ModelDefinities[PltVast.Code] as DhGe2DLijnvormigeDefinitie).VoorspelDikte(out offsetLinks,
					out offsetRechts);

				DhGeRichting BeginEind = new DhGeRichting(BeginPt, EindPt);
				DhGeRichting Prod = BeginEind.UitProduct(Delta);
				// The sign of (BeginEind × Delta)·Normaal tells which side of the fixed line the
				// bevelled line comes from, and Gespiegeld flips that side. That side selects the
				// negated left offset or the right offset.
				if ((Prod.InProduct(PltVast.Normaal) >= 0) ^ PltVast.Gespiegeld)
					Op.Offset = -offsetLinks;
				else
					Op.Offset = offsetRechts;

				DhGeRichting Norm = PltVast.Normaal.UitProduct(Delta);
				Norm.Normaliseer();
				BeginRi.Normaliseer();
				double Cos = BeginRi.InProduct(Norm);
				// Dividing by |Cos| stretches the offset for an oblique meeting. For example, an
				// offset of 10 with Cos 0.5 becomes 20.
				Op.Offset /= Math.Abs(Cos);

				// Delta is moved in place into the bevelled line's local frame only at this point,
				// after Prod and Norm have used its global value.
				PltAfschuinen.NaarLokaal.Transformeer(Delta);
				Op.AfschuinRichting = Delta;
				Op.SluitLijn = true;
				PltAfschuinen.VoegOperatieToe(Op);

			}
		}
  }
}
