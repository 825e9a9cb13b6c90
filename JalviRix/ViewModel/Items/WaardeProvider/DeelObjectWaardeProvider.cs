/*
 * Value provider that writes straight into the DhItem of one deelobject item and reports each
 * change through DirtyEvent; reading and caching come from WaardeItemProvider.
 */
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using System;

namespace JalviRix.ViewModel.Items.WaardeProvider
{
    public class DeelObjectWaardeProvider : WaardeItemProvider
    {
        public DeelObjectWaardeProvider(ItemEigenschap eigenschap) : base(eigenschap)
        {
        }

        public static DeelObjectWaardeProvider Maak(ItemViewModel vm, DeelObject deelobject, Item item, ItemEigenschap eigenschap)
        {
			var d = new DeelObjectWaardeProvider(eigenschap) { m_ItemViewModel = vm, m_Item = item };
            // Fills the cache at once, so a new provider already holds the current value.
            d.Refresh(false, false);
            return d;
        }

        public override bool ZetWaarde(object waarde)
        {
            m_Item.DhItem.Waarde = waarde;
            // The cache takes the value read back from the DhItem after the assignment, so it
            // shows what the item holds.
            m_Cache = m_Item.DhItem.Waarde;
            m_Item.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
            DirtyEvent.Stuur();
            return true;
        }

        public override void VoorIederItem(Func<Item, Feedback> magItem, Func<Item, Feedback> magOnderliggendItem, Action<Item> itemFunctie, Action<Item> onderliggendItemFunctie, Item.DeelWaarde waarde, bool kopieerBestaandeWaarde)
        {
			itemFunctie(m_Item);
            DirtyEvent.Stuur();
        }

        public override void VerwijderWaarde()
        {
            // Going through ZetWaarde means clearing also marks the item changed and raises
            // DirtyEvent.
            ZetWaarde(null);
        }

		internal override bool IsWijzigbaarVanuitModel()
		{
			return false;
		}
	}
}
