/*
 * Reads the source geometry for a relation from a .dhg file under the project's CAD directory and
 * caches the result through the shared step base. This step has no earlier step, so its input
 * function yields null. On a cache miss, BerekenBronGeometrie tries the relation name as given and
 * then with spaces replaced by underscores. It then records the relation's parameter names in the
 * session, once per request key.
 */
using System.IO;
using System.Linq;
using Common.Logging;
using LorsaLin;
using DhGeometrie;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
	public class BronGeometriePijplijnStap : GeometriePijplijnStap<object, DhGeGeometrie>
	{
		private static readonly ILog m_Logger = LogManager.GetLogger<BronGeometriePijplijnStap>();

		public BronGeometriePijplijnStap(SessieManager sessieManager)
		{
			SessieManager = sessieManager;
			CacheMananager = GeometrieCacheManager<DhGeGeometrie, string>.MaakCacheManager(
				"Bron geometrie",
				BlokOperatieType.Inlezen);
		}

		public DhGeGeometrie GeefGeometrie(BronGeometrieVerzoek verzoek)
		{
			// The input lambda returns null because this step reads from disk rather than from an
			// earlier step, and the calculation ignores that input.
			return CacheGeometrie(verzoek, () => null, _ => BerekenBronGeometrie(verzoek));
		}

		private DhGeGeometrie BerekenBronGeometrie(BronGeometrieVerzoek verzoek)
		{
			// A request without a relation returns null straight away, without touching the disk
			// or recording parameters.
			if (string.IsNullOrEmpty(verzoek.Relatie))
			{
				return null;
			}
			string cadPad = Path.Combine(SessieManager.ProjectDir, "CAD");
			string dhgPath = BestandZoeker.GeefBestandAbsoluut(cadPad, verzoek.SubMap, verzoek.Relatie + ".dhg");
			// Example: relation "Deur links" is looked up first as "Deur links.dhg" and only then
			// as "Deur_links.dhg".
			string dhgUnderscorePath = BestandZoeker.GeefBestandAbsoluut(cadPad, verzoek.SubMap, verzoek.Relatie.Replace(' ', '_') + ".dhg");
			DhGeGeometrie dhGeGeometrie = null;
			if (File.Exists(dhgPath))
			{
				m_Logger.Trace($"Inlezen brongeometrie {verzoek.Relatie}: cadpad bestaat: {dhgPath}");
				dhGeGeometrie = new DhGeGeometrie();
				dhGeGeometrie.Read(dhgPath);
			}
			else if (File.Exists(dhgUnderscorePath))
			{
				m_Logger.Trace($"Inlezen brongeometrie {verzoek.Relatie}: cadunderscorepad bestaat: {dhgUnderscorePath}");
				dhGeGeometrie = new DhGeGeometrie();
				dhGeGeometrie.Read(dhgUnderscorePath);
			}
			else
			{
				// When neither file exists, a warning with the request context is logged and the
				// result stays null instead of throwing.
				m_Logger.Warn($"Inlezen brongeometrie {verzoek.Relatie}: geen van de volgende paden bestaat: {dhgPath}, {dhgUnderscorePath}. Bron: {verzoek.Context}");
			}

			// This runs for both found and missing files, so a missing file still gets an entry in
			// the session's parameter table.
			SlaGeometrieParametersOp(verzoek, dhGeGeometrie);

			return dhGeGeometrie;
		}

		private void SlaGeometrieParametersOp(BronGeometrieVerzoek verzoek, DhGeGeometrie geometrie)
		{
			if (!SessieManager.GeometrieParameters.ContainsKey(verzoek.Key(SessieManager)))
			{
				// When no file was read, a newly constructed DhGeGeometrie stands in, so the
				// parameter lookup does not fail on null.
				var params2 = (geometrie ?? new DhGeGeometrie()).Parameters;
				// Parameters whose value type is DhBestanden are left out of the recorded names.
				var params3 = params2.Cast<DhGeParameter>().Where(parameter => parameter.WaardeType != eItemWaardeType.DhBestanden);
				var naams = params3.Select(parameter => parameter.Naam).ToList();
				m_Logger.Trace($"Gevonden parameters voor {verzoek.Relatie}: {string.Join(", ", naams)}");
				// TryAdd does not overwrite, so the first list recorded under a key stays in
				// place.
				SessieManager.GeometrieParameters.TryAdd(verzoek.Key(SessieManager), naams);
			}
		}
	}
}
