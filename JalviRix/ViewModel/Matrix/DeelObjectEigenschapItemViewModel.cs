/*
 * Presents one item of a deelobject as a matrix cell. MaakVoorDeelObject sets the deelobject as
 * context, wraps the item in a value provider, builds the value view model from that provider and
 * links that view model's menu back to this instance. The provider then serves BepaalItem and the
 * context menu. That menu starts from the base options and adds entries chosen by the provider's
 * value type and by the item's method and range flags.
 */
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Items;
using JalviRix.ViewModel.Waarde;
using System;
using System.Collections.Generic;
using System.Windows;
using JalviRix.ViewModel.Items.WaardeProvider;
using LorsaLin;

namespace JalviRix.ViewModel.Matrix
{
    public class DeelObjectEigenschapItemViewModel : ItemViewModel
    {
        /// <summary>
        /// Private so that instances are only made through MaakVoorDeelObject, which fills the
        /// provider and value view model that the other members read.
        /// </summary>
        private DeelObjectEigenschapItemViewModel()
        {
        }

        
        public ItemOorsprong WaardeOorsprong
        {
            get { return GeefWaardeOorsprong(BepaalEigenItem()); }
        }

        private WaardeProvider MaakProvider(Item item, ItemEigenschap eigenschap)
        {
            // The as cast yields null when ObjectContext is not a DeelObject, so the context must
            // be set before this is called, as MaakVoorDeelObject does.
            return DeelObjectWaardeProvider.Maak(this, ObjectContext as DeelObject, item, eigenschap);
        }

        public override Item BepaalItem(Func<Item, bool> Filter)
        {
            // Tries the provider's item first and falls back to the item eigenschap when the
            // filter rejects it.
            Item i = WaardeProvider.GeefItem();
            if (Filter(i))
            {
                return i;
            }
            return WaardeProvider.GeefItemEigenschap();
        }

        public override List<MenuItem> MijnMenuOpties()
        {
            // DhCuf values also get the value view model's own options, and get editing entries
            // only when the provider reports the value as changeable from the model.
            if (WaardeProvider.GeefWaardeType() == eItemWaardeType.DhCuf)
            {
                List<MenuItem> acties = new List<MenuItem>(base.MijnMenuOpties());
                List<MenuItem> actieslinks=WaardeViewModel.MijnMenuOpties();
                if (actieslinks != null)
                {
                    acties.AddRange(actieslinks);
                }
                if (!WaardeProvider.IsWijzigbaarVanuitModel())
                {
                    return acties;
                }

                // extra bij een actie: wijzig methode en herbereken
                Item i = WaardeProvider.GeefItem();
                // Method entries are added only when the item's owner is not an item container;
                // both labels use the same command, and the text only reflects whether a method
                // already exists.
                if (i != null && !i.Eigenaar.DhDbObject.IsItemContainer && KanMethodeHebben)
                {
                    if (i.HeeftMethode)
                    {
                        acties.Add(new MenuItem("Wijzig methode") { Command = WijzigMethodeCommand });
                    }
                    else
                    {
                        acties.Add(new MenuItem("Voeg methode toe") { Command = WijzigMethodeCommand });
                    }
                    acties.Add(new MenuItem("Herbereken") { Command = HerberekenenCommand });
                }

                return acties;
            }

            // standaardmenu (links)
            List<MenuItem> res = new List<MenuItem>(base.MijnMenuOpties());

            // extra: methode en bereik
            Item gi = WaardeProvider.GeefItem();
            // Other value types only get read-only views of method and range, each added when both
            // the capability and the item's own flag are set.
            if (gi != null)
            {
                if (KanMethodeHebben && gi.HeeftMethode)
                {
                    res.Add(new MenuItem("Bekijk methode") { Command = BekijkMethodeCommand });
                }
                if (KanBereikHebben && gi.HeeftEigenBereik)
                {
                    res.Add(new MenuItem("Bekijk bereik") { Command = BekijkBereikCommand });
                }
            }
            return res;
        }



        public static DeelObjectEigenschapItemViewModel MaakVoorDeelObject(Item item, DeelObject deelobject)
        {
            DeelObjectEigenschapItemViewModel vm = new DeelObjectEigenschapItemViewModel();

            // extra: waarde opvragen maag i.v.m. filteren in BHK (komt bij geneste elementen)
            if (item.DhItem.Naam == "adviesprijs")
            {
                ItemDiensten.GeefDhItemWaarde(item.DhItem, "Opvragen adviesprijs");
                item.DhItem.BepaalWaardeStatus();
            }

            // ObjectContext has to be set first because MaakProvider reads it; the value view
            // model needs the provider, and the menu is attached last, after the UI and range are
            // set.
            vm.ObjectContext = deelobject;
            vm.WaardeProvider = vm.MaakProvider(item, item.Eigenschap);
            vm.WaardeProvider.IsZichtbaar = true;
            vm.WaardeViewModel = HulpWaardeConvertor.MaakWaardeViewModel(vm.WaardeProvider);
            vm.WaardeViewModel.UpdateUI();

            vm.BepaalBereik();

            vm.WaardeViewModel.ZetItemMenu(vm);
            return vm;
        }
    }
}
