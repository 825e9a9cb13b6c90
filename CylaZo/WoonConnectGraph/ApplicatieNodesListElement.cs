using LorsaLin;
using CylaZo.BlokDefinitie;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CylaZo.WoonConnectGraph
{
	/// <summary>
	/// Klasse die het idee van de applicatieNodes in ODIN-O representeert.
	/// De applicatieNodes onderhouden ouder-child relaties naar andere applicatieNodes.
	/// Verder hebben applicatieNodes een link naar de daadwerkelijke node in de graaf via de <see cref="GraphNodeId"/>.
	/// De applicatieNodes vormen een representatie van de CylaZo kernstructuren, bestaande uit:
	/// -Gebouwbrokken
	/// -Materiaalbrokken
	/// Daarbij komt optioneel mogelijk ook
	/// -SiteReferenties
	/// </summary>
	public class ApplicatieNodesListElement
	{
		/// <summary>
		/// De applicatieNode kent de Gebouwbrok, de GraphNodeId en verder optioneel de SiteReferentie
		/// </summary>
		public CylaZo.BlokDefinitie.Gebouwbrok Gebouwbrok { get; private set; }
		/// <summary>
		/// Zie omschrijving bij <see cref="ApplicatieNodesListElement"/>
		/// </summary>
		public int GraphNodeId { get; private set; }

		/// <summary>
		/// Optioneel.
		/// </summary>
		public SiteReferentie SiteReferentie { get; private set; }
		/// <summary>
		/// Initialiseerd als <c>true</c>, kan later via <see cref="SetAsChild"/> op <c>false</c> worden gezet.
		/// </summary>
		public bool IsRoot { get; private set; }
		/// <summary>
		/// Wordt bepaald door <see cref="BepaalOptiesType(CylaZo.BlokDefinitie.Gebouwbrok)"/>.
		/// </summary>
		public OptiesWaardeType OptiesType { get; private set; }

		public string Naam
		{
			get
			{
				// A site reference takes precedence; only when none is set is the Gebouwbrok name
				// used, which then must be non-null.
				if(IsSiteReferentie)
					return SiteReferentie.Naam;

				return Gebouwbrok.Naam;
			}
		}

		public bool IsSiteReferentie
		{
			get
			{
				return (SiteReferentie != null);
			}
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="gebrouwbrok"></param>
		/// <param name="graphNodeId"></param>
		public ApplicatieNodesListElement(Gebouwbrok gebrouwbrok, int graphNodeId)
		{
			Gebouwbrok = gebrouwbrok;
			GraphNodeId = graphNodeId;
			SiteReferentie = null;

			// Every element starts as a root; linking it under a parent clears this through
			// SetAsChild.
			IsRoot = true;

			OptiesType = BepaalOptiesType(gebrouwbrok);
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="siteReferentie"></param>
		/// <param name="graphNodeId"></param>
		public ApplicatieNodesListElement(SiteReferentie siteReferentie, int graphNodeId)
		{
			// Gebouwbrok stays null for site references, so ToString and Descendants must not be
			// reached on them.
			Gebouwbrok = null;
			GraphNodeId = graphNodeId;
			SiteReferentie = siteReferentie;

			// IsRoot is left false here, so a site reference never acts as a root in Sort.
			OptiesType = BepaalOptiesType(siteReferentie);
		}

		/// <summary>
		/// Stelt GebouwBrok.Naam (GebouwBrok.Pad) voor, met daaronder ingesprongen de child-gebouwbrokken.
		/// Recursie wordt gestopt bij een gebouwbrok die eerder als ouder is vastgesteld.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ToString(new Dictionary<int, string>());
		}
		/// <summary>
		/// Stelt GebouwBrok.Naam (GebouwBrok.Pad) voor, met daaronder ingesprongen de child-gebouwbrokken.
		/// Recursie wordt gestopt bij een gebouwbrok die eerder als ouder is vastgesteld.
		/// </summary>
		/// <returns></returns>
		public string ToString(Dictionary<int, string> parents)
		{
			// Init() drops the last path segment, so the path shown is that of the enclosing
			// parts.
			string naamEnPad = Gebouwbrok.Naam + " (" + String.Join("\\", Gebouwbrok.GeefPad().Init()) + ")";

			return String.Join("\r\n", new string[] { naamEnPad }
				.Concat(mChildren
					.SelectMany(child =>
					{
						// A child already on the ancestor chain is shown by its ancestor's line
						// plus " (recursief)" instead of being expanded, which ends recursion on
						// cycles.
						if (parents.ContainsKey(child.Gebouwbrok.Id) == true)
						{
							return new string[] { parents[child.Gebouwbrok.Id] + " (recursief)" };
						}

						// Each level gets its own copy of the ancestor map, so sibling branches do
						// not see each other's ancestors.
						var lines = child.ToString(parents.Concat(new KeyValuePair<int, string>[] { new KeyValuePair<int, string>(Gebouwbrok.Id, naamEnPad) }).
							ToDictionary(kv => kv.Key, kv => kv.Value))
							.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

						return lines;

					})
					.Select(line => "  " + line)));
		}

		private List<ApplicatieNodesListElement> mChildren = new List<ApplicatieNodesListElement>();
		/// <summary>
		/// Geeft alle directe en indirecte child-elementen terug in een Lijst. Directe child-elementen
		/// die niet ook indirect voorkomen worden vooraan de lijst gezet.
		/// </summary>
		/// <param name="ignore">Gebouwbrokken die worden overgeslagen bij samenstelling</param>
		/// <param name="breadCrumbs">Eerder bezochte gebouwbrokken, om circulaire referenties te detecteren</param>
		/// <returns></returns>
		public virtual List<ApplicatieNodesListElement> Descendants(
			HashSet<Gebouwbrok> ignore = null, IEnumerable<Gebouwbrok> breadCrumbs = null)
		{
			
			// Ignored children are dropped before descending, so their whole subtree is skipped as
			// well.
			var children = mChildren.Where(child => (ignore ?? new HashSet<Gebouwbrok>()).Contains(child.Gebouwbrok) == false)
				.ToList();

			// Reaching a Gebouwbrok already in the breadcrumbs means a cycle; without this check
			// recursion would not end.
			if (breadCrumbs != null && breadCrumbs.Contains(Gebouwbrok))
				throw new DhException("Woning bevat een circulaire referentie");

			var newBreadCrumbs = (breadCrumbs ?? new List<Gebouwbrok>()).Append(Gebouwbrok);

			// Reverse, Distinct, Reverse keeps the last occurrence of each duplicate, so a part
			// shared by several branches lands after every part that reaches it.
			var descendantsOfChildren = children.SelectMany(
				child => child.Descendants(ignore, newBreadCrumbs)
				).Reverse().Distinct().Reverse().ToList();

			// Direct children that also appear deeper are left out here, so each one keeps only
			// its deeper, later position. Example: children A and B with A below B give B, A.
			return children.Where(child => descendantsOfChildren.Any(
				childDesc => childDesc.Gebouwbrok.Id == child.Gebouwbrok.Id) == false)
				.ToList()
				.Concat(descendantsOfChildren)
				.ToList();
		}

		internal void UpdateGraphNodeId(int graphNodeId)
		{
			GraphNodeId = graphNodeId;
		}

		internal void RegisterChild(ApplicatieNodesListElement childElement)
		{
			// Duplicates are detected by graph node id, so registering the same child twice has no
			// effect.
			if (mChildren.Any(el => (el.GraphNodeId == childElement.GraphNodeId)) == false)
			{
				mChildren.Add(childElement);
			}
		}

		internal void SetAsChild()
		{
			IsRoot = false;
		}

		private OptiesWaardeType BepaalOptiesType(Gebouwbrok gebrouwbrok)
		{
			OptiesWaardeType optiesType = OptiesWaardeType.String;

			// Integer is tested before Double because every unsigned integer also matches the
			// Double pattern. An empty option list satisfies All and yields Integer.
			if (BepaalTypeOpties(gebrouwbrok, regPatternInteger))
			{
				optiesType = OptiesWaardeType.Integer;
			}
			else if (BepaalTypeOpties(gebrouwbrok, regPatternDouble))
			{
				optiesType = OptiesWaardeType.Double;
			}

			return optiesType;
		}
		private OptiesWaardeType BepaalOptiesType(SiteReferentie siteReferentie)
		{
			OptiesWaardeType optiesType = OptiesWaardeType.String;

			if (BepaalTypeOpties(siteReferentie, regPatternInteger))
			{
				optiesType = OptiesWaardeType.Integer;
			}
			else if (BepaalTypeOpties(siteReferentie, regPatternDouble))
			{
				optiesType = OptiesWaardeType.Double;
			}

			return optiesType;
		}

		/// <summary>
		/// Specificeert regex-patterns voor het bepalen van wat voor waarden als opties worden verwacht.
		/// Voor een gebouwbrok kan namelijk maar beperkt worden vastgelegd welk type verwacht wordt, omdat de naam van de
		/// opties ook van het type 'string' zijn. Een oplossing hier voorziet dit gap.
		/// </summary>
		private const string regPatternInteger = @"^-?\d+$";
		/// <summary>
		/// Specificeert regex-patterns voor het bepalen van wat voor waarden als opties worden verwacht.
		/// Voor een gebouwbrok kan namelijk maar beperkt worden vastgelegd welk type verwacht wordt, omdat de naam van de
		/// opties ook van het type 'string' zijn. Een oplossing hier voorziet dit gap.
		/// </summary>
		private const string regPatternDouble	= @"^[0-9]+([\.,][0-9]+)?$";

		private bool BepaalTypeOpties(Gebouwbrok gebrouwbrok, string regPattern)
		{
			var materiaalBrok = gebrouwbrok as Materiaalbrok;
			var gebouwDeel = gebrouwbrok as Gebouwdeel;

			// Only Gebouwdeel and Materiaalbrok carry options; any other Gebouwbrok type yields
			// false and stays String.
			return ((gebouwDeel != null) && gebouwDeel.Opties.All(optie => Regex.Match(optie.Naam, regPattern).Success)) ||
				((materiaalBrok != null) && materiaalBrok.Opties.All(optie => Regex.Match(optie.Naam, regPattern).Success));
		}
		private bool BepaalTypeOpties(SiteReferentie siteReferentie, string regPattern)
		{
			return ((siteReferentie != null) && siteReferentie.Keuzes.All(keuze => Regex.Match(keuze.Value, regPattern).Success));
		}
	}
}
