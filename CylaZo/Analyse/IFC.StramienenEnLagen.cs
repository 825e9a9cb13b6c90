/*
 * Builds IFC grids (stramienen) for one building level out of plan placements on layers whose name
 * starts with "EA", and supplies helpers for the IFC export. VoegStramienenToe keeps only the
 * centre lines of each grid definition, lengthens them, and groups them by height. It splits each
 * group into X and Y lines, names them, and passes them to the document. The other members collect
 * nested texts, build flattened and sorted layer lists from offset placements, resolve a
 * placement's 2D draw style, and test points against rooms. InitieerIfcGeometrie keeps mIfcGeom
 * between calls: the first call merges the dwelling's definitions, and later calls only replace
 * the single 3D placement it holds.
 */
using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.WoningInstantie;
using System;
using System.Collections.Generic;
using System.Linq;
using DhObject;
using DhGeometrieBewerkingen;
using PelveNor;
using LorsaLin;
using TelroRix;
using FenteNia;
using Common.Logging;
using GalreLin;
using Regelgeving;

namespace CylaZo.Analyse
{
	public partial class IFC
	{
		/// <summary>
		/// Toevoegen van stramienen baseren op Geometrie, wellicht dat het beter is om dit te baseren op BIM-node_modellen, maar op dit moment hebben we daar niets aan. Maar, het is wel fijn dat we niets kwijt raken.
		/// </summary>
		private void VoegStramienenToe(List<BIMNode> nodesOpBouwlaag, int bouwlaagNummer, Deferred<DhIfcProductIds> bouwlaagIds, DhGeometrie.DhGeTransformatie woningTransformatie, char stramienStart, ref char laatsteStramien, PelveNor.DhIfcDocument doc)
		{
			// stramiensGeom collects the definitions merged from every grid node; stramiensSnede
			// is registered as one of its sections and receives the grid lines placed from all
			// nodes.
			var stramiensGeom = new DhGeometrie.DhGeGeometrie();
			var stramiensSnede = new DhGeometrie.DhGe2DModel() { Parent = stramiensGeom.Snedes };
			// A node whose "Laag" value is missing or not a string is skipped, because the null
			// check falls back to false.
			foreach (var node in nodesOpBouwlaag.Where(node => (node["Laag"] as string)?.StartsWith("EA") ?? false).ToList())
			{
				var tePlaatsenCodes = new HashSet<string>();

				var plaatsing = node["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing;
				// This must be evaluated before the merges below; it is true only when this
				// definition code has not been merged yet, so the in-place trimming in
				// BepaalTePlaatsenCodes happens once per definition.
				bool eerste = stramiensGeom.ModelDefinities[plaatsing.Code] == null;
				stramiensGeom.AfbeeldDefinities.Merge(plaatsing.Parent.Parent.As<DhGeometrie.DhGeGeometrie>().AfbeeldDefinities);
				stramiensGeom.ModelDefinities.Merge(plaatsing.Parent.Parent.As<DhGeometrie.DhGeGeometrie>().ModelDefinities);
				// The lookup comes after the merge so that it finds the definition just copied in,
				// also for the first node.
				BepaalTePlaatsenCodes(stramiensGeom.ModelDefinities[plaatsing.Code], tePlaatsenCodes, eerste);

				// Each node gets its own section holding a copy of the placement, so moving it
				// into dwelling coordinates leaves the source placement untouched.
				var stramien2D = new DhGeometrie.DhGe2DModel();
				stramiensGeom.Snedes.Add(stramien2D);
				stramien2D.Add(plaatsing.Copy() as DhGeometrie.DhGeModelPlaatsing);
				stramien2D.Transformeer(woningTransformatie);

				// Only line placements whose code BepaalTePlaatsenCodes selected are placed into
				// the shared section.
				stramien2D.PlaatsAfhankelijkeElementenPartieel(
					stramiensSnede,
					(elem, p) => elem is DhGeometrie.DhGe2DLijnvormigePlaatsing && tePlaatsenCodes.Contains(((elem as DhGeometrie.DhGe2DLijnvormigePlaatsing) as DhGeometrie.DhGeModelPlaatsing).Code)
				);
			}
			// Duplicate lines with the same bounding-box key are reduced to the first one. Each
			// remaining line is refragmented over -1000 to length + 1000; a 6000 line gets the
			// range -1000 to 7000. The lines are then grouped by their lowest Z, one group per
			// height.
			var stramienLijnen = stramiensSnede.OfType<DhGeometrie.DhGe2DLijnvormigePlaatsing>()
				.GroupBy(lvp => lvp.GlobalePolylijn.BoundingBox.BoomViewerInfo).Select(groep => groep.First())
				.Select(lvp =>
				{
					var lijn = new DhGeometrie.DhGe1DElement(lvp.GlobalePolylijn);
					lijn.Polylijn.Fragmenteer(-1000, lijn.Polylijn.Lengte() + 1000);
					return lijn;
				}).ToList()
				.GroupBy(lijn => lijn.BoundingBox.ZMin);

			foreach (var bouwlaaggroep in stramienLijnen)
			{
				// A line whose box is longer than it is high counts as X direction, sorted bottom
				// to top. Everything else, including square boxes, counts as Y direction, sorted
				// left to right.
				var xRichting = bouwlaaggroep.Where(lijn => lijn.BoundingBox.Lengte > lijn.BoundingBox.Hoogte)
					.OrderBy(lijn => lijn.BoundingBox.YMin).ToList();
				var yRichting = bouwlaaggroep.Except(xRichting)
					.OrderBy(lijn => lijn.BoundingBox.XMin).ToList();

				// With stramienStart 'A' and four Y lines this yields 'D'. A higher earlier value
				// is kept, and with no Y lines 'A' - 1 loses to the existing value.
				laatsteStramien = (char)Math.Max(stramienStart + yRichting.Count - 1, (int)laatsteStramien);

				// Bovenkant vloer sectie: check eerst of de bovenkant is teruggeven, anders 0
				var boVloerSectie = mWoning.Definitie.BouwlaagDefinities.Bouwlagen.FirstOrDefault(laag => laag.Index == bouwlaagNummer);
				// The top of the floor is 0 when no building level has this index.
				var boVloer = boVloerSectie?.Eval(mWoning).BovenkantVloer ?? 0;

				// X lines are named "01", "02" and so on, and Y lines get letters from
				// stramienStart. The index is assigned before lines without a straight first
				// segment are dropped, so a dropped line leaves a gap in the names. The grid
				// elevation is the group's height minus the top of the floor.
				doc.VoegGridToe("Stramien op bouwlaag " + bouwlaagNummer, xRichting
					.Select((lijn, i) => new { naam = String.Format("{0:00}", i + 1), segment = (lijn.Polylijn.Segmenten.First() as DhGeometrie.DhGeLijnSegment) })
					.Where(kv => kv.segment != null).ToDictionary(kv => kv.naam, kv => kv.segment), yRichting
					.Select((lijn, i) => new { naam = ((char)(stramienStart + i)).ToString(), segment = (lijn.Polylijn.Segmenten.First() as DhGeometrie.DhGeLijnSegment) })
					.Where(kv => kv.segment != null).ToDictionary(kv => kv.naam, kv => kv.segment), bouwlaagIds.GetValue(), bouwlaaggroep.Key - boVloer);
			}
		}

		/// <summary>
		/// The selected centre-line codes are added to tePlaatsenCodes. A single line with three
		/// segments is trimmed to its middle segment. With three lines, the one starting at the
		/// origin is the centre line, and the other two are removed from the definition when
		/// trimming is requested. Any other shape only logs a warning.
		/// </summary>
		private static void BepaalTePlaatsenCodes(IDhGeModelDefinitie definitie, HashSet<string> tePlaatsenCodes, bool verwijderUiteinden)
		{
			IEnumerable<DhGeometrie.DhGe2DLijnvormigePlaatsing> lijnen = definitie.Elementen.OfType<DhGeometrie.DhGe2DLijnvormigePlaatsing>();
			// lijnen is lazy, so every Count() or First() enumerates definitie.Elementen again and
			// sees removals made below.
			if (lijnen.Count() == 1)
			{
				if (verwijderUiteinden && lijnen.First().Polylijn.Segmenten.Count == 3)
				{
					lijnen.First().Polylijn = new DhGeometrie.DhGePolylijn(lijnen.First().Polylijn.Segmenten[1]);
				}
				tePlaatsenCodes.Add((lijnen.First() as DhGeometrie.DhGeModelPlaatsing).Code);
			}
			else if (lijnen.Count() == 3)
			{
				// let op aanname dat het midden altijd in de globale X en Y richting ligt.
				foreach (var lvp in lijnen.ToList())
				{
					// The loop runs over a ToList copy because Remove changes the collection being
					// enumerated.
					if (verwijderUiteinden && !lvp.Polylijn.GeefStartPunt().Equals(new DhGeometrie.DhGePunt())) 
					{
						definitie.Elementen.Remove(lvp);
					}
				}
				var middenlijn = lijnen.FirstOrDefault(s => s.Polylijn.GeefStartPunt().Equals(new DhGeometrie.DhGePunt()));
				if (middenlijn != null)
				{
					tePlaatsenCodes.Add((middenlijn as DhGeometrie.DhGeModelPlaatsing).Code);
				}
			}
			else
			{
				m_Logger.WarnFormat("Stramiendefinitie {0} is anders opgebouwd dan tot nu toe afgesproken", definitie);
			}
		}

		/// <summary>
		/// The point is projected onto the base plane of the room's surface before the surface
		/// test, so its height does not matter.
		/// </summary>
		private static bool LigtInRuimte(DhGeometrie.DhGe2DVlakvormigePlaatsing ruimte, DhGeometrie.DhGePunt punt)
		{
			return ruimte.Oppervlak.PuntOp(ruimte.Oppervlak.BasisVlak.Projecteer(punt));
		}

		/// <summary>
		/// Returns the definition's own texts first, then recurses depth-first into nested
		/// placements that have a code. Enumeration is deferred until the caller iterates.
		/// </summary>
		private IEnumerable<DhGeometrie.DhGeTekstElement> GeefAlleGenesteTekstElementen(DhGeometrie.DhGeModelPlaatsing plaatsing)
		{
			var definitie = plaatsing.ZoekModelDefinitie();
			foreach (var tekst in definitie.Elementen.OfType<DhGeometrie.DhGeTekstElement>())
			{
				yield return tekst;
			}
			foreach (var deelPlaatsing in definitie.Elementen.OfType<DhGeometrie.DhGeModelPlaatsing>())
			{
				if (String.IsNullOrEmpty(deelPlaatsing.Code))
					continue;
				foreach (var tekst in GeefAlleGenesteTekstElementen(deelPlaatsing))
				{
					yield return tekst;
				}
			}
		}

		/// <summary>
		/// An offset with an element height above the point tolerance is a layer. Any other offset
		/// is resolved recursively through its definition, passing its reference height. A found
		/// layer is copied with that height added, so reference 0.1 under parent 2.5 gives 2.6, and
		/// the shared definition is not changed.
		/// </summary>
		private static List<DhGeometrie.DhGe2DOffsetPlaatsing> GeefLagenVlakvormig(DhGeometrie.IDhGeModelDefinitie definitie, double? parentOffset = null)
		{
			return definitie.Elementen.OfType<DhGeometrie.DhGe2DOffsetPlaatsing>().SelectMany(offset =>
				{
					if (offset.HoogteInfo != null && Math.Abs(offset.HoogteInfo.ElementHoogte) > DhGeometrie.DhGePunt.PuntTolerantie)
					{
						// hoogte is gedefinieerd
						if (parentOffset != null)
						{
							var right = offset.Copy() as DhGeometrie.DhGe2DOffsetPlaatsing;
							right.HoogteInfo = new DhGeometrie.DhGeHoogteInfo((offset.HoogteInfo ?? new DhGeometrie.DhGeHoogteInfo()).ReferentieHoogte + parentOffset.Value, (offset.HoogteInfo ?? new DhGeometrie.DhGeHoogteInfo()).ElementHoogte);
							return new List<DhGeometrie.DhGe2DOffsetPlaatsing>(new DhGeometrie.DhGe2DOffsetPlaatsing[] { right });
						}
						else
						{
							return new List<DhGeometrie.DhGe2DOffsetPlaatsing>(new DhGeometrie.DhGe2DOffsetPlaatsing[] { offset });
						}
					}
					return GeefLagenVlakvormig(offset.ZoekModelDefinitie(), offset.HoogteInfo?.ReferentieHoogte);
				}).OrderBy(laag => laag.VanOffset).ToList();
		}

		/// <summary>
		/// A layer is an offset with thickness. Under a parent its copy is shifted by the parent's
		/// VanOffset, so 0 to 0.1 under 0.2 becomes 0.2 to 0.3. Offsets without thickness and
		/// without a code contribute nothing; others are resolved recursively.
		/// </summary>
		private static List<DhGeometrie.DhGe2DOffsetPlaatsing> GeefLagenLijnvormig(DhGeometrie.IDhGeModelDefinitie definitie, double? parentOffset = null)
		{
			var lagenDefinitie = definitie.Elementen.OfType<DhGeometrie.DhGe2DOffsetPlaatsing>().SelectMany(offset =>
			{
				if (offset.HeeftDikte())
				{
					// laag definitie is teruggevonden
					if (parentOffset != null)
					{
						var right = offset.Copy() as DhGeometrie.DhGe2DOffsetPlaatsing;
						right.VanOffset += parentOffset.Value;
						right.TotOffset += parentOffset.Value;
						return new List<DhGeometrie.DhGe2DOffsetPlaatsing>(new DhGeometrie.DhGe2DOffsetPlaatsing[] { right });
					}
					else
					{
						return new List<DhGeometrie.DhGe2DOffsetPlaatsing>(new DhGeometrie.DhGe2DOffsetPlaatsing[] { offset });
					}
				}
				if( String.IsNullOrEmpty(offset.Code))
				{
					return new List<DhGeometrie.DhGe2DOffsetPlaatsing>();
				}
				return GeefLagenLijnvormig(offset.ZoekModelDefinitie(), offset.VanOffset);
			}).OrderBy(laag => laag.VanOffset);

			return lagenDefinitie.ToList();
		}

		private DhGeometrie.DhGeTekenStijl GeefTekenstijl(DhGeometrie.DhGeModelPlaatsing plaatsing)
		{
			// Only the first offset marked for 2D display decides the style; null is returned when
			// there is none.
			var genericProfile = (plaatsing.ZoekModelDefinitie() as DhGeometrie.DhGeElementen).OfType<DhGeometrie.DhGe2DOffsetPlaatsing>().FirstOrDefault(offset => offset.AfbeeldenIn2D);
			if (genericProfile == null)
				return null;
			if (genericProfile.StijlObjectId == Guid.Empty)
			{
				// Without a direct style id, the style definition is asked for the style matching
				// the placement's display info in a normal 2D top view.
				var tekenStijlDef = ((this.WoningGeometrie.AfbeeldDefinities[genericProfile.StijlDefObjectId] as DhGeometrie.DhGeAfbeeldstijlDefinitie)?.ZoekTekenStijlDef(plaatsing.AfbeeldInfo, new DhGeometrie.DhGeInvalshoek(DhGeometrie.DimensieType.Twee, DhGeometrie.KijkwijzeType.Bovenaanzicht) { GebruikerSmaak = DhGeometrie.GebruikerSmaakType.Normaal }));
				if (tekenStijlDef == null)
					return null;
				return tekenStijlDef.TekenStijl;
			}
			else
			{
				return this.WoningGeometrie.AfbeeldDefinities[genericProfile.StijlObjectId] as DhGeometrie.DhGeTekenStijl;
			}
		}

		/// <summary>
		/// mIfcGeom.Model3D holds just one copy of the given placement, moved by the inverse of its
		/// location and global transform.
		/// </summary>
		private DhGeometrie.DhGeTransformatie InitieerIfcGeometrie(DhGeometrie.DhGeModelPlaatsing plaatsing)
		{
			if (this.mIfcGeom == null)
			{
				this.mIfcGeom = new DhGeometrie.DhGeGeometrie();
				this.mIfcGeom.AfbeeldDefinities.Merge(this.WoningGeometrie.AfbeeldDefinities);
				this.mIfcGeom.ModelDefinities.Merge(this.WoningGeometrie.ModelDefinities);
			}
			else
			{
				this.mIfcGeom.Model3D.Clear();
			}

			// kopieer de plaatsing
			this.mIfcGeom.Model3D.Add(plaatsing.Copy() as DhGeometrie.DhGeModelPlaatsing);

			// zet de plaatsing om naar het globale model
			var naarGlobaalTransformatie = plaatsing.GeefLokatieTransformatie() * plaatsing.NaarGlobaal;

			// zet alle objecten naar de globale, ook wel de IFC, positie
			this.mIfcGeom.Model3D.First().Transformeer(naarGlobaalTransformatie.Inverteer());

			// de richting waar uit we kijken
			var uitKijkrichting = BepaalDraairichting(plaatsing);

			// Mirrored and not turning outward gives X -1 (Y flips twice); mirrored and outward
			// gives Y -1. Outward alone flips both axes, a half turn. Neither leaves the identity.
			var kijkRichtingCorrigerendTransformatie = new DhGeometrie.DhGeTransformatie();
			if (uitKijkrichting.IsGespiegeld)
			{
				kijkRichtingCorrigerendTransformatie.SchaalY(-1);
			}

			if (uitKijkrichting.BuitenDraaiend ^ uitKijkrichting.IsGespiegeld)
			{
				kijkRichtingCorrigerendTransformatie.SchaalX(-1);
				kijkRichtingCorrigerendTransformatie.SchaalY(-1);
			}

			// geeft de na transformatie die overblijft (de naar lokaal transformatie + eventuele kijkrichting wijzigingen)
			var naTransformatie = kijkRichtingCorrigerendTransformatie * naarGlobaalTransformatie;

			// corrigeer de kijkrichting van IFC
			this.mIfcGeom.Model3D.First().Transformeer(kijkRichtingCorrigerendTransformatie);

			// The caller receives the correction combined with the global transform, which
			// together form the remaining transformation.
			return naTransformatie;

		}
	}
}
