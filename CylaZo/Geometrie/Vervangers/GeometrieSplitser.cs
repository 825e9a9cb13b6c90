/*
 * Splits a mesh's geometry so repeated furniture placements become separate instanced meshes.
 * Splits places the 3D model through PlaatsMetInfo with the caller's filter and keeps tilted
 * placements, found by BepaalNietSplitsbareMeubels, in the remainder. It then hides or removes the
 * other placement codes in a copy of the geometry and returns that remainder followed by one mesh
 * per code, element height and input transform. ExtraheerElement and ZoekBenodigdeDefinities give
 * each extracted piece only the definitions it references. GeefTransformatie supplies the instance
 * transform that puts a copy back after it is reset to its local origin. A 2D route cuts sections
 * into parts with SplitsOp and MaakGeometrieVanSnede.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Geometrie.Vervangers
{
	public class GeometrieSplitser
	{
		/// <summary>
		/// Controls what ExtraheerElement undoes on a copied placement: nothing, its placement
		/// transform, or that transform plus its reference height.
		/// </summary>
		public enum ResetTransformatie
		{
			GeenReset,
			ResetTransformatie,
			ResetTransformatieEnHoogteInfo
		}

		private static Logger m_Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Works on a copy of the mesh geometry, so the input mesh is not changed. The result
		/// always starts with the remainder mesh, followed by one mesh per group and per entry in
		/// mesh.Transformaties; three groups and two transforms give 1 + 6 meshes.
		/// </summary>
		public static List<Mesh> Splits(Mesh mesh, Func<DhGeElement, DhGeModelPlaatsing, bool> filter)
		{
			var origineleGeometrie = ((DhGeGeometrie) mesh.Geometrie).Copy().As<DhGeGeometrie>();

			// This placed copy, not origineleGeometrie, decides which codes are split out and
			// supplies the elements that are extracted.
			var origineelmodel3DMetInfo = PlaatsMetInfo(origineleGeometrie.Model3D, filter);

			// Besides returning the tilted codes, this strips every placement of those codes from
			// the placed model, so they stay only in the remainder.
			var nietSplitsbareMeubels = BepaalNietSplitsbareMeubels(origineelmodel3DMetInfo);
			// Codes still present in the placed model minus the tilted ones; these get their own
			// meshes and must no longer show in the remainder.
			var nietSplitsbareCodes = new HashSet<string>(new HashSet<string>(origineelmodel3DMetInfo.OfType<DhGeModelPlaatsing>().Select(plaatsing => plaatsing.Code)).Except(nietSplitsbareMeubels));
			foreach (var model in origineleGeometrie.ModelDefinities.OfType<DhGeElementen>())
			{
				foreach (var meubel in model.OfType<DhGeModelPlaatsing>().ToList())
				{
					if (nietSplitsbareCodes.Contains(meubel.Code))
					{
						// Placements nested in model definitions are hidden in 3D instead of
						// removed, so the definition's element list is unchanged.
						meubel.AfbeeldenIn3D = false;
					}
				}
			}
			// Top-level placements of these codes are removed outright; ToList takes a snapshot so
			// removal does not disturb the enumeration.
			foreach (var plaatsing in origineleGeometrie.Model3D.OfType<DhGeModelPlaatsing>().ToList())
			{
				if (nietSplitsbareCodes.Contains(plaatsing.Code))
				{
					origineleGeometrie.Model3D.Remove(plaatsing);
				}
			}

			var nietGesplitsteMesh = new Mesh("", origineleGeometrie, true, false);
			var gesplitste3DMeshes = new List<Mesh>();
			// The grouping key joins code and element height, so code "K1" without height info
			// gives "K1|elementhoogte: n.v.t.". Only the group's first placement is extracted,
			// reset to its origin with zero reference height. Every placement in the group becomes
			// an instance transform: the mesh transform times GeefTransformatie, which adds
			// position and height back.
			var meshes = gesplitste3DMeshes
				.Concat(
					// groepeer de meubels per type en elementhoogte en maak voor elk type een mesh
					origineelmodel3DMetInfo.OfType<DhGeModelPlaatsing>().GroupBy(plaatsing => plaatsing.Code + "|elementhoogte: " + ElementHoogteSleutel(plaatsing.HoogteInfo))
						.SelectMany(groep => mesh.Transformaties.Select(transformatie =>
							new Mesh(
								groep.Key,
								ExtraheerElement(groep.First(), ResetTransformatie.ResetTransformatieEnHoogteInfo, true),
								false, true,
								groep.Select(plaatsing => transformatie * GeefTransformatie(plaatsing)).ToList()))))
				.ToList()
				.Prepend(nietGesplitsteMesh).ToList();
			return meshes;
		}

		/// <summary>
		/// Cuts each section into parts with SplitsOp, passing a null placement to the filter, and
		/// turns each part into its own mesh. count records each part's size before copying, so the
		/// copies added below are not scanned and copied again.
		/// </summary>
		private static List<Mesh> Splits2DMeshes(Mesh mesh, Func<DhGeElement, DhGeModelPlaatsing, bool> filter, IEnumerable<DhGe2DModel> gesplitst2D)
		{
			var gesplitst = gesplitst2D.SelectMany((snede) => SplitsOp(snede, (DhGeElement elem) => filter(elem, null))).ToList();
			var count = gesplitst.ToDictionary(model => model, model => model.Count);

			foreach (var model in gesplitst)
			{
				foreach (DhGeModelPlaatsing meubel in model.Take(count[model]).OfType<DhGeModelPlaatsing>())
				{
					// A placement with this exact code is copied into every other part, so each
					// part carries its own copy.
					if (meubel.Code == "SOLRADEX--GAT")
					{
						foreach (var ander in gesplitst.Except(new DhGe2DModel[] { model }))
						{
							ander.Add(meubel.Copy() as DhGeElement);
						}
					}
				}
			}

			// A part with exactly one placement is keyed by that placement's code, otherwise by
			// the mesh key plus the part index, e.g. "wand|splitsdeel 2". Each mesh transform is
			// combined with the part's own transform and passed through InSnedeVlak.
			return gesplitst.Select((snede, i) =>
			{
				var geometrie = MaakGeometrieVanSnede(mesh, snede, out var transformatie);
				return new Mesh(
					snede.OfType<DhGeModelPlaatsing>().Count() == 1 ? snede.OfType<DhGeModelPlaatsing>().First().Code : (mesh.Key + $"|splitsdeel {i}"),
					geometrie,
					false, false, mesh.Transformaties.Select(t => InSnedeVlak(transformatie * t, snede.SnedeVlak)).ToList());
			}).ToList();
		}

		/// <summary>
		/// Adds the source geometry's definition entries that the section references, as they are
		/// rather than copied. With exactly one placement, the section itself is moved by the
		/// inverse of that placement's transform so the placement sits at the origin, and the
		/// transform is handed back for the instances. Otherwise transformatie stays a
		/// default-constructed transform.
		/// </summary>
		private static DhGeGeometrie MaakGeometrieVanSnede(Mesh mesh, DhGe2DModel snede, out DhGeTransformatie transformatie)
		{
			var geometrie = new DhGeGeometrie();
			var benodigdeAfbeeldDefinities = new HashSet<Guid>();
			var benodigdeModelDefinities = new HashSet<string>();
			foreach (var element in snede)
			{
				ZoekBenodigdeDefinities(element, benodigdeModelDefinities, benodigdeAfbeeldDefinities);
			}
			foreach (var guid in benodigdeAfbeeldDefinities)
			{
				geometrie.AfbeeldDefinities.Add(mesh.Geometrie.AfbeeldDefinities[guid]);
			}
			foreach (var code in benodigdeModelDefinities)
			{
				geometrie.ModelDefinities.Add(mesh.Geometrie.ModelDefinities[code]);
			}
			transformatie = new DhGeTransformatie();
			if (snede.OfType<DhGeModelPlaatsing>().Count() == 1)
			{
				transformatie = GeefTransformatie(snede.OfType<DhGeModelPlaatsing>().First());
				snede.Transformeer(transformatie.Inverteer());
			}
			geometrie.Snedes.Add(snede);
			return geometrie;
		}

		/// <summary>
		/// Works on a copy and subtracts the column-3 translation along the section normal,
		/// weighting each axis by the absolute normal component. With normal (0, 0, 1) and
		/// translation (2, 3, 5), delta is (0, 0, 5), leaving (2, 3, 0).
		/// </summary>
		private static DhGeTransformatie InSnedeVlak(DhGeTransformatie transformatie, DhGeBasisVlakPlat snedevlak)
		{
			var kopie = transformatie.Copy() as DhGeTransformatie;
			var delta = new DhGePunt(
				kopie.GeefVeld(0, 3) * Math.Abs(snedevlak.Normaal.x),
				kopie.GeefVeld(1, 3) * Math.Abs(snedevlak.Normaal.y),
				kopie.GeefVeld(2, 3) * Math.Abs(snedevlak.Normaal.z));
			kopie.Verplaats(-delta);
			return kopie;
		}

		/// <summary>
		/// Lazily cuts a section into parts that share its settings and Parent, skipping reference
		/// points. A new part starts at each element that passes the filter and right after one, so
		/// A(pass), b, c, D(pass), e gives [A], [b, c], [D], [e]. A part is yielded only when it
		/// holds at least two elements, so here only [b, c] comes out.
		/// </summary>
		private static IEnumerable<DhGe2DModel> SplitsOp(DhGe2DModel model, Func<DhGeElement, bool> filter)
		{
			var huidige = model.CopyElementloos() as DhGe2DModel;
			huidige.Parent = model.Parent;
			var vorigPasseert = false;
			foreach (var elem in model)
			{
				if (elem is DhGeReferentiePunt)
					continue;
				var voldoetHuidige = filter(elem);
				if (voldoetHuidige || vorigPasseert)
				{
					if (huidige.Skip(1).Any())
					{
						yield return huidige;
					}
					huidige = model.CopyElementloos() as DhGe2DModel;
					huidige.Parent = model.Parent;
				}
				vorigPasseert = voldoetHuidige;
				huidige.Add(elem);
			}
			if (huidige.Skip(1).Any())
			{
				yield return huidige;
			}
		}

		/// <summary>
		/// Mutates the given model: a placement tilted about x or y beyond
		/// DhGeRichting.HoekTolerantie is removed and its code recorded. Every other placement with
		/// a recorded code is removed too, so one tilted placement makes its whole code tilted.
		/// Returns the recorded codes.
		/// </summary>
		private static HashSet<string> BepaalNietSplitsbareMeubels(DhGeElementen meubels3D)
		{
			var set = new HashSet<string>();
			foreach (var plaatsing in meubels3D.OfType<DhGeModelPlaatsing>().ToList())
			{
				if (set.Contains(plaatsing.Code))
				{
					meubels3D.Remove(plaatsing);
				}
				var hoeken = BepaalHoeken(plaatsing.NaarGlobaal);
				// Only rotation about z passes; for a pure z rotation BepaalHoeken gives x and y
				// of zero.
				if (Math.Abs(hoeken.x) > DhGeRichting.HoekTolerantie || Math.Abs(hoeken.y) > DhGeRichting.HoekTolerantie)
				{
					meubels3D.Remove(plaatsing);
					set.Add(plaatsing.Code);
				}
			}
			// This second pass catches placements of a code that were seen before its tilted
			// placement was found.
			foreach (var plaatsing in meubels3D.OfType<DhGeModelPlaatsing>().Where(p => set.Contains(p.Code)).ToList())
			{
				meubels3D.Remove(plaatsing);
			}
			return set;
		}

		/// <summary>
		/// Combines the location transform with the global transform and, when height info exists,
		/// a shift by the reference height; ReferentieHoogte 2.5 adds (0, 0, 2.5). This restores a
		/// copy that was reset to its origin and zero height.
		/// </summary>
		private static DhGeTransformatie GeefTransformatie(DhGeModelPlaatsing plaatsing)
		{
			var tf = plaatsing.GeefLokatieTransformatie() * plaatsing.NaarGlobaal;
			if (plaatsing.HoogteInfo != null)
			{
				tf *= new DhGeTransformatie(new DhGePunt(0, 0, plaatsing.HoogteInfo.ReferentieHoogte));
			}
			return tf;
		}

		/// <summary>
		/// Places the model's dependent elements into a new empty node that keeps the model's
		/// Parent. The static PlaatsingInfoBijhouden flag is on only during this call and always
		/// cleared in finally. An exception is logged and not rethrown, so the caller gets whatever
		/// was placed before the failure.
		/// </summary>
		public static DhGeElementen PlaatsMetInfo(DhGeElementen model, Func<DhGeElement, DhGeModelPlaatsing, bool> filter)
		{
			var node = model is DhGe3DModel ? new DhGe3DModel() : model.CopyElementloos() as DhGeElementen;
			node.Parent = model.Parent;
			try
			{
				DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
				model.PlaatsAfhankelijkeElementenPartieel(node, filter);
			}
			catch (Exception exception)
			{
				m_Logger.Error(exception);
			}
			finally
			{
				DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;
			}
			return node;
		}

		/// <summary>
		/// Reads rotation angles in radians from the matrix: x from fields (2,1) and (2,2), y from
		/// (2,0) against their combined length, z from (1,0) and (0,0). For the identity all three
		/// are zero.
		/// </summary>
		private static DhGePunt BepaalHoeken(DhGeTransformatie transformatie)
		{
			double veld21 = transformatie.GeefVeld(2, 1);
			double veld22 = transformatie.GeefVeld(2, 2);
			double x = Math.Atan2(veld21, veld22);
			double y = Math.Atan2(-transformatie.GeefVeld(2, 0), Math.Sqrt(veld21 * veld21 + veld22 * veld22));
			double z = Math.Atan2(transformatie.GeefVeld(1, 0), transformatie.GeefVeld(0, 0));
			return new DhGePunt(x, y, z);
		}

		/// <summary>
		/// Missing height info gets the fixed text "n.v.t.", so such placements still group
		/// together.
		/// </summary>
		private static string ElementHoogteSleutel(DhGeHoogteInfo hoogteInfo)
		{
			if (hoogteInfo == null)
			{
				return "n.v.t.";
			}
			return hoogteInfo.ElementHoogte.ToString();
		}

		/// <summary>
		/// Builds a standalone geometry holding a copy of element plus copies of the definitions it
		/// needs. It takes only the ones referenced recursively, or all of its container's
		/// definitions when verwijderOngebruikteDefinities is false.
		/// </summary>
		public static DhGeGeometrie ExtraheerElement(DhGeElement element, ResetTransformatie resetTransformatie, bool verwijderOngebruikteDefinities)
		{
			var eindgeometrie = new DhGeGeometrie();
			var benodigdeModelDefinities = new HashSet<string>();
			var benodigdeAfbeeldDefinities = new HashSet<Guid>();
			if (verwijderOngebruikteDefinities)
			{
				ZoekBenodigdeDefinities(element, benodigdeModelDefinities, benodigdeAfbeeldDefinities);
			}
			else
			{
				benodigdeModelDefinities = new HashSet<string>(element.NaarContainer().ModelDefinities.Select(def => def.Code));
				benodigdeAfbeeldDefinities = new HashSet<Guid>(element.NaarContainer().AfbeeldDefinities.Cast<DhGeDefinitie>().Select(def => (Guid)def.ObjectId));
			}
			foreach (var code in benodigdeModelDefinities)
			{
				eindgeometrie.ModelDefinities.Add(element.NaarContainer().ModelDefinities[code].Copy() as IDhGeModelDefinitie);
			}
			foreach (var guid in benodigdeAfbeeldDefinities)
			{
				var afb = element.NaarContainer().AfbeeldDefinities[guid].Copy() as DhGeDefinitie;
				// The copy's ObjectId is set to the key it was found under, so style ids on the
				// elements still resolve in the new geometry.
				afb.ObjectId = guid;
				eindgeometrie.AfbeeldDefinities.Add(afb);
			}

			var kopie = element.Copy().As<DhGeElement>();
			if (resetTransformatie != ResetTransformatie.GeenReset && kopie is DhGeModelPlaatsing)
			{
				// Zorg dat het object op de juiste lokatie in de 3D komt
				if (resetTransformatie == ResetTransformatie.ResetTransformatieEnHoogteInfo)
				{
					ResetHoogteInfo(kopie as DhGeModelPlaatsing);
				}
				// Mapping to local coordinates and undoing the location transform puts the copy at
				// its own origin; GeefTransformatie later supplies the transform that puts it
				// back.
				kopie.Transformeer((kopie as DhGeModelPlaatsing).NaarLokaal * (kopie as DhGeModelPlaatsing).GeefLokatieTransformatie().Inverteer());
			}
			// An element outside a 3D model must sit in a DhGe2DModel, otherwise this cast throws.
			// It is then wrapped in an empty copy of that section.
			if (element.Parent is DhGe3DModel)
			{
				eindgeometrie.Model3D.Add(kopie);
			}
			else
			{
				var snede = ((DhGe2DModel) element.Parent).CopyElementloos() as DhGe2DModel;
				eindgeometrie.Snedes.Add(snede);
				snede.Add(kopie);
			}
			return eindgeometrie;
		}

		/// <summary>
		/// Zeroing the reference height pairs with GeefTransformatie, which moves that height into
		/// the instance transform.
		/// </summary>
		private static void ResetHoogteInfo(DhGeModelPlaatsing copy)
		{
			if (copy.HoogteInfo == null)
				return;
			copy.HoogteInfo.ReferentieHoogte = 0;
		}

		/// <summary>
		/// Adds both non-empty style ids and, for a placement, follows its model definition. The
		/// cast selects the placement overload; without it the call would resolve to this method
		/// and recurse forever.
		/// </summary>
		private static void ZoekBenodigdeDefinities(DhGeElement element, HashSet<string> benodigdeModelDefinities, HashSet<Guid> benodigdeAfbeeldDefinities)
		{
			if (element.StijlDefObjectId != Guid.Empty)
			{
				benodigdeAfbeeldDefinities.Add(element.StijlDefObjectId);
			}
			if (element.StijlObjectId != Guid.Empty)
			{
				benodigdeAfbeeldDefinities.Add(element.StijlObjectId);
			}
			if (element is DhGeModelPlaatsing)
			{
				ZoekBenodigdeDefinities(element as DhGeModelPlaatsing, benodigdeModelDefinities, benodigdeAfbeeldDefinities);
			}
		}

		/// <summary>
		/// Adds the placement's code and scans every element of its definition, so nested
		/// placements add their definitions too. An empty code is skipped before any lookup.
		/// </summary>
		private static void ZoekBenodigdeDefinities(DhGeModelPlaatsing plaatsing, HashSet<string> benodigdeModelDefinities, HashSet<Guid> benodigdeAfbeeldDefinities)
		{
			if (string.IsNullOrEmpty(plaatsing.Code))
				return;
			var model = plaatsing.ZoekModelDefinitie().As<DhGeElementen>();
			benodigdeModelDefinities.Add(plaatsing.Code);
			foreach (var element in model)
			{
				ZoekBenodigdeDefinities(element, benodigdeModelDefinities, benodigdeAfbeeldDefinities);
			}
		}
	}
}
