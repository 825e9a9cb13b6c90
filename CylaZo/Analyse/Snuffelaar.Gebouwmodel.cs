/*
 * Builds and analyses a building model for the current dwelling, and collects the variable names
 * that model depends on. BepaalGebouwModel gathers a filled-in relation for each building part
 * whose active option has the Gebouwmodel function, has the model made, checks it, runs Snuffel to
 * get couplings, optionally derives WUID information, and returns everything with wall-clock
 * timings. The static helpers work on geometry: one derives a horizontal frame segment, and one
 * picks the overlapping coupling with the smallest area under a temporarily coarser point
 * tolerance. GeefRelevanteVariabelenVoorGebouwmodel merges several name sources into one
 * lowercase, de-duplicated list.
 */
using CYMELIA;

using LorsaLin;

using DhGeometrie;

using DhGeometrieBewerkingen;

using DhObject;

using FenteNia;

using CylaZo.BlokDefinitie;

using CylaZo.Dependencies;

using CylaZo.Geometrie.Pijplijn;

using CylaZo.Performance;

using CylaZo.Sessie;

using System;

using System.Collections.Generic;

using System.Linq;

namespace CylaZo.Analyse

{

	public partial class Snuffelaar

	{

		/// <summary>
		/// Returns a segment along the frame polygon's edge, in global coordinates, at the
		/// polygon's lowest Z and pointing the same way as the polygon's first segment. The box
		/// edge is taken in the polygon's local plane, so it matches the polygon however it is
		/// rotated.
		/// </summary>
		private static DhGeSegment BepaalKozijnSegment(DhGePolygoon kozijnPoly, Koppeling koppeling)
		{
			var lokalePoly = kozijnPoly.GeefBasisVlak().TransformeerNaarLokaal(kozijnPoly);

			DhGeSegment segment;

			// A local X axis pointing almost straight up means the frame lies on its side, so the
			// segment runs down the local Y direction at XMin instead of along a horizontal edge.
			if (kozijnPoly.GeefBasisVlak().XAs.z > 1d - DhGePunt.PuntTolerantie)
			{
				segment = new DhGeLijnSegment(new DhGePunt(lokalePoly.BoundingBox.XMin, lokalePoly.BoundingBox.YMax, 0d), new DhGePunt(lokalePoly.BoundingBox.XMin, lokalePoly.BoundingBox.YMin, 0d));
			}
			else
			{
				// When the local Y axis points upward, YMin is the lower edge in global Z;
				// otherwise YMax is, so the bottom edge is chosen either way.
				var y = kozijnPoly.GeefBasisVlak().YAs.z > 0d ? lokalePoly.BoundingBox.YMin : lokalePoly.BoundingBox.YMax;

				segment = new DhGeLijnSegment(new DhGePunt(lokalePoly.BoundingBox.XMin, y, 0d), new DhGePunt(lokalePoly.BoundingBox.XMax, y, 0d));
			}

			// Only the copy is moved to global coordinates.
			var globaalSegment = segment.Copy() as DhGeSegment;

			globaalSegment.Transformeer(kozijnPoly.GeefBasisVlak().NaarGlobaal);

			// A segment whose Z range exceeds the tolerance is not horizontal, usually because the
			// plane's axes are slightly off. The basis is then rebuilt from coordinates rounded to
			// whole units, and the local YMin edge is taken in that plane.
			if (Math.Abs(globaalSegment.BerekenBoundingBox().ZMax - globaalSegment.BerekenBoundingBox().ZMin) > DhGePunt.PuntTolerantie)
			{
				var afgerondePoly = new DhGePolygoon(kozijnPoly.PolylijnPunten.Select(punt => new DhGePunt(Math.Round(punt.x), Math.Round(punt.y), Math.Round(punt.z))));

				var lokaleAfgerondePoly = afgerondePoly.GeefBasisVlak().TransformeerNaarLokaal(kozijnPoly);

				globaalSegment = new DhGeLijnSegment(new DhGePunt(lokaleAfgerondePoly.BoundingBox.XMin, lokaleAfgerondePoly.BoundingBox.YMin, 0d), new DhGePunt(lokaleAfgerondePoly.BoundingBox.XMax, lokaleAfgerondePoly.BoundingBox.YMin, 0d)).Copy() as DhGeSegment;

				globaalSegment.Transformeer(afgerondePoly.GeefBasisVlak().NaarGlobaal);
			}

			// If even the rounded basis gives a sloped segment, only a warning is logged and the
			// sloped segment is still returned.
			if (Math.Abs(globaalSegment.BerekenBoundingBox().ZMax - globaalSegment.BerekenBoundingBox().ZMin) > DhGePunt.PuntTolerantie)
				m_Logger.Warn("Kon geen correct kozijnsegment bepalen bij kozijn " + koppeling.Naam);

			segment = globaalSegment;

			// Shifts the segment only vertically so its lowest point meets the polygon's ZMin,
			// e.g. polygon ZMin 1000 and segment ZMin 1250 give a shift of -250.
			segment.Transformeer(new DhGeTransformatie(new DhGePunt(0d, 0d, kozijnPoly.BoundingBox.ZMin - segment.BerekenBoundingBox().ZMin)));

			// A negative dot product means the segment points against the polygon's first segment,
			// so it is reversed to keep the same direction.
			if (segment.GeefStartRichting().Genormaliseerd().InProduct(kozijnPoly.Segmenten.First().GeefStartRichting().Genormaliseerd()) < 0d)
				segment.DraaiOm();

			return segment;
		}

		/// <summary>
		/// Temporarily sets the global point tolerance to 1 so that the overlap test and its area
		/// threshold work at that coarser scale; the old value is put back before returning, also
		/// when an exception is thrown inside the query.
		/// </summary>
		private static Koppeling BepaalDoorsnede(List<Koppeling> koppelingen, Koppeling koppeling, string koppelingType)
		{
			var oudeTolerantie = DhGePunt.PuntTolerantie;

			DhGePunt.PuntTolerantie = 1d;

			try
			{

			// A coupling of type "Ruimte" is only compared with living-area groups, and any other
			// type only with groups that are not living areas.
			var verblijfsgebiedenDoenMee = koppeling.Type == "Ruimte";

			// For each candidate, every placement surface of the given coupling and of the
			// candidate is copied to global coordinates and intersected pairwise. Pieces with area
			// at or below the tolerance (1 at this point) are dropped. Of the candidates with any
			// overlap, the one with the smallest total surface area wins, and null is returned
			// when none overlap.
			var gevonden = koppelingen
				.Where(k => k.Type == koppelingType && k.Naam != "gebruiksoppervlakte" && k.IsVerblijfsgebied == verblijfsgebiedenDoenMee)
				.Select(k => new
				{
					k,
					doorsnede = koppeling.Plaatsingen.Cast<DhGe2DVlakvormigePlaatsing>().SelectMany(ruimteVlak =>
					{
						// The transform is applied to a copy, so the placement keeps its surface
						// in local coordinates.
						var ruimteOpp = ruimteVlak.Oppervlak.Copy() as DhGeOppervlak;

						ruimteOpp.Transformeer(ruimteVlak.NaarGlobaal);

						return k.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>()
							.Select(groepVlak =>
							{
								var groepOpp = groepVlak.Oppervlak.Copy() as DhGeOppervlak;

								groepOpp.Transformeer(groepVlak.NaarGlobaal);

								return groepOpp;
							})
							.ToList()
							.SelectMany(groepOpp => DhGeOppervlak.BepaalDoorsnede(DhGeExtensies.FromList(new DhGeOppervlakken(), new[] { ruimteOpp, groepOpp }))
								.Where(opp => opp.Oppervlakte() > DhGePunt.PuntTolerantie))
							.ToList();
					})
				})
				.Where(a => a.doorsnede.Any())
				.OrderBy(a => a.k.Plaatsingen.Cast<DhGe2DVlakvormigePlaatsing>().Sum(groepVlak => groepVlak.Oppervlak.Oppervlakte()))
				.Select(a => a.k)
				.FirstOrDefault();

			return gevonden;
			}
			finally
			{
				DhGePunt.PuntTolerantie = oudeTolerantie;
			}
		}

		private bool PuntInPolygoon(DhGePunt punt, DhGePolygoon polygoon)
		{
			// Projecting onto the polygon's plane first lets a point slightly off that plane still
			// be tested; a point on the boundary also counts as inside.
			var geprojecteerd = polygoon.GeefBasisVlak().Projecteer(punt);

			return polygoon.PuntIn(geprojecteerd, false) || polygoon.PuntOp(geprojecteerd) > -1;
		}

		private GebouwModelInformatie BepaalGebouwModel(string subMap, IStopwatchService stopwatchService, DhGebouwModel.DhGebouwModel doelGebouwmodel, bool berekenTransmissie, WoningInstantie.WoningInstantie opgegevenLinkerbuur, WoningInstantie.WoningInstantie opgegevenRechterbuur, bool geefWuidEigenschappen = false, List<EigenschapFilter> eigenschapFilters = null, string configuratorinfo = null, Func<bool> abort = null)
		{
			var metaModellenStopwatch = stopwatchService.StartStopwatch("BepaalMetaModellen");

			var relaties = new List<KeyValuePair<string, string>>();

			// The relation override of the active option takes precedence when it is non-empty;
			// the chosen relation is then filled in with the option's name.
			foreach (var gebouwdeel in Woning.ActieveGebouwdelen.Where(gd => Woning.GeefActieveOptie(gd).Functie.Naam == FunctieStatus.Gebouwmodel))
			{
				var relatie = string.IsNullOrEmpty(Woning.GeefActieveOptie(gebouwdeel).RelatieOverride) ? gebouwdeel.Relatie : Woning.GeefActieveOptie(gebouwdeel).RelatieOverride;

				var ingevuldeRelatie = Woning.VulIn(relatie, Woning.GeefActieveOptie(gebouwdeel).Naam, gebouwdeel);

				relaties.Add(new KeyValuePair<string, string>(gebouwdeel.Naam, ingevuldeRelatie));
			}

			metaModellenStopwatch.Stop();

			// The abort callback is checked between stages; an abort returns null instead of
			// partial results.
			if (abort != null && abort())
				return null;

			var makenStopwatch = stopwatchService.StartStopwatch("MaakGebouwModelFunctie");

			// Wall-clock times are taken apart from the stopwatches, because they are reported in
			// milliseconds in the returned information.
			var startMaken = DateTime.Now;

			string melding;

			var gebouwModel = Analyse.MaakGebouwModel.Instantie.MaakGebouwModelFunctie(mSessieManager.ProjectDir, subMap, doelGebouwmodel, relaties, stopwatchService, abort, out melding);

			var eindeMaken = DateTime.Now;

			makenStopwatch.Stop();

			// When no model could be made, null is returned and the message is not passed on.
			if (gebouwModel == null)
				return null;

			if (abort != null && abort())
				return null;

			if (configuratorinfo != null)
				gebouwModel.ConfiguratorInfo = configuratorinfo;

			var controleStopwatch = stopwatchService.StartStopwatch("ControleerGebouwmodel");

			Analyse.MaakGebouwModel.ControleerGebouwModel(gebouwModel, "Merge");

			controleStopwatch.Stop();

			List<Koppeling> koppelingen = null;

			var snuffelStopwatch = stopwatchService.StartStopwatch("Snuffelen");

			var startSnuffelen = DateTime.Now;

			// This default stays in place when Snuffel throws. If only the check after it throws,
			// Snuffel's result is kept.
			var snuffelInformatie = SnuffelInformatie.Mislukt;

			try
			{
				snuffelInformatie = Snuffel(gebouwModel, berekenTransmissie, opgegevenLinkerbuur, opgegevenRechterbuur, geefWuidEigenschappen, stopwatchService, out koppelingen);

				Analyse.MaakGebouwModel.ControleerGebouwModel(gebouwModel, "Snuffel");
			}
			catch (Exception ex)
			{
				// Messages from the whole inner-exception chain are joined on separate lines and
				// logged; the exception is not rethrown.
				var tekst = "Fout bij snuffelen:";

				for (var fout = ex; fout != null; fout = fout.InnerException)
					tekst = tekst + "\r\n" + fout.Message;

				m_Logger.Error(tekst);
			}

			var eindeSnuffelen = DateTime.Now;

			snuffelStopwatch.Stop();

			if (snuffelInformatie == null || !snuffelInformatie.Gelukt)
				return null;

			if (abort != null && abort())
				return null;

			m_Logger.Info("Gebouwmodel bevat na snuffelen " + gebouwModel.GeefAantalObjecten().ToString() + " instanties");

			var wuidStopwatch = stopwatchService.StartStopwatch("GeefWuidInformatie");

			var startWuid = DateTime.Now;

			List<WuidInformatie> wuidInformatie = null;

			// The couplings come only from Snuffel. WUID information stays null unless requested,
			// but its timing is still measured.
			if (geefWuidEigenschappen)
				wuidInformatie = GeefWuidInformatie(koppelingen, gebouwModel, stopwatchService, eigenschapFilters);

			var eindeWuid = DateTime.Now;

			wuidStopwatch.Stop();

			return new GebouwModelInformatie(gebouwModel, wuidInformatie, melding, snuffelInformatie, (eindeMaken - startMaken).TotalMilliseconds, (eindeSnuffelen - startSnuffelen).TotalMilliseconds, (eindeWuid - startWuid).TotalMilliseconds);
		}

		private DhInstantie GeefInstantieMetNaam(DhBasisGuidLijst guids, string naam, DhGebouwModel.DhGebouwModel gebouwModel, Func<string, bool> naamItemConditie = null)
		{
			// All GUIDs are resolved before filtering. The optional condition is tested against
			// the instance's "naam" item as a string, and null is returned when nothing matches.
			return guids.Cast<Guid>()
				.Select(guid => gebouwModel.GeefInstantie(guid))
				.ToList()
				.FirstOrDefault(instantie => instantie.Naam == naam && (naamItemConditie == null || naamItemConditie(instantie.Items["naam"].Waarde as string)));
		}

		private List<DhInstantie> GeefGebruiksfunctieInstanties(DhBasisGuidLijst guids, DhGebouwModel.DhGebouwModel gebouwModel)
		{
			return guids.Cast<Guid>()
				.Where(guid => GebouwModelDataExtractor.IsGebruiksfunctie(gebouwModel, guid))
				.Select(guid => gebouwModel.GeefInstantie(guid))
				.ToList();
		}

		public List<string> GeefRelevanteVariabelenVoorGebouwmodel(WoningInstantie.WoningInstantie woningInstantie, IStopwatchService stopwatchService, DhGebouwModel.DhInstantiesModel gebouwModel, bool negeerWUIDs = false)
		{
			var gebouwdelen = ZoekGebouwdelenMetKoppelingen(woningInstantie, negeerWUIDs, stopwatchService, gebouwModel);

			var spiegelGebouwdelen = new List<string>();

			// A building part counts as needed for mirroring when its bracketed name occurs in the
			// mirror requirement, ignoring case, e.g. "[dak]".
			if (woningInstantie.ActieveTypologie.SpiegelVereiste != null)
				spiegelGebouwdelen = woningInstantie.Definitie.AlleGebouwdelen
					.Where(gd => woningInstantie.ActieveTypologie.SpiegelVereiste.ToLowerInvariant().Contains("[" + gd.Naam.ToLowerInvariant() + "]"))
					.Select(x => x.Naam)
					.ToList();

			var geometrieParameters = gebouwdelen.ToDictionary(gebouwdeel => gebouwdeel.Naam, gebouwdeel => GeefGebouwdeelGeometrieParameters(gebouwdeel, woningInstantie));

			// Each post-processing recipe name is filled in and looked up. A recipe that cannot be
			// found is logged and skipped, and only the input variables of the rest are kept.
			var receptVariabelen = gebouwdelen.ToDictionary(gebouwdeel => gebouwdeel.Naam, gebouwdeel =>
			{
				if (!gebouwdeel.NabewerkingsRecepten.Any())
					return new List<string>();

				return gebouwdeel.NabewerkingsRecepten
					.Select(recept =>
					{
						var verzoek = new NabewerkingsReceptGeometrieVerzoek(woningInstantie.VulIn(recept.ReceptNaam, woningInstantie.GeefActieveOptie(gebouwdeel).Naam, gebouwdeel), woningInstantie.Definitie.SubMap);

						var gevondenRecept = mSessieManager.GeometriePijplijn.BepaalNabewerkingsRecept(verzoek);

						if (gevondenRecept == null)
							m_Logger.Error("Probleem bij bepalen relevante variabelen voor gebouwmodel: kon recept " + recept.ReceptNaam + " niet vinden.");

						return gevondenRecept;
					})
					.ToList()
					.Where(recept => recept != null)
					.SelectMany(recept => (recept.MaakRuntimeData() as DhReRuntimeRecept).Variabelen
						.Cast<DhReVariabele>()
						.Where(variabele => variabele.IsInvoer)
						.Select(variabele => variabele.Naam)
						.ToList())
					.ToList();
			});

			// Only the last path element of each CAD dependency is used as the name.
			var cadDependencies = gebouwdelen.ToDictionary(gebouwdeel => gebouwdeel.Naam, gebouwdeel => gebouwdeel.Dependencies
				.Where(dependency => dependency.DependencyType == Gebouwbrok.DependencyType.Cad)
				.Select(dependency => dependency.Pad.Last())
				.Distinct()
				.ToList());

			// A building part whose relation or override mentions "[optie]" or its own name in
			// brackets is itself a variable.
			var optieGebouwdelen = gebouwdelen
				.Where(gebouwdeel =>
				{
					var relatie = gebouwdeel.Relatie ?? "";

					var relatieOverride = Woning.GeefActieveOptie(gebouwdeel).RelatieOverride ?? "";

					return relatie.ToLowerInvariant().Contains("[optie]") || relatie.ToLowerInvariant().Contains("[" + gebouwdeel.Naam.ToLowerInvariant() + "]") || relatieOverride.ToLowerInvariant().Contains("[optie]") || relatieOverride.ToLowerInvariant().Contains("[" + gebouwdeel.Naam.ToLowerInvariant() + "]");
				})
				.Select(gebouwdeel => gebouwdeel.Naam)
				.ToList();

			// All sources are lowercased before de-duplication, so "Dak" and "dak" yield one entry
			// "dak".
			return geometrieParameters.Values.SelectMany(x => x)
				.Concat(spiegelGebouwdelen)
				.Concat(receptVariabelen.Values.SelectMany(x => x))
				.Concat(cadDependencies.Values.SelectMany(x => x))
				.Concat(optieGebouwdelen)
				.Select(x => x.ToLowerInvariant())
				.Distinct()
				.ToList();
		}

		private List<string> GeefGebouwdeelGeometrieParameters(Gebouwdeel gebouwdeel, WoningInstantie.WoningInstantie woningInstantie)
		{
			// The request combines the filled-in relation, the definition's submap, and the part's
			// path joined with backslashes.
			var verzoek = new BronGeometrieVerzoek(woningInstantie.VulIn(gebouwdeel.Relatie, Woning.GeefActieveOptie(gebouwdeel).Naam, gebouwdeel), woningInstantie.Definitie.SubMap, string.Join("\\", gebouwdeel.GeefPad()));

			return mSessieManager.GeefGeometrieParameters(verzoek);
		}
	}
}
