/*
 * Groups four range categories of an item into child view models, builds a comma-separated summary
 * text from them, and offers a command and a menu entry that both call the callback given at
 * creation. Maak fills Categorien and sets WijzigEvent, so instances should come from it before
 * UpdateBereik or the Heeft properties are used. UpdateBereik then refreshes every child from the
 * lookup functions and the schaduwItem passed in, and stores the joined text in BereikTekst.
 * HeeftBereik, HeeftEigenBereik and HeeftWijzigbaarBereik are computed from the children's state
 * on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LorsaLin;
using JalviRix.ViewModel.Gedeeld;
using GalaSoft.MvvmLight.Command;
using MenuItem = JalviRix.ViewModel.Gedeeld.MenuItem;

namespace JalviRix.ViewModel.Items
{
    public class ItemBereikenViewModel : VullenViewModelBase
    {
        // Categorien absoluut, bouwk, couran, dynami
        public List<ItemBereikViewModel> Categorien { get; private set; }

        private string _BereikTekst;

        /// <summary>
        /// The command and the menu entry invoke this without a null check, so a null callback
        /// passed to Maak throws when either is used.
        /// </summary>
        public System.Action WijzigEvent { get; private set; }

        //  bereik wijzigen
        public RelayCommand WijzigBereik
        {
            // A new RelayCommand is created on every read of this property.
            get
            {
                return new RelayCommand
                    (
                        () =>
                            {
                                this.WijzigEvent();
                            } 
                    );
            }
        }

        public override List<MenuItem> MijnMenuOpties()
        {
            return new List<MenuItem>
                {
                    new MenuItem("Bereik wijzigen")
                        {
                            Command = new RelayCommand
                                        (
                                            () =>
                                                {
                                                    this.WijzigEvent();
                                                }
                                        )
                        }
                };
        }

        private ItemBereikViewModel MaakBereikCategorie(ItemBereikenViewModel itemBereikenViewModel, eBereikKategorie categorie, string naam, string letter)
        {
            return ItemBereikViewModel.Maak(itemBereikenViewModel, categorie, naam, letter);
        }

        public static ItemBereikenViewModel Maak(Action wijzigBereikEvent)
        {
            var bvm = new ItemBereikenViewModel();

            bvm.WijzigEvent = wijzigBereikEvent;

            bvm.Categorien = new List<ItemBereikViewModel>();

            // The order of adding fixes the order of the texts in the summary: A, then B, then C,
            // then D.
            bvm.Categorien.Add(bvm.MaakBereikCategorie(bvm, eBereikKategorie.DhAbsoluut, "Absoluut", "A"));
            bvm.Categorien.Add(bvm.MaakBereikCategorie(bvm, eBereikKategorie.DhBouwkundig, "Bouwkundig", "B"));
            bvm.Categorien.Add(bvm.MaakBereikCategorie(bvm, eBereikKategorie.DhCourant, "Courant", "C"));
            bvm.Categorien.Add(bvm.MaakBereikCategorie(bvm, eBereikKategorie.DhDynamisch, "Dynamisch", "D"));

            return bvm;
        }


        /// <summary>
        /// A range counts as its own only when the category is set and its origin is
        /// WaardeGroepsKenmerk or WaardeKenmerk; every other origin returns false.
        /// </summary>
        public bool HeeftEigenBereikVoorCategorie(ItemBereikViewModel v)
        {
            if (!v.IsGezet)
            {
                return false;
            }

            switch (v.BereikOorsprong)
            {
                case ItemOorsprong.WaardeGroepsKenmerk:
                case ItemOorsprong.WaardeKenmerk:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// These flags are recomputed on each read; UpdateBereik raises a notification only for
        /// HeeftBereik, not for this one or HeeftWijzigbaarBereik.
        /// </summary>
        public bool HeeftEigenBereik { get { return Categorien.Any(v => this.HeeftEigenBereikVoorCategorie(v)); } }

        public bool HeeftBereik { get { return Categorien.Any(v=> v.IsGezet); } }

        /// <summary>
        /// The Absoluut category is excluded here, so an item with only an absolute range reports
        /// no changeable range.
        /// </summary>
        public bool HeeftWijzigbaarBereik { get { return Categorien.Any(v => v.Categorie != eBereikKategorie.DhAbsoluut && v.IsGezet); } }

        public string BereikTekst
        {
            get
            {
                return _BereikTekst;
            }
            set
            {
                if (_BereikTekst != value)
                {
                    _BereikTekst = value;
                    RaisePropertyChanged("BereikTekst");
                }
            }
        }

        /// <summary>
        /// For each category it first asks geefBereikItem; a collection result marks the category
        /// as multiple and gives no text, otherwise the range is read from schaduwItem, which must
        /// then be non-null. The origin comes from the looked-up item when there is one, else from
        /// schaduwItem.
        /// </summary>
        public string UpdateBereik(Func<eBereikKategorie, BouwModel.Item> geefBereikItem, BouwModel.Item schaduwItem, Func<BouwModel.Item, ItemOorsprong> geefItemOorsprong)
        {
            string bereikTekst = "";

            foreach (ItemBereikViewModel vm in Categorien)
            {
                BouwModel.Item bereikItem = geefBereikItem(vm.Categorie);

                // Both flags are reset per category so state from an earlier update does not
                // remain; resetting IsMeerdere also puts Letter back to the stored letter before
                // BereikToString uses it.
                vm.IsGezet = true;
                vm.IsMeerdere = false;

                if (bereikItem != null && bereikItem is BouwModel.ItemVerzameling)
                {
                    vm.IsMeerdere = true;
                }
                else
                {
                    DhBereik bereik = schaduwItem.DhItem.GeefBereikInKategorie(vm.Categorie);
                    if (bereik == null)
                    {
                        // Tekst and BereikOorsprong keep their earlier values here, but the
                        // summary below skips unset categories.
                        vm.IsGezet = false;
                    }
                    else
                    {
                        vm.Tekst = BereikToString(vm, bereik);
                        if (bereikItem != null)
                        {
                            vm.BereikOorsprong = geefItemOorsprong(bereikItem);
                        }
                        else
                        {
                            vm.BereikOorsprong = geefItemOorsprong(schaduwItem);
                        }
                    }
                }

                // Only set, single-item categories add text; with A set to "x", B multiple, C
                // unset and D set to "y", the result is "x, y".
                if( vm.IsGezet && !vm.IsMeerdere)
                {
                    if (bereikTekst.Length > 0)
                    {
                        bereikTekst += ", ";
                    }
                    bereikTekst += vm.Tekst;
                }
            }

            BereikTekst = bereikTekst;
            // HeeftBereik depends on the IsGezet values just changed, so its bindings are told to
            // reread it.
            RaisePropertyChanged("HeeftBereik");

            return bereikTekst;
        }

        /// <summary>
        /// When formatting throws, the error is shown in a message box and an empty string is
        /// returned; the category still counts as set, so the summary can then hold an empty entry
        /// between commas.
        /// </summary>
        private static string BereikToString(ItemBereikViewModel vm, DhBereik bereik)
        {
            try
            {
                if (bereik == null)
                {
                    return "(Onbekend bereik)";
                }

                return bereik.BereikToString(vm.Letter);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fout bij tonen bereik: " + ex.Message);
                return "";
            }
        }
    }
}
