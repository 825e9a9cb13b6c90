/*
 * Abstract base for value view models: holds the WaardeProvider set through ZetProvider, a
 * validity flag with change notification, a grid-edit flag and default range-string conversions
 * that return null. Subclasses implement UpdateUI and DubbelKlik and call WaardeOpgevraagd when
 * their value is read, which sets IsGetoond.
 */
using System;
using GalaSoft.MvvmLight.Command;
using DhObject;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Items;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Items.WaardeProvider;
using JalviRix.ViewModel.Gedeeld;

namespace JalviRix.ViewModel.Waarde
{
    public abstract class WaardeViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Set only by WaardeOpgevraagd and never reset here.
        /// </summary>
        public bool IsGetoond { get; private set; }
        private bool m_IsWijzigbaarInGrid = false;
        private bool _WaardeIsGeldig = true;

        public abstract void UpdateUI();
        public abstract bool DubbelKlik(bool voorBereik);

        protected void WaardeOpgevraagd()
        {
            IsGetoond = true;
        }

        /// <summary>
        /// By default there is no range text; subclasses that support ranges override both
        /// conversions.
        /// </summary>
        public virtual String NaarBereikString(Object o)
        {
            return null;
        }

        public virtual Object VanBereikString(String s, out bool result)
        {
            // The default conversion reports failure with a null value.
            result=false;
            return null;
        }

        public bool WaardeIsGeldig
        {
            get
            {
                return _WaardeIsGeldig;
            }
            protected set
            {
                // A notification is raised only on an actual change.
                if (_WaardeIsGeldig != value)
                {
                    _WaardeIsGeldig = value;
                    RaisePropertyChanged("WaardeIsGeldig");
                }
            }
        }

        public void ZetItemMenu(IMenuProvider menu)
        {
            this.OverrideMenu = menu;
        }

        public bool IsWijzigbaarInGrid
        {
            get
            {
                return m_IsWijzigbaarInGrid;
            }
            set
            {
                m_IsWijzigbaarInGrid = value;
            }
        }

        public virtual void ZetProvider(WaardeProvider provider)
        {
            Provider = provider;
        }

        public WaardeProvider Provider { get; private set; }

        internal void RaiseProperties()
        {
            // Makes bindings re-read MenuOpties, e.g. after the provider's edit rights change.
            RaisePropertyChanged("MenuOpties");
        }

        public virtual bool IsTypeWijzigbaar()
        {
            return false;
        }

    }
}
