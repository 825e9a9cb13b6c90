/*
 * Dialog view model that shows and edits every range rule of an item in four categories (Absoluut,
 * Bouwkundig, Courant and Dynamisch) in one flat BereikRegels list. Maak loads each category
 * through BereikDiensten.GeefBereik, and the add commands append new BereikRegelViewModel rules.
 * Only Bouwkundig and Courant rules can be edited. OnOkCommand validates in a fixed order: syntax,
 * range errors, whether the current value fits, and overall consistency. Each check builds fresh
 * DhBereik objects from the current rules through MaakNieuwBereik. SlaBereikenOp writes changed
 * Bouwkundig and Courant ranges back to the item. Removed rules are tracked per category so that a
 * deletion still counts as a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using LorsaLin;
using GalaSoft.MvvmLight.Command;
using DhObject;
using TorleVel;
using JalviRix.ViewModel.Waarde;
using JalviRix.ViewModel.Events;
using GalaSoft.MvvmLight.Messaging;
using JalviRix.ObjectenLaag;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Dialogen;

namespace JalviRix.ViewModel.Bereik
{
    /// <summary>
    /// Operations the item dialog uses to save ranges, detect edits and add Bouwkundig or Courant
    /// rules by hand.
    /// </summary>
    public interface IBereikViewController
    {
        void SlaBereikenOp(JalviRix.BouwModel.Item item);

        bool IsGewijzigd();

        // Handmatig dingen toevoegen
        GalaSoft.MvvmLight.Command.RelayCommand ToevoegenBouwkundigBereikIntervalCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand ToevoegenBouwundigBereikLijstCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand ToevoegenCourantBereikIntervalCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand ToevoegenCourantBereikLijstCommand { get; }
    }

    public delegate void BereikViewEventHandler(BereikViewModel sender);

    public class BereikViewModel : DialoogViewModel, IBereikViewController
    {
        /// <summary>
        /// The private constructor forces creation through Maak, which sets the properties that the
        /// rule view models read while they are built.
        /// </summary>
        private BereikViewModel()
        {
        }

        private ObservableCollectionEx<string> _CategorieLijst;
        private ObservableCollectionEx<string> _TypeLijst;
        private ObservableCollectionEx<BereikRegelViewModel> _BereikRegels;
        private BereikRegelViewModel _GekozenBereik;
        /// <summary>
        /// Categories from which a rule was removed. A removal alone marks its category changed,
        /// even when the category is left empty and no rule remains to report a change.
        /// </summary>
        private System.Collections.Generic.HashSet<eBereikKategorie> m_CategorienMetVerwijderdeRegels = new System.Collections.Generic.HashSet<eBereikKategorie>();
        private ObservableCollectionEx<BereikRegelViewModel> _BereikLijst;

        /// <summary>
        /// Raised only by the two list commands, after the new list rule has been added and
        /// selected.
        /// </summary>
        public event BereikViewEventHandler FocusTextBox;

        public LorsaLin.eItemWaardeType WaardeType { get; private set; }



        #region IBereikViewController Members

        /// <summary>
        /// Only these two categories are written back by SlaBereikenOp and checked by PastInBereik.
        /// </summary>
        public IEnumerable<eBereikKategorie> AlleWijzigbareBereikenEnums()
        {
            yield return eBereikKategorie.DhBouwkundig;
            yield return eBereikKategorie.DhCourant;
        }
        public IEnumerable<eBereikKategorie> AlleBereikenEnums()
        {
            yield return eBereikKategorie.DhAbsoluut;
            yield return eBereikKategorie.DhBouwkundig;
            yield return eBereikKategorie.DhCourant;
            yield return eBereikKategorie.DhDynamisch;
        }
        public IEnumerable<DhBereik> AlleBereiken(Item item)
        {
            yield return item.DhItem.AbsoluutBereik;
            yield return item.DhItem.BouwkundigBereik;
            yield return item.DhItem.CourantBereik;
            yield return item.DhItem.DynamischBereik;
        }

        public bool ReadOnly { get; private set; }
        public bool CourantToegestaan { get; private set; }
        public bool IsKleurBereik
        {
            get
            {
                return WaardeType == eItemWaardeType.DhKleur;
            }
        }
        /// <summary>
        /// Interval rules can be added only for double and int values, and never in read-only mode.
        /// </summary>
        public bool IntervalToegestaan
        {
            get
            {
                if (ReadOnly)
                    return false;
                return (WaardeType == eItemWaardeType.DhDouble
                    || WaardeType == eItemWaardeType.DhInt);
            }
        }
        public bool CourantIntervalToegestaan
        {
            get { return IntervalToegestaan && CourantToegestaan; }
        }
        public bool CourantLijstToevoegenToegestaan
        {
            get { return LijstToevoegenToegestaan && CourantToegestaan; }
        }
        public bool LijstToevoegenToegestaan
        {
            get
            {
                return !ReadOnly;
            }
        }

        /// <summary>
        /// geefBereikItem is called once per category to get the item whose range is loaded.
        /// alleenEigenBereik is passed on to BereikDiensten.GeefBereik.
        /// </summary>
        public static BereikViewModel Maak(System.Func<eBereikKategorie, Item> geefBereikItem, eItemWaardeType waardeType, bool readOnly, bool ondersteundCourant, bool alleenEigenBereik, object huidigeWaarde)
        {
            BereikViewModel vm = new BereikViewModel();
            vm.WaardeType = waardeType;
            vm.HuidigeWaarde = huidigeWaarde;
            vm.ReadOnly = readOnly;
            vm.CourantToegestaan = ondersteundCourant;
            vm.BereikRegels = new ObservableCollectionEx<BereikRegelViewModel>();
            // WaardeType, ReadOnly and TypeLijst must be available before this point, because
            // every rule view model reads them while it is built. Loading the categories in this
            // order makes the flat list run Absoluut, Bouwkundig, Courant, Dynamisch.
            vm.MaakBereikCategorie(geefBereikItem, vm.BereikRegels, eBereikKategorie.DhAbsoluut, alleenEigenBereik);
            vm.MaakBereikCategorie(geefBereikItem, vm.BereikRegels, eBereikKategorie.DhBouwkundig, alleenEigenBereik);
            vm.MaakBereikCategorie(geefBereikItem, vm.BereikRegels, eBereikKategorie.DhCourant, alleenEigenBereik);
            vm.MaakBereikCategorie(geefBereikItem, vm.BereikRegels, eBereikKategorie.DhDynamisch, alleenEigenBereik);
            if (vm.BereikRegels.Count > 0)
                vm.GekozenBereik = vm.BereikRegels[0];

            // A read-only dialog cannot be confirmed with OK.
            vm.KanOk = !readOnly;
            return vm;
        }

        public bool IsGewijzigd()
        {
            return AlleBereikenEnums().Any(c => IsCategorieGewijzigd(c));
        }

        /// <summary>
        /// A category counts as changed if any rule in it was removed or if any remaining rule
        /// reports a change, including rules newly added.
        /// </summary>
        public bool IsCategorieGewijzigd(LorsaLin.eBereikKategorie categorie)
        {
            if (m_CategorienMetVerwijderdeRegels.Contains(categorie))
                return true;
            return GeefRegels(categorie).Any(r => r.IsGewijzigd());
        }

        /// <summary>
        /// Filters the flat list by category, keeps the list order and returns a new list.
        /// </summary>
        private List<BereikRegelViewModel> GeefRegels(eBereikKategorie categorie)
        {
            return BereikRegels.Where(regel => (regel.GeefCategorie() == categorie)).ToList();
        }
        private bool MoetOpgeslagenWorden(eBereikKategorie categorie)
        {
            if (m_CategorienMetVerwijderdeRegels.Contains(categorie))
                return true;
            return false;
        }

        /// <summary>
        /// Each check sends a message to the user and returns false on the first failure. The order
        /// matters because the later checks build ranges with MaakNieuweRegelVanUI, which drops
        /// lines that fail to parse.
        /// </summary>
        protected override bool OnOkCommand()
        {
            // A read-only dialog returns true immediately without any check.
            if (ReadOnly)
                return true;
            // BEREIK WAARDE
            if (SyntaxFout())
            {
                GebruikerBerichtEvent.Stuur("Syntaxfouten in bereik", null);
                return false;
            }
            string melding;
            if (BereikFout(out melding))
            {
                GebruikerBerichtEvent.Stuur("Bereik niet correct: " + melding, null);
                return false;
            }

            // STANDAARD WAARDE
            if (!PastInBereik(HuidigeWaarde, WaardeType))
            {

                GebruikerBerichtEvent.Stuur("Huidige waarde past niet in een bereik", null);
                return false;
            }

            // ALGEHELE CONSISTENTIE
            if (!IsBereikNuConsistent())
            {
                GebruikerBerichtEvent.Stuur("Bereik is inconsistent geworden", null);
                return false;
            }

            // Returns true if any category changed. Otherwise base.OnOkCommand decides the result.
            return (IsGewijzigd() || base.OnOkCommand());
        }
        private bool SyntaxFout()
        {
            return (BereikRegels.Any(regel => regel.SyntaxFout()));
        }
        /// <summary>
        /// Stops at the first failing rule and passes on that rule's message.
        /// </summary>
        private bool BereikFout(out string Melding)
        {
            for (int i = 0; i < BereikRegels.Count; i++)
            {
                if (BereikRegels[i].BereikFout(out Melding))
                    return true;
            }
            Melding = "";
            return false;
        }

        public void SlaBereikenOp(Item item)
        {
            // We kijken in principe of er daadwerkelijk iets gewijzigd is, maar we mogen eigenlijk
            // ook zo maar "OK" doen. In dat geval bestaat er alleen geen bereik, waardoor
            // bestaand bereik verwijderd moet als er geen regels zijn opgegeven.
            DhBereik bouwkundig_oud = item.DhItem.BouwkundigBereik;
            DhBereik courant_oud = item.DhItem.CourantBereik;
            foreach (LorsaLin.eBereikKategorie cat in AlleWijzigbareBereikenEnums())
            {
                if (IsCategorieGewijzigd(cat))
                {

                    // If the category has no rules left, MaakNieuwBereik returns null, and the
                    // stored range of that category is then replaced with null.
                    DhBereik nieuw = MaakNieuwBereik(cat, GeefRegels(cat));
                    if (cat == eBereikKategorie.DhBouwkundig)
                        item.DhItem.BouwkundigBereik = nieuw;
                    else if (cat == eBereikKategorie.DhCourant)
                        item.DhItem.CourantBereik = nieuw;
                }

            }
            // The item is marked as changed even when neither category was rewritten.
            item.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Gets the stored range for this category from BereikDiensten. A null range adds no rules.
        /// Each stored rule becomes a rule view model appended to BereikRegels, with ReadOnly
        /// passed on.
        /// </summary>
        private void MaakBereikCategorie(System.Func<eBereikKategorie, Item> geefBereikItem, IList<BereikRegelViewModel> regels, LorsaLin.eBereikKategorie categorie, bool alleenEigenBereik)
        {
            DhBereik bereik = BereikDiensten.GeefBereik(geefBereikItem.Invoke(categorie), categorie, alleenEigenBereik);
            if (bereik != null)
            {
                foreach (DhBereikRegel regel in bereik)
                {
                    BereikRegelViewModel vm = BereikRegelViewModel.Maak(categorie, this, regel, ReadOnly);
                    BereikRegels.Add(vm);
                }
            }
        }
            /// <summary>
            /// Built once, on first access.
            /// </summary>
            public ObservableCollectionEx<string> CategorieLijst
        {
            get
            {
                if (_CategorieLijst == null)
                    _CategorieLijst = MaakBereikCategorieLijst();
                return _CategorieLijst;
            }
        }
        /// <summary>
        /// Built once. The item indices match TypeEnum: 0 not used, 1 list, 2 interval.
        /// </summary>
        public ObservableCollectionEx<string> TypeLijst
        {
            get
            {
                if (_TypeLijst == null)
                    _TypeLijst = MaakTypeLijst();
                return _TypeLijst;
            }
        }

        // TypeLijst, dat is Lijst of Interval
        public ObservableCollectionEx<string> MaakBereikCategorieLijst()
        {
            return new ObservableCollectionEx<string>() { "Voldoet niet", "Absoluut", "Bouwkundig", "DhCourant", "DhDynamisch", "Voldoet" };
        }
        public ObservableCollectionEx<string> MaakTypeLijst()
        {
            return new ObservableCollectionEx<string>() { "Niet gebruikt", "Lijst", "Interval" };
        }
        public ObservableCollectionEx<BereikRegelViewModel> BereikRegels
        {
            get
            {
                return _BereikRegels;
            }
            private set
            {
                _BereikRegels = value;
                RaisePropertyChanged("BereikRegels");
            }
        }

        /// <summary>
        /// The new rule has no stored rule behind it, so its category counts as changed at once. It
        /// also becomes the selected rule.
        /// </summary>
        private void Voegtoe(eBereikKategorie categorie, TypeEnum type)
        {
            BereikRegelViewModel vm = BereikRegelViewModel.Maak(categorie, this, null, ReadOnly);
            vm.Type = (int)type;
            BereikRegels.Add(vm);
            GekozenBereik = vm;
        }

        public enum TypeEnum
        {
            NietGebruikt = 0,
            Lijst = 1,
            Interval = 2
        }

        /// <summary>
        /// Like the other add commands, a new command is created on each get.
        /// </summary>
        public RelayCommand ToevoegenBouwkundigBereikIntervalCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Voegtoe(eBereikKategorie.DhBouwkundig, BereikViewModel.TypeEnum.Interval);
                    });
            }
        }
        public RelayCommand ToevoegenBouwundigBereikLijstCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Voegtoe(eBereikKategorie.DhBouwkundig, BereikViewModel.TypeEnum.Lijst);
                        if (FocusTextBox != null)
                            FocusTextBox(this);
                    }
                    );
            }
        }
        public RelayCommand ToevoegenCourantBereikIntervalCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        Voegtoe(eBereikKategorie.DhCourant, BereikViewModel.TypeEnum.Interval);
                    });
            }
        }
        public RelayCommand ToevoegenCourantBereikLijstCommand
        {
            get
            {
                return new RelayCommand(
                   () =>
                   {
                       Voegtoe(eBereikKategorie.DhCourant, BereikViewModel.TypeEnum.Lijst);
                       if (FocusTextBox != null)
                           FocusTextBox(this);
                   }
                    );
            }
        }

        public BereikRegelViewModel GekozenBereik
        {
            get
            {
                return _GekozenBereik;
            }
            set
            {
                _GekozenBereik = value;
                RaisePropertyChanged("GekozenBereik");
            }
        }
        /// <summary>
        /// Returns null for a category without rules, which SlaBereikenOp and PastInBereik treat as
        /// no range. Otherwise it adds one rule per view model, in list order.
        /// </summary>
        internal LorsaLin.DhBereik MaakNieuwBereik(eBereikKategorie cat, IList<BereikRegelViewModel> regels)
        {
            if (regels.Count == 0)
                return null;
            DhBereik bereik = new DhBereik(cat);
            foreach (BereikRegelViewModel vm in regels)
            {
                DhBereikRegel regel = vm.MaakNieuweRegelVanUI();
                bereik.Add(regel);
            }
            return bereik;
        }

        #endregion

        public ObservableCollectionEx<BereikRegelViewModel> BereikLijst
        {
            get
            {
                return _BereikLijst;
            }
            private set
            {
                _BereikLijst = value;
                RaisePropertyChanged("BereikLijst");
            }
        }

        #region Bereik-specifieke methodes

        /// <summary>
        /// The category is recorded before the rule is removed, so saving still rewrites that
        /// category even if it is now empty.
        /// </summary>
        internal void VerwijderBereikRegel(BereikRegelViewModel bereikRegelViewModel)
        {
            m_CategorienMetVerwijderdeRegels.Add(bereikRegelViewModel.GeefCategorie());
            BereikRegels.Remove(bereikRegelViewModel);
        }

        /// <summary>
        /// Builds ranges from the current Bouwkundig and Courant rules and returns true as soon as
        /// one range accepts the value. For example, with a Bouwkundig interval from 0 to 10 and no
        /// Courant rules, 12 gives false, and with no rules in either category any value gives
        /// true.
        /// </summary>
        internal bool PastInBereik(object waarde, eItemWaardeType Type)
        {
            bool heeftGeenBereik = false;

            foreach (eBereikKategorie bereikCategorie in AlleWijzigbareBereikenEnums())
            {
                DhBereik bereik = MaakNieuwBereik(bereikCategorie, GeefRegels(bereikCategorie));
                if (bereik != null)
                {
                    // Set as soon as any editable category yields a range, whether or not the
                    // value fits that range.
                    heeftGeenBereik = true;
                    if (bereik.VoldoetWaarde(waarde, Type))
                        return true;
                }
            }
            if (heeftGeenBereik == true)
                return false; // we hebben bereikinformatie, maar geen enkel bereik waar het in past
            else
                return true; // geen bereikinformatie, dus alles ok
        }

        /// <summary>
        /// Builds the Absoluut, Bouwkundig and Courant ranges from the current rules on a new
        /// DhItemEigenschap and lets IsBereikConsistent judge them together. Dynamisch rules are
        /// not included.
        /// </summary>
        private bool IsBereikNuConsistent()
        {
            // Een DhItemEigenschap is een browsable versie van een DhItem
            DhItemEigenschap item = new DhItemEigenschap();
            item.AbsoluutBereik = MaakNieuwBereik(eBereikKategorie.DhAbsoluut, GeefRegels(eBereikKategorie.DhAbsoluut));
            item.BouwkundigBereik = MaakNieuwBereik(eBereikKategorie.DhBouwkundig, GeefRegels(eBereikKategorie.DhBouwkundig));
            item.CourantBereik = MaakNieuwBereik(eBereikKategorie.DhCourant, GeefRegels(eBereikKategorie.DhCourant));
            return item.IsBereikConsistent();
        }

        #endregion

        /// <summary>
        /// Set once in Maak and checked against the edited ranges by PastInBereik when OK is
        /// pressed.
        /// </summary>
        public object HuidigeWaarde { get; private set; }
    }
}
