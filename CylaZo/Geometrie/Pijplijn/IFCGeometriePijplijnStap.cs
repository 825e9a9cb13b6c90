/*
 * Produces IFC geometry: it takes the post-processed geometry, applies frame materialisation for
 * the house instance to a copy, and passes the result through UittrekstaatGeometrieBewerker. The
 * result is cached under the IFCGeometrie operation type.
 */
using DhGeometrie;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
	public class IFCGeometriePijplijnStap : GeometriePijplijnStap<DhGeGeometrie, DhGeGeometrie>
	{
		private readonly NabewerkteGeometriePijplijnStap mNabewerkteGeometriePijplijnStap;

		public IFCGeometriePijplijnStap(SessieManager sessieManager, NabewerkteGeometriePijplijnStap nabewerkteGeometriePijplijnStap)
		{
			SessieManager = sessieManager;
			mNabewerkteGeometriePijplijnStap = nabewerkteGeometriePijplijnStap;
			CacheMananager = GeometrieCacheManager<DhGeGeometrie, string>.MaakCacheManager(
				"IFC geometrie",
				BlokOperatieType.IFCGeometrie);
		}

		public DhGeGeometrie GeefGeometrie(HerkleurdGeometrieVerzoek verzoek)
		{
			return CacheGeometrie(
				verzoek,
				() => mNabewerkteGeometriePijplijnStap.GeefGeometrie(verzoek.MaakNabewerkteGeometrieVerzoek()),
				geometrie => BerekenIFCGeometrie(geometrie, verzoek.WoningInstantie));
		}

		private DhGeGeometrie BerekenIFCGeometrie(DhGeGeometrie nabewerkteGeometrie, WoningInstantie.WoningInstantie woningInstantie)
		{
			// Missing post-processed geometry yields null without calling the materialisation.
			if (nabewerkteGeometrie == null)
			{
				return null;
			}
			// Materialisation works on the object returned by Copy, not on the instance held in
			// the post-processed step's cache.
			DhGeGeometrie geometrie = nabewerkteGeometrie.Copy() as DhGeGeometrie;
			KozijnMaterialisatie.MaterialiseerKozijnen(geometrie, woningInstantie);
			DhGeGeometrie uittrekstaatGeometrie = UittrekstaatGeometrieBewerker.BewerkGeometrie(geometrie);
			return uittrekstaatGeometrie;
		}
	}
}
