/*
 * Detects a model placement without insertion points whose reference point sits exactly on an end
 * of a line-shaped placement, and records a bevel of that line end along the placement's X axis.
 * Detecteer uses the same type, height and corner-solution filters as the other line relations. It
 * then determines which end is hit and converts the X axis to global coordinates. Verwerk converts
 * that direction into the line's local frame and adds a single bevelling operation to the line.
 */
using System;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
	[ComVisible(false)]
  public class DhGeElementRelatieSnuiten:DhGeElementRelatie
  {
		/// <summary>
		/// The model placement's X axis in global coordinates, as set by Detecteer.
		/// </summary>
		private DhGeRichting mSnuitRichting;
		/// <summary>
		/// True when the placement sits on the line's start point, false when it sits on the end
		/// point.
		/// </summary>
		private bool mIsBegin;
		private bool mSluitLijn;

		public DhGeElementRelatieSnuiten(DhGeElement _Element1, DhGeElement _Element2)
			: base(_Element1, _Element2)
		{
			mSnuitRichting = null;
			mSluitLijn = true;
			mIsBegin = true;
		}

		public DhGeElementRelatieSnuiten()
			: base()
		{
			mSnuitRichting = null;
			mSluitLijn = true;
			mIsBegin = true;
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

			if (InvPunten.Count > 0)
				return null; // deze relatie is niet bedoeld om op standaard doorsnedes te werken.

			bool IsBegin = false;
			// Punt must coincide with the start or end of the line. The start is tested first, so
			// a closed line whose ends coincide gets IsBegin true.
			if (Pl1.GeefStartPunt().Equals(Plt2.Punt))
				IsBegin = true;
			else if (Pl1.GeefEindPunt().Equals(Plt2.Punt))
				IsBegin = false;
			else
				return null; // geen 'plaatsing' boordelement...

			// opleveren resultaat:
			DhGeElementRelatieSnuiten Result =
				new DhGeElementRelatieSnuiten(Plt1, Plt2);
			// A fresh X axis is transformed in place by NaarGlobaal into the placement's global X
			// direction.
			Result.mSnuitRichting = DhGeRichting.XAs();
			Plt2.NaarGlobaal.Transformeer(Result.mSnuitRichting);
			Result.mSluitLijn = SluitLijn;
			Result.mIsBegin = IsBegin;
			return Result;
		}

		public override void Verwerk(DhGeGeometrie Container)
		{
			DhGeElementOperatieLijnAfschuinen Op = new DhGeElementOperatieLijnAfschuinen();
			Op.SluitLijn = mSluitLijn;
			Op.IsBegin = mIsBegin;
			Op.AfschuinRichting = mSnuitRichting;
			(Element1 as DhGeModelPlaatsing).NaarLokaal.Transformeer(Op.AfschuinRichting);
			Element1.VoegOperatieToe(Op);
		}
  }
}
