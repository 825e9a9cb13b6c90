/*
 * Finds where the insertion-point pairs of a model placement fall on a line-shaped placement, and
 * turns each such pair into a break in that line. Detecteer applies the same type, height-overlap
 * and corner-solution filters as the shortening relation. It then keeps the pairs whose two points
 * both lie on the line and stores each pair ordered along it, together with the overlapping height
 * range. Verwerk adds one interruption operation per stored pair to the line, which is Element1
 * because Detecteer constructs the result with Plt1 first.
 */
using System.Runtime.InteropServices;

namespace DhGeometrie
{
	[ComVisible(false)]
  public class DhGeElementRelatieOpeningInLijn:DhGeElementRelatie
  {
		/// <summary>
		/// Flat list of start/end pairs with an even count, where each pair is ordered by distance
		/// along the line.
		/// </summary>
		private DhGePunten mInvoegPunten;
		private bool mSluitLijn;
		/// <summary>
		/// Intersection of both placements' height ranges, handed to every interruption operation.
		/// </summary>
		private DhGeHoogteInfo mHoogteInfo;

		public DhGeElementRelatieOpeningInLijn()
			: base()
		{
			mInvoegPunten = null;
			mSluitLijn = true;
			mHoogteInfo = null;
		}

		public DhGeElementRelatieOpeningInLijn(DhGeElement _Element1, DhGeElement _Element2)
			: base(_Element1, _Element2)
		{
			mInvoegPunten = null;
			mSluitLijn = true;
			mHoogteInfo = null;
		}

		public static new DhGeElementRelatie Detecteer(DhGeElement _Element1, DhGeElement _Element2, DhGeGeometrie Container)
		{
			DhGe2DLijnvormigePlaatsing Plt1 = null;
			DhGeModelPlaatsing Plt2 = null;
			if (_Element1 is DhGe2DLijnvormigePlaatsing)
				Plt1 = _Element1 as DhGe2DLijnvormigePlaatsing;
			if (_Element2 is DhGe2DLijnvormigePlaatsing)
				Plt1 = _Element2 as DhGe2DLijnvormigePlaatsing;
			if (Plt1 == null)
				return null;
			if ((_Element1 is DhGe2DObleroParametrischePlaatsing) || (_Element1 is DhGe2DVormvastePlaatsing) ||
					(_Element1 is DhGe3DVormvastePlaatsing))
				Plt2 = _Element1 as DhGeModelPlaatsing;
			if ((_Element2 is DhGe2DObleroParametrischePlaatsing) || (_Element2 is DhGe2DVormvastePlaatsing) ||
					(_Element2 is DhGe3DVormvastePlaatsing))
				Plt2 = _Element2 as DhGeModelPlaatsing;
			if (Plt2 == null)
				return null;

			if (Plt1.HoogteInfo == null || Plt2.HoogteInfo == null)
				return null;
			if (Plt1.HoogteInfo.OverlaptKrap(Plt2.HoogteInfo) == false)
				return null;

			IDhGeModelDefinitie Def = null;
			bool SluitLijn = true;
			if ((Container.ModelDefinities[Plt1.Code] as DhGe2DLijnvormigeDefinitie).HeeftHoekoplossingen == false)
				return null;

			if (Plt2 is DhGe2DVormvastePlaatsing)
			{
				DhGe2DVormvasteDefinitie Def2 = Container.ModelDefinities[Plt2.Code] as DhGe2DVormvasteDefinitie;
				Def = Def2;
				SluitLijn = !Def2.UiteindenOnderdrukken;
				if (Def2.HeeftHoekoplossingen == false)
					return null;
			}
			else if (Plt2 is DhGe3DVormvastePlaatsing)
			{
				DhGe3DVormvasteDefinitie Def2 = Container.ModelDefinities[Plt2.Code] as DhGe3DVormvasteDefinitie;
				Def = Def2;
				SluitLijn = !Def2.UiteindenOnderdrukken;
				if (Def2.HeeftHoekoplossingen == false)
					return null;
			}
			else if (Plt2 is DhGe2DObleroParametrischePlaatsing)
			{
				DhGe2DObleroParametrischeDefinitie Def2 = Container.ModelDefinities[Plt2.Code] as DhGe2DObleroParametrischeDefinitie;
				Def = Def2;
				SluitLijn = !Def2.UiteindenOnderdrukken;
				if (Def2.HeeftHoekoplossingen == false)
					return null;
			}

			DhGePolylijn Pl1 = Plt1.GlobalePolylijn;
			DhGePunten InvPunten = Plt2.GeefInvoegPunten(Def);
			// filter doorsnedes die niet op de lijn liggen en orden ze langs de lijn:
			DhGePunten DIPunten = new DhGePunten();
			// Pairs are read as (i, i+1), and an odd trailing point is ignored.
			for (int i = 0; i + 1 < InvPunten.Count; i += 2)
			{
				double D1 = Pl1.Lengte(InvPunten[i]);
				double D2 = Pl1.Lengte(InvPunten[i + 1]);
				// Lengte yields a negative value for a point off the line, and the pair is dropped
				// if either point is off it.
				if (D1 < 0 || D2 < 0)
					continue;
				// Orders each pair by distance along the line. For example, D1 = 300 and D2 = 120
				// store the second point first.
				if (D1 <= D2) // beginpt, eindpt
				{
					DIPunten.Add(InvPunten[i]);
					DIPunten.Add(InvPunten[i + 1]);
				}
				else // beginpt, eindpt
				{
					DIPunten.Add(InvPunten[i + 1]);
					DIPunten.Add(InvPunten[i]);
				}
			}

			// opleveren resultaat:
			if (DIPunten.Count == 0)
				return null;
			DhGeElementRelatieOpeningInLijn Result =
				new DhGeElementRelatieOpeningInLijn(Plt1, Plt2);
			Result.mInvoegPunten = DIPunten;
			Result.mSluitLijn = SluitLijn;
			Result.mHoogteInfo = Plt1.HoogteInfo.GeefDoorsnede(Plt2.HoogteInfo);
			return Result;
		}

		public override void Verwerk(DhGeGeometrie Container)
		{
			// Steps by two, relying on Detecteer having stored whole pairs only.
			for (int i = 0; i < mInvoegPunten.Count; i += 2)
			{
				// maak operatie aan die de lijn onderbreekt
				DhGeElementOperatieLijnOnderbreken Op = new DhGeElementOperatieLijnOnderbreken();
				Op.SluitLijn = mSluitLijn;
				Op.BeginPunt = mInvoegPunten[i];
				Op.EindPunt = mInvoegPunten[i + 1];
				// Ri is built from the global pair and then transformed in place into the line's
				// local frame.
				DhGeRichting Ri = new DhGeRichting(mInvoegPunten[i], mInvoegPunten[i + 1]);
				(Element1 as DhGeModelPlaatsing).NaarLokaal.Transformeer(Ri);
				// Z × Ri is the in-plane direction perpendicular to the gap, and it is used as the
				// cut direction.
				Op.AfschuinRichting = DhGeRichting.ZAs().UitProduct(Ri);
				Op.HoogteInfo = mHoogteInfo;
				Element1.VoegOperatieToe(Op);
			}
		}
  }
}
