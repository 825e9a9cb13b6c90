/*
 * Backs a product-page editor screen that runs in one of two modes, Bedrijven or Regelgeving,
 * fixed when the view model is built. The factory loads every page definition from
 * ProductPaginaDiensten and keeps only the sets whose mode matches. The user picks a set and then
 * an item, and can add files, HTML or regulation items to that set. A right-hand pane switches
 * between item editing and a search pane; a search string fills GezochteObjecten with sorted
 * results, and the selected results can be linked to the current set. Most boolean properties are
 * derived from the chosen set and pane mode, and RaiseProperties keeps the bindings refreshed when
 * either changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;
using DorviNo;
using DhProductPagina;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Forms;

namespace JalviRix.ViewModel.ProductPagina
{
    public class ProductPaginaViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Assigned only by MaakProductPaginaViewModel; it decides which page sets are loaded,
        /// which search runs and which HTML-add flags can be true.
        /// </summary>
        private ProductPaginaDiensten.OperatieMode m_Mode;

        /// <summary>
        /// Outside design mode this constructor leaves ProductPaginaSetLijst and GezochteObjecten
        /// null, so a working instance has to come from MaakProductPaginaViewModel.
        /// </summary>
        public ProductPaginaViewModel()
        {
            if (IsInDesignMode)
            { 
                ProductPaginaSetLijst = new ObservableCollectionEx<ProductPaginaItemSetViewModel>() 
                { 
                     ProductPaginaItemSetViewModel.MaakDesign("TestSet 2"),
                     ProductPaginaItemSetViewModel.MaakDesign("TestSet 3")
                };
                // The two *Design fields are assigned only here, so a non-null value means design
                // mode, and the list getters then return this sample data.
                m_ProductPaginaItemLijstDesign = new ObservableCollectionEx<ProductPaginaItemViewModel>()
                {
                    ProductPaginaItemViewModel.MaakVoorDesign("Item 1"),
                    ProductPaginaItemViewModel.MaakVoorDesign("Item 2")
                };
                m_ProductPaginaObjectenDesign = new ObservableCollectionEx<ProductPaginaObjectViewModel>()
                {
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 1"),
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 1")
                };
                
                GezochteObjecten = new ObservableCollectionEx<ProductPaginaObjectViewModel>()
                {
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 1"),
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 2"),
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 1"),
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 4"),
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 5"),
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 6"),
                    ProductPaginaObjectViewModel.MaakVoorDesign("Object 7"),
                };
            }
        }

        /// <summary>
        /// Builds the runtime view model: stores the mode, calls CacheZoekObjecten once before any
        /// pages are read, and then walks every page name from GeefPaginas. Each definition whose
        /// mode differs is skipped. Every kept set is added with this view model as its owner, even
        /// when it reports it is not complete. For example, if sets "A" and "B" both come back
        /// incomplete, the user gets one message ending in "A, B".
        /// </summary>
        public static ProductPaginaViewModel MaakProductPaginaViewModel(ProductPaginaDiensten.OperatieMode mode)
        {
            var vm = new ProductPaginaViewModel();
            vm.m_Mode = mode;

            ProductPaginaDiensten.CacheZoekObjecten();

            vm.ProductPaginaSetLijst = new ObservableCollectionEx<ProductPaginaItemSetViewModel>();
            vm.GezochteObjecten = new ObservableCollectionEx<ProductPaginaObjectViewModel>();
            // Collects the file names of sets that came back incomplete, so the user gets a single
            // combined message rather than one per set.
            var verwijderdDeelObjecten = new List<string>();

            foreach (var bestandsnaam in ProductPaginaDiensten.GeefPaginas())
            {
                var set = ProductPaginaDiensten.GeefPaginaDefinitie(bestandsnaam);
                var modes = GeefModeType(set);
                if (modes != vm.m_Mode)
                {
                    continue;
                }

                bool bIsCompleet;
                var vmitem = ProductPaginaItemSetViewModel.Maak(bestandsnaam, set, vm, out bIsCompleet);

                vm.ProductPaginaSetLijst.Add(vmitem);

                if (!bIsCompleet)
                {
                    verwijderdDeelObjecten.Add(vmitem.Bestandsnaam);
                }
            }

            // No message is sent when every loaded set is complete.
            if (verwijderdDeelObjecten.Count > 0)
            {
                var strPaginas = string.Join(", ", verwijderdDeelObjecten.ToArray());
                GebruikerBerichtEvent.Stuur("De volgende itemsets bevatten deelobjecten die weggevallen zijn: " + strPaginas, null);
            }

            return vm;
        }

        /// <summary>
        /// The mode comes only from the set name's prefix. "Regelgeving bouw" gives Regelgeving,
        /// and "Bedrijf X" or any other name gives Bedrijven.
        /// </summary>
        private static ProductPaginaDiensten.OperatieMode GeefModeType(DhPPItemSet set)
        {
            if (set.ItemSetNaam.StartsWith("Regelgeving"))
            {
                return ProductPaginaDiensten.OperatieMode.Regelgeving;
            }
            return ProductPaginaDiensten.OperatieMode.Bedrijven;
        }
        public ObservableCollectionEx<ProductPaginaItemSetViewModel> ProductPaginaSetLijst
        {
            get;
            private set;
        }

        public ObservableCollectionEx<ProductPaginaObjectViewModel> GezochteObjecten
        {
            get;
            private set;
        }

        private ObservableCollectionEx<ProductPaginaObjectViewModel> m_ProductPaginaObjectenDesign;
        /// <summary>
        /// Outside design mode this follows the chosen set's Objecten and is null while no set is
        /// chosen.
        /// </summary>
        public ObservableCollectionEx<ProductPaginaObjectViewModel> ProductPaginaObjecten
        {
            get
            {
                if (m_ProductPaginaObjectenDesign != null)
                {
                    return m_ProductPaginaObjectenDesign;
                }

                return m_ProductPaginaSet?.Objecten;
            }
        }
        public bool NieuweHtml { get; set; }

        private ProductPaginaItemViewModel m_ProductPaginaItem;
        /// <summary>
        /// Choosing a different item forces the right pane back to item mode and flags NieuweHtml.
        /// Assigning the same item again changes nothing.
        /// </summary>
        public ProductPaginaItemViewModel ProductPaginaItem
        { 
            get
            {
                return m_ProductPaginaItem;
            }
            set
            {
                if (value != m_ProductPaginaItem)
                {
                    m_ProductPaginaItem = value;
                    ZetNieuweKoppelMode(ProductPaginaVMRechterBlad.ItemMode);
                    RaisePropertyChanged("ProductPaginaItem");
                    RaisePropertyChanged("HtmlModeActief");

                    // Set to true on every real item change and announced so bound views can
                    // react; nothing in this class sets it back to false.
                    NieuweHtml = true;
                    RaisePropertyChanged("NieuweHtml");
                }
            }
        }

        private ObservableCollectionEx<ProductPaginaItemViewModel> m_ProductPaginaItemLijstDesign;
        /// <summary>
        /// Outside design mode this is the chosen set's ItemLijst, or null when no set is chosen.
        /// </summary>
        public ObservableCollectionEx<ProductPaginaItemViewModel> ProductPaginaItemLijst
        {
            get
            {
                if (m_ProductPaginaItemLijstDesign != null)
                {
                    return m_ProductPaginaItemLijstDesign;
                }

                return m_ProductPaginaSet?.ItemLijst;
            }
        }

        public string NieuwItemSetNaam { get; set; }

        private ProductPaginaItemSetViewModel m_ProductPaginaSet;
        /// <summary>
        /// The item list, object list, KanItemsToevoegen and the pane-mode flags are all derived
        /// from this set, so each of them is announced again when it changes.
        /// </summary>
        public ProductPaginaItemSetViewModel ProductPaginaSet
        {
            get
            {
                return m_ProductPaginaSet;
            }
            set
            {
                if (m_ProductPaginaSet != value)
                {
                    m_ProductPaginaSet = value;
                    RaisePropertyChanged("ProductPaginaSet");
                    RaisePropertyChanged("ProductPaginaItemLijst");
                    RaisePropertyChanged("KanItemsToevoegen");
                    RaisePropertyChanged("ProductPaginaObjecten");
                    RaiseProperties();
                }
            }
        }
        private ProductPaginaObjectViewModel m_GezochtObject;
        /// <summary>
        /// Holds the value only; no change notification is raised.
        /// </summary>
        public ProductPaginaObjectViewModel GezochtObject
        {
            get
            {
                return m_GezochtObject;
            }
            set
            {
                if (m_GezochtObject != value)
                {
                    m_GezochtObject = value;
                }
            }
        }

        private ProductPaginaObjectViewModel m_ProductPaginaObject;
        public ProductPaginaObjectViewModel ProductPaginaObject
        {
            get
            {
                return m_ProductPaginaObject;
            }
            set
            {
                if (m_ProductPaginaObject != value)
                {
                    m_ProductPaginaObject = value;
                    RaisePropertyChanged("ProductPaginaObject");
                }
            }
        }
        /// <summary>
        /// Ignores a blank or whitespace-only name. Otherwise it appends a new set, selects it,
        /// which refreshes the dependent properties, and opens the item pane.
        /// </summary>
        public RelayCommand VoegtoeCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        if (!string.IsNullOrWhiteSpace(NieuwItemSetNaam))
                        {
                            var nieuweSet = ProductPaginaItemSetViewModel.MaakNieuw(NieuwItemSetNaam, this);
                            ProductPaginaSetLijst.Add(nieuweSet);
                            ProductPaginaSet = nieuweSet;
                            ZetNieuweKoppelMode(ProductPaginaVMRechterBlad.ItemMode);
                        }
                    });
            }
        }

        /// <summary>
        /// Design mode always reports active so the designer shows every panel; at runtime both a
        /// set and an item must be chosen.
        /// </summary>
        private bool ItemActief()
        {
            if (IsInDesignMode) return true;
            if (ProductPaginaSet == null) return false;
            if (ProductPaginaItem == null) return false;
            return true;
        }

        private bool SetActief()
        {
            if (IsInDesignMode) return true;
            if (ProductPaginaSet == null) return false;
            return true;
        }

        public bool ItemModeActief
        {
            get
            {
                if (IsInDesignMode) return true;
                if (!ItemActief()) return false;
                // True only when a set and an item are chosen and the right pane is in item mode.
                return m_RechterbladMode == ProductPaginaVMRechterBlad.ItemMode;
            }
        }

        public bool HtmlModeActief
        {
            get
            {
                if (IsInDesignMode) return true;
                if (!ItemActief()) return false;
                // ItemActief has already ensured the item is not null here.
                return m_ProductPaginaItem.IsHTML();
            }
        }
        /// <summary>
        /// Toggles the right pane. From search (KoppelMode) it goes to ItemMode. From anything
        /// else, including the initial GeenMode, it goes to KoppelMode.
        /// </summary>
        public RelayCommand OpenSluitZoekCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ZetNieuweKoppelMode(ZoekModeActief ? ProductPaginaVMRechterBlad.ItemMode : ProductPaginaVMRechterBlad.KoppelMode);
                    });
            }
        }

        /// <summary>
        /// State of the right-hand pane: GeenMode before anything is chosen, KoppelMode when the
        /// search/link pane is open, ItemMode when editing an item.
        /// </summary>
        private enum ProductPaginaVMRechterBlad
        {
            GeenMode,
            KoppelMode,
            ItemMode
        }
        private ProductPaginaVMRechterBlad m_RechterbladMode = ProductPaginaVMRechterBlad.GeenMode;

        /// <summary>
        /// Returns an empty label while no set is chosen, so the button shows no text until there
        /// is something to search for.
        /// </summary>
        public string ZoekModeButton
        {
            get
            {
                return (!SetActief()) ? "" :
                    ZoekModeActief ? "<<< Sluit zoekwindow" : ">>> Open zoekwindow";
            }
        }

        /// <summary>
        /// Every pane-mode change goes through here so the dependent flags and the button label are
        /// re-announced together.
        /// </summary>
        private void ZetNieuweKoppelMode(ProductPaginaVMRechterBlad mode)
        {
            m_RechterbladMode = mode;
            RaiseProperties();
        }

        /// <summary>
        /// Lists the properties computed from the pane mode or the chosen set; a new property
        /// depending on either must be added here or bindings will go stale.
        /// </summary>
        private void RaiseProperties()
        {
            RaisePropertyChanged("ZoekModeActief");
            RaisePropertyChanged("HtmlToevoegenActiefBedrijven");
            RaisePropertyChanged("HtmlToevoegenActiefRegelgeving");
            RaisePropertyChanged("ItemModeActief");
            RaisePropertyChanged("ZoekModeButton");
        }
        /// <summary>
        /// Search mode needs a chosen set as well as KoppelMode, so clearing the set hides the
        /// search pane without touching m_RechterbladMode.
        /// </summary>
        public bool ZoekModeActief
        {
            get
            {
                if (ProductPaginaSet == null) return false;
                return m_RechterbladMode == ProductPaginaVMRechterBlad.KoppelMode;
            }
        }
        public bool KanItemsToevoegen
        {
            get
            {
                return (ProductPaginaSet != null);
            }
        }

        /// <summary>
        /// Banner and LogoGroot both go through VoegBestandToe, and the chosen set does the actual
        /// adding.
        /// </summary>
        public RelayCommand VoegToeBanner
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        VoegBestandToe(DhPPItem.DhPPItemType.Banner);
                    });
            }
        }

        public RelayCommand VoegToeLogoGroot
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        VoegBestandToe(DhPPItem.DhPPItemType.LogoGroot);
                    });
            }
        }

        /// <summary>
        /// Runs against the chosen set, so it needs ProductPaginaSet to be non-null when executed.
        /// </summary>
        public RelayCommand RegelgevingToevoegenCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ProductPaginaSet.VoegRegelgevingToe();
                    });
            }
        }
        private void VoegBestandToe(DhPPItem.DhPPItemType dhPPItemType)
        {
            ProductPaginaSet.VoegBestandToe(dhPPItemType);
        }

        /// <summary>
        /// HTMLBestandsNaam and HTMLTitel are the bound input fields read by the three HTML-add
        /// commands below.
        /// </summary>
        public string HTMLBestandsNaam { get; set; }
        public string HTMLTitel { get; set; }

        public RelayCommand VoegToeHTMLKlein
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ProductPaginaSet.VoegtoeHTMLKlein(HTMLBestandsNaam, HTMLTitel);
                    });
            }
        }

        public RelayCommand VoegToeRegelgevingHTML
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ProductPaginaSet.VoegtoeRegelgevingHTML(HTMLBestandsNaam, HTMLTitel);
                    });
            }
        }

        public RelayCommand VoegToeHTMLGroot
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ProductPaginaSet.VoegtoeHTMLGroot(HTMLBestandsNaam, HTMLTitel);
                    });
            }
        }
        
        public RelayCommand KoppelObjectCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        KoppelObject();
                    });
            }
        }

        /// <summary>
        /// For each search result marked selected, registers the link through ProductPaginaDiensten
        /// against the chosen set's item set. It then adds a matching object view model to that
        /// set's object list so the view shows the new link right away. Unselected results are left
        /// alone.
        /// </summary>
        private void KoppelObject()
        {
            foreach(var deelObjectVM in GezochteObjecten)
            {
                if (deelObjectVM.IsSelected)
                {
                    var deelObject = deelObjectVM.GeefDeelObject();
                    ProductPaginaDiensten.KoppelObject(ProductPaginaSet.GeefItemSet(), deelObject);
                    
                    var vm = ProductPaginaObjectViewModel.MaakProductPaginaObjectViewModel(deelObject, ProductPaginaSet);

                    ProductPaginaObjecten.Add(vm);
                }
            }
        }

        /// <summary>
        /// The two HTML-add flags are true only while the search pane is open, and each one only in
        /// its own operating mode.
        /// </summary>
        public bool HtmlToevoegenActiefBedrijven
        {
            get
            {
                if (!ZoekModeActief) return false;
                return m_Mode == ProductPaginaDiensten.OperatieMode.Bedrijven;
            }
        }
        public bool HtmlToevoegenActiefRegelgeving
        {
            get
            {
                if (!ZoekModeActief) return false;
                return m_Mode == ProductPaginaDiensten.OperatieMode.Regelgeving;
            }
        }

        /// <summary>
        /// Fixed per instance since m_Mode is set once by the factory, so these are not
        /// re-announced.
        /// </summary>
        public bool ModeBedrijven
        {
            get
            {
                return m_Mode == ProductPaginaDiensten.OperatieMode.Bedrijven;
            }
        }

        public bool ModeRegelgeving
        {
            get
            {
                return m_Mode == ProductPaginaDiensten.OperatieMode.Regelgeving;
            }
        }

        private string m_ZoekObjectString = "";
        /// <summary>
        /// Order of object classes used to sort search results; a class earlier in this array
        /// appears higher in the result list.
        /// </summary>
        private static readonly DhDbKlasseEnum[] ms_gewensteVolgorde = new[] {
            DhDbKlasseEnum.STUKS          ,
            DhDbKlasseEnum.AANDEEL        ,
            DhDbKlasseEnum.KOZIJN         ,
            DhDbKlasseEnum.LEIDING        ,
            DhDbKlasseEnum.BALUSTRADE     ,
            DhDbKlasseEnum.ELEMENT        ,
            DhDbKlasseEnum.KBTB           ,
            DhDbKlasseEnum.PRESENTATIE    ,
            DhDbKlasseEnum.REKENBLAD      ,
            DhDbKlasseEnum.TEKENING       ,
            DhDbKlasseEnum.RECEPT_DOCUMENT,
            DhDbKlasseEnum.RECEPT         ,
            DhDbKlasseEnum.REGELBLAD      ,
            DhDbKlasseEnum.INTRO          ,
            DhDbKlasseEnum.SALESPROMO     ,
            DhDbKlasseEnum.MODULE_SIMP    ,
            DhDbKlasseEnum.MODULE_ADVIES  ,
            DhDbKlasseEnum.TEMPLATE       ,
        };
        /// <summary>
        /// List copy of the order so that IndexOf can give each class its rank.
        /// </summary>
        private static readonly List<DhDbKlasseEnum> ms_gewensteVolgordeLijst = new List<DhDbKlasseEnum>(ms_gewensteVolgorde);
        /// <summary>
        /// Every assignment, even of the same text, clears GezochteObjecten and runs the search
        /// again with the current mode. The results are sorted and wrapped for the chosen set,
        /// starting unselected. GezochteObjecten must already exist, which the factory ensures.
        /// </summary>
        public string ZoekObjectString
        {
            get
            {
                return m_ZoekObjectString;
            }
            set
            {
                if (value != m_ZoekObjectString)
                {
                    m_ZoekObjectString = value;
                }

                GezochteObjecten.Clear();
                List<DeelObject> lResults = ProductPaginaDiensten.ZoekObjecten(m_Mode, m_ZoekObjectString).ToList();
                lResults.Sort((a, b) => SorteerDeelObjecten(a, b));

                foreach (var deelObject in lResults)
                {
                    var vm = ProductPaginaObjectViewModel.MaakProductPaginaObjectViewModel(deelObject, ProductPaginaSet);
                    vm.IsSelected = false;
                    GezochteObjecten.Add(vm);
                }
            }
        }

        /// <summary>
        /// Compares by class rank first and by name only within the same class. For example, an
        /// ELEMENT (rank 5) comes before a TEKENING (rank 9), and two KOZIJN objects are ordered by
        /// Naam. A class missing from the list gets index -1 and so sorts before STUKS.
        /// </summary>
        private int SorteerDeelObjecten(DeelObject a, DeelObject b)
        {
            var nPosA = ms_gewensteVolgordeLijst.IndexOf(a.DeelObjectType.DhObjectType.KlasseEnum);
            var nPosB = ms_gewensteVolgordeLijst.IndexOf(b.DeelObjectType.DhObjectType.KlasseEnum);

            if (nPosA != nPosB)
            {
                return nPosA.CompareTo(nPosB);
            }

            return a.Naam.CompareTo(b.Naam);
        }
    }
}
