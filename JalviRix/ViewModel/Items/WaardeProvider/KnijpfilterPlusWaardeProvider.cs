/*
 * Provides the value for one property of a knijpfilter bouwobject by reading and writing the item
 * that the knijpfilter itself holds. The constructor is private, so instances come from Maak,
 * which stores the item and the knijpfilter and refreshes once. ZetWaarde hands a write delegate
 * to VoorIederItem, which looks up the item on the knijpfilter, applies the delegate and sends a
 * change event naming the knijpfilter and no kenmerk. A value is removed by writing null.
 */
using System;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;

namespace JalviRix.ViewModel.Items.WaardeProvider
{
    public class KnijpfilterPlusWaardeProvider : WaardeItemProvider
    {
        /// <summary>
        /// The bouwobject whose Items hold the value; the object context and the schaduw object
        /// both return it.
        /// </summary>
        private BouwObject m_Knijpfilter;

        private KnijpfilterPlusWaardeProvider(ItemEigenschap eigenschap) : base(eigenschap)
        {

        }

        public static KnijpfilterPlusWaardeProvider Maak(BouwObject knijpfilter, Item item, ItemEigenschap eigenschap)
        {
            KnijpfilterPlusWaardeProvider provider = new KnijpfilterPlusWaardeProvider(eigenschap);
            provider.m_Item = item;
            provider.m_Knijpfilter = knijpfilter;
            provider.Refresh(false, false);
            return provider;
        }

        /// <summary>
        /// Unlike the kenmerk provider, there is no confirmation step and no uniqueness check, and
        /// the result is always true.
        /// </summary>
        public override bool ZetWaarde(object waarde)
        {
            VoorIederItem(null, null, (Item item) =>
            {
                // Same clearing rule as the kenmerk provider: the actual value wipes default,
                // forfaitaire and both ranges, while the other two parts leave the ranges alone.
                if (m_DeelWaarde == Item.DeelWaarde.ItemWaarde)
                {
                    if (GeefWaardeType() == eItemWaardeType.DhOpbouw)
                    {
                        Console.WriteLine("ZetWaarde met Opbouw?");
                    }

                    item.DhItem.Waarde = waarde;
                    item.DhItem.DefaultWaarde = null;
                    item.DhItem.ForfaitaireWaarde = null;
                    item.DhItem.BouwkundigBereik = null;
                    item.DhItem.CourantBereik = null;
                }
                else if (m_DeelWaarde == Item.DeelWaarde.ItemForfaitaire)
                {
                    item.DhItem.ForfaitaireWaarde = waarde;
                    item.DhItem.DefaultWaarde = null;
                    item.DhItem.Waarde = null;
                }
                else if (m_DeelWaarde == Item.DeelWaarde.ItemDefault)
                {
                    item.DhItem.DefaultWaarde = waarde;
                    item.DhItem.Waarde = null;
                    item.DhItem.ForfaitaireWaarde = null;
                }

                item.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                m_Cache = null;
                this.Refresh(false, false);

            }, null, m_DeelWaarde, false);

            return true;
        }

        public override void VoorIederItem(Func<Item, Feedback> magItem, Func<Item, Feedback> magOnderliggendItem, Action<Item> itemFunctie, Action<Item> onderliggendItemFunctie, Item.DeelWaarde waarde, bool kopieerBestaandeWaarde)
        {
            //Knijpfilterplus doet het simpel. Het enige wat hier staat is dat je het object ophaalt waarvan je de eigenschap wilt hebben
            //gevolgd door dat je een actie uitvoert die de wijziging terug kan schrijven naar een item.
            var item = m_Knijpfilter.GeefItem(this.GeefItemEigenschap());
            // No item is created here, so itemFunctie receives whatever the lookup returns;
            // kopieerBestaandeWaarde has no effect.
            itemFunctie(item);

            EigenschapGewijzigdEvent.Stuur(this.GeefItemEigenschap(), waarde, null, false, m_Knijpfilter);
        }

        public override void VerwijderWaarde()
        {
            // With DeelWaarde ItemWaarde this clears the value, default, forfaitaire and both
            // ranges, but the item stays on the knijpfilter.
            ZetWaarde(null);
        }

        public override AlgemeenObject GeefObjectContext()
        {
            return m_Knijpfilter;
        }

        public override Item GeefItem()
        {
            // The lookup uses the eigenschap of the stored item, so after ZetNieuwItem it follows
            // the new item's eigenschap; GeefSchaduwItem returns the same item.
            return m_Knijpfilter.Items[m_Item.Eigenschap];
        }

        /// <summary>
        /// Geef in het geval van de knijpfilter het item op.
        /// </summary>
        /// <returns></returns>
        public override Item GeefSchaduwItem()
        {
            return m_Knijpfilter.Items[m_Item.Eigenschap];
        }

        public override AlgemeenObject GeefSchaduwObject()
        {
            return m_Knijpfilter;
        }

        public override void ZetNieuwItem(Item nieuwItem, bool trace)
        {
            //ALleen updaten als het nog niet is geupdate
            if (this.m_Item != nieuwItem)
            {
                this.m_Item = nieuwItem;
            }
        }
    }
}
