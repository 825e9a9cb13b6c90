/*
 * Builds the regulation HTML shown for a search: it finds a regulation page file for the first
 * selected kind that has one, then filters that file's articles and members. Filtering uses the
 * chosen building type and the set of active use functions. The use functions come from
 * gebruiksfuncties.xml, are loaded once into a static list and then switched on or off through
 * ZetGekozenFunctiesUit and ZetGekozenFunctie. A member's own functions are matched against each
 * active function, walking up the parent chain. Members are then rendered normally, struck through
 * or grayed. State is static and shared: the building type, the function list with its Gezet
 * flags, and a table counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

using DhObject;
using DhGebouwModel;
using DhProductPagina;
using DhDocument;

namespace CYMELIA
{
	/// <summary>
	/// Static helpers only; all selection state lives in static fields, so every caller sees the
	/// same building type and active functions.
	/// </summary>
	public class RegelgevingExtractor
	{
		/// <summary>
		/// True only when GeefRegelgevingPagina yields a non-empty file name; the links it finds
		/// are discarded.
		/// </summary>
		public static bool HeeftRegelgeving(ZoekController zoekController)
		{
			List<DhPPItem> mappen;

			string pagina = GeefRegelgevingPagina(zoekController, out mappen);

			return !string.IsNullOrEmpty(pagina);
		}

		/// <summary>
		/// Onbepaald, the default, lets every article through in BepaalMagArtikelVoorBouwType.
		/// </summary>
		public enum BouwType
		{
			Nieuwbouw,
			BestaandeBouw,
			Onbepaald
		}


		/// <summary>
		/// Tries the tree parent of each listed kind in turn and returns the first parent page
		/// found. Each parent that had no page is added to gecontroleerdeSoorten, so a caller can
		/// repeat the search one level higher. Returns null with null links when no parent has a
		/// page.
		/// </summary>
		private static string GeefRegelgevingVanBoomOuders(HashSet<System.Guid> verwerkteSoorten, List<Guid> teControlerenSoorten, List<Guid> gecontroleerdeSoorten, out List<DhPPItem> links)
		{
			foreach (var soortId in teControlerenSoorten)
			{
				DhDeelObject soort	= Zoektocht.Model[soortId] as DhDeelObject;

				// Kinds without a tree parent are skipped and not recorded.
				if (soort.BoomOuder != System.Guid.Empty)
				{
					string pagina = GeefRegelgevingPaginaVanSoort(verwerkteSoorten, (soort as DhDbObject).BoomOuder, out links);

					if (pagina != null)
					{
						return pagina;
					}

					// Recorded only after the parent was tried without result; a parent already in
					// verwerkteSoorten also ends up here.
					gecontroleerdeSoorten.Add((soort as DhDbObject).BoomOuder);
				}
			}

			links = null;

			return null;
		}

		/// <summary>
		/// Looks up the first valid RegelgevingHtml item of one kind and returns its file location;
		/// links are the RegelgevingPagina items of that item's parent item set. Returns null with
		/// null links when nothing is found.
		/// </summary>
		private static string GeefRegelgevingPaginaVanSoort(HashSet<System.Guid> verwerkteSoorten, System.Guid soortId, out List<DhPPItem> links)
		{
			links = null;

			// An empty id means there is no kind to look up.
			if (soortId == System.Guid.Empty)
			{
				return null;
			}

			// verwerkteSoorten is shared across one search, so a kind reached both from the
			// selection and from the EBO selection is checked once.
			if (verwerkteSoorten.Contains(soortId))
			{
				return null;
			}

			// Marked before the lookup, so it counts as processed whether or not it has a page.
			verwerkteSoorten.Add(soortId);

			var productItemSet				= ProductPaginaExtractor.GeefProductItemSet(soortId);
			List<DhPPItem> paginaItems		= ProductPaginaExtractor.GeefGeldigeItemsVanType(productItemSet, DhPPItem.DhPPItemType.RegelgevingHtml);

			if (paginaItems.Count > 0)
			{
				var pagina = paginaItems[0];

				// arggh nasty, we moeten weten wat de parent productitemset is, en daarvoor lopen we via de productItemset naar de paginaItem maar
				// niet via itemset naar itemset, dus we moeten nu terug via parent itemset....

				//// haal de links op
				links		= ProductPaginaExtractor.GeefGeldigeItemsVanType(new List<DhPPItemSet>() { (pagina.Ouder as DhPPItemSet) }, DhPPItem.DhPPItemType.RegelgevingPagina);

				// Only the first matching item is used; any further RegelgevingHtml items of the
				// same kind are ignored.
				return pagina.GeefBestandsSolsarenLokatie();
			}

			return null;
		}

		/// <summary>
		/// Search order is the selected objects first, then the EBO selection's objects, restricted
		/// to kinds. The first kind with a page wins, and links come from that same kind. Returns
		/// null with null links when the search is not initialised or nothing is found.
		/// </summary>
		public static string GeefRegelgevingPagina(ZoekController zoekController, out List<DhPPItem> links)
		{
			HashSet<System.Guid> verwerkteSoorten	= new HashSet<Guid>();
			string pagina							= null;

			links = null;

			// Zoektocht.Model is needed for the lookups, so nothing is searched before
			// initialisation.
			if (!Zoektocht.IsGeinitieerd)
			{
				return null;
			}

			foreach (DOInfo soort in zoekController.GeefGeselecteerdeDOs())
			{
				if (ProductPaginaExtractor.IsSoortDOInfo(soort))
				{
					pagina = GeefRegelgevingPaginaVanSoort(verwerkteSoorten, soort.ID, out links);

					if (pagina != null)
					{
						return pagina;
					}

					verwerkteSoorten.Add(soort.ID);
				}
			}

			// Only reached when no selected kind had a page.
			EBOVerzInfo.EBOInfo eboSelectie = zoekController.EBOSelectie;

			if (eboSelectie != null)
			{
				foreach (DOInfo dOInfo in eboSelectie.GeefDOs())
				{
					if (ProductPaginaExtractor.IsSoortDOInfo(dOInfo))
					{
						pagina = GeefRegelgevingPaginaVanSoort(verwerkteSoorten, dOInfo.ID, out links);

						if (pagina != null)
						{
							return pagina;
						}

						verwerkteSoorten.Add(dOInfo.ID);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the filtered HTML for the found page, or null when there is no page or the file
		/// does not exist. Articles pass when BepaalMagArtikelVoorBouwType allows them. Each member
		/// is shown, struck through or grayed according to MagLid and its LidGekoppeld attribute.
		/// </summary>
		public static string GeefRegelgevingPaginaInhoud(ZoekController zoekController, out List<DhPPItem> links)
		{
			string bestandsNaam = GeefRegelgevingPagina(zoekController, out links);

			if (bestandsNaam == null)
			{
				return null;
			}

			// Loading the functions here also fills the static cache that MagLid and
			// AlleFunctiesActief read.
			List<BCBProductPaginaGebruiksfunctie> gebruiksfncties = GeefGebruiksfunctieXml();

			string xmlBestand = DhBestandsSysteem.GeefVolledigPad(bestandsNaam);
			if (!DhBestandsSysteem.BestandBestaat(xmlBestand))
			{
				return null;
			}

			string regelgeving = DhBestandsSysteem.LeesTekst(xmlBestand);

			// The text is turned back into a UTF-8 byte stream so XElement can load it through a
			// StreamReader.
			MemoryStream stream1 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(regelgeving));

			StringBuilder resultaat = new StringBuilder();

			// Read once, so every article in this call is judged against the same building type.
			BouwType gekozenBouwtype = GeefBouwType();
			// Holds the last heading written and persists across articles, so consecutive articles
			// in the same section share one heading.
			string huidigeAfdelingNaam = "";

			string afdelingNaam = "";

			using (StreamReader reader = new StreamReader(stream1))
			{
				var doc = XElement.Load(reader, LoadOptions.None);

				bool bevatArtikelLeden = false;

				// Only direct artikel children of the root element are processed.
				foreach (var artikel in doc.Elements("artikel"))
				{
					bevatArtikelLeden = false;

					// Voorlopige artikel info
					StringBuilder artikelInfo = new StringBuilder();
					bool artikelInGebruik = false;

					// Articles rejected here produce no output and do not touch the section
					// heading.
					if (BepaalMagArtikelVoorBouwType(gekozenBouwtype, artikel))
					{
						string artikelHTML = artikel.Element("inhoud").Value;
						// A missing Afdelingnaam gives an empty name, which never writes a
						// heading.
						var afdelingNaamAttribuut = artikel.Attribute("Afdelingnaam");

						if (afdelingNaamAttribuut != null)
						{
							afdelingNaam = afdelingNaamAttribuut.Value;
						}
						else
						{
							afdelingNaam = "";
						}

						string artikelTitel = CleanUpHTML(artikelHTML);

						// Voeg de standaard artikelinhoud toe. Het deelnummer komt uit de leden functie.
						// Dat komt wat verderop in het verhaal
						artikelInfo.Append("<p>");
						artikelInfo.Append(artikelTitel);

						// Each member renders its own prefix, function line, body and limit lines
						// into artikelInfo; whether the article is kept is decided after all
						// members.
						foreach (var lid in artikel.Elements("lid"))
						{
							bevatArtikelLeden = true;

							var list = new List<LidGebruiksfunctie>();
							var grenzenEnKoppelingen		= new StringBuilder();
							var gebruikteFunctiesInReglement	= new StringBuilder();

							string lidNummer = GeefLidNummer(lid);
							// Members count as linked unless the attribute is exactly the string
							// False.
							bool lidGekoppeldAanInhoudsopgaveNummer = true;

							// lidGekoppeldAanInhoudsopgaveNummer is bepalend voor het tonen van het lidnummer. Wanneer tweakids van GPP de overige artikelen niet tonen, dan kan
							// er een lid overblijven zonder nummer.
							XAttribute lidGekoppeldAttribuut = lid.Attribute("LidGekoppeld");
							if (lidGekoppeldAttribuut != null && lidGekoppeldAttribuut.Value == "False")
							{
								lidGekoppeldAanInhoudsopgaveNummer = false;
							}

							// Stop de hoofdgebruiksfuncties en subgebruiksfuncties in aparte lijsten
							foreach (var functies in lid.Elements("gebruiksfuncties"))
							{
								foreach (var hoofdfuncties in functies.Elements("hoofdgebruiksfunctie"))
								{
									LidGebruiksfunctie lidgbf = MaakGebruiksFunctie(hoofdfuncties, true);
									list.Add(lidgbf);
								}


								foreach (var hoofdfuncties in functies.Elements("subgebruiksfunctie"))
								{
									LidGebruiksfunctie lidgbf = MaakGebruiksFunctie(hoofdfuncties, false);
									list.Add(lidgbf);
								}
							}

							// Controleerd of het lid voldoet aan de gekozen bouwtype functies.
							bool magLidGetoond = MagLid(gebruiksfncties, list, grenzenEnKoppelingen, gebruikteFunctiesInReglement);

							// A member number of 0 gets no prefix; for example number 3 becomes
							// "3. ".
							string lidPreFix		= lidNummer;

							if (lidPreFix.Equals("0"))
							{
								lidPreFix = "";
							}
							else
							{
								lidPreFix += ". ";
							}

							string lidHtml			= CleanUpHTML(lid.Element("inhoud").Value);
							string lidInhoud		= "<div>" + lidPreFix + lidHtml + "</div>";

							// The gray font wraps the whole member output, whether it is shown or
							// struck through.
							if (lidGekoppeldAanInhoudsopgaveNummer == false)
							{		
								// Dit is wanneer de klant in tweakids de checkbox zelf uitvinkt en niet het artikel
								artikelInfo.Append("<FONT COLOR=\"gray\">");
							}

							// grenzenEnKoppelingen and gebruikteFunctiesInReglement were filled by
							// MagLid only when it returned true.
							if (magLidGetoond)
							{

								// true => het lid volgens het kozen gebruikstype getoond mag worden.
								// Onderstaande zet de informatie van grenzen en gebruikte functies op de pagina. Deze wordt onderstaand
								// in artikelInfo verwerkt

								if (gebruikteFunctiesInReglement.Length > 0)
								{
									artikelInfo.Append("<p class=\"functies\"><i>");
									artikelInfo.Append(gebruikteFunctiesInReglement);
									artikelInfo.Append("</i></p>");
								}

								// Nu kan het lid zelf worden toegevoegd
								artikelInfo.Append(lidInhoud);
								artikelInfo.Append(grenzenEnKoppelingen.ToString());

								// A shown but unlinked member does not by itself keep the article.
								if (lidGekoppeldAanInhoudsopgaveNummer == true)
								{
									artikelInGebruik = true;
								}
							}
							else
							{
								// Het lid komt niet in aanmerking voor het gekozen gebouwtype
								// en wordt doorgehaald getoond.

								artikelInfo.Append("<del>");
								artikelInfo.Append(lidInhoud);
								artikelInfo.Append("</del>");
							}

							if (lidGekoppeldAanInhoudsopgaveNummer == false)
							{
								artikelInfo.Append("</FONT>");
							}
						}

						artikelInfo.Append("</p>");
						// Bekijk of de artikelinhoud er wel mag worden toegevoegd. Er wordt wel de hele inhoudsopgave datastructuur opgebouwd
						// maar aan de hand van bovenstaande code wordt bepaald of het artikel wel wordt toegevoegd aan de

						if (artikelInGebruik == true || bevatArtikelLeden == false)
						{
							// Example: articles in sections A, A, then one without a section, then
							// A write the A heading only once, because an empty name leaves
							// huidigeAfdelingNaam unchanged.
							if (huidigeAfdelingNaam != afdelingNaam && afdelingNaam.Length  > 0)
							{
								resultaat.AppendLine("<h2>" + afdelingNaam + "</h2>");
								huidigeAfdelingNaam = afdelingNaam;
							}

							resultaat.Append(artikelInfo);
						}
					}
				}

				return resultaat.ToString();
			}
		}


		/// <summary>
		/// Onbepaald accepts everything; otherwise the type attribute must exist and is compared as
		/// an exact string.
		/// </summary>
		private static bool BepaalMagArtikelVoorBouwType(BouwType gekozenBouwtype, XElement artikel)
		{
			if (gekozenBouwtype == BouwType.Onbepaald)
			{
				return true;
			}

			string artikelBouwType = artikel.Attribute("type").Value;

			if (artikelBouwType.Equals("Bestaande bouw"))
			{
				return gekozenBouwtype == BouwType.BestaandeBouw;
			}
			else if (artikelBouwType.Equals("Nieuwbouw"))
			{
				return gekozenBouwtype == BouwType.Nieuwbouw;
			}
			else if (artikelBouwType.Equals("Niet van toepassing"))
			{
				// Articles that do not apply to a building type pass for either choice.
				return true;
			}
			else
			{
				// Any other type value hides the article for a chosen building type.
				return false;
			}
		}

		/// <summary>
		/// Turns one function element of a member into a LidGebruiksfunctie; the id attribute name
		/// depends on whether it is a main or sub function, and Naam must be present.
		/// </summary>
		private static LidGebruiksfunctie MaakGebruiksFunctie(XElement hoofdfuncties, bool isHoofdFunctie)
		{
			string idNaam = isHoofdFunctie ? "HoofdgebruiksfunctieId" : "SubgebruiksfunctieId";
			string naam;

			return new LidGebruiksfunctie()
			{
				IsHoofdFunctie	= isHoofdFunctie,
				Id				= GeefId(idNaam, hoofdfuncties),
				IsAfgekoppeld	= IsAfgekoppeld(hoofdfuncties),
				Grenswaarde		= GeefGrensWaardeEnNaam(hoofdfuncties, out naam),
                Naam			= naam
			};
		}

		/// <summary>
		/// Returns an empty string when the member has no LidNummer attribute.
		/// </summary>
		private static string GeefLidNummer(XElement lid)
		{
			string lidNummer = "";

			if (lid.Attribute("LidNummer") != null)
			{
				lidNummer = lid.Attribute("LidNummer").Value;
			}

			return lidNummer;
		}

		/// <summary>
		/// Processing order: keep only the body content, remove bracketed percent markers, wrap
		/// tables in collapsible blocks, then rewrite anchors.
		/// </summary>
		static private string CleanUpHTML(string artikelHTML)
		{
			// De HTML bevat onderstaande body tag. Verwijder deze eerst
			Match res = Regex.Match(artikelHTML, "<body>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

			// Without a body tag the whole text is processed as is.
			string artikelInhoud = artikelHTML;

			if (res.Success)
			{
				artikelInhoud = res.Groups[1].Value;
			}

			// Verwijder de acroniem naar plaatjes.
			string replacedAlles = Regex.Replace(artikelInhoud, "\\[%\\d+\\.\\d+%\\]", "");

			// Each table match is replaced by KlapTabellen's toggle image and hidden block.
			MatchEvaluator findTable = new MatchEvaluator(KlapTabellen);

			string replaced = Regex.Replace(replacedAlles, "<table.*</table>", findTable, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);

			// Anchor text is captured in group 3 without an optional bold wrapper, which
			// AHrefHerschrijven relies on.
			MatchEvaluator replace = new MatchEvaluator(AHrefHerschrijven);

			// aHrefs in onderstaande vorm: <a href="normen\BB_Art_3_13.htm">artikel 3.13 Dakkapel; aantal</a>
			// moeten worden vervangen de artikel 3.13 Dakkapel; aantal tekst, waarmee een terugverwijzing
			// weer mogelijk is.
			string replaced2 = Regex.Replace(replaced, "<a href=(.*?)>(<b>)?(.*?)(</b>)?</a>", replace, RegexOptions.IgnoreCase | RegexOptions.Singleline);

			return replaced2;
		}

		/// <summary>
		/// Never reset, so ids keep rising across pages and calls and stay unique within the
		/// process.
		/// </summary>
		static int KlapTabellenId = 0;
		/// <summary>
		/// Example: the first call gives Arrow1 and Table1; the image's onclick passes Table1 to
		/// the page's klap function, and the original table sits inside the div, which starts
		/// hidden.
		/// </summary>
		static private string KlapTabellen(Match match)
		{
			int tableId = ++KlapTabellenId;

			string str = match.Groups[0].Value;

			return "<IMG ID=\"Arrow" + tableId.ToString() + "\" class=\"RegelgevingArrowRight\" onclick=\"klap('Table" + tableId.ToString() + "',this);\"></IMG><DIV style=\"display:none;overflow:auto;\" ID=\"Table" + tableId.ToString() + "\" uitgeklapt=\"false\" class=\"klaptabel\">" + str + "</DIV><br>";
		}

		/// <summary>
		/// Links whose href contains normen are returned whole; links to Toelichting are rebuilt
		/// without bold; any other link is reduced to its text.
		/// </summary>
		static private string AHrefHerschrijven(Match match)
		{
			string str = match.Groups[0].Value;
			string href = match.Groups[1].Value;
			string eerste = match.Groups[3].Value;

			if (href.Contains("normen"))
			{
				return str;
			}
			else
			{
				if (href.Contains("Toelichting"))
				{
					return "<a href=" + href + ">" + eerste + "</a>";
				}
			}

			return eerste;
		}

		/// <summary>
		/// The attribute must exist and hold an integer, or the conversion throws.
		/// </summary>
		private static int GeefId(string idNaam, XElement hoofdfuncties)
		{
			return Convert.ToInt32(hoofdfuncties.Attribute(idNaam).Value);
		}

		/// <summary>
		/// Appends a list item only when a Grenswaarde attribute exists; Naam is always read.
		/// </summary>
		private static void ZetGrensWaarde(XElement hoofdfuncties, StringBuilder grensTabel)
		{
			string grensWaarde = "";
			var grensAttribute = hoofdfuncties.Attribute("Grenswaarde");
			var naam = hoofdfuncties.Attribute("Naam").Value;

			if (grensAttribute != null)
			{
				grensWaarde = grensAttribute.Value;
				grensTabel.AppendLine("<li>" + naam + ": " + grensWaarde + "</li>");
			}
		}

		/// <summary>
		/// Grenswaarde is null when the attribute is missing, which MagLid uses to skip the limit
		/// line.
		/// </summary>
		private static string GeefGrensWaardeEnNaam(XElement hoofdfuncties, out string naam)
		{
			string grensWaarde = null;
			var grensAttribute = hoofdfuncties.Attribute("Grenswaarde");
			naam = hoofdfuncties.Attribute("Naam").Value;

			if (grensAttribute != null)
			{
				grensWaarde = grensAttribute.Value;
			}

			return grensWaarde;
		}

		/// <summary>
		/// A member passes when at least one active function, or one of its ancestors, appears in
		/// the member and is not decoupled. When only some active functions match and not all
		/// functions are active, the matched names are listed. A limit line is added for each
		/// matched function that has a limit.
		/// </summary>
		private static bool MagLid(List<BCBProductPaginaGebruiksfunctie> functies, List<LidGebruiksfunctie> lidfuncties, StringBuilder grensTabel, StringBuilder gebruikteFunctiesTabel)
		{
			bool magGekozenType = false;
			bool magGekozenTypeVolledig = true;

			List<LidGebruiksfunctie> artikelFuncties = new List<LidGebruiksfunctie>();

			// Inactive functions neither allow nor block the member.
			foreach (var functie in functies)
			{
				if (functie.Gezet)
				{
					bool magDitType = false;
					LidGebruiksfunctie lgf = ZoekFiatterendeFunctie(functie, functies, lidfuncties);

					// A matched but decoupled function counts as a failure for that active
					// function.
					if (lgf != null && lgf.IsAfgekoppeld == false)
					{
						magDitType = true;
						// Several active functions can resolve to the same member function, for
						// example a sub function and its parent; it is listed once.
						if (artikelFuncties.Contains(lgf) == false)
						{
							artikelFuncties.Add(lgf);
						}
					}

					if (magDitType)
					{
						magGekozenType = true;
					}
					else
					{
						magGekozenTypeVolledig = false;
					}
				}
			}

			if (magGekozenType && magGekozenTypeVolledig == false)
			{
				// With every function active no function names are written, even if some failed to
				// match.
				if (AlleFunctiesActief() == false)
				{
					bool eersteKeer = true;

					foreach (var artikelFunctie in artikelFuncties)
					{
						if (eersteKeer == false)
						{
							gebruikteFunctiesTabel.Append(", ");
						}

						gebruikteFunctiesTabel.Append(artikelFunctie.Naam);
						eersteKeer = false;
					}
				}
			}

			if (magGekozenType)
			{
				// Alleen de gelinkte velen tonen
				bool magGrenswaardeTonen = true;

				foreach (var artikelFunctie in artikelFuncties)
				{
					if (artikelFunctie.Grenswaarde != null)
					{
							grensTabel.AppendLine("<li>" + artikelFunctie.Naam + ": " + artikelFunctie.Grenswaarde + "</li>");
							magGrenswaardeTonen = false;
					}
				}
			}

			return magGekozenType;
		}

		/// <summary>
		/// Walks from the active function through its parents until a member function matches; a
		/// main function ends the walk, so null means no match on the whole chain.
		/// </summary>
		private static LidGebruiksfunctie ZoekFiatterendeFunctie(BCBProductPaginaGebruiksfunctie functie, List<BCBProductPaginaGebruiksfunctie> functies, List<LidGebruiksfunctie> lidfuncties)
		{
			while (functie != null)
			{
				LidGebruiksfunctie lidfunctie = ZoekLidFunctie(functie, lidfuncties);

				if (lidfunctie != null)
				{
					return lidfunctie;
				}

				functie = GeefBovenliggendeFunctie(functie);
			}

			return null;
		}

		/// <summary>
		/// Sub functions prefer the parent resolved from OuderId and otherwise fall back to the
		/// main function they were listed under.
		/// </summary>
		private static BCBProductPaginaGebruiksfunctie GeefBovenliggendeFunctie(BCBProductPaginaGebruiksfunctie functie)
		{
			if (functie.IsHoofdFunctie)
			{
				//Hoofdfunctie(subtype)
				return null;
			}
			else
			{
				// is subgebruiksfunctie
				// probeer eerst de ouder-functie van de functie teretournerem. Bij bestaande bouw bij een Hoofdgebruiksfunctie heeft deze GEEN ouder functie
				var hoortBijOuderFunctie = functie.HoortBijOuderGebruiksFunctie;

				if (hoortBijOuderFunctie == null)
				{
					return functie.HoortBijHoofdGebruiksFunctie;
				}
				else
				{
					return hoortBijOuderFunctie;
				}
			}
		}

		/// <summary>
		/// Both id and main/sub kind must match, so a main and a sub function with the same number
		/// stay distinct.
		/// </summary>
		private static LidGebruiksfunctie ZoekLidFunctie(BCBProductPaginaGebruiksfunctie functie, List<LidGebruiksfunctie> lidfuncties)
		{
			foreach (var lidfunctie in lidfuncties)
			{
				if (lidfunctie.Id == functie.Id && lidfunctie.IsHoofdFunctie == functie.IsHoofdFunctie)
				{
					return lidfunctie;
				}
			}

			return null;
		}

		/// <summary>
		/// Only the exact value af marks a function as decoupled; a missing attribute means
		/// coupled.
		/// </summary>
		private static bool IsAfgekoppeld(XElement hoofdfuncties)
		{
			bool afgekoppeld = false;
			var attribbut = hoofdfuncties.Attribute("koppel");

			if (attribbut != null)
			{
				if (attribbut.Value == "af")
				{
					afgekoppeld = true;
				}
			}

			return afgekoppeld;
		}

		/// <summary>
		/// Returns the first function with this id and kind, or null.
		/// </summary>
		private static BCBProductPaginaGebruiksfunctie GeefFunctie(List<BCBProductPaginaGebruiksfunctie> functies, bool hoofd, int id)
		{
			foreach (var f in functies)
			{
				if (f.Id == id && f.IsHoofdFunctie == hoofd)
				{
					return f;
				}
			}

			return null;
		}

		/// <summary>
		/// Filled once by GeefGebruiksfunctieXml and reused afterwards; the Gezet flags on these
		/// objects are the current function selection.
		/// </summary>
		private static List<BCBProductPaginaGebruiksfunctie> ms_Gebruiksfuncties = null;

		public static bool GebruikGebouwModel
		{
			get { return ms_GebruikGebouwModel; }
			set { ms_GebruikGebouwModel = value; }
		}

		/// <summary>
		/// Shared by all callers and read by GeefRegelgevingPaginaInhoud.
		/// </summary>
		static BouwType ms_Bouwtype = BouwType.Onbepaald;
		private static bool ms_GebruikGebouwModel = true;

		/// <summary>
		/// Loads the list first if needed, then deactivates every function; this must come before
		/// ZetGekozenFunctie calls.
		/// </summary>
		public static void ZetGekozenFunctiesUit()
		{
			GeefGebruiksfunctieXml();
			foreach (var gbf in ms_Gebruiksfuncties)
			{
				gbf.Gezet = false;
			}
		}

		/// <summary>
		/// Reads the cached list without loading it, so it needs an earlier load. Every function
		/// whose name matches, ignoring case under the current culture, is activated, including a
		/// main and a sub function that share a name.
		/// </summary>
		public static void ZetGekozenFunctie(string s)
		{
			foreach (var gbf in ms_Gebruiksfuncties)
			{
				if (gbf.Naam.Equals(s, StringComparison.CurrentCultureIgnoreCase))
				{
					gbf.Gezet = true;
				}
			}
		}

		public static BouwType GeefBouwType()
		{
			return ms_Bouwtype;
		}

		public static void ZetBouwType(BouwType nieuwBouwType)
		{
			ms_Bouwtype = nieuwBouwType;
		}

		/// <summary>
		/// Reads the file only on the first call; later calls return the same list object,
		/// including any Gezet changes.
		/// </summary>
		public static List<BCBProductPaginaGebruiksfunctie> GeefGebruiksfunctieXml()
		{
			if ( ms_Gebruiksfuncties != null)
			{
				return ms_Gebruiksfuncties;
			}

			string xmlBestand = DhBestandsSysteem.GeefVolledigPad(@"Data\ProductPagina\regelgeving\gebruiksfuncties.xml");

			List<BCBProductPaginaGebruiksfunctie> gebruiksfuncties = new List<BCBProductPaginaGebruiksfunctie>();

			var xml = DhBestandsSysteem.LeesXmlBestand(xmlBestand, true);

			// Only HoofdGebruiksfunctie elements under a Gebruiksfuncties element, and their
			// direct SubGebruiksfunctie children, are read.
			foreach (XmlNode node in xml.ChildNodes)
			{
				if (node.Name == "Gebruiksfuncties")
				{
					foreach (XmlNode nodesub in node.ChildNodes)
					{
						if (nodesub.Name == "HoofdGebruiksfunctie")
						{
							BCBProductPaginaGebruiksfunctie gbf = MaakGebruiksfunctie(gebruiksfuncties, "HoofdgebruiksfunctieId", nodesub, true);

							foreach (XmlNode slaveGbfNode in nodesub.ChildNodes)
							{
								if (slaveGbfNode.Name == "SubGebruiksfunctie")
								{
									BCBProductPaginaGebruiksfunctie sgbf = MaakGebruiksfunctie(gebruiksfuncties, "SubGebruiksfunctieId", slaveGbfNode, false);
									// Links a sub function to the main function it is nested in,
									// the fallback used by GeefBovenliggendeFunctie.
									sgbf.HoortBijHoofdGebruiksFunctie = gbf;
								}
							}

						}
					}
				}
			}

			// Probeer nu de bovenliggende functie te vinden.
			foreach (var functie in gebruiksfuncties)
			{
				// The parent is found by id alone, without checking main or sub kind. OuderId
				// stays 0 when the attribute is absent, so the result is null unless some function
				// has id 0.
				if (functie.HoortBijOuderGebruiksFunctie == null)
				{
					var ouder = gebruiksfuncties.Where(i => i.Id == functie.OuderId).FirstOrDefault();
					functie.HoortBijOuderGebruiksFunctie = ouder;
				}
			}

			ms_Gebruiksfuncties = gebruiksfuncties;
			return gebruiksfuncties;
		}

		/// <summary>
		/// Reads id and Naam, which must be present, and an optional OuderId, then adds the
		/// function to the list.
		/// </summary>
		private static BCBProductPaginaGebruiksfunctie MaakGebruiksfunctie(List<BCBProductPaginaGebruiksfunctie> lijst, string idNaam, XmlNode nodesub, bool hoofdFunctie)
		{
			BCBProductPaginaGebruiksfunctie gbf = new BCBProductPaginaGebruiksfunctie();
			gbf.Id = Convert.ToInt32(nodesub.Attributes[idNaam].Value);
			gbf.Naam = nodesub.Attributes["Naam"].Value;
			// New functions start active, so before any selection everything passes and
			// AlleFunctiesActief is true.
			gbf.Gezet = true;
			gbf.IsHoofdFunctie = hoofdFunctie;

			if (nodesub.Attributes["OuderId"] != null && string.IsNullOrEmpty(nodesub.Attributes["OuderId"].Value) == false)
			{
				gbf.OuderId = Convert.ToInt32(nodesub.Attributes["OuderId"].Value);
			}

			// The flags only test whether the attribute exists; its value is ignored.
			gbf.Nieuwbouw = nodesub.Attributes["Nieuwbouw"] != null;
			gbf.BestaandeBouw = nodesub.Attributes["BestaandeBouw"] != null;

			lijst.Add(gbf);

			return gbf;
		}

		/// <summary>
		/// Comma-separated names of the active functions in file order, or an empty string when
		/// none are active.
		/// </summary>
		public static string GeefActieveFuncties()
		{
			string response = "";

			foreach (var f in GeefGebruiksfunctieXml())
			{
				if (f.Gezet)
				{
					if (response.Length > 0)
					{
						response += ", ";
					}

					response += f.Naam;
				}
			}

			return response;
		}

		/// <summary>
		/// Also true for an empty list.
		/// </summary>
		public static bool AlleFunctiesActief()
		{
			foreach (var f in GeefGebruiksfunctieXml())
			{
				if (f.Gezet == false)
				{
					return false;
				}
			}

			return true;
		}
	}

	/// <summary>
	/// One use function from gebruiksfuncties.xml with its parent links and its selection flag.
	/// </summary>
	public class BCBProductPaginaGebruiksfunctie
	{
		public int Id { get; set; }
		public int OuderId { get; set; }
		public string Naam { get; set; }
		public bool IsHoofdFunctie { get; set; }
		/// <summary>
		/// Set only for sub functions, to the main function they are nested in.
		/// </summary>
		public BCBProductPaginaGebruiksfunctie HoortBijHoofdGebruiksFunctie { get; set; }
		/// <summary>
		/// Resolved after loading from OuderId.
		/// </summary>
		public BCBProductPaginaGebruiksfunctie HoortBijOuderGebruiksFunctie { get; set; }
		/// <summary>
		/// Whether the function is currently selected; read by MagLid, GeefActieveFuncties and
		/// AlleFunctiesActief.
		/// </summary>
		public bool Gezet { get; set; }
		public bool Nieuwbouw { get; set; }
		public bool BestaandeBouw { get; set; }
	}

	/// <summary>
	/// One function reference on a regulation member, built by MaakGebruiksFunctie.
	/// </summary>
	class LidGebruiksfunctie
	{
		public int Id { get; set; }

		public bool IsHoofdFunctie { get; set; }

		public bool IsAfgekoppeld { get; set; }

		/// <summary>
		/// Null when the member element has no Grenswaarde attribute.
		/// </summary>
		public string Grenswaarde { get; set; }

		public string Naam { get; set; }
	}
}
