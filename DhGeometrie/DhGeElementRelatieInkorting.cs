/*
 * Detects whether a line-shaped placement ends exactly at one of the insertion points of a model
 * placement of one of three types (DhGe2DObleroParametrischePlaatsing, DhGe2DVormvastePlaatsing or
 * DhGe3DVormvastePlaatsing), and if so records a shortening relation between them. Detecteer runs
 * a chain of early-return filters on element type, height overlap and corner solutions on both
 * definitions. It then reads the insertion points in pairs and keeps the partner of any point that
 * coincides with an end of the line. The result stores that partner point, which end was hit and
 * whether the line is to be closed.
 */
using System;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
	[ComVisible(false)]
  public class DhGeElementRelatieInkorting:DhGeElementRelatie
  {
		/// <summary>
		/// Partner of the insertion point that coincides with a line end. Only the first match that
		/// Detecteer finds is kept.
		/// </summary>
		private DhGePunt mInkortPunt;
		/// <summary>
		/// True for a match at the line's start point. It becomes false once any pair matches the
		/// end point.
		/// </summary>
		private bool mIsBegin;
		/// <summary>
		/// Taken from the negated UiteindenOnderdrukken of the model placement's definition, and
		/// true when none of the three definition branches applies.
		/// </summary>
		private bool mSluitLijn;

		public DhGeElementRelatieInkorting(DhGeElement _Element1, DhGeElement _Element2)
			: base(_Element1, _Element2)
		{
			mInkortPunt = null;
			mSluitLijn = true;
			mIsBegin = true;
		}

		public DhGeElementRelatieInkorting()
			: base()
		{
			mInkortPunt = null;
			mSluitLijn = true;
			mIsBegin = true;
		}

		/// <summary>
		/// Returns null whenever a check fails, so null means no relation. If both elements are
		/// line-shaped, _Element2 becomes Plt1, and the later element likewise wins for Plt2.
		/// </summary>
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
			// filter invoegpunten gebaseerd op begin en eindpt:
			DhGePunten InkortPunten = new DhGePunten();
			bool IsBegin = true;
			// Points are read as pairs (i, i+1), and an odd trailing point is skipped. With 5
			// points, the pairs are (0,1) and (2,3), and point 4 is ignored.
			for (int i = 0; i + 1 < InvPunten.Count; i += 2)
			{
				if (Pl1.GeefStartPunt().Equals(InvPunten[i]))
				{
					// A start-point match requires the partner to lie within PuntTolerantie of the
					// infinite line through the last segment. If it does not, the whole detection
					// fails rather than only this pair.
					if (Pl1.Segmenten[Pl1.Segmenten.Count-1].BepaalOneindigeAfstand(InvPunten[i + 1]) >= DhGePunt.PuntTolerantie)
						return null; // snijpunt niet exact op inkortlijn
					InkortPunten.Add(InvPunten[i + 1]);
				}
				else if (Pl1.GeefStartPunt().Equals(InvPunten[i + 1]))
				{
					if (Pl1.Segmenten[Pl1.Segmenten.Count - 1].BepaalOneindigeAfstand(InvPunten[i]) >= DhGePunt.PuntTolerantie)
						return null; // snijpunt niet exact op inkortlijn
					InkortPunten.Add(InvPunten[i]);
				}
				else if (Pl1.GeefEindPunt().Equals(InvPunten[i]))
				{
					if (Pl1.Segmenten[0].BepaalOneindigeAfstand(InvPunten[i + 1]) >= DhGePunt.PuntTolerantie)
						return null; // snijpunt niet exact op inkortlijn
					// Any end-point match sets IsBegin to false for good, even if an earlier pair
					// matched the start.
					IsBegin = false;
					InkortPunten.Add(InvPunten[i + 1]);
				}
				else if (Pl1.GeefEindPunt().Equals(InvPunten[i + 1]))
				{
					if (Pl1.Segmenten[0].BepaalOneindigeAfstand(InvPunten[i]) >= DhGePunt.PuntTolerantie)
						return null; // snijpunt niet exact op inkortlijn
					IsBegin = false;
					InkortPunten.Add(InvPunten[i]);
				}
			}

			// opleveren resultaat:
			if (InkortPunten.Count == 0)
				return null;
			DhGeElementRelatieInkorting Result =
				new DhGeElementRelatieInkorting(Plt1, Plt2);
			// Only the first collected point is stored, and further matches are discarded.
			Result.mInkortPunt = InkortPunten[0];
			Result.mSluitLijn = SluitLijn;
			Result.mIsBegin = IsBegin;
			return Result;
		}

		public override void Verwerk(DhGeGeometrie Container)
		{
		}
  }
}
