/*
 * Reduces source geometry to the view of one angle of incidence using the session's Versimpelaar
 * and caches the result. A null source, an unknown angle or an exception while simplifying all
 * yield null. On an exception, the source geometry can also be written to a trace directory for
 * inspection.
 */
using System;
using System.Text.RegularExpressions;
using Common.Logging;
using DhGeometrie;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
	public class InvalshoekGeometriePijplijnStap : GeometriePijplijnStap<DhGeGeometrie, DhGeGeometrie>
	{
		private static readonly ILog m_Logger = LogManager.GetLogger<InvalshoekGeometriePijplijnStap>();

		private readonly BronGeometriePijplijnStap mBronGeometriePijplijnStap;

		public InvalshoekGeometriePijplijnStap(SessieManager sessieManager, BronGeometriePijplijnStap bronGeometriePijplijnStap)
		{
			SessieManager = sessieManager;
			mBronGeometriePijplijnStap = bronGeometriePijplijnStap;
			CacheMananager = GeometrieCacheManager<DhGeGeometrie, string>.MaakCacheManager(
				"Invalshoek geometrie",
				BlokOperatieType.InvalshoekVerwerken);
		}

		public DhGeGeometrie GeefGeometrie(InvalshoekGeometrieVerzoek verzoek)
		{
			return CacheGeometrie(
				verzoek,
				() => mBronGeometriePijplijnStap.GeefGeometrie(verzoek.MaakBronGeometrieVerzoek()),
				bronGeometrie => BerekenInvalshoekGeometrie(verzoek, bronGeometrie));
		}

		private DhGeGeometrie BerekenInvalshoekGeometrie(InvalshoekGeometrieVerzoek verzoek, DhGeGeometrie bronGeometrie)
		{
			if (bronGeometrie == null)
			{
				return null;
			}
			DhGeGeometrie geometrie = null;
			// An unknown angle is logged as a warning and yields null; simplification is not
			// attempted.
			if (!SessieManager.Versimpelaar.BevatInvalshoekDefinitie(verzoek.Invalshoek))
			{
				m_Logger.WarnFormat("Invalshoek {0} niet aanwezig voor bepalen relatie {1}", verzoek.Invalshoek, verzoek.Relatie);
				return null;
			}

			try
			{
				// The last argument is true only when the angle name starts with "3D
				// Uittrekstaat".
				geometrie = SessieManager.Versimpelaar.VersimpelGeometrie(bronGeometrie, verzoek.Invalshoek, false, verzoek.Behoud2Den3D, verzoek.Invalshoek.StartsWith("3D Uittrekstaat"));
			}
			catch (Exception e)
			{
				string message = e.Message + " bij versimpelen " + verzoek.Invalshoek + " van " + verzoek.Relatie + ".dhg";
				if (SessieManager.TraceFouteGeometriePad != null)
				{
					// The counter is raised before the path is built, so each failure gets its own
					// prefix: Output_1, Output_2 and so on.
					SessieManager.TraceFouteGeometriePadCounter++;
					string basysPath = System.IO.Path.Combine(SessieManager.TraceFouteGeometriePad, "Output_" + SessieManager.TraceFouteGeometriePadCounter);
					// Characters other than letters, digits, underscore, hyphen and space become
					// underscores. The relation is appended directly after the prefix, so relation
					// "Deur/A" on the third failure gives "Output_3Deur_A.dhg".
					bronGeometrie.NaarDhg(basysPath + Regex.Replace(verzoek.Relatie, "[^a-zA-Z0-9_\\- ]", "_") + ".dhg", false);
				}
				m_Logger.Error(message, e);
				return null;
			}
			// The Model2D5 content is cleared on every successful result before it is cached.
			geometrie.Model2D5.Clear();
			return geometrie;
		}
	}
}
