/*
 * Collects the links (Koppeling) of a dwelling from the placements that
 * PlaatsingsInformatie.GeefUitBPT reads for it, in two kinds: SMark links and WUID links. SMark
 * links are built in one deferred LINQ chain that filters each placement's text mappings, looks up
 * a matching building-model instance, classifies the result and groups it. WUID links come from
 * sibling methods of this partial class. ZoekKoppelingen times each phase and switches the static
 * DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden flag on only while both searches run. The other
 * entry points skip timing, skip instantiation, or only ask which building parts have any link at
 * all.
 */
using CYMELIA;
using LorsaLin;
using DhGeometrie;
using DhGebouwModel;
using CylaZo.BlokDefinitie;
using CylaZo.WoningInstantie;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using CylaZo.Geometrie.Pijplijn;
using CylaZo.Performance;
using CylaZo.Sessie;
using ElriTra;

namespace CylaZo.Analyse
{
	public partial class Snuffelaar
	{
		/// <summary>
		/// Zoekt alle smark-plaatsing-koppelingen en wuid-koppelingen in de opgegeven woning,
		/// </summary>
		/// <param name="woning">De woning</param>
		/// <param name="gebouwModel">Het gebouwmodel dat gebruikt wordt om objecten onder te zoeken (als het Instantiesmodel, dan wordt rekening gehouden met de instanties)</param>
		/// <param name="stopwatchService">Timer om een operatie te timen</param>
		/// <param name="gebouwModelInstanties">De instanties waar we overheen itereren, bv installatiematen en handmatige plaatsingen, nu alleen gebruikt voor ruimten</param>
		private ZoekKoppelingInformatie ZoekKoppelingen(WoningInstantie.WoningInstantie woning, DhGebouwModel.DhGebouwModel gebouwModel,
			IStopwatchService stopwatchService, List<GebouwModelInstantie> gebouwModelInstanties = null)
		{
			// A null instance list becomes an empty one, so the instance lookups further down
			// always get a list.
			if (gebouwModelInstanties == null) { gebouwModelInstanties = new List<GebouwModelInstantie>(); }

			// Wall-clock DateTime.Now pairs measure three phases: reading placements, the SMark
			// search and the WUID search. They are returned in milliseconds inside
			// ZoekKoppelingInformatie.
			DateTime startEersteKoppelingenZoek = DateTime.Now;
			var plaatsingenInWoning = GeefPlaatsingsInfoUitBPT(woning);
			DateTime eindEersteKoppelingenZoek = DateTime.Now;

			// The flag is static and shared, so it is on for both searches and is reset only after
			// the WUID search returns.
			DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
			DateTime startEersteKoppelingen = DateTime.Now;
			var gevondenKoppelingenInPlaatsing = GeefSmarkKoppelingen(gebouwModel, gebouwModelInstanties, plaatsingenInWoning, stopwatchService);
			DateTime eindEersteKoppelingen = DateTime.Now;

			DateTime startTweedeKoppelingen = DateTime.Now;
			// The same model is passed as both gebouwModel and instantiesmodel, and only devices
			// are requested.
			var gevondenKoppelingenInWuid = GeefWuidKoppelingen(plaatsingenInWoning, geefAlleenToestellen: true, gebouwModel: gebouwModel, instantiesmodel: gebouwModel, stopwatchService: stopwatchService);
			DateTime eindTweedeKoppelingen = DateTime.Now;
			DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;

			// SMark links, already sorted by type, come first, followed by the WUID links in their
			// own order.
			return new ZoekKoppelingInformatie(gevondenKoppelingenInPlaatsing.Concat(gevondenKoppelingenInWuid).ToList(), (eindEersteKoppelingenZoek - startEersteKoppelingenZoek).TotalMilliseconds, (eindEersteKoppelingen - startEersteKoppelingen).TotalMilliseconds, (eindTweedeKoppelingen - startTweedeKoppelingen).TotalMilliseconds);
		}

		public List<PlaatsingsInfo> GeefPlaatsingsInfoUitBPT(WoningInstantie.WoningInstantie woning, string inclusiefSnede=null)
		{
			// The session and session manager fields are passed through, and inclusiefSnede is
			// forwarded unchanged.
			return PlaatsingsInformatie.GeefUitBPT(woning, mSessie, mSessieManager, inclusiefSnede);
		}

		private List<PlaatsingsInfo> GeefPlaatsingsInfoUitNotities(WoningInstantie.WoningInstantie woning, string inclusiefSnede = null)
		{
			return PlaatsingsInformatie.GeefUitNotities(woning, mSessie, mSessieManager, inclusiefSnede);
		}

		private List<Koppeling> ZoekKoppelingenZonderInstantieren(WoningInstantie.WoningInstantie woning, IStopwatchService stopwatchService, DhGebouwModel.DhGebouwModel gebouwModel = null,
			List<GebouwModelInstantie> gebouwModelInstanties = null)
		{
			// A null dwelling yields an empty list instead of an error. A missing model becomes a
			// new empty DhGebouwModel, so instance lookups run against an empty model.
			if (woning == null) { return new List<Koppeling>(); }
			if (gebouwModel == null) { gebouwModel = new DhGebouwModel.DhGebouwModel(); }
			if (gebouwModelInstanties == null) { gebouwModelInstanties = new List<GebouwModelInstantie>(); }

			var plaatsingenInWoning = GeefPlaatsingsInfoUitBPT(woning);
			var gevondenKoppelingenInPlaatsing = GeefSmarkKoppelingen(gebouwModel, gebouwModelInstanties, plaatsingenInWoning, stopwatchService);
			// WUID links are appended to the list that GeefSmarkKoppelingen built with ToList,
			// after the sorted SMark links.
			var gevondenKoppelingenInWuid = GeefWuidKoppelingenZonderInstantieren(plaatsingenInWoning);
			gevondenKoppelingenInPlaatsing.AddRange(gevondenKoppelingenInWuid);
			return gevondenKoppelingenInPlaatsing;
		}

		private List<Gebouwdeel> ZoekGebouwdelenMetKoppelingen(WoningInstantie.WoningInstantie woning, bool negeerWUIDs, IStopwatchService stopwatchService, DhInstantiesModel gebouwModel)
		{
			// No instances are passed, so lookups rely on the model alone.
			var gebouwModelInstanties = new List<GebouwModelInstantie>();

			if (woning == null) { return new List<Gebouwdeel>(); }
			// Placements are grouped per building part, and a part is kept if it has any SMark
			// link or, unless negeerWUIDs is set, any WUID link. Any() on the lazy sequences stops
			// at the first hit, and || skips the WUID check once an SMark link is found. Parts
			// come out in order of first appearance.
			return GeefPlaatsingsInfoUitBPT(woning).GroupBy(plaatsing => plaatsing.Gebouwdeel).Where(plaatsingenPerGebouwdeel => GeefSmarkKoppelingenUnsortedLazy(gebouwModel, gebouwModelInstanties, plaatsingenPerGebouwdeel.ToList(), false, stopwatchService).Any()
																												 || (!negeerWUIDs && GeefWuidKoppelingenZonderInstantierenLazy(plaatsingenPerGebouwdeel.ToList()).Any())).Select(plaatsingenPerGebouwdeel => plaatsingenPerGebouwdeel.Key).ToList();
		}

		private List<Koppeling> ZoekWuidKoppelingenTijdelijk(WoningInstantie.WoningInstantie woning, DhInstantiesModel instantiesmodel, IStopwatchService stopwatchService)
		{
			List<PlaatsingsInfo> plaatsingenInWoning = GeefPlaatsingsInfoUitBPT(woning);
			return GeefWuidKoppelingenTijdelijk(plaatsingenInWoning, instantiesmodel, stopwatchService);

		}

		/// <summary>
		/// Geef de SMark gekoppelde objecten van de gegeven woning.
		/// </summary>
		/// <param name="gebouwModel">Het gebouwmodel dat overeenkomt met de woning</param>
		/// <param name="plaatsingen">De plaatsingen uit het bpt die gebruikt worden</param>
		/// <param name="stopwatchService">Tijd bijhouden</param>
		/// <returns>Een lijst van koppelingsobjecten die links informatie weergeven (zie ook LinksInformatie)</returns>
		private List<Koppeling> GeefSmarkKoppelingen(DhGebouwModel.DhGebouwModel gebouwModel, List<GebouwModelInstantie> gebouwModelInstanties, List<PlaatsingsInfo> plaatsingen, IStopwatchService stopwatchService)
		{
			// Passing true lets the instance lookup also return WUID instances.
			var unsorted = GeefSmarkKoppelingenUnsortedLazy(gebouwModel, gebouwModelInstanties, plaatsingen, true, stopwatchService);
			// The type strings sort descending: Ruimtegroep, Ruimte, PV-paneel, Kozijn, Knoop,
			// Constructie, Belemmering. The sort is stable, so groups with equal types keep their
			// order.
			return unsorted.OrderByDescending(info => info.Type).ToList();
		}


		/// <summary>
		/// Each candidate's type is picked in this order: name "pv-cel" gives PV-paneel; a name
		/// containing "belemmer" gives Belemmering; a line placement gives Knoop; SMARK-T4 with a
		/// found instance that is a kozijn gives Kozijn; any other SMARK-T4 gives Constructie.
		/// Otherwise, with no instance or a room instance and no verblijfsgebied, the type is
		/// Ruimte only for codes starting "9--" but not "9--BX", and everything else there is
		/// Negeer and dropped. The remaining cases are Ruimtegroep. Example: code "9--BGx" with no
		/// instance has characters 3–4 equal to "BG", so isVerblijfsgebied is true and the type is
		/// Ruimtegroep.
		/// </summary>
		private IEnumerable<Koppeling> GeefSmarkKoppelingenUnsortedLazy(DhInstantiesModel gebouwModel, List<GebouwModelInstantie> gebouwModelInstanties, List<PlaatsingsInfo> plaatsingen,
			bool geefKoppelingWuidInstanties, IStopwatchService stopwatchService)
		{

			// One ZoekController is created per call and shared by every instance lookup of this
			// enumeration.
			var zoekController = new ZoekController();

			// Placements with codes of at most 8 characters, other than SMARKPNT, are kept, and
			// each text mapping becomes its own candidate. A mapping needs a Bron starting with
			// "$" or equal to "Markering", and a Doel that is not only spaces; that Doel is
			// trimmed and lowercased. A "zijgevel" name needs a flat placement whose outline has
			// more than 2 points, so that a normal can be taken from the MaakVlakVanT4 plane;
			// otherwise the candidate is dropped. Groups are keyed on name, building part,
			// SpiegelX and a Guid: a fresh Guid for each Kozijn, or for a zijgevel without an
			// instance; an MD5 of the instance name for a zijgevel with one; and Guid.Empty
			// otherwise.
			return plaatsingen
				//filter plaatsingen met een smark-code
				.Where(plaatsingInfo => plaatsingInfo.Plaatsing.Code.Length <= 8 && plaatsingInfo.Plaatsing.Code != "SMARKPNT")
				.Where(plaatsingInfo => NegeerPlaatsingenZonderDollarTekst(plaatsingInfo))
				//de dollarteksten van de smark-plaatsingen
				.SelectMany(plaatsingInfo => plaatsingInfo.Plaatsing.TekstWaardes.Cast<DhStringMapping>(),
					(plaatsingInfo, map) => new { plaatsingInfo, map })
				.Where(a => !((a.plaatsingInfo.Plaatsing.Code == "SMARK-T4") && (a.map.Doel.ToLowerInvariant() == "keuken"))) // T004-8 bevat keuken, maar we gebruiken de keukenkoppeling uit Gaia niet
				//alleen als de bron geen fout aangeeft en de doel niet leeg is
				.Where(a => ((a.map.Bron.StartsWith("$") || (a.map.Bron == "Markering")) && !String.IsNullOrEmpty(a.map.Doel) && !a.map.Doel.All(c => c == ' ')))
				//in een anoniem object met de lowercase en trim toegepast op de doel
				.Select(a => new { a, naam = a.map.Doel.Trim().ToLowerInvariant() })
				//bepaal bijbehorende zijgevelnormaal
				.Select(a => new { a, zijgevelNormaal = a.naam.Contains("zijgevel") && (a.a.plaatsingInfo.Plaatsing as DhGe2DVlakvormigePlaatsing) != null && ((DhGePolylijn)(a.a.plaatsingInfo.Plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant).Count > 2 ? (new DhGeOppervlak(MaakVlakVanT4(a.a.plaatsingInfo.Plaatsing as DhGe2DVlakvormigePlaatsing, false, new Koppeling(a.naam, a.a.plaatsingInfo.Gebouwdeel, a.a.plaatsingInfo.Relaties.Relatie, null, false, "", new List<DhGeModelPlaatsing> { a.a.plaatsingInfo.Plaatsing })).Vlak).BasisVlak as DhGeBasisVlakPlat).Normaal : null })
				//filter dollarteksten met zijgevelnormaal == null maar naam bevat zijgevel
				.Where(a => !a.a.naam.Contains("zijgevel") || a.zijgevelNormaal != null)
				//filter goten zonder polylijn
				.Where(a => !(a.a.a.plaatsingInfo.Plaatsing is DhGe2DLijnvormigePlaatsing) || (a.a.a.plaatsingInfo.Plaatsing as DhGe2DLijnvormigePlaatsing).Polylijn.Count >= 1)
				//zoek met behulp van de zijgevelnormaal de bijbehorende instantie
				.Select(a => new { a, gevonden = ZoekBijbehorendeInstantie(a.a.naam, a.a.a.plaatsingInfo.Plaatsing, a.zijgevelNormaal, gebouwModelInstanties, a.a.a.plaatsingInfo.SpiegelX, gebouwModel, zoekController, geefKoppelingWuidInstanties, stopwatchService) })
				.Select(a => new { a, isVerblijfsgebied = (a.gevonden == null) && a.a.a.a.plaatsingInfo.Plaatsing.Code.Substring(3, 2) == "BG" })
				.Select(a => new { a, type = a.a.a.a.naam.Equals("pv-cel", StringComparison.InvariantCultureIgnoreCase) ? "PV-paneel" : a.a.a.a.naam.ToLowerInvariant().Contains("belemmer") ? "Belemmering" : (a.a.a.a.a.plaatsingInfo.Plaatsing as DhGe2DLijnvormigePlaatsing) != null ? "Knoop" : (a.a.a.a.a.plaatsingInfo.Plaatsing.Code == "SMARK-T4") && (a.a.gevonden != null) && a.a.gevonden.IsKozijn(gebouwModel) ? "Kozijn" : a.a.a.a.a.plaatsingInfo.Plaatsing.Code == "SMARK-T4" ? "Constructie" : (a.a.gevonden == null || a.a.gevonden.IsRuimte(gebouwModel)) && a.isVerblijfsgebied == false ? (a.a.a.a.a.plaatsingInfo.Plaatsing.Code.StartsWith("9--") == false || a.a.a.a.a.plaatsingInfo.Plaatsing.Code.StartsWith("9--BX") ? "Negeer" : "Ruimte") : "Ruimtegroep" })
				//filter items die negeer zijn
				.Where(a => a.type != "Negeer")
				.Select(a => new { a, overrideGroeperen = a.type == "Kozijn" ? Guid.NewGuid() : a.a.a.a.zijgevelNormaal != null ? a.a.a.gevonden == null ? Guid.NewGuid() : HashStringToGuid(a.a.a.gevonden.naam) : Guid.Empty })
				.Select(a => new { a, groeperen = new { naam = a.a.a.a.a.a.a.map.Doel.Trim().ToLowerInvariant(), gebouwDeel = a.a.a.a.a.a.a.plaatsingInfo.Gebouwdeel, spiegelX = a.a.a.a.a.a.a.plaatsingInfo.SpiegelX, overrideGroeperen = a.overrideGroeperen } })
				.Select(a => new { a.groeperen, item = new { a.a.a.a.a.a.a.a.plaatsingInfo, a.a.a.a.a.gevonden, a.a.a.a.isVerblijfsgebied, a.a.a.type } })
				//groepeer op naam, gebouwdeel, spiegelX
				.GroupBy(a => a.groeperen, a => a.item)
				//converteer naar de gewone Koppeling
				.Select(groep => new Koppeling(groep.Key.naam, groep.Key.gebouwDeel, groep.First().plaatsingInfo.Relaties.Relatie, groep.First().gevonden == null ? null : groep.First().gevonden.instantie, groep.First().isVerblijfsgebied, groep.First().type, groep.Select(info => info.plaatsingInfo.Plaatsing).ToList()));
		}

		private Guid HashStringToGuid(string input)
		{
			// MD5 yields exactly the 16 bytes the Guid constructor needs, so equal names give
			// equal Guids while Encoding.Default stays the same.
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				return new Guid(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(input)));
			}
		}

		private bool NegeerPlaatsingenZonderDollarTekst(PlaatsingsInfo plaatsingInfo)
		{
			// Placements without text values are logged and excluded, so the later SelectMany
			// never enumerates a null collection.
			if (plaatsingInfo.Plaatsing.TekstWaardes == null)
			{
				m_Logger.Warn(String.Format("Markering gevonden zonder dollartekst: {0} in {1}", plaatsingInfo.Plaatsing.Code, plaatsingInfo.Relaties.Relatie));
				return false;
			}
			return true;
		}
	}

}
