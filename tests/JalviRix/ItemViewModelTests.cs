/*
 * Checks how ItemViewModel reports where an item collection's value comes from, given the owners
 * of the collection and of its items.
 */
using System;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Items;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.JalviRix
{
    [TestClass]
    public class ItemViewModelTests
    {
        class ProefItem : Item { public ProefItem(AlgemeenObject eigenaar) { Eigenaar = eigenaar; } }

        /// <summary>
        /// Subclasses ItemViewModel only to call GeefWaardeOorsprong through Van; BepaalItem is not
        /// used here.
        /// </summary>
        class Oorsprong : ItemViewModel
        {
            public override Item BepaalItem(Func<Item, bool> Filter) { return null; }
            public ItemOorsprong Van(Item item) { return GeefWaardeOorsprong(item); }
        }

        [TestMethod]
        public void WaardeOorsprong_VerzamelingMetGroepsKenmerk()
        {
            // The collection's owner is a GroepsKenmerk. Adding an item owned by a Kenmerk changes
            // the origin.
            ItemVerzameling verzameling = ItemVerzameling.MaakItemVerzameling(new ProefItem(new GroepsKenmerk()));
            verzameling.ItemVerzamelingItems.Add(new ProefItem(null));
            Assert.AreEqual(ItemOorsprong.WaardeGroepsKenmerk, new Oorsprong().Van(verzameling), "group feature and a building-object value");
            verzameling.ItemVerzamelingItems.Add(new ProefItem(new Kenmerk()));
            Assert.AreEqual(ItemOorsprong.WaardeKenmerkEnGroepsKenmerk, new Oorsprong().Van(verzameling));
        }
    }
}
