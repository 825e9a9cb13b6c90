/*
 * Moves a mesh's transformations (placements) to new meshes according to replacement rules. Each
 * rule gives an original and a new identifier plus a bounding box. A transformation is moved when
 * the mesh key contains the original identifier and the display model it places overlaps the
 * rule's box. The moved transformations are drawn with the geometry of the new identifier instead.
 * That geometry is built into a cache when a rule is added to Vervangingen and dropped when the
 * last rule naming it is removed, so Vervang reads it only from that cache.
 */
using CYMELIA;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using CylaZo.Geometrie.Vervangers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace CylaZo.Geometrie.Vervangers
{

	public class WuidVervanger : GeometrieVervanger
	{

		public ObservableCollection<WuidVervanging> Vervangingen { get; } = new ObservableCollection<WuidVervanging>();

		/// <summary>
		/// Keyed by NieuweWuid, so rules sharing a new identifier share one geometry. Vervang
		/// indexes this dictionary directly, so rules must be added through Vervangingen, whose Add
		/// handler fills it.
		/// </summary>
		private readonly Dictionary<string, DhGeGeometrie> mWuidGeometrieCache =
			new Dictionary<string, DhGeGeometrie>();

		public WuidVervanger()
		{
			this.Vervangingen.CollectionChanged += VervangingenOnCollectionChanged;
		}

		private void VervangingenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (var vervanging in e.NewItems.Cast<WuidVervanging>())
				{
					// A second rule with an already cached new identifier reuses the existing
					// geometry instead of building it again.
					if (!this.mWuidGeometrieCache.ContainsKey(vervanging.NieuweWuid))
					{
						this.CacheGeometrie(vervanging);
					}
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (var vervanging in e.OldItems.Cast<WuidVervanging>())
				{
					// Als er geen vervangingen zijn met dezelfde nieuwe-id, dan kan de nieuwe-id uit de 
					// cache worden verwijderd.
					if (this.Vervangingen.All(v => v.NieuweWuid != vervanging.NieuweWuid))
					{
						this.mWuidGeometrieCache.Remove(vervanging.NieuweWuid);
					}
				}
			}
		}

		private void CacheGeometrie(WuidVervanging vervanging)
		{
			DhInstantie nieuweInstantie = InstantieFactory.MaakInstantie(vervanging.NieuweWuid, null);
			// A given GeometrieOverride replaces the extracted geometry, and for it the display
			// definitions below are not computed.
			var geometrie = vervanging.GeometrieOverride ?? DataExtractor.BepaalGeometrie(nieuweInstantie);
			// The static placement-tracking flag is switched on only around building the display
			// model and making its elements independent, then switched off again.
			DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
			geometrie.Model3D = geometrie.Model3D.GeefAfbeeldModel() as DhGe3DModel;
			geometrie.Model3D.MaakElementenOnafhankelijk();
			DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;
			var invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D);
			if (vervanging.GeometrieOverride == null)
				DataExtractor.BepaalAfbeeldDefinities(geometrie.Model3D, geometrie, nieuweInstantie, invalshoek);
			this.mWuidGeometrieCache.Add(vervanging.NieuweWuid, geometrie);
		}

		public override string BepaalKey()
		{
			// Rule keys are joined in collection order, so reordering the rules changes the key;
			// no rules give an empty string.
			return string.Join("\r\n", this.Vervangingen.Select(vervanging => vervanging.Key));
		}

		public override List<Mesh> Vervang(Mesh mesh)
		{
			// Without rules the mesh comes back unchanged as the single element of the list.
			if (!this.Vervangingen.Any())
				return new List<Mesh> { mesh };
			var afbeeldModel3D = DhGeometrieBewerkingen.DhGe3DModelBewerkingen.GeefAfbeeldModel(mesh.Geometrie.Model3D, true, false, true) as DhGe3DModel;
			var afbeeldModellen2D = mesh.Geometrie.Snedes.Select(snede => snede.GeefAfbeeldModel() as DhGe2DModel).ToList();
			// Each transformation takes the first rule in collection order that matches, checked
			// against the 3D display model or any of the 2D cut models. Transformations without a
			// match are dropped here and grouped per rule, so every rule that matched yields one
			// group.
			var teVervangenTransformatiesMetVervanging = mesh.Transformaties
				.Select(transformatie => new
				{
					transformatie,
					vervanging = this.Vervangingen.FirstOrDefault(vervanging => mesh.Key.Contains(vervanging.OrigineleWuid) && (HoortBij(transformatie, vervanging, afbeeldModel3D) || afbeeldModellen2D.Any(afbeeldModel2D => HoortBij(transformatie, vervanging, afbeeldModel2D))))
				})
				.Where(a => a.vervanging != null)
				.GroupBy(a => a.vervanging, a => a.transformatie)
				.Select(g => g)
				.ToList();
			if (!teVervangenTransformatiesMetVervanging.Any())
				return new List<Mesh> { mesh };

			var teVervangenMeshes = teVervangenTransformatiesMetVervanging
				.Select(teVervangenTransformatie =>
				{
					var geometrie = mesh.Geometrie.Copy() as DhGeGeometrie;
					// Each new mesh copies the original geometry, so its cuts keep their planes,
					// then takes definitions and a fresh 3D model from the cached geometry of the
					// rule's new identifier.
					var nieuweGeometrie = this.mWuidGeometrieCache[teVervangenTransformatie.Key.NieuweWuid];
					geometrie.ModelDefinities.Merge(nieuweGeometrie.ModelDefinities);
					geometrie.AfbeeldDefinities.Merge(nieuweGeometrie.AfbeeldDefinities);
					geometrie.Model3D = nieuweGeometrie.Model3D.Copy() as DhGe3DModel;
					// Each swapped mesh gets its own copy of the cached model, so setting the layer
					// here leaves the cache and earlier swapped meshes as they are.
					foreach (var obj in geometrie.Model3D)
						obj.Laag = mesh.Geometrie.Model3D.OfType<DhGeModelPlaatsing>().FirstOrDefault()?.Laag ?? obj.Laag;
					foreach (var snede in geometrie.Snedes.ToList())
					{
						// The layer is read before Clear, because Clear removes the placements it
						// comes from.
						var laag = snede.OfType<DhGeModelPlaatsing>().FirstOrDefault()?.Laag;
						snede.Clear();
						// A cached cut is used only when its plane normal points the same way. Two
						// normals of (0,0,1) give a product of 1 and match. Opposite normals give
						// -1 and do not.
						var afbeeldModel2D = nieuweGeometrie.Snedes.FirstOrDefault(s => s.SnedeNaam != "verzamelblad" && s.SnedeVlak.Normaal.InProduct(snede.SnedeVlak.Normaal) > 1 - DhGeRichting.HoekTolerantie);
						if (afbeeldModel2D != null)
						{
							snede.AddRange(afbeeldModel2D.Select(elem => elem.Copy() as DhGeElement));
						}

						foreach (var obj in snede)
							obj.Laag = laag ?? obj.Laag;
					}
					return new Mesh(teVervangenTransformatie.Key.NieuweWuid, geometrie, mesh.KanDoorgesnedenWorden, mesh.Selecteerbaar, teVervangenTransformatie.ToList());
				})
				.ToList();
			// Transformations not moved stay on a mesh with the original key and geometry. When
			// all were moved, no such mesh is added.
			var overigeTransformaties = mesh.Transformaties.Except(teVervangenTransformatiesMetVervanging.SelectMany(t => t)).ToList();
			if (overigeTransformaties.Any())
				teVervangenMeshes.Add(new Mesh(mesh.Key, mesh.Geometrie, mesh.KanDoorgesnedenWorden, mesh.Selecteerbaar, overigeTransformaties));
			return teVervangenMeshes;
		}

		private static bool HoortBij(DhGeTransformatie transformatie, WuidVervanging vervanging, DhGe3DModel afbeeldModel)
		{
			var doorTransformatieVerplaatsteAfbeelding = afbeeldModel.Copy() as DhGe3DModel;
			doorTransformatieVerplaatsteAfbeelding.Transformeer(transformatie);
			return doorTransformatieVerplaatsteAfbeelding.BoundingBox.Overlapt(vervanging.BoundingBox);
		}

		private static bool HoortBij(DhGeTransformatie transformatie, WuidVervanging vervanging, DhGe2DModel afbeeldModel)
		{
			var doorTransformatieVerplaatsteAfbeelding = afbeeldModel.Copy() as DhGe2DModel;
			doorTransformatieVerplaatsteAfbeelding.Transformeer(transformatie);
			var linksOnderVoor = vervanging.BoundingBox.LinksOnderVoor;
			var rechtsBovenAchter = vervanging.BoundingBox.RechtsBovenAchter;
			// The rule's box is flattened to z = 0 using the x and y of its corners, so it can be
			// compared with the 2D model's box.
			var tweeDBoundingBox = new DhGeBoundingBox(new DhGePunt(linksOnderVoor.x, linksOnderVoor.y, 0),
				new DhGePunt(rechtsBovenAchter.x, rechtsBovenAchter.y, 0));
			return doorTransformatieVerplaatsteAfbeelding.BoundingBox.Overlapt(tweeDBoundingBox);
		}

	}
	/// <summary>
	/// Holds one rule; all its values are set once in the constructor. Key combines the box's
	/// viewer info with both identifiers.
	/// </summary>
	public class WuidVervanging
	{
		public string OrigineleWuid{ get; }
		public string NieuweWuid { get; }
		public DhGeBoundingBox BoundingBox { get; }
		public DhGeGeometrie GeometrieOverride { get; }

		public WuidVervanging(string origineleWuid, string nieuweWuid, DhGeBoundingBox boundingBox, DhGeGeometrie geometrieOverride = null)
		{
			this.OrigineleWuid = origineleWuid;
			this.NieuweWuid = nieuweWuid;
			this.BoundingBox = boundingBox;
			this.GeometrieOverride = geometrieOverride;
		}

		public string Key => this.BoundingBox.BoomViewerInfo + " " + this.OrigineleWuid + " => " + this.NieuweWuid;
	}

	/// <summary>
	/// A replacer gives a key for its current rules and turns one mesh into one or more meshes.
	/// </summary>
	public abstract class GeometrieVervanger
	{
		public abstract string BepaalKey();
		public abstract List<Mesh> Vervang(Mesh mesh);
	}
}
