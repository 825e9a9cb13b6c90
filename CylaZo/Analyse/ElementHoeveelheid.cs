/*
 * Computes length, area and volume in metres, square metres and cubic metres for placed model
 * elements from their millimetre geometry. BepaalHoeveelheid picks one private calculator by the
 * element's runtime type. Each calculator divides by 1000 once per dimension and fills only the
 * quantities it can derive, leaving the others null. The shared HeeftHoogte test decides whether a
 * height exists, and that height enables area or volume.
 */
using System;
using System.Linq;
using DhAppDhInfoLos;
using DhGeometrie;
using DhGebouwModel;
using DhObject;
using LorsaLin;
using CylaZo.Sessie;
using NLog;

namespace CylaZo.Analyse
{
	/// <summary>
	/// A null quantity means it was not determined for the element, which is distinct from a
	/// measured zero.
	/// </summary>
	public class ElementHoeveelheid
	{
		public double? Lengte { get; }
		public double? Oppervlakte { get; }
		public double? Inhoud { get; }

		public ElementHoeveelheid(double? lengte = null, double? oppervlakte = null, double? inhoud = null)
		{
			this.Lengte = lengte;
			this.Oppervlakte = oppervlakte;
			this.Inhoud = inhoud;
		}
	}

	public class ElementHoeveelheidBepaler
	{
		/// <summary>
		/// Returns an empty quantity for element types that are not handled.
		/// </summary>
		public static ElementHoeveelheid BepaalHoeveelheid(DhGeElement element, DhInstantie instantie = null)
		{
			// The type tests run in sequence and the first match decides which calculator runs.
			if (element is DhGe2DLijnvormigePlaatsing)
			{
				return BepaalHoeveelheidLijnvormigePlaatsing((DhGe2DLijnvormigePlaatsing)element);
			}
			if (element is DhGe2DVlakvormigePlaatsing)
			{
				return BepaalHoeveelheidVlakvormigePlaatsing((DhGe2DVlakvormigePlaatsing)element);
			}
			if (element is DhGe2DVormvastePlaatsing)
			{
				// Only this branch receives the instance, because only the 2D fixed-shape
				// calculator reads a stored property from it.
				return BepaalHoeveelheid2DVormvastePlaatsing((DhGe2DVormvastePlaatsing)element, instantie);
			}
			if (element is DhGe3DVormvastePlaatsing)
			{
				return BepaalHoeveelheid3DVormvastePlaatsing((DhGe3DVormvastePlaatsing)element);
			}
			if (element is DhGe2DObleroParametrischePlaatsing)
			{
				return BepaalHoeveelheid2DParametrischePlaatsing((DhGe2DObleroParametrischePlaatsing)element);
			}
			return new ElementHoeveelheid();
		}

		public static ElementHoeveelheid BepaalHoeveelheidSelecteerbaarElement(WoningDeelConfiguratie deelConfiguratie, Sessie.Sessie sessie)
		{
			return new ElementHoeveelheid(1, 1, 1);
		}

		private static ElementHoeveelheid BepaalHoeveelheid3DVormvastePlaatsing(DhGe3DVormvastePlaatsing vormvastePlaatsing)
		{
			if (HeeftHoogte(vormvastePlaatsing))
			{
				// The element height, converted to metres, is stored as the length, not as a
				// volume.
				double inhoud = vormvastePlaatsing.HoogteInfo.ElementHoogte / 1000;
				return new ElementHoeveelheid(inhoud, null, null);
			}
			return new ElementHoeveelheid();
		}

		private static ElementHoeveelheid BepaalHoeveelheid2DVormvastePlaatsing(DhGeElement vormvastePlaatsing, DhInstantie instantie)
		{
			// A stored "lengte" property takes precedence over the geometric height.
			if (instantie?.Items["lengte"]?.Waarde != null)
			{
				// The stored millimetre value becomes metres, so 2400 gives a length of 2.4.
				return new ElementHoeveelheid((double)instantie.Items["lengte"].Waarde / 1000);
			}
			if (HeeftHoogte(vormvastePlaatsing))
			{
				return new ElementHoeveelheid(vormvastePlaatsing.HoogteInfo.ElementHoogte / 1000);
			}
			return new ElementHoeveelheid();
		}

		private static ElementHoeveelheid BepaalHoeveelheidVlakvormigePlaatsing(DhGe2DVlakvormigePlaatsing vlakPlaatsing)
		{
			// The length is the perimeter of the outer boundary, so a 2000 by 3000 rectangle gives
			// 10 m and an area of 6 m².
			double lengte = vlakPlaatsing.Oppervlak.Buitenkant.Lengte() / 1000;
			// Square millimetres divided twice by 1000 give square metres.
			double oppervlakte = vlakPlaatsing.Oppervlak.Oppervlakte() / 1000 / 1000;
			if (HeeftHoogte(vlakPlaatsing))
			{
				// The absolute value keeps the volume positive for a negative height, so 6 m² at a
				// height of -250 gives 1.5 m³.
				double hoogte = Math.Abs(vlakPlaatsing.HoogteInfo.ElementHoogte) / 1000;
				double inhoud = oppervlakte * hoogte;
				return new ElementHoeveelheid(lengte, oppervlakte, inhoud);
			}
			return new ElementHoeveelheid(lengte, oppervlakte);
		}

		private static ElementHoeveelheid BepaalHoeveelheid2DParametrischePlaatsing(DhGe2DObleroParametrischePlaatsing parametrischePlaatsing)
		{
			DhGeElementen elementen = parametrischePlaatsing.ZoekModelDefinitie() as DhGeElementen;
			// Needs exactly one control point for the stretch direction.
			if (elementen == null || elementen.OfType<DhGeControlePunt>().Count() != 1)
			{
				return new ElementHoeveelheid();
			}
			// The position of the single control point, normalised, serves as the stretch
			// direction.
			DhGeRichting richtingRubberband = new DhGeRichting(elementen.OfType<DhGeControlePunt>().First().Punt).Genormaliseerd();
			// Only stretches along an axis are measured; diagonal ones give no quantity.
			if (Math.Abs(richtingRubberband.x) > DhGePunt.PuntTolerantie && Math.Abs(richtingRubberband.y) > DhGePunt.PuntTolerantie)
			{
				return new ElementHoeveelheid();
			}
			// The offset runs from the first control point to the placement point.
			DhGePunt verschilRubberband = parametrischePlaatsing.Punt - parametrischePlaatsing.ControlePunten.First();
			// Component-wise multiplication keeps only the offset along the stretch axis.
			double lengte = new DhGeRichting(verschilRubberband.x * richtingRubberband.x, verschilRubberband.y * richtingRubberband.y, verschilRubberband.z * richtingRubberband.z).Lengte() / 1000;
			if (!HeeftHoogte(parametrischePlaatsing))
			{
				return new ElementHoeveelheid(lengte);
			}
			// This placement kind yields an area, never a volume.
			double oppervlakte = lengte * Math.Abs(parametrischePlaatsing.HoogteInfo.ElementHoogte) / 1000;
			return new ElementHoeveelheid(lengte, oppervlakte);
		}
		private static bool HeeftHoogte(DhGeElement element)
		{
			// Missing height info counts as zero, and heights within the point tolerance count as
			// absent.
			return Math.Abs(element.HoogteInfo?.ElementHoogte ?? 0) > DhGePunt.PuntTolerantie;
		}
		private static ElementHoeveelheid BepaalHoeveelheidLijnvormigePlaatsing(DhGe2DLijnvormigePlaatsing lijnPlaatsing)
		{
			double lengte = lijnPlaatsing.Polylijn.Lengte() / 1000;
			if (!HeeftHoogte(lijnPlaatsing))
			{
				return new ElementHoeveelheid(lengte);
			}

			// For example, a 4 m line at a height of 2500 gives 10 m².
			double oppervlakte = lengte * Math.Abs(lijnPlaatsing.HoogteInfo.ElementHoogte) / 1000;
			DhGeElementen elementen = lijnPlaatsing.ZoekModelDefinitie() as DhGeElementen;
			if (elementen != null)
			{
				// Thickness is the total of all offset widths; the volume is only computed when at
				// least one width is not zero.
				var dikteLijst = elementen.OfType<DhGe2DOffsetPlaatsing>().Select(offset => Math.Abs(offset.TotOffset - offset.VanOffset)).ToList();
				if (dikteLijst.Any(dikte => Math.Abs(dikte) > DhGePunt.PuntTolerantie))
				{
					// With offset widths of 100 and 50 and an area of 10 m², the summed thickness
					// of 150 gives 1.5 m³.
					double inhoud = oppervlakte * dikteLijst.Sum() / 1000;
					return new ElementHoeveelheid(lengte, oppervlakte, inhoud);
				}
			}
			// Without a model definition, or when every offset width is near zero, only length and
			// area are returned.
			return new ElementHoeveelheid(lengte, oppervlakte);
		}
	}
}
