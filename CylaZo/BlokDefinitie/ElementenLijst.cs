/*
 * Holds two observable lists of cost elements, BlokElementen and WoningElementen, and a list of
 * Verdeelsleutels, and works out their costs against a WoningInstantie by walking each element
 * tree recursively. BerekenTotaleBlokKosten and BerekenTotaleWoningKosten call GeefKostenOpbouw
 * for each top element. That method checks the Vereist conditions, derives a unit price and a
 * quantity for each cost rule, and recurses into sub-elements. Sanitize and SanitizeSubsidies
 * repair loaded data in place: they rebind shared BTW rates, categories, keys and subsidy details,
 * and make cost-rule ids unique. Property changes of the contained elements are relayed through
 * this object's own PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CylaZo.WoningInstantie;
using NLog;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Wiring of element notifications happens in the collection setters, in Copy and in
	/// Elementen_CollectionChanged, and each of them ends in AttachElementNotifiers.
	/// </summary>
	public class ElementenLijst : INotifyPropertyChanged
	{
		private ObservableCollection<Element> mBlokElementen = new ObservableCollection<Element>();
		public ObservableCollection<Element> BlokElementen
		{
			get
			{
				return mBlokElementen;
			}
			set
			{
				var oldValue = BlokElementen;
				mBlokElementen = value;

				if (oldValue != BlokElementen)
				{
					BlokElementen.CollectionChanged += Elementen_CollectionChanged;
					AttachElementNotifiers(BlokElementen);
					OnPropertyChanged("BlokElementen");
				}
			}
		}

		private ObservableCollection<Element> mWoningElementen = new ObservableCollection<Element>();
		public ObservableCollection<Element> WoningElementen
		{
			get
			{
				return mWoningElementen;
			}
			set
			{
				var oldValue = WoningElementen;
				mWoningElementen = value;

				if (oldValue != WoningElementen)
				{
					WoningElementen.CollectionChanged += Elementen_CollectionChanged;
					AttachElementNotifiers(WoningElementen);
					OnPropertyChanged("WoningElementen");
				}
			}
		}

		/// <summary>
		/// Starts with a single "Geen" entry. SanitizeVerdeelsleutels falls back to the first
		/// entry, so First throws if this collection is ever empty when a rule is sanitized.
		/// </summary>
		private ObservableCollection<StringWrapper> mVerdeelsleutels = new ObservableCollection<StringWrapper>(new[] {new StringWrapper("Geen")});
		public ObservableCollection<StringWrapper> Verdeelsleutels
		{
			get
			{
				return mVerdeelsleutels;
			}
			set
			{
				var oldValue = Verdeelsleutels;
				mVerdeelsleutels = value;

				// Reassigning the same instance does nothing and raises no notification. Unlike
				// the element setters, this one subscribes no handlers.
				if (oldValue != Verdeelsleutels)
				{
					OnPropertyChanged("Verdeelsleutels");
				}
			}
		}

		public ElementenLijst Copy(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			var copy = new ElementenLijst();
			// Writes the field directly instead of going through the setter, so the copy raises no
			// PropertyChanged while it is built. For that reason the handlers are attached by hand
			// on the next lines.
			copy.mBlokElementen = new ObservableCollection<Element>(BlokElementen.Select(elem => elem.Copy(gebouwbrokken)));
			copy.mBlokElementen.CollectionChanged += copy.Elementen_CollectionChanged;
			copy.AttachElementNotifiers(copy.mBlokElementen);

			copy.mWoningElementen = new ObservableCollection<Element>(WoningElementen.Select(elem => elem.Copy(gebouwbrokken)));
			copy.mWoningElementen.CollectionChanged += copy.Elementen_CollectionChanged;
			copy.AttachElementNotifiers(copy.mWoningElementen);

			// Each key gets a new StringWrapper, so editing a key in the copy does not change the
			// original list.
			copy.mVerdeelsleutels = new ObservableCollection<StringWrapper>(Verdeelsleutels.Select(verdeelsleutel => new StringWrapper(verdeelsleutel.Value)));
			return copy;
		}

		public string BerekenTotaleBlokKosten(WoningInstantie.WoningInstantie instantie, List<KostenCategorie> toegestaneKostenCategorieen)
		{
			// Optimalisatie: Geen eval meer gebruiken, maar expliciet door de elementenlijst lopen om te kijken welke elementen kosten hebben in Gebouwbrokken
			var kostenPerCategorie = BlokElementen.SelectMany(element => GeefKostenOpbouw(new ElementMetVoorOuders(element, null), instantie, toegestaneKostenCategorieen).TotaalPerCategorie(), (element, kosten) => kosten).ToList();

			// The flattened list holds one KostenOpbouwTotaal per category per top element.
			// TotaleKosten adds the matching ones together.
			return TotaleKosten(kostenPerCategorie);
		}

		public string BerekenTotaleWoningKosten(WoningInstantie.WoningInstantie instantie, List<KostenCategorie> toegestaneKostenCategorieen)
		{
			// Optimalisatie: Geen eval meer gebruiken, maar expliciet door de elementenlijst lopen om te kijken welke elementen kosten hebben in Gebouwbrokken
			var kostenPerCategorie = WoningElementen.SelectMany(element => GeefKostenOpbouw(new ElementMetVoorOuders(element, null), instantie, toegestaneKostenCategorieen).TotaalPerCategorie(), (element, kosten) => kosten).ToList();

			return TotaleKosten(kostenPerCategorie);
		}

		/// <summary>
		/// Only the first four entries of BeschikbareKostenCategorieen are looked at. Index 0 adds
		/// to Investering, index 2 to Eenmalig and index 1 to Huurverhoging. Index 3 adds both its
		/// one-off costs to Eenmalig and its recurring costs to Huurverhoging. Example: totals of
		/// (cat0, 1000 one-off), (cat3, 200 one-off, 15 recurring) and (cat1, 0, 10 recurring) give
		/// Investering 1000, Eenmalig 200 and Huurverhoging 25.
		/// </summary>
		private static string TotaleKosten(List<KostenOpbouwTotaal> kostenPerCategorie)
		{
			var investeringBedrag = kostenPerCategorie.Where(kosten => kosten.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[0]))
				.Select(kosten => kosten.EenmaligeKosten).Sum();

			var eenmaligeBedrag = kostenPerCategorie.Where(kosten => kosten.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[2]) || kosten.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[3])).Select(kosten => kosten.EenmaligeKosten).Sum();

			var periodiekBedrag = kostenPerCategorie.Where(kosten => kosten.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[1]) || kosten.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[3])).Select(kosten => kosten.TerugkerendeKosten).Sum();

			return "Investering: " + FormatMoney(investeringBedrag) + ", Eenmalig: " + FormatMoney(eenmaligeBedrag) + ", Huurverhoging: " + FormatMoney(periodiekBedrag);
		}

		private static string FormatMoney(double amount)
		{
			// Currency format of the nl-NL culture, with a period between thousands and a comma
			// before the decimals.
			return amount.ToString("C", CultureInfo.CreateSpecificCulture("nl-NL"));
		}

		/// <summary>
		/// If the element's Vereist evaluates false, an empty build-up is returned and its
		/// sub-elements are not visited at all. Otherwise a cost rule is kept only if it passes the
		/// category filter, its own Vereist holds, and it yields a non-null unit price. A rule that
		/// has sub-rules passes the category filter by itself, because its sub-rules are filtered
		/// later in GeefEenheidsPrijs.
		/// </summary>
		public KostenOpbouw GeefKostenOpbouw(ElementMetVoorOuders element, WoningInstantie.WoningInstantie instantie, List<KostenCategorie> toegestaneKostenCategorieen)
		{
			if (instantie.EvalVereist(element.Element.Vereist, null, null))
			{
				var kostenRegels = element.Element.KostenRegels
					.Where(kostenRegel => kostenRegel.SubKostenRegels.Any() || kostenRegel.KostenCategorie == null || toegestaneKostenCategorieen == null || toegestaneKostenCategorieen.Contains(kostenRegel.KostenCategorie))
					.Where(kostenRegel => instantie.EvalVereist(kostenRegel.Vereist, null, null))
					.Select(kostenRegel => new { kostenRegel = kostenRegel, eenheidsPrijs = GeefEenheidsPrijs(kostenRegel, instantie, toegestaneKostenCategorieen)})
					.Where(a => a.eenheidsPrijs != null)
					.Select(a => new { a.kostenRegel, resultaat = new KostenRegelResultaat(a.kostenRegel, GeefHoeveelheid(new KostenRegelMetElement(a.kostenRegel, element), instantie), a.eenheidsPrijs.Value, GeefAlternatieveEenheidsPrijs(a.kostenRegel, instantie))})
					.Select(a => a.resultaat)
					.ToList();
				// Passes the current element as the parent, so the quantity lookup in
				// GeefHoeveelheid can climb back up the chain of ancestors.
				var subKostenOpbouwen = element.Element.SubElementen.Select(subElement => GeefKostenOpbouw(new ElementMetVoorOuders(subElement, element), instantie, toegestaneKostenCategorieen)).ToList();

				return new KostenOpbouw(element.Element, kostenRegels, subKostenOpbouwen);
			}

			return new KostenOpbouw(element.Element, new List<KostenRegelResultaat>(), new List<KostenOpbouw>());
		}

		/// <summary>
		/// BtwTypes is static on KostenRegelBase. Setting the percentages here therefore affects
		/// every rule that refers to those shared instances, including rules in other lists.
		/// </summary>
		public void Sanitize(BtwOverrides btwOverrides)
		{
			KostenRegelBase.BtwTypes[1].Percentage = btwOverrides.LaagBtwTarief;
			KostenRegelBase.BtwTypes[2].Percentage = btwOverrides.HoogBtwTarief;

			// Rates and categories are sanitized over the whole tree first. Only after that are
			// the ids checked.
			foreach (var element in BlokElementen.Concat(WoningElementen))
			{
				SanitizeElement(element, btwOverrides);
			}

			// One set is shared across both lists, so ids must be unique over all block and
			// dwelling rules together, not just within one element.
			var gebruikteIds = new HashSet<Guid>();

			foreach (var element in BlokElementen.Concat(WoningElementen))
			{
				VoorkomDubbeleKostenRegelIds(element, gebruikteIds);
			}
		}

		/// <summary>
		/// Walks the tree parent before child. A child rule whose id clashes with an ancestor's
		/// therefore gets changed, while the ancestor's id stays as it is. The check also catches
		/// two rules with the same id inside one element.
		/// </summary>
		private void VoorkomDubbeleKostenRegelIds(Element element, HashSet<Guid> gebruikteIds)
		{
			if (element.KostenRegels.Any(kostenRegel => gebruikteIds.Contains(kostenRegel.Id)) || element.KostenRegels.GroupBy(kostenRegel => kostenRegel.Id).Any(group => group.Skip(1).Any()))
			{
				m_Logger.Warn("Dubbele ids gedetecteerd in kostenregels. De ids in kwestie zijn aangepast");
				element.MaakKostenRegelIdsUniek();
			}

			foreach (var kostenRegel in element.KostenRegels)
			{
				gebruikteIds.Add(kostenRegel.Id);
			}

			foreach (var subElement in element.SubElementen)
			{
				VoorkomDubbeleKostenRegelIds(subElement, gebruikteIds);
			}
		}

		private void SanitizeElement(Element element, BtwOverrides btwOverrides)
		{
			// The sub-rules get only their BTW rate rebound. Their keys and categories are left as
			// they are.
			foreach (var kostenRegel in element.KostenRegels)
			{
				SanitizeVerdeelsleutels(kostenRegel);
				SanitizeKostenCategorie(kostenRegel);
				SanitizeBtwTarief(kostenRegel);

				foreach (var subKostenRegel in kostenRegel.SubKostenRegels)
				{
					SanitizeBtwTarief(subKostenRegel);
				}
			}

			foreach (var subElement in element.SubElementen)
			{
				SanitizeElement(subElement, btwOverrides);
			}
		}

		private void SanitizeBtwTarief(KostenRegelBase kostenRegel)
		{
			// Matching on the name prefix maps any low or high rate variant onto the shared
			// instance, which carries the percentage set in Sanitize.
			if (kostenRegel.BTWTarief.Naam.StartsWith("BTW laag"))
			{
				// Overschrijf met standaard BTW tarief voor laag....
				kostenRegel.BTWTarief = KostenRegelBase.BtwTypes[1];
			}
			else if (kostenRegel.BTWTarief.Naam.StartsWith("BTW hoog"))
			{
				// Overschrijf met standaard BTW tarief voor hoog....
				kostenRegel.BTWTarief = KostenRegelBase.BtwTypes[2];
			}
		}

		private void SanitizeKostenCategorie(NieuweKostenRegel kostenRegel)
		{
			// If the list is empty, FirstOrDefault leaves the category null.
			if (kostenRegel.KostenCategorie == null)
			{
				kostenRegel.KostenCategorie = KostenRegelBase.BeschikbareKostenCategorieen.FirstOrDefault();
			}
			else if (!KostenRegelBase.BeschikbareKostenCategorieen.Contains(kostenRegel.KostenCategorie))
			{
				// A category that is not in the list under equality is matched by treating its Id
				// as an index. For example, a loaded category with Id 2 is replaced by
				// BeschikbareKostenCategorieen[2]. An Id at or beyond Count leaves the category
				// unchanged.
				if (kostenRegel.KostenCategorie.Id < KostenRegelBase.BeschikbareKostenCategorieen.Count)
				{
					kostenRegel.KostenCategorie = KostenRegelBase.BeschikbareKostenCategorieen[kostenRegel.KostenCategorie.Id];
				}
			}
		}

		public void SanitizeSubsidies(List<SubsidieLader.Regeling> beschikbareSubsidieRegelingen)
		{
			foreach (var element in BlokElementen.Concat(WoningElementen))
			{
				SanitizeElementSubsidies(element, beschikbareSubsidieRegelingen);
			}
		}

		private void SanitizeElementSubsidies(Element element, List<SubsidieLader.Regeling> beschikbareSubsidieRegelingen)
		{
			foreach (NieuweKostenRegel kostenRegel in element.KostenRegels)
			{
				SanitizeSubsidies(kostenRegel.Subsidies, beschikbareSubsidieRegelingen);
			}

			foreach (Element subElement in element.SubElementen)
			{
				SanitizeElementSubsidies(subElement, beschikbareSubsidieRegelingen);
			}
		}

		private void SanitizeVerdeelsleutels(NieuweKostenRegel kostenRegel)
		{
			if (kostenRegel.Verdeelsleutel == null)
			{
				kostenRegel.Verdeelsleutel = Verdeelsleutels.First();
			}
			else
			{
				// Matches on the string value, so the rule ends up pointing at this list's own
				// wrapper instance. An unknown value falls back to the first key.
				kostenRegel.Verdeelsleutel = Verdeelsleutels.FirstOrDefault(verdeelsleutel => verdeelsleutel.Value == kostenRegel.Verdeelsleutel.Value) ?? Verdeelsleutels.First();
			}
		}

		private void SanitizeSubsidies(ObservableCollection<Subsidie> subsidies, List<SubsidieLader.Regeling> beschikbareSubsidieRegelingen)
		{
			foreach (var subsidie in subsidies)
			{
				// The match is by name. Subsidies whose regeling is not available keep their
				// current Verstrekker and Doelgroep.
				var beschikbareSubsidieRegeling = beschikbareSubsidieRegelingen.FirstOrDefault(r => r.Naam == subsidie?.SubsidieRegeling);
				if (beschikbareSubsidieRegeling != null)
				{
					subsidie.Verstrekker = beschikbareSubsidieRegeling.Verstrekker;
					subsidie.Doelgroep = beschikbareSubsidieRegeling.Doelgroep;
				}
			}
		}

		private HoeveelheidMetEenheid GeefHoeveelheid(KostenRegelMetElement kostenRegel, WoningInstantie.WoningInstantie instantie)
		{
			// The sub-rules' quantity times price is already summed into the unit price by
			// GeefEenheidsPrijs. Using 1 pst here keeps that sum from being multiplied again.
			if (kostenRegel.KostenRegel.SubKostenRegels.Any())
				// als we sub kostenregels hebben, dan is het niet meer relevant wat in de kosten regel zelf staat. Dit negeren we dan maar.
			{
				return new HoeveelheidMetEenheid(1, "pst");
			}

			if (string.IsNullOrEmpty(kostenRegel.KostenRegel.Hoeveelheid))
				// als we niet zelf een hoeveelheid hebben, dan pakken we het geheel
			{
				return GeefHoeveelheid(kostenRegel.Element, instantie);
			}

			return new HoeveelheidMetEenheid(instantie.Eval(kostenRegel.KostenRegel.Hoeveelheid).Or(_ => 0, ToDouble), kostenRegel.KostenRegel.Eenheid);
		}

		/// <summary>
		/// Only boxed int and double are converted. Any other type, decimal or string for example,
		/// gives 0.
		/// </summary>
		private double ToDouble(object waarde)
		{
			if (waarde == null) return 0;
			if (waarde is int) return (int) waarde;
			if (waarde is double) return (double) waarde;
			return 0;
		}

		/// <summary>
		/// If the element has no unit, the result is 1 st. If it has a unit but no quantity, the
		/// children are asked with allowLookingAtParent false, so a child cannot climb back to this
		/// element and recurse forever.
		/// </summary>
		private HoeveelheidMetEenheid GeefHoeveelheid(ElementMetVoorOuders element, WoningInstantie.WoningInstantie instantie, bool allowLookingAtParent = true)
		{
			if (string.IsNullOrEmpty(element.Element.Eenheid))
			{
				return new HoeveelheidMetEenheid(1, "st");
			}
			if (string.IsNullOrEmpty(element.Element.Hoeveelheid))
			{
				// als we zelf geen hoeveelheid hebben, dan kijken we of onze kinderen hebben
				var kindHoeveelheden = element.Element.SubElementen
					.Select(subElem => GeefHoeveelheid(new ElementMetVoorOuders(subElem, element), instantie, false))
					.ToList();
				
				// tellen ze samen op, en hebben ze dezelfde eenheid, dan vatten we dit als (onze) hoeveelheid op
				if (kindHoeveelheden.Any() && kindHoeveelheden.All(kindHoeveelheid => kindHoeveelheid.Eenheid == element.Element.Eenheid))
				{
					// Example: a parent in m2 whose children give 10 m2 and 5 m2 gets 15 m2. A
					// child without a unit returns 1 st, and that breaks the match unless the
					// parent's unit is st.
					return new HoeveelheidMetEenheid(kindHoeveelheden.Sum(kindHoeveelheid => kindHoeveelheid.Hoeveelheid), element.Element.Eenheid);
				}

				// hebben we geen kinderen met alleen dezelfde eenheid, dan kijken we naar het ouder element
				if (allowLookingAtParent && element.Ouder != null)
				{
					// Called with the default true, so the search can keep climbing through
					// further ancestors.
					return GeefHoeveelheid(element.Ouder, instantie);
				}
				// geen ouder met hoeveelheid dus pakken we een default van 1. 
				return new HoeveelheidMetEenheid(1, "st");
			}

			return new HoeveelheidMetEenheid(instantie.Eval(element.Element.Hoeveelheid).Or(_ => 0, ToDouble), element.Element.Eenheid);
		}

		/// <summary>
		/// Returns null only when a rule has sub-rules but none of them is allowed, and
		/// GeefKostenOpbouw then drops that rule. For a plain rule, GehanteerdePrijs takes
		/// precedence over Eenheidsprijs. If neither is set, the price is 0, and the rule still
		/// counts.
		/// </summary>
		private double? GeefEenheidsPrijs(NieuweKostenRegel kostenRegel, WoningInstantie.WoningInstantie instantie, List<KostenCategorie> toegestaneKostenCategorieen)
		{
			if (kostenRegel.SubKostenRegels.Any())
			{
				// Unlike the top-level filter, this one has no pass-through for sub-rules, because
				// sub-rules are priced directly.
				var toegestaneSubKostenRegels = kostenRegel.SubKostenRegels.Where(subKostenRegel => subKostenRegel.KostenCategorie == null || toegestaneKostenCategorieen == null || toegestaneKostenCategorieen.Contains(subKostenRegel.KostenCategorie))
					.Where(subKostenRegel => instantie.EvalVereist(subKostenRegel.Vereist, null, null))
					.ToList();

				if (!toegestaneSubKostenRegels.Any())
				{
					return null;
				}
				
				return toegestaneSubKostenRegels.Select(subKostenRegel => GeefPrijs(subKostenRegel, instantie)).Sum();
			}
			if (!String.IsNullOrEmpty(kostenRegel.GehanteerdePrijs))
			{
				return instantie.Eval(kostenRegel.GehanteerdePrijs).Or(_ => 0, ToDouble);
			}
			if (!String.IsNullOrEmpty(kostenRegel.Eenheidsprijs))
			{
				return instantie.Eval(kostenRegel.Eenheidsprijs).Or(_ => 0, ToDouble);
			}

			return 0;
		}

		private double GeefPrijs(SubKostenRegel subKostenRegel, WoningInstantie.WoningInstantie instantie)
		{
			var hoeveelheid = instantie.Eval(subKostenRegel.Hoeveelheid).Or(_ => 0, ToDouble);
			string eenheidsprijs;
			if (!String.IsNullOrEmpty(subKostenRegel.GehanteerdePrijs))
			{
				eenheidsprijs = subKostenRegel.GehanteerdePrijs;
			}
			else
			{
				eenheidsprijs = subKostenRegel.Eenheidsprijs;
			}
			var prijs = instantie.Eval(eenheidsprijs).Or(_ => 0, ToDouble);
			// Example: a quantity of 3 at a price of 25 gives 75. An empty or non-numeric
			// expression makes that factor 0.
			return hoeveelheid*prijs;
		}

		/// <summary>
		/// Same precedence as the unit price, with the Gehanteerde value first. A missing value
		/// gives 0 and never null.
		/// </summary>
		private double GeefAlternatieveEenheidsPrijs(NieuweKostenRegel kostenRegel, WoningInstantie.WoningInstantie instantie)
		{
			if (!String.IsNullOrEmpty(kostenRegel.GehanteerdeInvesteringsPrijs))
			{
				return instantie.Eval(kostenRegel.GehanteerdeInvesteringsPrijs).Or(_ => 0, ToDouble);
			}
			else if (!String.IsNullOrEmpty(kostenRegel.Investeringsprijs))
			{
				return instantie.Eval(kostenRegel.Investeringsprijs).Or(_ => 0, ToDouble);
			}

			return 0;
		}

		private void Elementen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only additions are wired. Items that are removed or replaced keep their handler.
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				AttachElementNotifiers(e.NewItems.OfType<Element>());
			}
		}

		internal void AttachElementNotifiers(IEnumerable<Element> elementen)
		{
			foreach (var element in elementen)
			{
				element.PropertyChanged += element_PropertyChanged;
			}
		}

		/// <summary>
		/// Forwards the element's property name with this list as the sender, so listeners bound to
		/// this object see changes inside elements.
		/// </summary>
		private void element_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// als een kind element verandert, dan weten we dit te relayen
			OnPropertyChanged(e.PropertyName);
		}

		#region Standaard notify elementen


		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copies the delegate to a local first, so a handler removed between the null check
			// and the call cannot cause a NullReferenceException.
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		/// <summary>
		/// NLog logger named after this class. It is used only to warn about duplicate ids.
		/// </summary>
		private static Logger m_Logger = LogManager.GetCurrentClassLogger();

	}
}
