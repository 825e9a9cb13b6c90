/*
 * Backs a dialog for choosing which properties of a building-object type to show.
 * EigenschappenTonenViewModel sorts the available properties, wraps each one in an
 * EigenschapTonenViewModel row, and keeps a three-state "all" checkbox in line with the rows. Rows
 * call back into the parent through UpdateAlleCheckbox when the user toggles them, while the
 * parent changes rows with ZetEigenschapActief so that no loop arises. On OK the active selection
 * is saved under the type's abbreviation, or cleared when the selection is not pinned.
 * GeefGezetteEigenschappen reports only the rows whose state differs from the initial one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LorsaLin;
using DhObject;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Dialogen
{
    /// <summary>
    /// One checkbox row; it keeps its starting state in EigenschapInitieel so that changes can be
    /// reported later.
    /// </summary>
    public class EigenschapTonenViewModel : VullenViewModelBase
    {
        private bool m_EigenschapActief;

        public EigenschappenTonenViewModel EigenschappenTonenViewModel { get; private set; }

        /// <summary>
        /// Used for jumping by letter from the keyboard; the property name must not be empty,
        /// because Substring(0, 1) would fail on it.
        /// </summary>
        public string GeefStartKarkter()
        {
            return Eigenschap.Naam.Substring(0, 1).ToUpper();
        }

        public bool EigenschapBold => Eigenschap != null && Eigenschap.DhItem is DhItemOpbouw;

        public ItemEigenschap Eigenschap { get; private set; }

        /// <summary>
        /// The initial state is set through ZetEigenschapActief, which does not notify the parent,
        /// because the parent's list is still being filled; the parent calls UpdateAlleCheckbox
        /// itself once all rows are added.
        /// </summary>
        public static EigenschapTonenViewModel Maak(EigenschappenTonenViewModel prmEigenschappenTonenViewModel, ItemEigenschap eigenschap, bool actief, bool verplicht)
        {
            EigenschapTonenViewModel vm = new EigenschapTonenViewModel { EigenschappenTonenViewModel = prmEigenschappenTonenViewModel, Eigenschap = eigenschap, EigenschapInitieel = actief, IsVerplicht = verplicht };
            vm.ZetEigenschapActief(actief);
            return vm;
        }

        public bool IsVerplicht { get; private set; }

        public string Naam => Eigenschap.Naam;
        public bool EigenschapInitieel { get; private set; }

        public bool EigenschapActief
        {
            get
            {
                return m_EigenschapActief;
            }
            set
            {
                // Only real changes reach the parent, which then works out the "all" checkbox
                // again from every row.
                if (value != m_EigenschapActief)
                {
                    m_EigenschapActief = value;
                    RaisePropertyChanged("EigenschapActief");
                    EigenschappenTonenViewModel.UpdateAlleCheckbox();
                }
            }
        }

        /// <summary>
        /// Changes the state without calling back into the parent; used during construction and by
        /// the parent's "all" setter.
        /// </summary>
        public void ZetEigenschapActief(bool b)
        {
            if (b != m_EigenschapActief)
            {
                m_EigenschapActief = b;
                RaisePropertyChanged("EigenschapActief");
            }
        }
    }

    public class EigenschappenTonenViewModel : DialoogViewModel
    {
        /// <summary>
        /// Type whose pinned and saved property settings are read and written; its
        /// DhObjectType.Afkorting is the storage key.
        /// </summary>
        private BouwObjectType m_BouwObjectType;
        private bool m_Vastgezet;
        private bool? m_AlleEigenschappenActief = null;
        private EigenschapTonenViewModel m_GekozenMogelijkheid;

        public ObservableCollectionEx<EigenschapTonenViewModel> Eigenschappen { get; private set; }

        /// <summary>
        /// Builds the dialog. beschikbareEigenschappen is sorted in place, so the caller's list
        /// order changes as well. A row is active when actieveEigenschappen contains its property,
        /// and required-ness comes from ItemDiensten.
        /// </summary>
        public static EigenschappenTonenViewModel Maak(BouwObject obj, List<ItemEigenschap> beschikbareEigenschappen, List<ItemEigenschap> actieveEigenschappen)
        {
            EigenschappenTonenViewModel vm = new EigenschappenTonenViewModel();
            vm.Eigenschappen = new ObservableCollectionEx<EigenschapTonenViewModel>();
            vm.KanOk = true;
            vm.m_BouwObjectType = obj.BouwObjectType;
            // Order: DhOpbouw-valued properties first, then, among the rest, those with
            // VerplichteInvoer before the others, and then by name. For example, opbouw "Z",
            // required "B" and optional "A" sort as Z, B, A; two opbouw properties are ordered by
            // name only.
            beschikbareEigenschappen.Sort(
                (a, b) =>
                {
                    bool opbouw1 = a.GeefWaardeType() == eItemWaardeType.DhOpbouw;
                    bool opbouw2 = b.GeefWaardeType() == eItemWaardeType.DhOpbouw;
                    if (opbouw1 != opbouw2)
                    {
                        return opbouw2.CompareTo(opbouw1);
                    }
                    if (!opbouw1)
                    {
                        if (a.DhItem.VerplichteInvoer != b.DhItem.VerplichteInvoer)
                        {
                            return b.DhItem.VerplichteInvoer.CompareTo(a.DhItem.VerplichteInvoer);
                        }
                    }
                    return a.Naam.CompareTo(b.Naam);
                });

            // The pinned box starts checked when the configuration already holds pinned properties
            // for this type.
            if (VullenConfiguratie.GeefVastgezetteEigenschappen(vm.m_BouwObjectType) != null)
            {
                vm.Vastgezet = true;
            }

            foreach (var eigenschap in beschikbareEigenschappen)
            {
                bool actief = actieveEigenschappen.Contains(eigenschap);
                var verplicht = ItemDiensten.IsEigenschapVerplicht(obj, eigenschap);
                EigenschapTonenViewModel evm = EigenschapTonenViewModel.Maak(vm, eigenschap, actief, verplicht);
                vm.Eigenschappen.Add(evm);
            }
            // Called once after all rows exist, so the "all" checkbox starts in the right state.
            vm.UpdateAlleCheckbox();
            return vm;
        }

        /// <summary>
        /// Returns the active properties in display order.
        /// </summary>
        internal List<ItemEigenschap> GeefGekozenEigenschappen()
        {
            var q = Eigenschappen.Where(p => p.EigenschapActief).Select(p => p.Eigenschap);
            return q.ToList();
        }

        /// <summary>
        /// Saves the ObjectIds of the active rows as one comma-separated string under the type's
        /// abbreviation; with no active rows the string is empty.
        /// </summary>
        private void ZetEigenschappenVast()
        {
            List<string> lijst = new List<string>();
            foreach (EigenschapTonenViewModel vm in Eigenschappen)
            {
                if (vm.EigenschapActief)
                {
                    lijst.Add(vm.Eigenschap.DhItem.ObjectId.ToString());
                }
            }
            var waarde = string.Join(",", lijst.ToArray());
            VullenConfiguratie.ZetLaatsteEigenschappen(m_BouwObjectType.DhObjectType.Afkorting, waarde);
        }


        /// <summary>
        /// When not pinned, an empty string is saved so that no earlier selection is kept. It
        /// always returns true, so OK always closes the dialog.
        /// </summary>
        protected override bool OnOkCommand()
        {
            if (m_Vastgezet)
            {
                ZetEigenschappenVast();
            }
            else
            {
                VullenConfiguratie.ZetLaatsteEigenschappen(m_BouwObjectType.DhObjectType.Afkorting, "");
            }
            return true;
        }

        public bool Vastgezet
        {
            get
            {
                return m_Vastgezet;
            }
            set
            {
                m_Vastgezet = value;
                RaisePropertyChanged("Vastgezet");
            }
        }
        public bool? AlleEigenschappenActief
        {
            get
            {
                return m_AlleEigenschappenActief;
            }
            // True or false is pushed to every row without callbacks; null, the mixed state,
            // leaves the rows as they are.
            set
            {
                m_AlleEigenschappenActief = value;
                if (value.HasValue)
                {
                    foreach (var eigenschap in Eigenschappen)
                    {
                        eigenschap.ZetEigenschapActief(value.Value);
                    }
                }
                RaisePropertyChanged("AlleEigenschappenActief");
            }
        }
        /// <summary>
        /// Sets only the checkbox state; used by UpdateAlleCheckbox so that the rows are not
        /// changed again.
        /// </summary>
        public void ZetAlleEigenschappenActief(bool? b)
        {
            m_AlleEigenschappenActief = b;
            RaisePropertyChanged("AlleEigenschappenActief");
        }

        /// <summary>
        /// Space toggles the selected row through EigenschapActief, so the "all" checkbox follows.
        /// Other keys jump to a row whose name starts with the key's name; a multi-letter key name
        /// such as "Enter" cannot equal a single letter, so it selects nothing. e.Handled is set
        /// only when something was toggled or selected.
        /// </summary>
        private void DoeKey(KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (m_GekozenMogelijkheid != null)
                {
                    m_GekozenMogelijkheid.EigenschapActief = !m_GekozenMogelijkheid.EigenschapActief;
                    e.Handled = true;
                }
            }
            else
            {
                var s = e.Key.ToString().ToUpper();
                // With no selection, or a new letter, the first row with that letter is chosen.
                if (m_GekozenMogelijkheid == null || s != m_GekozenMogelijkheid.GeefStartKarkter())
                {
                    for (int i = 0; i < Eigenschappen.Count; i++)
                    {
                        var mogelijkheid = Eigenschappen[i];
                        var karakter = mogelijkheid.GeefStartKarkter();
                        if (karakter == s)
                        {
                            GekozenMogelijkheid = mogelijkheid;
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else
                {
                    // Pressing the letter of the current row moves to the next row with that
                    // letter and then wraps to the top. For example, with rows Aa, Ab and B and Aa
                    // selected, A selects Ab, and pressing A again wraps back to Aa.
                    for (int i = Eigenschappen.IndexOf(m_GekozenMogelijkheid) + 1; i < Eigenschappen.Count; i++)
                    {
                        var mogelijkheid = Eigenschappen[i];
                        var karakter = mogelijkheid.GeefStartKarkter();
                        if (karakter == s)
                        {
                            GekozenMogelijkheid = mogelijkheid;
                            e.Handled = true;
                            return;
                        }
                    }
                    for (int i = 0; i < Eigenschappen.Count; i++)
                    {
                        var mogelijkheid = Eigenschappen[i];
                        var karakter = mogelijkheid.GeefStartKarkter();
                        if (karakter == s)
                        {
                            GekozenMogelijkheid = mogelijkheid;
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new command is created on each read; it forwards key events from the view to DoeKey.
        /// </summary>
        public RelayCommand<KeyEventArgs> KeyDownCommand
        {
            get
            {
                return new RelayCommand<KeyEventArgs>((e) =>
                {
                    DoeKey(e);
                } );
            }
        }

        public EigenschapTonenViewModel GekozenMogelijkheid
        {
            get
            {
                return m_GekozenMogelijkheid;
            }
            set
            {
                if (value != m_GekozenMogelijkheid)
                {
                    m_GekozenMogelijkheid = value;
                    RaisePropertyChanged("GekozenMogelijkheid");
                }
            }
        }


        /// <summary>
        /// All active gives true, all inactive gives false, and anything else gives null. An empty
        /// list satisfies the first test and gives true.
        /// </summary>
        internal void UpdateAlleCheckbox()
        {
            if (Eigenschappen.All(p => p.EigenschapActief))
            {
                ZetAlleEigenschappenActief(true);
            }
            else if (Eigenschappen.All(p => !p.EigenschapActief))
            {
                ZetAlleEigenschappenActief(false);
            }
            else
            {
                ZetAlleEigenschappenActief(null);
            }
        }

        /// <summary>
        /// Maps the ObjectId of each changed row to its new state. A row switched from off to on
        /// gives [id] = true; unchanged rows are left out, and a repeated ObjectId keeps the last
        /// row's value.
        /// </summary>
        internal Dictionary<Guid, bool> GeefGezetteEigenschappen()
        {
            Dictionary<Guid, bool> d = new Dictionary<Guid, bool>();
            foreach (var eigenschap in Eigenschappen)
            {
                if (eigenschap.EigenschapActief != eigenschap.EigenschapInitieel)
                {
                    d[eigenschap.Eigenschap.DhItem.ObjectId] = eigenschap.EigenschapActief;
                }
            }
            return d;
        }
    }
}
