/*
 * Builds the command descriptions for menus and toolbars. Each static factory returns a new
 * DhCommando filled with an Id, label, tooltip, status-bar text, key chord, separator flag,
 * optional embedded icon, and the Id strings of the parent menu and toolbar. Parents are matched
 * by Id string, not by object reference, so a command is placed by naming another command's Id;
 * the run commands, for example, name UitvoerenHoofd. MaakOperatieMenu builds a complete operation
 * menu under a given command. It adds three category commands, then one command per operation made
 * through MaakCommando, and routes every addition through VoegOperatieToe, which treats context
 * menus and main menus differently. After each addition, the command's entry for the given subject
 * gets the operation instance as its Tag.
 */
using System;
using System.Collections.Generic;
using EldaRio;
using System.Drawing;
using System.Windows.Forms;
using FenteNia;
using System.Reflection;

namespace FenteNiaUI
{
	/// <summary>
	/// Keeps no state: every member except the constructor is static. Each factory call builds a
	/// new DhCommando, so a caller may change the returned object without affecting later calls;
	/// MaakOperatieMenu relies on this when it rewrites Ids. Icons are decoded from embedded
	/// resources again on every call that uses LeesPlaatje.
	/// </summary>
	public class FenteNiaCommandos
	{
		/// <summary>
		/// Instances carry nothing; all useful members are reached through the type.
		/// </summary>
		public FenteNiaCommandos() { }


		/// <summary>
		/// The label reads "Plakken boven" while the Id reads "Plakken voor". Other code matches
		/// commands by Id, so the two must not be confused. Shortcut members are Keys combinations,
		/// so CtrlShiftV is Control+Shift+V.
		/// </summary>
		public static DhCommando PlakkenVoor()
		{
			DhCommando C = new DhCommando
			{
				Id = "Plakken voor",
				Icon = null,
				Tekst = "Plakken boven",
				ShortcutKey = Shortcut.CtrlShiftV
			};
			// Assigned after the initializer because C cannot be read inside its own object
			// initializer. The tooltip simply repeats the label, and most factories below follow
			// the same two-step pattern.
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "De operaties op het klembord plakken boven de huidige operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}
		public static DhCommando PlakkenOnder()
		{
			// Shortcut has no named member for Control+Alt+V, so the chord is built from Keys
			// flags and cast. Shortcut values use the same bit layout as Keys, so the cast keeps
			// the chord intact.
			DhCommando C = new DhCommando
			{
				Id = "Plakken onder",
				Icon = null,
				Tekst = "Plakken sub",
				ShortcutKey = (Shortcut)(Keys.Control | Keys.Alt | Keys.V)
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "De operaties op het klembord plakken naast de huidige operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}
		/// <summary>
		/// Shortcut.None, value zero, assigns no key chord. The Bewerken menu and the Bewerken
		/// toolbar both receive this command.
		/// </summary>
		public static DhCommando KopierenPureSelectie()
		{
			DhCommando C = new DhCommando
			{
				Id = "Kopiëren pure selectie",
				Icon = null,
				Tekst = "Kopiëren pure selectie",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "De operaties naar het klembord kopiëren, waarbij onderliggende ongeselecteerde operaties niet worden meegenomen";
			// False here, so no separator is requested in front of this entry.
			C.VereistSeparator = false;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}
		public static DhCommando KnippenPureSelectie()
		{
			DhCommando C = new DhCommando
			{
				Id = "Knippen pure selectie",
				Icon = null,
				Tekst = "Knippen pure selectie",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "De operaties verwijderen en naar het klembord kopiëren, waarbij onderliggende ongeselecteerde operaties niet worden meegenomen";
			C.VereistSeparator = false;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}
		/// <summary>
		/// Built in a single object initializer because the tooltip and status texts are given
		/// outright rather than copied from Tekst. Ins is also the key of InvoegenBeslissingsRegel,
		/// so keep the two in mind together when changing either.
		/// </summary>
		public static DhCommando InvoegenVariabele()
		{
			return new DhCommando
			{
				Id = "Invoegen variabele",
				Icon = null,
				Tekst = "Variabele",
				ShortcutKey = Shortcut.Ins,
				TooltipTekst = "Variabele invoegen",
				StatusbarTekst = "Variabele achteraan invoegen",
				VereistSeparator = true,
				ParentMenu = "Invoegen",
				ParentToolbar = "Invoegen"
			};
		}
		/// <summary>
		/// The icon is read from the assembly's resources on every call, so a missing resource
		/// makes this factory throw when it is called, not at startup.
		/// </summary>
		public static DhCommando OperatieVoor()
		{
			DhCommando C = new DhCommando
			{
				Id = "Operatie voor",
				Icon = LeesPlaatje("FenteNiaUI.Boven.ico"),
				Tekst = "Operatie boven",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Operatie invoegen boven de huidige operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "Invoegen";
			C.ParentToolbar = "Invoegen";
			return C;
		}
		/// <summary>
		/// Labelled "Operatie onder" but its Id is "Operatie achter". The Id "Operatie onder"
		/// belongs to OperatieOnder, whose label is "Operatie sub", so commands must be looked up
		/// by Id, not by their visible text.
		/// </summary>
		public static DhCommando OperatieAchter()
		{
			DhCommando C = new DhCommando
			{
				Id = "Operatie achter",
				Icon = LeesPlaatje("FenteNiaUI.Achter.ico"),
				Tekst = "Operatie onder",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Operatie invoegen onder de huidige operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "Invoegen";
			C.ParentToolbar = "Invoegen";
			return C;
		}
		/// <summary>
		/// Shares its icon resource and status text pattern with InvoegenOnder; only the Id and
		/// label set them apart.
		/// </summary>
		public static DhCommando OperatieOnder()
		{
			DhCommando C = new DhCommando
			{
				Id = "Operatie onder",
				Icon = LeesPlaatje("FenteNiaUI.Onder.ico"),
				Tekst = "Operatie sub",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Operatie invoegen naast de huidige operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "Invoegen";
			C.ParentToolbar = "Invoegen";
			return C;
		}
		/// <summary>
		/// VereistSeparator is true here, unlike the paste, copy and cut commands in the same
		/// Bewerken group.
		/// </summary>
		public static DhCommando OperatieConverteren()
		{
			DhCommando C = new DhCommando
			{
				Id = "Operatie converteren",
				Icon = null,
				Tekst = "Operatie converteren",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Huidige operatie converteren naar een verwante operatie";
			C.VereistSeparator = true;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}
		/// <summary>
		/// Unlike InvoegenVariabele, this command gets no key chord and asks for no separator,
		/// although both go to the Invoegen menu.
		/// </summary>
		public static DhCommando InvoegenParameter()
		{
			return new DhCommando
			{
				Id = "Invoegen parameter",
				Icon = null,
				Tekst = "Parameter",
				ShortcutKey = Shortcut.None,
				TooltipTekst = "Parameter invoegen",
				StatusbarTekst = "Parameter achteraan invoegen",
				VereistSeparator = false,
				ParentMenu = "Invoegen",
				ParentToolbar = "Invoegen"
			};
		}
		public static DhCommando InvoegenBeslissingsRegel()
		{
			return new DhCommando
			{
				Id = "Invoegen beslissingsregel",
				Icon = null,
				Tekst = "Beslissingsregel",
				ShortcutKey = Shortcut.Ins,
				TooltipTekst = "Beslissingsregel invoegen",
				StatusbarTekst = "Beslissingsregel achteraan invoegen",
				VereistSeparator = false,
				ParentMenu = "Invoegen",
				ParentToolbar = "Invoegen"
			};
		}
		/// <summary>
		/// Same shape as InvoegenParameter: the tooltip and status texts are fixed strings, and no
		/// key chord is set.
		/// </summary>
		public static DhCommando InvoegenBeslissingsKolom()
		{
			return new DhCommando
			{
				Id = "Invoegen beslissingskolom",
				Icon = null,
				Tekst = "Beslissingskolom",
				ShortcutKey = Shortcut.None,
				TooltipTekst = "Beslissingskolom invoegen",
				StatusbarTekst = "Beslissingskolom achteraan invoegen",
				VereistSeparator = false,
				ParentMenu = "Invoegen",
				ParentToolbar = "Invoegen"
			};
		}
		/// <summary>
		/// Label, tooltip and status text all carry the same string, set directly rather than
		/// copied from Tekst.
		/// </summary>
		public static DhCommando VerwijderenBeslissingsKolom()
		{
			return new DhCommando
			{
				Id = "Verwijderen beslissingskolom",
				Icon = null,
				Tekst = "Beslissingskolom verwijderen",
				ShortcutKey = Shortcut.None,
				TooltipTekst = "Beslissingskolom verwijderen",
				StatusbarTekst = "Beslissingskolom verwijderen",
				VereistSeparator = false,
				ParentMenu = "Bewerken",
				ParentToolbar = "Bewerken"
			};
		}

		/// <summary>
		/// The method name and the Id differ; the Id is "Invoegen deelgeometrie", and any code
		/// matching by Id must use that string.
		/// </summary>
		public static DhCommando InvoegenSnedeMappings()
		{
			return new DhCommando
			{
				Id = "Invoegen deelgeometrie",
				Icon = null,
				Tekst = "Deelgeometrie",
				ShortcutKey = Shortcut.None,
				TooltipTekst = "Deelgeometrie invoegen",
				StatusbarTekst = "Deelgeometrie achteraan invoegen",
				VereistSeparator = false,
				ParentMenu = "Invoegen",
				ParentToolbar = "Invoegen"
			};
		}
		/// <summary>
		/// Mirrors OperatieVoor with the same icon and status text, but has its own Id and empty
		/// strings for both parent fields. The separator flag is true here, while InvoegenAchter
		/// and InvoegenOnder leave it false.
		/// </summary>
		public static DhCommando InvoegenVoor()
		{
			DhCommando C = new DhCommando
			{
				Id = "Invoegen voor",
				Icon = LeesPlaatje("FenteNiaUI.Boven.ico"),
				Tekst = "Invoegen boven",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst; ;
			C.StatusbarTekst = "Operatie invoegen boven de huidige operatie";
			C.VereistSeparator = true;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}
		/// <summary>
		/// Same pattern as InvoegenVoor; its label "Invoegen onder" equals the Id of InvoegenOnder,
		/// so again look commands up by Id.
		/// </summary>
		public static DhCommando InvoegenAchter()
		{
			DhCommando C = new DhCommando
			{
				Id = "Invoegen achter",
				Icon = LeesPlaatje("FenteNiaUI.Achter.ico"),
				Tekst = "Invoegen onder",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst; ;
			C.StatusbarTekst = "Operatie invoegen onder de huidige operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}
		public static DhCommando InvoegenOnder()
		{
			DhCommando C = new DhCommando
			{
				Id = "Invoegen onder",
				Icon = LeesPlaatje("FenteNiaUI.Onder.ico"),
				Tekst = "Invoegen sub",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst; ;
			C.StatusbarTekst = "Operatie invoegen naast de huidige operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}

		/// <summary>
		/// The Id has no space, unlike most editing commands in this class, and both parent fields
		/// are set to empty strings.
		/// </summary>
		public static DhCommando WijzigingenOpslaan()
		{
			DhCommando C = new DhCommando
			{
				Id = "WijzigingenOpslaan",
				Icon = null,
				Tekst = "Wijzigingen opslaan",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Gewijzigd recept opslaan";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}
		public static DhCommando OpnieuwOpenen()
		{
			DhCommando C = new DhCommando
			{
				Id = "OpnieuwOpenen",
				Icon = null,
				Tekst = "Opnieuw openen",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Gewijzigd recept opnieuw openen, wijzigingen vervallen hierdoor";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}

		/// <summary>
		/// Category header used by MaakOperatieMenu. Its Id is left empty here and replaced in
		/// MaakOperatieMenu by the parent's Id plus a suffix before the command is added. Any other
		/// caller of this public factory must set Id itself.
		/// </summary>
		public static DhCommando VerzamelingOperaties()
		{
			DhCommando C = new DhCommando
			{
				Id = "",
				Icon = null,
				Tekst = "Verzameling operaties",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Alle operaties op verzamelingen";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}
		/// <summary>
		/// Private, as is ConfiguratorOperaties, so within this class only MaakOperatieMenu uses
		/// it, and the Id is filled in there.
		/// </summary>
		static DhCommando GeometrieOperaties()
		{
			DhCommando C = new DhCommando
			{
				Id = "",
				Icon = null,
				Tekst = "Geometrie operaties",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Alle operaties op geometrie";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}

		static DhCommando ConfiguratorOperaties()
		{
			DhCommando C = new DhCommando
			{
				Id = "",
				Icon = null,
				Tekst = "Configurator operaties",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Alle operaties voor configuratoren";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}

		/// <summary>
		/// Shared builder for the operation commands. For MaakCommando("P", "Memo", "Memo
		/// operatie"): Id "PMemo", Tekst "Memo", tooltip "Memo", status text "Memo operatie", no
		/// icon, no separator, and empty parent strings.
		/// </summary>
		public static DhCommando MaakCommando(string parentId, string id, string statusbarTekst, string tekst = null, string parent = "", string tooltipTekst = null,
			Shortcut shortcut = Shortcut.None, bool vereistSeparator = false, Image icon = null)
		{
			DhCommando C = new DhCommando();
			// Plain concatenation with no separator, so parentId "Operatie voor" and id "Als" give
			// "Operatie voorAls". The prefix keeps the same operation apart when its menu is built
			// under more than one parent command.
			C.Id = parentId + id;
			C.Icon = icon;
			// A null tekst falls back to id, so "Memo" shows as "Memo", while VoerUit passes "Voer
			// recept uit" and shows that. The tooltip then follows the resolved Tekst unless a
			// tooltip is given.
			C.Tekst = tekst == null ? id : tekst; ;
			C.ShortcutKey = shortcut;
			C.TooltipTekst = tooltipTekst == null ? C.Tekst : tooltipTekst;
			C.StatusbarTekst = statusbarTekst;
			C.VereistSeparator = vereistSeparator;
			// A single parent string serves both menu and toolbar. VoegOperatieToe overwrites both
			// fields when the command goes into a main menu.
			C.ParentMenu = parent;
			C.ParentToolbar = parent;
			return C;
		}

		/// <summary>
		/// Fills MenuObject, either a DhContextMenu or a DhHoofdMenu, with an operation menu rooted
		/// at Commando for the subject Onderwerp. The click and update handlers go to each
		/// operation command, never to the category headers. A new set of commands and operation
		/// instances is made on every call.
		/// </summary>
		public static void MaakOperatieMenu(object MenuObject, object Onderwerp, DhCommando Commando, DhClickHandler ClickHandler, DhUpdateHandler UpdateHandler)
		{
			// The category commands are built fresh and renamed so that their Ids start with the
			// parent's Id; with Commando.Id "X", the collection category becomes "XVerzameling
			// operaties".
			DhCommando VerzCommando = VerzamelingOperaties();
			VerzCommando.Id = Commando.Id + "Verzameling operaties";
			DhCommando GeoCommando = GeometrieOperaties();
			GeoCommando.Id = Commando.Id + "Geometrie operaties";
			DhCommando ConfiguratorCommando = ConfiguratorOperaties();
			ConfiguratorCommando.Id = Commando.Id + "Configarator operaties";

			// The categories go in first, under Commando itself, with null click and update
			// handlers. Only the operation commands added in the loop below receive the caller's
			// handlers.
			VoegOperatieToe(MenuObject, VerzCommando, Commando, Onderwerp, null, null);
			VoegOperatieToe(MenuObject, GeoCommando, Commando, Onderwerp, null, null);
			VoegOperatieToe(MenuObject, ConfiguratorCommando, Commando, Onderwerp, null, null);

			// An anonymously typed array that pairs each parent with a dictionary from a new
			// operation instance to the command offering it. The parents are Commando itself for
			// the general operations, then the collection, geometry and configurator categories.
			// Every Id gets Commando.Id as its prefix through MaakCommando. The separator flag is
			// set only on Als, Expressie, ObjectQuery, VoorElke and Parametriseer. Offering a new
			// operation takes one entry here, and its key object becomes the Tag below.
			var operaties = new[] {
				new { categorie = Commando, operaties = new Dictionary<DhReOperatie, DhCommando>()
				{
					{ new DhReOperatieAls(), MaakCommando(Commando.Id, "Als", "Als operatie", shortcut: Shortcut.None, vereistSeparator: true) },
					{ new DhReOperatieAndersAls(), MaakCommando(Commando.Id, "Anders Als", "Anders Als operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieAnders(), MaakCommando(Commando.Id, "Anders", "Anders operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieBeslissingsTabel(), MaakCommando(Commando.Id, "Beslissingstabel", "Beslissingtabel operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieFoutmelding(), MaakCommando(Commando.Id, "Foutmelding", "Foutmelding operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieEindeRecept(), MaakCommando(Commando.Id, "Einde Recept", "Einde Recept operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieMemo(), MaakCommando(Commando.Id, "Memo", "Memo operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieHerhaal(), MaakCommando(Commando.Id, "Herhaal", "Herhaal operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieVoerUit(), MaakCommando(Commando.Id, "VoerUit", "Operatie om een ander recept te laten uitvoeren", "Voer recept uit", shortcut: Shortcut.None) },
					{ new DhReOperatieExpressie(), MaakCommando(Commando.Id, "Expressie", "Expressie operatie", shortcut: Shortcut.None, vereistSeparator: true) },
					{ new DhReOperatieKopieren(), MaakCommando(Commando.Id, "Kopieren", "Kopiëer operatie", "Kopiëer variabele", shortcut: Shortcut.None) },
					{ new DhReOperatieConverteerNTallig(), MaakCommando(Commando.Id, "ConverteerNTallig", "Converteert een getal naar een string in een n-tallig stelsel", "Converteer n-tallig", shortcut: Shortcut.None) },
					{ new DhReOperatieGeefInfo(), MaakCommando(Commando.Id, "GeefInfo", "Geef info operatie", "Geef info", shortcut: Shortcut.None) },
					{ new DhReOperatieZetInfo(), MaakCommando(Commando.Id, "ZetInfo", "Zet info operatie", "Zet info", shortcut: Shortcut.None) },
					{ new DhReOperatieTabelWaarde(), MaakCommando(Commando.Id, "TabelWaarde", "Leest een tabelbestand en geeft de waarde van een cel terug", shortcut: Shortcut.None) },
					{ new DhReOperatieObjectQuery(), MaakCommando(Commando.Id, "ObjectQuery", "Filtert en navigeert door bouwkundige objecten", "Object query", shortcut: Shortcut.None, vereistSeparator: true) },
					{ new DhReOperatieGeefModelObject(), MaakCommando(Commando.Id, "GeefModelObject", "Geeft een deelobject terug uit het objectenmodel op basis van een Guid", shortcut: Shortcut.None) },
				}}
				,
				new { categorie = VerzCommando, operaties = new Dictionary<DhReOperatie, DhCommando>()
				{
					{ new DhReOperatieVoorAlle(), MaakCommando(Commando.Id, "VoorElke", "Voor elke operatie", "Voor elke", shortcut: Shortcut.None, vereistSeparator: true) },
					{ new DhReOperatieIndex(), MaakCommando(Commando.Id, "Index", "Element van verzameling operatie", "Element van verzameling", shortcut: Shortcut.None) },
					{ new DhReOperatieZoeken(), MaakCommando(Commando.Id, "Zoeken", "Zoek element in verzameling operatie", "Zoek element in verzameling", shortcut: Shortcut.None) },
					{ new DhReOperatieToevoegen(), MaakCommando(Commando.Id, "Toevoegen", "Element toevoegen aan verzameling operatie", "Element toevoegen aan verzameling", shortcut: Shortcut.None) },
					{ new DhReOperatieBestandToevoegen(), MaakCommando(Commando.Id, "BestandToevoegen", "Bestand toevoegen aan verzameling operatie", "Bestand toevoegen aan verzameling", shortcut: Shortcut.None) },
					{ new DhReOperatieVerzamelingToevoegen(), MaakCommando(Commando.Id, "VerzamelingToevoegen", "Verzameling toevoegen aan verzameling operatie", "Verzameling toevoegen aan verzameling", shortcut: Shortcut.None) },
					{ new DhReOperatieVerzamelingMaken(), MaakCommando(Commando.Id, "VerzamelingMaken", "Verzameling maken operatie", "Verzameling maken", shortcut: Shortcut.None) },
					{ new DhReOperatieVerwijderen(), MaakCommando(Commando.Id, "Verwijderen", "Verwijder elementen uit verzameling operatie", "Verwijder element uit verzameling", shortcut: Shortcut.None) },
				}}
				,
				new { categorie = GeoCommando, operaties = new Dictionary<DhReOperatie, DhCommando>()
				{
					{ new DhReOperatieParametriseer(), MaakCommando(Commando.Id, "Parametriseer", "Parametriseer operatie", shortcut: Shortcut.None, vereistSeparator: true) },
					{ new DhReOperatieTransformeer(), MaakCommando(Commando.Id, "Transformeer", "Transformeer operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieOmhullende(), MaakCommando(Commando.Id, "Omhullende", "Operatie om de omhullende rechthoek van geometrie te bepalen", "Omhullende rechthoek", shortcut: Shortcut.None) },
					{ new DhReOperatieGeometriePlaatsen(), MaakCommando(Commando.Id, "GeometriePlaatsen", "Geometrie plaatsen in andere geometrie", "Geometrie plaatsen", shortcut: Shortcut.None) },
					{ new DhReOperatieGeometriePlaatsPoly(), MaakCommando(Commando.Id, "GeometriePlaatsPoly", "Geometrie als polygoon of polylijn plaatsen in andere geometrie", "Geometrie plaats poly", shortcut: Shortcut.None) },
					{ new DhReOperatieGeometrieSamenstellen(), MaakCommando(Commando.Id, "GeometrieSamenstellen", "Lekker met geometrietjes kleien", "Geometrie samenstellen", shortcut: Shortcut.None) },
					{ new DhReOperatieGeometrieCombineren(), MaakCommando(Commando.Id, "GeometrieCombineren", "Optellen, aftrekken en vermenigvuldigen met geometriën", "Geometrie combineren", shortcut: Shortcut.None) },
					{ new DhReOperatieGeometrieNabewerken(), MaakCommando(Commando.Id, "GeometrieNabewerken", "Van de regen in de drup...", "Geometrie nabewerken", shortcut: Shortcut.None) },
					{ new DhReOperatieMaterialiseer(), MaakCommando(Commando.Id, "Materialiseer", "Materialiseer operatie", shortcut: Shortcut.None) },
					{ new DhReOperatieForceerAfbeeldstijl(), MaakCommando(Commando.Id, "ForceerAfbeeldstijl", "Forceer afbeeldstijl operatie", "Forceer afbeeldstijl", shortcut: Shortcut.None) },
					{ new DhReOperatieModeldefinitieVervangen(), MaakCommando(Commando.Id, "ModeldefinitieVervangen", "Vervangt modeldefinities", "Modeldefinitie vervangen", shortcut: Shortcut.None) },
					{ new DhReOperatieVerwijderModelplaatsingen(), MaakCommando(Commando.Id, "VerwijderModelplaatsingen", "Verwijder bepaalde modelplaatsingen uit modellen", "Verwijder modelplaatsingen", shortcut: Shortcut.None) },
					{ new DhReOperatieMaakPatroon(), MaakCommando(Commando.Id, "MaakPatroon", "Maakt repeterend bitmap patroon", "Maak patroon", shortcut: Shortcut.None) },
					{ new DhReOperatieMaakVullingen(), MaakCommando(Commando.Id, "MaakVullingen", "Maakt vullingen uit grote bitmaps op basis van meegegeven stans bitmaps", "Maak vullingen", shortcut: Shortcut.None) },
					{ new DhReOperatieMaakDiffuseBitmap(), MaakCommando(Commando.Id, "MaakDiffuseBitmap", "Maakt een diffuse bitmap", shortcut: Shortcut.None) },
					{ new DhReOperatieLees(), MaakCommando(Commando.Id, "Lees", "Lees bestand operatie", "Lees bestand", shortcut: Shortcut.None) },
					{ new DhReOperatieSchrijf(), MaakCommando(Commando.Id, "Schrijf", "Schrijf geometrie operatie (werkt ALLEEN in debug modus)", "Schrijf geometrie (DEBUG)", shortcut: Shortcut.None) },
					{ new DhReOperatiePlaats2Pin3D(), MaakCommando(Commando.Id, "Plaats2Pin3D", "Maakt van 2p-snede en een 3D-model met een controlepunt geplaatste 2p-definities", shortcut: Shortcut.None) },
					{ new DhReOperatieKnip(), MaakCommando(Commando.Id, "Knip", "Knip een stuk uit een geometrie", shortcut: Shortcut.None) },
					{ new DhReOperatieMaakPunt(), MaakCommando(Commando.Id, "MaakPunt", "Maak een punt", shortcut: Shortcut.None) },
					{ new DhReOperatieDoorsnede(), MaakCommando(Commando.Id, "Doorsnede", "Maak een doorsnede van een geometrie", shortcut: Shortcut.None) },
					{ new DhReOperatieWCGOplossen(), MaakCommando(Commando.Id, "WCGOplossen", "Los een RalviTia-model op", shortcut: Shortcut.None) },
					{ new DhReOperatieMeten(), MaakCommando(Commando.Id, "Meten", "Meet de richting en punten van een geometrisch element.", shortcut: Shortcut.None) },
					{ new DhReOperatieEnkelvoudigeSchil(), MaakCommando(Commando.Id, "EnkelvoudigeSchil", "Maakt een enkelvoudige schil", "Enkelvoudige schil", shortcut: Shortcut.None) },
					{ new DhReOperatieSamengesteldeSchil(), MaakCommando(Commando.Id, "SamengesteldeSchil", "Stel een schil samen bestaande uit enkelvoudige schillen", "Samengestelde schil", shortcut: Shortcut.None) },
				}}
				,
				new { categorie = ConfiguratorCommando, operaties = new Dictionary<DhReOperatie, DhCommando>()
				{
					{ new DhReOperatieGeveldeelMaterialisatie(), MaakCommando(Commando.Id, "GeveldeelMaterialisatie", "Geveldeel parameteriseren uit gevelsjabloon", shortcut: Shortcut.None) },
					{ new DhReOperatieDakkapelMaterialisatie(), MaakCommando(Commando.Id, "DakkapelMaterialisatie", "Materialiseren dakkapel", shortcut: Shortcut.None) },
					{ new DhReOperatieConfiguratorIndeling(), MaakCommando(Commando.Id, "ConfiguratorIndeling", "Indeling woonlaag parametriseren uit indelingsjabloon", shortcut: Shortcut.None) },
				}}
			};

			// The outer loop walks the four groups in array order; the inner loop walks each
			// group's operation-to-command pairs.
			foreach (var categorie in operaties)
			{
				foreach (KeyValuePair<DhReOperatie, DhCommando> operatie in categorie.operaties)
				{
					// Each operation is added with its group's command as parent, so general
					// operations sit directly under Commando and the others under their category.
					VoegOperatieToe(MenuObject, operatie.Value, categorie.categorie, Onderwerp, ClickHandler, UpdateHandler);
					// Must run after the add, since it reads the command's entry for Onderwerp,
					// which the add is expected to have registered. The Tag then holds the
					// DhReOperatie instance this menu item stands for.
					operatie.Value.Onderwerpen[Onderwerp].Tag = operatie.Key;
				}
			}
		}

		/// <summary>
		/// Top of the run group. Its Id "UitvoerenHoofd" is the parent string of the check, run,
		/// step and breakpoint commands below, so renaming it means changing all of them.
		/// </summary>
		public static DhCommando UitvoerenHoofd()
		{
			DhCommando C = new DhCommando
			{
				Id = "UitvoerenHoofd",
				Icon = null,
				Tekst = "Uitvoeren",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Recept uitvoeren menu";
			C.VereistSeparator = false;
			C.ParentMenu = "";
			C.ParentToolbar = "";
			return C;
		}

		/// <summary>
		/// Names UitvoerenHoofd by its Id string in both parent fields and asks for a separator,
		/// while AllesControleren, right after it, does not.
		/// </summary>
		public static DhCommando Controleren()
		{
			DhCommando C = new DhCommando
			{
				Id = "Controleren",
				Icon = LeesPlaatje("FenteNiaUI.check_icon.png"),
				Tekst = "Controleren",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Controleren van recept";
			C.VereistSeparator = true;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		public static DhCommando AllesControleren()
		{
			DhCommando C = new DhCommando
			{
				Id = "Alles controleren",
				Icon = LeesPlaatje("FenteNiaUI.check_all_icon.png"),
				Tekst = "Alles controleren",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Alle recepten controleren";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		/// <summary>
		/// Icon is never assigned here, so it keeps DhCommando's default. The command goes into the
		/// Importeren menu but the Bestand toolbar.
		/// </summary>
		public static DhCommando OCGXmlImport()
		{
			DhCommando C = new DhCommando
			{
				Id = "OCGXmlImport",
				Tekst = "OCGXmlImport",
				ShortcutKey = Shortcut.None,
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Importeer een XML bestand van de onlineCADgenerator";
			C.VereistSeparator = false;
			C.ParentMenu = "Importeren";
			C.ParentToolbar = "Bestand";
			return C;
		}

		/// <summary>
		/// The menu and toolbar parents differ: Exporteren in the menu, Bestand on the toolbar.
		/// TestRecept and ReceptNaarTekst do the same, while TekstNaarRecept pairs Importeren with
		/// Bestand.
		/// </summary>
		public static DhCommando Zippen()
		{
			DhCommando C = new DhCommando
			{
				Id = "Zippen",
				Icon = LeesPlaatje("FenteNiaUI.Zippen.bmp"),
				Tekst = "Zippen",
				ShortcutKey = Shortcut.None,
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Zip alle (mogelijk) gebruikte documenten";
			C.VereistSeparator = false;
			C.ParentMenu = "Exporteren";
			C.ParentToolbar = "Bestand";
			return C;
		}

		public static DhCommando TestRecept()
		{
			DhCommando C = new DhCommando
			{
				Id = "TestRecept",
				Icon = LeesPlaatje("FenteNiaUI.TestRecept.bmp"),
				Tekst = "TestRecept",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Maak op basis van dit recept een testrecept aan";
			C.VereistSeparator = false;
			C.ParentMenu = "Exporteren";
			C.ParentToolbar = "Bestand";
			return C;
		}

		public static DhCommando ReceptNaarTekst()
		{
			DhCommando C = new DhCommando
			{
				Id = "ReceptNaarTekst",
				Icon = LeesPlaatje("FenteNiaUI.TEX.png"),
				Tekst = "Recept naar tekst",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Exporteer dit recept naar aan tekstbestand";
			C.VereistSeparator = false;
			C.ParentMenu = "Exporteren";
			C.ParentToolbar = "Bestand";
			return C;
		}

		public static DhCommando TekstNaarRecept()
		{
			DhCommando C = new DhCommando
			{
				Id = "TekstNaarRecept",
				Icon = LeesPlaatje("FenteNiaUI.TIM.png"),
				Tekst = "Tekst naar recept",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Importeer een recept uit een tekstbestand";
			C.VereistSeparator = false;
			C.ParentMenu = "Importeren";
			C.ParentToolbar = "Bestand";
			return C;
		}

		/// <summary>
		/// The run commands all name UitvoerenHoofd and use function keys: Doorgaan F5, Stoppen
		/// Shift+F5, Onderbrekingspunt F9, OnderbrekingspuntenVerwijderen Ctrl+Shift+F9,
		/// VolgendeUitvoeren F10, StapIn F11 and StapUit Shift+F11. Uitvoeren and DoorgaanTot have
		/// no key chord.
		/// </summary>
		public static DhCommando Uitvoeren()
		{
			DhCommando C = new DhCommando
			{
				Id = "Uitvoeren",
				Icon = LeesPlaatje("FenteNiaUI.Wijzer.bmp"),
				Tekst = "Uitvoeren",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Recept uitvoeren";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		public static DhCommando Doorgaan()
		{
			DhCommando C = new DhCommando
			{
				Id = "Doorgaan",
				Icon = LeesPlaatje("FenteNiaUI.Doorgaan.bmp"),
				Tekst = "Starten / Doorgaan",
				ShortcutKey = Shortcut.F5
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Tot onderbrekingspunt gaan met uitvoeren van recept";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		public static DhCommando DoorgaanTot()
		{
			DhCommando C = new DhCommando
			{
				Id = "DoorgaanTot",
				Icon = LeesPlaatje("FenteNiaUI.RunToHere.bmp"),
				Tekst = "Doorgaan tot hier",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Tot geselecteerde operatie gaan met uitvoeren van recept";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		/// <summary>
		/// The icon resource named here is loaded like every other icon, so it too must be present
		/// in the assembly.
		/// </summary>
		public static DhCommando VolgendeUitvoeren()
		{
			DhCommando C = new DhCommando
			{
				Id = "VolgendeUitvoeren",
				Icon = LeesPlaatje("FenteNiaUI.Leeg.bmp"),
				Tekst = "Volgende uitvoeren",
				ShortcutKey = Shortcut.F10
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Volgende stap uitvoeren in recept";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		/// <summary>
		/// The Id is "StapReceptIn", not the method name; StapUit likewise uses "StapReceptUit".
		/// </summary>
		public static DhCommando StapIn()
		{
			DhCommando C = new DhCommando
			{
				Id = "StapReceptIn",
				Icon = LeesPlaatje("FenteNiaUI.StepIn.bmp"),
				Tekst = "Stap recept in",
				ShortcutKey = Shortcut.F11
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Stap dit recept in";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		public static DhCommando StapUit()
		{
			DhCommando C = new DhCommando
			{
				Id = "StapReceptUit",
				Icon = LeesPlaatje("FenteNiaUI.StepOut.bmp"),
				Tekst = "Stap recept uit",
				ShortcutKey = Shortcut.ShiftF11
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Ga terug naar waar het recept aangeroepen werd";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		public static DhCommando VolgendeZetten()
		{
			DhCommando C = new DhCommando
			{
				Id = "VolgendeZetten",
				Icon = LeesPlaatje("FenteNiaUI.SetNext.bmp"),
				Tekst = "Volgende operatie zetten",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Ga verder op de plaats van de geselecteerde operatie";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		public static DhCommando Stoppen()
		{
			DhCommando C = new DhCommando
			{
				Id = "Stoppen",
				Icon = LeesPlaatje("FenteNiaUI.Stop.bmp"),
				Tekst = "Stoppen",
				ShortcutKey = Shortcut.ShiftF5
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Stoppen met stap voor stap uitvoeren van recept";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		/// <summary>
		/// The only factory in this class that sets Stijl, choosing CommandoStijl.AanUit; all
		/// others keep DhCommando's default. It also asks for a separator within the run group.
		/// </summary>
		public static DhCommando Onderbrekingspunt()
		{
			DhCommando C = new DhCommando
			{
				Id = "Onderbrekingspunt",
				Icon = LeesPlaatje("FenteNiaUI.Onderbreking.bmp"),
				Tekst = "Onderbrekingspunt",
				ShortcutKey = Shortcut.F9,
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Onderbrekingspunt zetten in recept";
			C.VereistSeparator = true;
			C.Stijl = CommandoStijl.AanUit;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		/// <summary>
		/// The Id "VerwijderOnderbrekingspunten" reverses the word order of the method name.
		/// </summary>
		public static DhCommando OnderbrekingspuntenVerwijderen()
		{
			DhCommando C = new DhCommando
			{
				Id = "VerwijderOnderbrekingspunten",
				Icon = LeesPlaatje("FenteNiaUI.VerwijderOnderbrekingen.bmp"),
				Tekst = "Alle onderbrekingspunten verwijderen",
				ShortcutKey = Shortcut.CtrlShiftF9,
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Verwijdert alle onderbrekingspunten, ook uit onderliggende recepten";
			C.VereistSeparator = false;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		/// <summary>
		/// Asks for a separator, which splits it from the breakpoint commands above it in
		/// UitvoerenHoofd.
		/// </summary>
		public static DhCommando VariabelenLeegmaken()
		{
			DhCommando C = new DhCommando
			{
				Id = "VariabelenLeegmaken",
				Icon = null,
				Tekst = "Variabelen leegmaken",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Maakt de testwaarde van alle variabelen leeg";
			C.VereistSeparator = true;
			C.ParentMenu = "UitvoerenHoofd";
			C.ParentToolbar = "UitvoerenHoofd";
			return C;
		}

		/// <summary>
		/// Asks for a separator, while its counterpart Inschakelen does not.
		/// </summary>
		public static DhCommando Uitschakelen()
		{
			DhCommando C = new DhCommando
			{
				Id = "Uitschakelen",
				Icon = null,
				Tekst = "Operaties uitschakelen",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Schakelt de geselecteerde operaties uit";
			C.VereistSeparator = true;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}

		public static DhCommando Inschakelen()
		{
			DhCommando C = new DhCommando
			{
				Id = "Inschakelen",
				Icon = null,
				Tekst = "Operaties inschakelen",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Schakelt de geselecteerde operaties in";
			C.VereistSeparator = false;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}

		public static DhCommando SwitchOperatieVenster()
		{
			// Control+Tab has no named Shortcut member either, so it is cast from Keys as in
			// PlakkenOnder. The parent string matches no Id produced in this class.
			DhCommando C = new DhCommando
			{
				Id = "SwitchOperatieVenster",
				Icon = null,
				Tekst = "Wissel recept operatie venster",
				ShortcutKey = (Shortcut)(Keys.Control | Keys.Tab)
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Wissel tussen recepten operatie en operaties vensters";
			C.VereistSeparator = false;
			C.ParentMenu = "OnderwerpFenteNiaUI.FenteNiaOnderwerp";
			C.ParentToolbar = "OnderwerpFenteNiaUI.FenteNiaOnderwerp";
			return C;
		}

		/// <summary>
		/// The Id "MaakSubrecept" uses a lowercase r, unlike the method name.
		/// </summary>
		public static DhCommando MaakSubRecept()
		{
			DhCommando C = new DhCommando
			{
				Id = "MaakSubrecept",
				Icon = null,
				Tekst = "Maak subrecept",
				ShortcutKey = Shortcut.None
			};
			C.TooltipTekst = C.Tekst;
			C.StatusbarTekst = "Maakt van de geselecteerde operaties een nieuw subrecept";
			C.VereistSeparator = false;
			C.ParentMenu = "Bewerken";
			C.ParentToolbar = "Bewerken";
			return C;
		}
		/// <summary>
		/// Loads an embedded resource image by its full manifest name. The name includes the
		/// default namespace, as in "FenteNiaUI.Boven.ico". Renaming a resource or changing its
		/// build action breaks the lookup.
		/// </summary>
		static private Image LeesPlaatje(string Naam)
		{
			// The stream is not disposed, because an Image made by Image.FromStream needs its
			// stream open for as long as the image is used. An unknown name gives a null stream,
			// and the load then throws.
			return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Naam));
		}

		/// <summary>
		/// Adds a command under ParentCommando for subject Onderwerp, with the behavior depending
		/// on the kind of menu. A context menu receives the parent's Id and the handlers in a
		/// single call. A main menu gets the parent written into the command, the command added,
		/// and then the subject registered on it.
		/// </summary>
		static void VoegOperatieToe(object MenuObject, DhCommando Commando, DhCommando ParentCommando, Object Onderwerp, DhClickHandler ClickHandler, DhUpdateHandler UpdateHandler)
		{
			// The is tests also fail for null, so a null menu object, or any type other than these
			// two, makes the call add nothing.
			if (MenuObject is DhContextMenu)
			{
				(MenuObject as DhContextMenu).Add(Commando, Onderwerp, ParentCommando.Id, ClickHandler, UpdateHandler);
			}
			else if (MenuObject is DhHoofdMenu)
			{
				DhHoofdMenu menu = MenuObject as DhHoofdMenu;
				//Voeg menu's toe
				Commando.ParentMenu = ParentCommando.Id;
				// Both parent fields are overwritten with the parent's Id, replacing what the
				// factory set. The context-menu branch leaves these fields untouched.
				Commando.ParentToolbar = ParentCommando.Id;
				// The command has to be in the menu before the indexer below can find it by its
				// Id.
				menu.Add(Commando);
				//Voeg commando's toe
				menu[Commando.Id].Add(Onderwerp, ClickHandler, UpdateHandler);
				// Registers the subject with the caller's handlers, then hides this command's
				// entry for that subject from the toolbar.
				menu[Commando.Id].Onderwerpen[Onderwerp].ToolbarVisible = false;
			}
		}
	}
}
