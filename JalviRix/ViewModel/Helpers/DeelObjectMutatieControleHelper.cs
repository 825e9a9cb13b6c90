/*
 * Asks the user to confirm a deelobject change before running it when opbouw koppelingen would no
 * longer point to one EBO or knijpfilters would no longer be in order. Both item lists become one
 * Yes/No question built through GeefItemMeldingen, and the action runs only on Yes. With both
 * lists empty the action runs at once.
 */
using System.Collections.Generic;

using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;


namespace JalviRix.ViewModel.Helpers
{
	public class DeelObjectMutatieControleHelper
	{
		private const string m_EnkeleEBOMelding = "Let op: Door het toevoegen van dit deelobject wijzen de volgende opbouw koppelingen niet meer naar 1 EBO:";
		public static void VraagActieUitvoeren(List<Item> itemsMet1Ebo, List<Item> knijpfiltersMet1Ebo, string titel, System.Action actie)
		{
			if (itemsMet1Ebo.Count > 0 || knijpfiltersMet1Ebo.Count>0)
			{
				string t = GeefItemMeldingen(itemsMet1Ebo, m_EnkeleEBOMelding);
				string t1 = GeefItemMeldingen(knijpfiltersMet1Ebo, m_KnijpfilterMeldingen);

				// The line break goes between the two parts only when both lists have items, since
				// an empty list gives an empty part.
				GebruikerVraagEvent.Stuur(t +	(	itemsMet1Ebo.Count > 0 && knijpfiltersMet1Ebo.Count>0?"\r\n":"") 
													+ t1 + "\r\nWilt u doorgaan?", titel, System.Windows.MessageBoxButton.YesNo, (e) => {
					if (e == System.Windows.MessageBoxResult.Yes)
						actie();
				});

			}
			else
				actie();
		}

		private const string m_KnijpfilterMeldingen= "Let op: Door het verwijderen van dit deelobject zijn de volgende knijpfilters niet meer in orde:";

		private static string GeefItemMeldingen(List<Item> itemsMetKnijpfilter, string melding)
		{
			string m = "";
			melding += "\n";
			if (itemsMetKnijpfilter.Count > 0)
			{
				foreach (var item in itemsMetKnijpfilter)
				{
					string o = "Deelobject " + item.Eigenaar.Naam;

					// A deelobject that belongs to one unique bouwobject is shown by that
					// bouwobject's name instead of its own.
					var b = BouwObjectDiensten.GeefUniekBouwObjectBijDeelObject(item.Eigenaar as DeelObject);
					if (b != null)
						o = b.Naam;

					if (m.Length > 0)
						m += "\n";

					// Each item becomes one line such as "A@Gebouw1", with no break before the
					// first, and the header with its "\n" is put in front.
					m += item + "@" + o;
				}


				return melding + m;
			}

			return "";
		}
	}
}
