/*
 * Edits one item of a copied knijpfilter object, built only through MaakPlusItem, which wires a
 * KnijpfilterPlusWaardeProvider, a value view model and a ranges view model. Range edits open a
 * dialog; accepted changes are written through the provider on the object-document context, after
 * which the view refreshes at high UI priority and BereikGewijzigd fires. ZetProviderItem keeps
 * the provider's item and the current partial value in step. The context menu combines cached base
 * options, value options and method options.
 */
using System;
using System.Collections.Generic;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Items;
using System.Windows;
using JalviRix.ViewModel.Bereik;
using JalviRix.ViewModel.Events;
using LorsaLin;
using JalviRix.ViewModel.Waarde;

namespace JalviRix.ViewModel.Dialogen.Opbouw
{
    public class PlusItemViewModel : ItemViewModel
    {
        Item m_Item;
        /// <summary>
        /// Returns the provider's item when Filter accepts it, otherwise its Eigenschap without
        /// testing that one; the GeefSchaduwItem result is not used.
        /// </summary>
        public override Item BepaalItem(Func<Item, bool> Filter)
        {
            Item item = WaardeProvider.GeefItem();
            WaardeProvider.GeefSchaduwItem();
            if (Filter(item))
                return item;
            else
                return item.Eigenschap;
        }

        public PlusItemViewModel WaardeZelf
        { get { return this; } }

        ItemBereikenViewModel m_BereikenViewModel;
        public String Naam
        {
            get { return m_Item.Naam; }
        }

        /// <summary>
        /// Order matters: the provider must exist before the value view model is made from it, and
        /// ZetProviderItem touches the value view model, so it runs after; range and UI updates
        /// come last. The ranges view model reopens the editable dialog through
        /// WijzigBereik(false).
        /// </summary>
        public static PlusItemViewModel MaakPlusItem(JalviRix.BouwModel.BouwObject knijpfilterKopie, Item item)
        {
            PlusItemViewModel vm = new PlusItemViewModel();
            vm.m_GebruikWpfWindowVoorDialoog = true;
            vm.m_Item = item;
            vm.m_PlusKopie = knijpfilterKopie;
            vm.WaardeProvider = Items.WaardeProvider.KnijpfilterPlusWaardeProvider.Maak(knijpfilterKopie, item, item.Eigenschap);
            vm.WaardeViewModel = HulpWaardeConvertor.MaakWaardeViewModel(vm.WaardeProvider);
            vm.WaardeViewModel.ZetItemMenu(vm);
            vm.WaardeViewModel.IsWijzigbaarInGrid = true;
            vm.m_BereikenViewModel = ItemBereikenViewModel.Maak(() => vm.WijzigBereik(false));
            vm.ZetProviderItem(vm.BepaalDeelWaarde(), false);
            vm.BepaalBereik();
            vm.UpdateBereik();
            vm.WaardeViewModel.UpdateUI();
            return vm;
        }

        private JalviRix.BouwModel.BouwObject m_PlusKopie;
        /// <summary>
        /// With readOnly no close action is given, so the dialog can never store anything.
        /// </summary>
        public override void WijzigBereik(bool readOnly)
        {
            BereikViewModel vm = BereikViewModel.Maak(
                b => GeefBereikItem(b),
                    WaardeProvider.GeefWaardeType(), readOnly, false, false, WaardeProvider.GeefWaarde());
            Action<bool> closeAction = null;
            if (readOnly == false)
            {
                closeAction = (b) =>
                {
                    // Stores only when the dialog ended with OK and reports a change; MagBereik
                    // selects which items receive the ranges.
                    if (vm.DialogOk && vm.IsGewijzigd())
                        Context.SubmitObjectDocument(() =>
                        {
                            WaardeProvider.VoorIederItem(null, i => MagBereik(vm, i), i => vm.SlaBereikenOp(i), null, Item.DeelWaarde.ItemBereik, false);
                            Context.SubmitUIPrioHigh(() =>
                            {
                                UpdateBereik();
                                if (BereikGewijzigd != null) BereikGewijzigd();
                            });
                        });
                };
            }
            ToonDialoogEvent.Stuur("WijzigBereikView", "Wijzig bereiken", vm, m_GebruikWpfWindowVoorDialoog, closeAction);
        }
        public event Action BereikGewijzigd;

        public Items.ItemOorsprong WaardeOorsprong
        {
            get
            {
                return GeefWaardeOorsprong(BepaalEigenItem());
            }
        }

        internal void ZetProviderItem(Item.DeelWaarde deelwaarde, bool trace)
        {
            bool deelwaardeGewijzigd = false;
            // ItemOngeldig and ItemBereik never become HuidigeDeelWaarde; any other value is
            // stored when it differs.
            switch (deelwaarde)
            {
                case Item.DeelWaarde.ItemOngeldig: break;
                case Item.DeelWaarde.ItemBereik: break;
                default:
                    if (deelwaarde != HuidigeDeelWaarde)
                    {
                        HuidigeDeelWaarde = deelwaarde;
                        deelwaardeGewijzigd = true;
                    }
                    break;
            }

            Item item = BepaalDeelWaardeItem();
            // The provider gets a new item on every call, but the partial value is forwarded only
            // when it changed and the provider is a WaardeItemProvider.
            WaardeProvider.ZetNieuwItem(item, trace);
            if (deelwaardeGewijzigd)
            {
                Items.WaardeProvider.WaardeItemProvider itemProvider = WaardeProvider as Items.WaardeProvider.WaardeItemProvider;
                if (itemProvider != null)
                    itemProvider.ZetDeelWaarde(HuidigeDeelWaarde);
            }

            WaardeViewModel.IsWijzigbaarInGrid = IsWijzigbaarVoorGrid;
            WaardeViewModel.RaiseProperties();
        }

        /// <summary>
        /// Picks the provider's item when it has its own non-null range in the category, otherwise
        /// its Eigenschap.
        /// </summary>
        public override Item GeefBereikItem(LorsaLin.eBereikKategorie categorie)
        {
            return BepaalItem(item => item.DhItem.HeeftEigenBereikInKategorie(categorie) && item.DhItem.GeefBereikInKategorie(categorie) != null);
        }
        public override bool IsWijzigbaarVoorGrid
        {
            get
            {
                // Items whose value status must be calculated cannot be edited in the grid.
                if (LorsaLin.DhWaarde.MoetBerekend(m_Item.DhItem.WaardeStatus))
                    return false;
                return true;
            }
        }


        /// <summary>
        /// Also notifies the method-related properties the base refresh does not raise.
        /// </summary>
        public override void Ververs()
        {
            base.Ververs();
            RaisePropertyChanged("HeeftMethode");
            RaisePropertyChanged("MethodeOorsprong");
        }

        List<MenuItem> m_BasisMenuItems;
        public override List<MenuItem> MijnMenuOpties()
        {
            // Base options are built once and reused; value and method options are rebuilt on
            // every call.
            if(m_BasisMenuItems == null)
                m_BasisMenuItems = base.MijnMenuOpties();
            List<MenuItem> opties = new List<MenuItem>();
            opties.AddRange(m_BasisMenuItems);
            List<MenuItem> waardeOpties = WaardeViewModel.MijnMenuOpties();
            if (waardeOpties != null)
                opties.AddRange(waardeOpties);
            
            Item item = WaardeProvider.GeefItem();
            // Method entries appear only for an existing item that may have a method; adding and
            // changing share one command, and clearing is offered only when a method exists.
            if (item != null && KanMethodeHebben)
            {
                if (item.HeeftMethode)
                {
                    opties.Add(new MenuItem("Wijzig methode") { Command = WijzigMethodeWPFCommand });
                    MenuItem miVerwijderen = new MenuItem("Methode leegmaken") { Command = OntkoppelMethodeCommand };
                    opties.Add(miVerwijderen);
                }
                else
                    opties.Add(new MenuItem("Voeg methode toe") { Command = WijzigMethodeWPFCommand });
            }
            return opties;
        }
    }
}
