/*
 * Edits one range rule of an item, which is either an interval with two bounds or a list of
 * allowed values. Maak copies a stored DhBereikRegel into editable fields. Interval bounds become
 * strings, non-colour list values become one line each in TekstRegels, and colour values become
 * BereikLijstItem entries in KleurLijst. The owning BereikViewModel calls SyntaxFout and
 * BereikFout to validate, IsGewijzigd to detect edits, and MaakNieuweRegelVanUI to turn the fields
 * back into a DhBereikRegel. Every value is parsed and formatted by a WaardeViewModel made for the
 * owner's WaardeType, so the owner must have that type set before Maak runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.ViewModel.Waarde;
using LorsaLin;
using TorleVel;
using JalviRix.ViewModel.Events;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using DhObject;

namespace JalviRix.ViewModel.Bereik
{
    public class BereikRegelViewModel : VullenViewModelBase
    {
        /// <summary>
        /// The rule this view model was loaded from. It is null for a rule added in the dialog, and
        /// IsGewijzigd then always reports that rule as changed.
        /// </summary>
        private LorsaLin.DhBereikRegel m_BereikRegel;
        private LorsaLin.eBereikKategorie m_Categorie;
        /// <summary>
        /// Backing value for Type. 1 means list and 2 means interval, which are the indices of
        /// "Lijst" and "Interval" in the owner's TypeLijst and the values of
        /// BereikViewModel.TypeEnum.
        /// </summary>
        private int _Type;
        /// <summary>
        /// Snapshot of TekstRegels taken at the end of Maak for list rules. IsGewijzigd compares
        /// the current text against it.
        /// </summary>
        private string TekstRegelsOorspronkelijk;
        /// <summary>
        /// Set whenever KleurLijst gains or loses an entry. IsGewijzigd reads this flag instead of
        /// comparing colour lists item by item.
        /// </summary>
        private bool m_KleurLijstGewijzigd;
        private ObservableCollectionEx<BereikLijstItem> _KleurLijst;

        public LorsaLin.eBereikKategorie GeefCategorie()
        {
            return m_Categorie;

        }

        /// <summary>
        /// True only for Bouwkundig and Courant rules, and false for every rule when the dialog is
        /// read-only.
        /// </summary>
        public bool Wijzigbaar
        {
            get
            {
                if (ReadOnly) { return false;  }
                return (m_Categorie == eBereikKategorie.DhBouwkundig
                    || m_Categorie == eBereikKategorie.DhCourant);
            }
        }

        /// <summary>
        /// A null or blank field is accepted because it stands for an open bound. Any other text is
        /// trimmed and must parse as the owner's value type.
        /// </summary>
        private bool SyntaxOkOfLeeg(WaardeViewModel vm, string s)
        {
            if (s == null)
                return true;
            s = s.Trim();
            if (s.Length == 0) return true;
            bool success;
            vm.VanBereikString(s, out success);
            return success;
        }

        /// <summary>
        /// Checks only whether the text parses. Interval rules check both bound fields and list
        /// rules check every non-empty line. Returns true if any part fails.
        /// </summary>
        public bool SyntaxFout()
        {
            bool foutgevonden = false;
            if (Type == 2)
            {
                // Interval
                WaardeViewModel vm = HulpWaardeConvertor.MaakWaardeViewModelLos(BereikViewModel.WaardeType);
                if (!SyntaxOkOfLeeg(vm, IntervalVan))
                    foutgevonden = true;
                if (!SyntaxOkOfLeeg(vm, IntervalTot))
                    foutgevonden = true;
            }
            else if (Type == 1)
            {
                // Verbodslijst, kleurverbod heeft geen tekst
                if (BereikViewModel.WaardeType != eItemWaardeType.DhKleur)
                {
                    WaardeViewModel vm = HulpWaardeConvertor.MaakWaardeViewModelLos(BereikViewModel.WaardeType);
                    // Splitting on both '\r' and '\n' with RemoveEmptyEntries drops blank lines,
                    // so "3\r\n\r\n7" yields only "3" and "7".
                    foreach (string s in TekstRegels.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        bool success;
                        vm.VanBereikString(s, out success);
                        if (!success)
                            foutgevonden = true;
                    }
                }
            }
            return foutgevonden;

        }
        /// <summary>
        /// Checks meaning rather than syntax, and it assumes SyntaxFout has already passed. The
        /// first problem found is returned in Melding, which is empty when there is none.
        /// </summary>
        public bool BereikFout(out string Melding)
        {
            if (Type == 2)
            {
                // The check runs only when both bounds are filled, so a one-sided interval such as
                // minimum 0 with no maximum always passes.
                if (!string.IsNullOrWhiteSpace(IntervalVan) && !string.IsNullOrWhiteSpace(IntervalTot))
                {
                    object waardeIntervalVan = DhWaarde.WaardeFromString(BereikViewModel.WaardeType, IntervalVan);
                    object waardeIntervalTot = DhWaarde.WaardeFromString(BereikViewModel.WaardeType, IntervalTot);
                    // Only a Compare result of exactly -1 passes, so any minimum that is not below
                    // the maximum is reported.
                    if (DhWaarde.Compare(BereikViewModel.WaardeType, waardeIntervalVan, waardeIntervalTot) != -1)
                    {
                        Melding = "Maximum " + IntervalTot + " is niet groter dan minimum " + IntervalVan;
                        return true;
                    }

                }
            }
            else if (Type == 1)
            {
                // Verbodslijst
                if (BereikViewModel.WaardeType == eItemWaardeType.DhKleur)
                {
                    for (int i = 0; i < KleurLijst.Count; i++)
                    {
                        bool equalfound = false;
                        // Each entry is compared with every later one, stopping at the first
                        // match, and the message names the earlier of the two. Three entries are
                        // compared in the pairs (0,1), (0,2) and (1,2).
                        for (int j = i + 1; j < KleurLijst.Count && !equalfound; j++)
                        {
                            equalfound = KleurLijst[i].GeefKleurVerwijzing().Equals(KleurLijst[j].GeefKleurVerwijzing());
                        }
                        if (equalfound)
                        {
                            Melding = "Kleur " + KleurLijst[i].GeefKleurVerwijzing().Kleur.ToString() + " zit dubbel in de lijst";
                            return true;
                        }
                    }
                }
                else
                {
                    WaardeViewModel vm = HulpWaardeConvertor.MaakWaardeViewModelLos(BereikViewModel.WaardeType);
                    string[] regels = TekstRegels.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < regels.Length; i++)
                    {
                        bool equalfound = false;
                        for (int j = i + 1; j < regels.Length && !equalfound; j++)
                        {
                            // Lines are compared as exact text, not as parsed values.
                            equalfound = (regels[i] == regels[j]);
                        }
                        if (equalfound)
                        {
                            Melding = "Waarde " + regels[i] + " zit dubbel in de lijst";
                            return true;
                        }
                    }
                }
            }
            Melding = "";
            return false;
        }

        public BereikViewModel BereikViewModel { get; private set; }

        public string Categorie
        {
            get
            {
                switch (m_Categorie)
                {
                    case eBereikKategorie.DhAbsoluut: return "Absoluut";
                    case eBereikKategorie.DhBouwkundig: return "Bouwkundig";
                    case eBereikKategorie.DhCourant: return "Courant";
                    case eBereikKategorie.DhDynamisch: return "Dynamisch";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Compares the edited fields with the rule loaded by Maak. The owner uses the result to
        /// decide which categories to save.
        /// </summary>
        public bool IsGewijzigd()
        {
            if (m_BereikRegel == null)
                return true;
            // An interval rule counts as changed when its type was switched, when a parsed bound
            // differs from the stored one, or when an inclusive flag changed.
            if (m_BereikRegel is DhBereikInterval)
            {
                bool changed = Type != 2;
                DhBereikInterval interval = m_BereikRegel as DhBereikInterval;
                if (changed
                    || IsVeldGewijzigd(interval.Minimum, IntervalVan)
                    || IsVeldGewijzigd(interval.Maximum, IntervalTot)
                    || IntervalVanInclusief != interval.InclusiefMinimum
                    || IntervalTotInclusief != interval.InclusiefMaximum)
                    return true;
            }
            else
            {
                // A stored list rule that was switched to any other type counts as changed.
                if (Type != 1)
                    return true;
                if (BereikViewModel.WaardeType == eItemWaardeType.DhKleur)
                {
                    if (m_KleurLijstGewijzigd)
                        return true;
                }
                else if (TekstRegels != TekstRegelsOorspronkelijk)
                    return true;
            }
            return false;
        }

        public bool ReadOnly { get; private set; }

        /// <summary>
        /// Used both to load stored rules and, with a null regel, to create new rules whose Type
        /// the caller sets afterwards. TekstRegels starts as an empty string rather than null, so
        /// the later Split calls also work on rules without list text.
        /// </summary>
        public static BereikRegelViewModel Maak(eBereikKategorie categorie, BereikViewModel bereikViewModel, DhBereikRegel regel, bool readOnly)
        {
            BereikRegelViewModel vm = new BereikRegelViewModel();
            vm.m_Categorie = categorie;
            vm.m_BereikRegel = regel;

            vm.BereikViewModel = bereikViewModel;
            vm.TypeLijst = bereikViewModel.TypeLijst;
            vm.TekstRegels = "";
            vm.ReadOnly = readOnly;

            if (regel != null)
            {
                if (regel is DhBereikInterval)
                {
                    DhBereikInterval interval = regel as DhBereikInterval;
                    vm.Type = 2;
                    if (interval.Minimum != null)
                        vm.IntervalVan = interval.Minimum.ToString();
                    if (interval.Maximum != null)
                        vm.IntervalTot = interval.Maximum.ToString();
                    vm.IntervalVanInclusief = interval.InclusiefMinimum;
                    vm.IntervalTotInclusief = interval.InclusiefMaximum;
                }
                else if (regel is DhBereikLijst)
                {
                    DhBereikLijst lijst = regel as DhBereikLijst;
                    vm.Type = 1;
                    if (bereikViewModel.WaardeType != eItemWaardeType.DhKleur)
                    {
                        WaardeViewModel item = HulpWaardeConvertor.MaakWaardeViewModelLos(bereikViewModel.WaardeType);
                        // Each formatted value is followed by its own line break, and an empty
                        // formatted string adds nothing. For example, values 3 and 7 give
                        // "3\r\n7\r\n".
                        foreach (Object o in lijst.Waarden)
                        {
                            string s = item.NaarBereikString(o);
                            if (s.Length > 0)
                                s += "\r\n";
                            vm.TekstRegels += s;
                        }
                    }
                    else
                    {
                        // Entries that are not a DhKleurverwijzing are skipped.
                        foreach (Object o in lijst.Waarden)
                        {
                            DhKleurverwijzing kleurverw = o as DhKleurverwijzing;
                            if (kleurverw != null)
                            {
                                BereikLijstItem item = BereikLijstItem.Maak(vm, kleurverw);
                                vm.KleurLijst.Add(item);
                                vm.m_KleurLijstGewijzigd = true;
                            }
                        }
                    }
                    // Taken after the list is filled, so an unedited list compares equal in
                    // IsGewijzigd.
                    vm.TekstRegelsOorspronkelijk = vm.TekstRegels;
                }
            }
            return vm;
        }

        public ObservableCollectionEx<string> TypeLijst { get; private set; }
        public int Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                RaisePropertyChanged("Type");
            }
        }
        public string IntervalVan { get; set; }
        public string IntervalTot { get; set; }
        public bool IntervalVanInclusief { get; set; }
        public bool IntervalTotInclusief { get; set; }

        public string TekstRegels { get; set; }

        /// <summary>
        /// Created on first access, so Maak and the add command can append to it without any setup.
        /// </summary>
        public ObservableCollectionEx<BereikLijstItem> KleurLijst
        {
            get
            {
                if (_KleurLijst == null)
                    _KleurLijst = new ObservableCollectionEx<BereikLijstItem>();
                return _KleurLijst;
            }
            private set
            {
                _KleurLijst = value;
                base.RaisePropertyChanged("KleurLijst");
            }
        }

        /// <summary>
        /// A new command is created on each get. It asks the owner to remove this rule, and the
        /// owner also records the rule's category as having deletions.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand VerwijderBereikRegelCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    BereikViewModel.VerwijderBereikRegel(this);
                });
            }
        }

        /// <summary>
        /// Sends a WijzigKleurEvent that allows multiple selection, and whoever handles it calls
        /// Callback with the chosen colours. A null list adds nothing, and duplicate colours are
        /// only reported later by BereikFout.
        /// </summary>
        public RelayCommand ToevoegenLijstItemCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    WijzigKleurEvent e = new WijzigKleurEvent();
                    e.MeerdereSelectie = true;
                    e.Callback = (List<DhKleurverwijzing> args) =>
                    {
                        if (args != null)
                        {
                            foreach (DhKleurverwijzing kleurverw in args)
                            {
                                BereikLijstItem item = BereikLijstItem.Maak(this, kleurverw);
                                KleurLijst.Add(item);
                                m_KleurLijstGewijzigd = true;
                            }
                        }
                    };

                    Context.Messenger.Send(e);
                });
            }
        }

        /// <summary>
        /// Turns the list text into a single comma-separated line, so "3\r\n7\r\n" becomes "3, 7".
        /// </summary>
        public string BereikLijstString()
        {
            char[] c = new char[] { '\r', '\n' };
            string[] s = TekstRegels.Split(c, StringSplitOptions.RemoveEmptyEntries);
            return String.Join(", ", s);
        }
        private string _Waarden;
        /// <summary>
        /// The getter is derived from TekstRegels each time it is read and returns an empty string
        /// when TekstRegels is null.
        /// </summary>
        public string Waarden
        {
            get
            {
                if (TekstRegels != null)
                {
                    return BereikLijstString();
                }
                else
                    return "";

            }
            private set
            {
                _Waarden = value;
                RaisePropertyChanged("Waarden");
            }
        }

        /// <summary>
        /// Builds a new rule from the current fields, which the owner uses both for saving and for
        /// its range checks. Any Type other than 1 or 2 gives null. Lines that do not parse are
        /// left out, so the owner runs SyntaxFout first.
        /// </summary>
        internal LorsaLin.DhBereikRegel MaakNieuweRegelVanUI()
        {
            if (Type == 2)
            {
                return new LorsaLin.DhBereikInterval()
                {
                    InclusiefMinimum = IntervalVanInclusief,
                    InclusiefMaximum = IntervalTotInclusief,
                    Minimum = ParseVeldWaarde(IntervalVan),
                    Maximum = ParseVeldWaarde(IntervalTot)
                };

            }
            else if (Type == 1)
            {
                DhBereikLijst regel = new DhBereikLijst();
                if (BereikViewModel.WaardeType == eItemWaardeType.DhKleur)
                {
                    foreach (BereikLijstItem item in KleurLijst)
                    {
                        regel.Waarden.Add(item.GeefKleurVerwijzing());
                    }
                }
                else
                {
                    WaardeViewModel item = HulpWaardeConvertor.MaakWaardeViewModelLos(BereikViewModel.WaardeType);
                    foreach (string s in TekstRegels.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        bool done;
                        object o = item.VanBereikString(s, out done);
                        if (done)
                        {
                            regel.Waarden.Add(o);
                        }
                    }
                }
                return regel;
            }
            return null;
        }

        /// <summary>
        /// Turns a bound field into a value of the owner's type. Null or blank input gives null,
        /// meaning no bound. The parse result is returned without reading the success flag, because
        /// syntax is checked separately by SyntaxFout.
        /// </summary>
        private object ParseVeldWaarde(string gebruikerinterface)
        {
            if (gebruikerinterface == null)
                return null;
            gebruikerinterface = gebruikerinterface.Trim();
            if (gebruikerinterface.Length == 0)
                return null;

            bool success;
            WaardeViewModel vm = HulpWaardeConvertor.MaakWaardeViewModelLos(BereikViewModel.WaardeType);
            return vm.VanBereikString(gebruikerinterface, out success);
        }
        /// <summary>
        /// If the stored bound is null, a blank field counts as unchanged and a filled field counts
        /// as changed. Otherwise the stored value is compared with the parsed field by Equals, so a
        /// stored 5 against a blank field is changed.
        /// </summary>
        private bool IsVeldGewijzigd(object huidig, string gebruikerinterface)
        {
            object waarde = ParseVeldWaarde(gebruikerinterface);
            if (huidig != null)
                return !huidig.Equals(waarde);
            else
                return (waarde != null);
        }

        /// <summary>
        /// Called by a colour entry to remove itself. It marks the colour list as changed.
        /// </summary>
        internal void VerwijderKleur(BereikLijstItem bereikLijstItem)
        {
            KleurLijst.Remove(bereikLijstItem);
            m_KleurLijstGewijzigd = true;
        }
    }
}
