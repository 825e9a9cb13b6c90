/*
 * Builds building models for the current dwelling and reads "enquete" markers from its placement
 * notes. MaakGebouwModel and MaakOpslagGebouwModel both time a call to BepaalGebouwModel. The
 * first passes no target model; the second first creates a model tied to an ".hdh" file name and
 * passes it in. GeefEnqueteAanduidingen turns text mappings on placements into measurement,
 * replacement or choice markers. ZoekInstantie resolves a replacement key back to one instance in
 * a building model by name and by bounding-box overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;

namespace CylaZo.Analyse
{
	/// <summary>
	/// Deze klasse verzorgt binnen CylaZo de communicatie met functionaliteiten uit DhObject,
	/// DhGebouwModel en DBCommon zoals het maken van een gebouwmodel vanuit een gebouwmodelbron.
	/// </summary>
	public partial class Snuffelaar
	{
		/// <summary>
		/// The dwelling read by GeefWuidInformatie and GeefEnqueteAanduidingen through the Woning
		/// property; it can be swapped between calls.
		/// </summary>
		private CylaZo.WoningInstantie.WoningInstantie _woning;

		private CylaZo.Sessie.Sessie mSessie;

		private CylaZo.Sessie.SessieManager mSessieManager;

		public CylaZo.WoningInstantie.WoningInstantie Woning
		{
			get
			{
				return _woning;
			}
			set
			{
				_woning = value;
			}
		}

		/// <summary>
		/// Each get builds a new set, so a caller may change it without affecting others. The
		/// default comparer is case-sensitive, so lookups must use these lowercase spellings.
		/// </summary>
		public static HashSet<string> TappuntSoorten
		{
			get
			{
				HashSet<string> set = new HashSet<string>();
				set.Add("tapkraan");
				set.Add("tappunt");
				return set;
			}
		}

		/// <summary>
		/// Built fresh on each get, like TappuntSoorten, with the same case-sensitive comparison.
		/// </summary>
		public static HashSet<string> OpwekkingsToestelSoorten
		{
			get
			{
				HashSet<string> set = new HashSet<string>();
				set.Add("cv combiketel");
				set.Add("cv ketel");
				set.Add("warmtepomp");
				set.Add("combiwarmtepomp");
				set.Add("warmwater");
				set.Add("warmwater toestel");
				return set;
			}
		}

		/// <summary>
		/// Stores the three references as given, without null checks.
		/// </summary>
		public Snuffelaar(CylaZo.WoningInstantie.WoningInstantie woning, CylaZo.Sessie.Sessie sessie, CylaZo.Sessie.SessieManager sessieManager)
		{
			_woning = woning;
			mSessie = sessie;
			mSessieManager = sessieManager;
		}

		/// <summary>
		/// Passes the arguments through to BepaalGebouwModel and returns its result unchanged,
		/// including null, which only adds a warning to the log. The abort callback is handed on as
		/// is.
		/// </summary>
		public GebouwModelInformatie MaakGebouwModel(string subMap, CylaZo.Performance.IStopwatchService stopwatchService, bool berekenTransmissie = true, CylaZo.WoningInstantie.WoningInstantie opgegevenLinkerbuur = null, CylaZo.WoningInstantie.WoningInstantie opgegevenRechterbuur = null, bool geefWuidEigenschappen = false, List<CylaZo.Sessie.EigenschapFilter> eigenschapFilters = null, string configuratorinfo = null, Func<bool> abort = null)
		{
			// Removes every listener from the process-wide Trace.Listeners collection. From here
			// on, Trace output goes nowhere unless listeners are added again.
			System.Diagnostics.Trace.Listeners.Clear();
			System.DateTime start = System.DateTime.Now;
			CylaZo.Performance.IStopwatch stopwatch = stopwatchService.StartStopwatch("BepaalGebouwModel");
			// The null third argument means no existing model is supplied, unlike
			// MaakOpslagGebouwModel, which passes the GebouwModel of a new file-backed info.
			GebouwModelInformatie gebouwmodelInfo = BepaalGebouwModel(subMap, stopwatchService, null, berekenTransmissie, opgegevenLinkerbuur, opgegevenRechterbuur, geefWuidEigenschappen, eigenschapFilters, configuratorinfo, abort);
			stopwatch.Stop();
			System.DateTime end = System.DateTime.Now;
			if (gebouwmodelInfo == null)
			{
				m_Logger.Warn("Kon geen gebouwmodel maken");
			}
			else
			{
				// Logs the total wall-clock time followed by the per-step durations kept in the
				// result. This reads SnuffelInformatie without a null check, so a result that has
				// one is expected here.
				m_Logger.Info(string.Format("In-memory gebouwmodel maken duurde {0} ms (", (end - start).TotalMilliseconds) + string.Format("Maak: {0} ms, ", gebouwmodelInfo.DuurMaak) + string.Format("Snuffel: {0} ms (", gebouwmodelInfo.DuurSnuffel) + string.Format("administratie: {0} ms, ", gebouwmodelInfo.SnuffelInformatie.DuurInstantieAdministratie) + string.Format("plaatsinginfo: {0} ms, ", gebouwmodelInfo.SnuffelInformatie.DuurPlaatsingsInfo) + string.Format("smark: {0} ms, ", gebouwmodelInfo.SnuffelInformatie.DuurSmarkKoppelingen) + string.Format("wuid: {0} ms, ", gebouwmodelInfo.SnuffelInformatie.DuurWuidKoppelingen) + string.Format("log: {0} ms, ", gebouwmodelInfo.SnuffelInformatie.DuurLoggen) + string.Format("verwerkkoppelingen: {0} ms, ", gebouwmodelInfo.SnuffelInformatie.DuurKoppelingenVerwerken) + string.Format("transmissie: {0} ms, ", gebouwmodelInfo.SnuffelInformatie.DuurTransmissiesBerekenen) + string.Format("pv: {0} ms", gebouwmodelInfo.SnuffelInformatie.DuurPvPanelenKoppelen) + "), " + string.Format("Info: {0} ms)", gebouwmodelInfo.DuurInfo));
			}
			return gebouwmodelInfo;
		}

		/// <summary>
		/// Returns the ".hdh" file name, the model info and the model information, or null when
		/// BepaalGebouwModel gives null. No abort callback is available; null is passed on.
		/// </summary>
		public Tuple<string, DhGebouwModel.DhGebouwModelInfo, GebouwModelInformatie> MaakOpslagGebouwModel(string subMap, CylaZo.Performance.IStopwatchService stopwatchService, string pad, string naamModel, bool berekenTransmissie = true, CylaZo.WoningInstantie.WoningInstantie opgegevenLinkerbuur = null, CylaZo.WoningInstantie.WoningInstantie opgegevenRechterbuur = null, bool geefWuidEigenschappen = false, List<CylaZo.Sessie.EigenschapFilter> eigenschapFilters = null, string configuratorinfo = null)
		{
			System.Diagnostics.Trace.Listeners.Clear();
			// With pad "data", subMap "sub" and naamModel "huis", this gives "data\sub\huis" on
			// Windows. RuimOp receives that value without the extension.
			string bestandsNaamPad = System.IO.Path.Combine(pad, subMap, naamModel);
			RuimOp(bestandsNaamPad);
			string bestandsnaam = bestandsNaamPad + ".hdh";
			System.DateTime start = System.DateTime.Now;
			DhGebouwModel.DhGebouwModelInfo gebouwModelInfo = new DhGebouwModel.DhGebouwModelInfo(bestandsnaam, Zoektocht.DBProjectID);
			// Nieuw is called with the model from Zoektocht and the file name; its Resultaat is
			// read but not kept.
			_ = gebouwModelInfo.Nieuw(Zoektocht.Model, bestandsnaam).Resultaat;
			gebouwModelInfo.BronMagazijnId = Zoektocht.DBProjectID;
			GebouwModelInformatie gebouwmodelInformatie = BepaalGebouwModel(subMap, stopwatchService, gebouwModelInfo.GebouwModel, berekenTransmissie, opgegevenLinkerbuur, opgegevenRechterbuur, geefWuidEigenschappen, eigenschapFilters, configuratorinfo, null);
			if (gebouwmodelInformatie == null)
			{
				return null;
			}
			System.DateTime end = System.DateTime.Now;
			// The logged time runs from before the info is created until after BepaalGebouwModel,
			// so RuimOp is not included.
			m_Logger.InfoFormat("Gebouwmodel maken voor opslag duurde {0} ms", new object[1] { (end - start).TotalMilliseconds });
			return Tuple.Create(bestandsnaam, gebouwModelInfo, gebouwmodelInformatie);
		}

		/// <summary>
		/// Works in two steps: it first finds the links for the current Woning in the given
		/// instances model, then converts them into information, applying the optional filters.
		/// </summary>
		public List<WuidInformatie> GeefWuidInformatie(DhGebouwModel.DhInstantiesModel instantiesmodel, CylaZo.Performance.IStopwatchService stopwatchService, List<CylaZo.Sessie.EigenschapFilter> eigenschapFilters = null)
		{
			List<Snuffelaar.Koppeling> wuidkoppelingen = ZoekWuidKoppelingenTijdelijk(Woning, instantiesmodel, stopwatchService);
			return GeefWuidInformatie(wuidkoppelingen, instantiesmodel, stopwatchService, eigenschapFilters);
		}

		/// <summary>
		/// Yields one marker per text mapping whose source starts with "$" or equals "Markering",
		/// whose target is not empty or all spaces, and whose trimmed target starts with "enquete"
		/// in any case. For example, the target "  Enquete: kozijn|links " qualifies.
		/// </summary>
		public List<Snuffelaar.EnqueteAanduiding> GeefEnqueteAanduidingen(CylaZo.Performance.IStopwatchService stopwatchService, string inclusiefSnede = null)
		{
			return (from plaatsingInfo in GeefPlaatsingsInfoUitNotities(Woning, inclusiefSnede)
				from map in GeefMaps(plaatsingInfo)
				where (map.Bron.StartsWith("$") || map.Bron == "Markering") && !string.IsNullOrEmpty(map.Doel) && !map.Doel.All(c => c == ' ')
				let naam = map.Doel.Trim()
				where naam.ToLowerInvariant().StartsWith("enquete")
				select MaakEnqueteAanduiding(naam, plaatsingInfo)).ToList();
		}

		/// <summary>
		/// Checks the prefixes in order: "enquetemaat:", then "enquetevervanging:", and otherwise a
		/// choice. The matches are unanchored and ignore case. The placement must be a
		/// DhGe2DVormvastePlaatsing; otherwise the as-cast yields null and reading Punt throws.
		/// </summary>
		private static Snuffelaar.EnqueteAanduiding MaakEnqueteAanduiding(string naam, PlaatsingsInfo plaatsingInfo)
		{
			DhGeometrie.DhGePunt verpuntPunt = (plaatsingInfo.Plaatsing as DhGeometrie.DhGe2DVormvastePlaatsing).Punt;
			int rotatieGraden = GeefEnquetePuntRotatie((plaatsingInfo.Plaatsing as DhGeometrie.DhGe2DVormvastePlaatsing).NaarLokaal);
			System.Text.RegularExpressions.Match matchEnqueteMaat = System.Text.RegularExpressions.Regex.Match(naam, "enquetemaat:\\s*(.*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (matchEnqueteMaat.Success)
			{
				// Keeps the original case. "enquetemaat: breedte . hoogte" gives ["breedte",
				// "hoogte"].
				List<string> maatWaarden = matchEnqueteMaat.Groups[1].Value.Split('.').Select(s => s.Trim()).ToList();
				return new Snuffelaar.EnqueteMaat(verpuntPunt.x, verpuntPunt.y, verpuntPunt.z, rotatieGraden, maatWaarden, plaatsingInfo.Relaties, plaatsingInfo.Gebouwdeel, plaatsingInfo.SnedeNaam);
			}
			System.Text.RegularExpressions.Match matchEnqueteVervaging = System.Text.RegularExpressions.Regex.Match(naam, "enquetevervanging:\\s*(.*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (matchEnqueteVervaging.Success)
			{
				string doel = matchEnqueteVervaging.Groups[1].Value;
				DhGeometrie.DhGeBoundingBox boundingBox = new DhGeometrie.DhGeBoundingBox();
				// BoundingBox3D must hold six numbers separated by ";" in the order
				// XMin;XMax;YMin;YMax;ZMin;ZMax, matching the constructor's order. The numbers are
				// read with ParseDouble, independent of the current culture. When the value is
				// absent, an empty box is used.
				if (plaatsingInfo.Plaatsing.TekstWaardes["BoundingBox3D"] != null)
				{
					// Fewer than six parts makes the index access throw
					// ArgumentOutOfRangeException.
					List<double> getallen = plaatsingInfo.Plaatsing.TekstWaardes["BoundingBox3D"].Split(';').Select(ParseDouble).ToList();
					boundingBox = new DhGeometrie.DhGeBoundingBox(getallen[0], getallen[1], getallen[2], getallen[3], getallen[4], getallen[5]);
				}
				return new Snuffelaar.EnqueteVervanging(doel, boundingBox, verpuntPunt.x, verpuntPunt.y, verpuntPunt.z, rotatieGraden, plaatsingInfo.SnedeNaam);
			}
			// If the lowercased name lacks the "enquete:" form, the list is [""], so the choice
			// gets an empty key and no options.
			List<string> parameters = SplitsEnqueteAanduidingNamen(naam.ToLowerInvariant());
			return new Snuffelaar.EnqueteKeuze(parameters.First(), parameters.Skip(1).ToList(), verpuntPunt.x, verpuntPunt.y, verpuntPunt.z, rotatieGraden, plaatsingInfo.Relaties, plaatsingInfo.Gebouwdeel, plaatsingInfo.SnedeNaam);
		}

		/// <summary>
		/// Rounds the counter-clockwise angle of the transformed X axis. For angles from 0 to 360,
		/// the result stays within 0–90 or 271–359, so a marker is never shown upside down. For
		/// example, 135 becomes 315, and 180 becomes 360 and then 0.
		/// </summary>
		private static int GeefEnquetePuntRotatie(DhGeometrie.DhGeTransformatie transformatie)
		{
			DhGeometrie.DhGeRichting richting = new DhGeometrie.DhGeRichting(1.0, 0.0, 0.0) * transformatie;
			int rotatieGraden = (int)System.Math.Round(HoekCCW(new DhGeometrie.DhGeRichting(1.0, 0.0, 0.0), richting));
			if (rotatieGraden > 90 && rotatieGraden <= 270)
			{
				rotatieGraden += 180;
			}
			if (rotatieGraden >= 360)
			{
				rotatieGraden -= 360;
			}
			return rotatieGraden;
		}

		/// <summary>
		/// Group 1 holds the first segment; group 2 holds one capture per later "|segment". Each
		/// capture loses its leading "|" and spaces and is trimmed. "enquete: kozijn | links |
		/// boven" gives ["kozijn", "links", "boven"]. An empty segment ends the match, so in
		/// "enquete: a||b" the "b" is dropped.
		/// </summary>
		private static List<string> SplitsEnqueteAanduidingNamen(string dollarTekst)
		{
			System.Text.RegularExpressions.Match enqueteMatch = System.Text.RegularExpressions.Regex.Match(dollarTekst, "^enquete\\s*:\\s*([^\\|]+)(\\|[^\\|]+)*");
			if (enqueteMatch.Success)
			{
				return enqueteMatch.Groups.Cast<System.Text.RegularExpressions.Group>().Skip(1).SelectMany((System.Text.RegularExpressions.Group group) => group.Captures.Cast<System.Text.RegularExpressions.Capture>()).Select((System.Text.RegularExpressions.Capture capture) => System.Text.RegularExpressions.Regex.Replace(capture.Value, "^\\|\\s*", "").Trim())
					.ToList();
			}
			return new List<string>
			{
				""
			};
		}

		/// <summary>
		/// Placements without text values yield nothing. Every item is cast to DhStringMapping, so
		/// an item of another type throws.
		/// </summary>
		private static IEnumerable<LorsaLin.DhStringMapping> GeefMaps(PlaatsingsInfo plaatsingInfo)
		{
			if (plaatsingInfo.Plaatsing.TekstWaardes == null)
			{
				return new List<LorsaLin.DhStringMapping>();
			}
			return plaatsingInfo.Plaatsing.TekstWaardes.Cast<LorsaLin.DhStringMapping>();
		}

		/// <summary>
		/// Expects "&lt;text&gt; (X: a tot b =&gt; Lengte: …\r\nY: c tot d =&gt; Hoogte: …\r\nZ: e
		/// tot f =&gt; Diepte: …\r\n)". Line breaks must be \r\n exactly; any other form throws
		/// DhException.
		/// </summary>
		public static DhObject.DhInstantie ZoekInstantie(string vervangingsKey, DhGeometrie.DhGeTransformatie transformatie, DhGebouwModel.DhGebouwModel gebouwModel)
		{
			System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(vervangingsKey, "^(.*?) \\(X: (.*?) tot (.*?) => Lengte: [^\\r]+\\r\\nY: (.*?) tot (.*?) => Hoogte: [^\\r]+\\r\\nZ: (.*?) tot (.*?) => Diepte: [^\\r]+\\r\\n\\)$");
			if (!match.Success)
			{
				throw new LorsaLin.DhException("Ongeldige vervangingskey aangeleverd");
			}
			string dollartekst = match.Groups[1].Value;
			DhGeometrie.DhGeBoundingBox boundingBox = new DhGeometrie.DhGeBoundingBox(ParseDouble(match.Groups[2].Value), ParseDouble(match.Groups[3].Value), ParseDouble(match.Groups[4].Value), ParseDouble(match.Groups[5].Value), ParseDouble(match.Groups[6].Value), ParseDouble(match.Groups[7].Value));
			// The box is transformed before it is compared with instance locations in the model.
			boundingBox = boundingBox.Transformeer(transformatie);
			// Keeps instances named exactly after the text or with a "-digits" suffix. "$raam"
			// matches "$raam" and "$raam-2", but not "$raam-a". Survivors must be a frame, filling
			// or building-object instance whose box overlaps the search box.
			List<DhObject.DhInstantie> mogelijkeInstanties = (from guid in gebouwModel.GeefAlleInstanties().Cast<System.Guid>()
				select gebouwModel.GeefInstantie(guid) into inst
				where inst.Items != null && inst.Items["naam"] != null && inst.Items["naam"].Waarde != null
				select inst).Where((DhObject.DhInstantie instantie) => instantie.Items["naam"] != null && instantie.Items["naam"].Waarde != null && System.Text.RegularExpressions.Regex.IsMatch((string)instantie.Items["naam"].Waarde, "^" + System.Text.RegularExpressions.Regex.Escape(dollartekst) + "(-\\d+)?$")).Select(delegate(DhObject.DhInstantie instantie)
			{
				// A frame is replaced by its first frame-instance sub-instance, or dropped when it
				// has none.
				if (GebouwModelDataExtractor.IsKozijn(gebouwModel, instantie.ObjectId))
				{
					IEnumerable<DhObject.DhInstantie> subinstanties = gebouwModel.GeefSubInstantieInstanties(instantie.ObjectId, DorviNo.DhDbKlasseEnum.DhKlasseKozijnInstantie).Cast<System.Guid>().Select((System.Guid guid) => gebouwModel.GeefInstantie(guid));
					if (subinstanties.Any())
					{
						return subinstanties.First();
					}
					return null;
				}
				return instantie;
			}).Where((DhObject.DhInstantie instantie) => instantie != null && new DorviNo.DhDbKlasseEnum[3]
			{
				DorviNo.DhDbKlasseEnum.DhKlasseKozijnInstantie,
				DorviNo.DhDbKlasseEnum.DhKlasseVullingInstantie,
				DorviNo.DhDbKlasseEnum.DhKlasseBouwkundigObjectInstantie
			}.Contains(gebouwModel.GeefInstantieType(instantie.ObjectId)) && gebouwModel.GeefInstantieLokatie(instantie.ObjectId).BoundingBox.Overlapt(boundingBox)).ToList();
			if (mogelijkeInstanties.Count == 0)
			{
				return null;
			}
			if (mogelijkeInstanties.Count == 1)
			{
				return mogelijkeInstanties.First();
			}
			// With several candidates, the one whose overlap volume is largest wins.
			// OrderByDescending is stable, so a tie keeps the earlier candidate.
			return mogelijkeInstanties.Select((DhObject.DhInstantie instantie) =>
			{
				// Widens each side to at least 50 from the centre. An X range of 0..10 becomes
				// -45..55, while 0..400 is unchanged. This gives thin boxes a measurable overlap.
				int marge = 100;
				DhGeometrie.DhGeBoundingBox instantieBox = gebouwModel.GeefInstantieLokatie(instantie.ObjectId).BoundingBox;
				int halveMarge = marge / 2;
				DhGeometrie.DhGeBoundingBox vergroot = new DhGeometrie.DhGeBoundingBox(System.Math.Min(instantieBox.XMin, instantieBox.Midden.x - halveMarge), System.Math.Max(instantieBox.XMax, instantieBox.Midden.x + halveMarge), System.Math.Min(instantieBox.YMin, instantieBox.Midden.y - halveMarge), System.Math.Max(instantieBox.YMax, instantieBox.Midden.y + halveMarge), System.Math.Min(instantieBox.ZMin, instantieBox.Midden.z - halveMarge), System.Math.Max(instantieBox.ZMax, instantieBox.Midden.z + halveMarge));
				// Takes the intersection with the search box. Each edge is divided by 1000 before
				// multiplying, which only scales the volume and keeps the ranking.
				DhGeometrie.DhGeBoundingBox boundingBox2 = new DhGeometrie.DhGeBoundingBox(System.Math.Max(vergroot.XMin, boundingBox.XMin), System.Math.Min(vergroot.XMax, boundingBox.XMax), System.Math.Max(vergroot.YMin, boundingBox.YMin), System.Math.Min(vergroot.YMax, boundingBox.YMax), System.Math.Max(vergroot.ZMin, boundingBox.ZMin), System.Math.Min(vergroot.ZMax, boundingBox.ZMax));
				return new
				{
					instantie = instantie,
					boundingbox = boundingBox2,
					inhoud = (boundingBox2.Lengte / 1000.0 * (boundingBox2.Hoogte / 1000.0) * (boundingBox2.Diepte / 1000.0))
				};
			}).ToList().OrderByDescending(overlap => overlap.inhoud)
				.First()
				.instantie;
		}

		/// <summary>
		/// Commas become dots before parsing with the invariant culture, so "12,5" and "12.5" both
		/// give 12.5. "1.234,5" becomes "1.234.5" and throws FormatException.
		/// </summary>
		private static double ParseDouble(string number)
		{
			return double.Parse(number.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
