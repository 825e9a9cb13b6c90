/*
 * Base view model for multi-page wizard dialogs and their pages. WizardData keeps the pages in the
 * order they are added, together with a current index Pagina. The Vorige and Volgende commands
 * change Pagina, whose setter calls ZetButtons to recompute KanOk and raise change notices for the
 * bound properties. Each WizardPage holds its owning WizardData, and setting its KanVolgende also
 * calls ZetButtons, so the buttons follow the page state. Pages are added with
 * VoegWizardPaginaToe, and Laad and Cleanup are passed on to every page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalviRix.ViewModel.Dialogen
{
    using GalaSoft.MvvmLight.Command;

    #region WizardData

    /// <summary>
    /// De gegevens van een wizard die beschikbaar worden gemaakt
    /// aan de view en de pagina's in de view.
    /// Bevat generieke gegevens zoals vorige/volgende
    /// et cetera.
    /// </summary>
    public class WizardData : DialoogViewModel
    {
        #region Members

        List<WizardPage> m_Paginas = new List<WizardPage>();

        int m_Pagina;

        #endregion

        #region Properties

        /// <summary>
        /// Null when Pagina is past the last page, for example before any page has been added.
        /// </summary>
        public WizardPage HuidigePagina
        {
            get
            {
                if (Pagina < m_Paginas.Count)
                    return m_Paginas[Pagina];

                return null;
            }
        }

        public int Pagina
        {
            get
            {
                return m_Pagina;
            }
            // Calls ZetButtons only when the index really changes.
            private set
            {
                if (m_Pagina != value)
                {
                    m_Pagina = value;
                    ZetButtons();
                }
            }
        }

        public int AantalPaginas
        {
            get
            {
                return m_Paginas.Count;
            }
        }

        public bool VorigeActief
        {
            get
            {
                return Pagina > 0;
            }
        }

        /// <summary>
        /// Expects a current page to exist; with no pages HuidigePagina is null.
        /// </summary>
        public bool VolgendeActief
        {
            get
            {
                return HuidigePagina.KanVolgende;
            }
        }

        #region Commands

        public RelayCommand VorigeCommand
        {
            get
            {
                // Steps back one page and runs the OnVorige hook; unlike VolgendeCommand it does
                // not call Enter on the page reached.
                return new RelayCommand(() =>
            {
                Pagina--;

                OnVorige();
            });
            }
        }

        public RelayCommand VolgendeCommand
        {
            get
            {
                return new RelayCommand(() =>
            {
                // On the last page the button finishes the wizard: with 3 pages and Pagina 2, 2 +
                // 1 >= 3 closes the dialog.
                if (Pagina + 1 >= m_Paginas.Count)
                {
                    CloseDialog();
                }
                else
                {
                    // Pagina is moved first so that OnVolgende and Enter both see the new page.
                    Pagina++;
                    OnVolgende();
                    HuidigePagina.Enter();
                }
            });
            }
        }

        #endregion

        #region Teksten

        public string VorigeTekst => "Vorige";

        /// <summary>
        /// Override to change the label the Volgende button shows on the last page.
        /// </summary>
        public virtual string KlaarTekst()
        {
            // Default: klaar
            // kan worden veranderd door bijv knoppen andere tekst te geven
            return "Klaar";
        }

        public string VolgendeTekst
        {
            get
            {

                if (Pagina == m_Paginas.Count - 1)
                    return KlaarTekst();

                return "Volgende";
            }
        }

        #endregion

        #endregion Properties

        #region Construction

        public WizardData() : base()
        {
            // m_Pagina already starts at 0, so this assignment does not change it and ZetButtons
            // is not run here.
            Pagina = 0;
        }

        #endregion Construction

        #region Events

        protected virtual void OnVolgende()
        {
        }

        protected virtual void OnVorige()
        {
        }

        #endregion Events

        #region Interface

        /// <summary>
        /// Voeg een nieuwe pagina toe aan de wizard.
        /// </summary>
        public void VoegWizardPaginaToe(WizardPage pagina)
        {
            m_Paginas.Add(pagina);
        }

        /// <summary>
        /// Zet de toestand van de knoppen aan de hand van de huidige pagina.
        /// </summary>
        public void ZetButtons()
        {
            // OK is allowed only on the last page, and only once that page reports KanVolgende.
            // For example, with 3 pages, being on page 1 leaves KanOk false whatever the page
            // reports.
            KanOk = false;

            if (Pagina == m_Paginas.Count - 1)
            {
                if (HuidigePagina.KanVolgende)
                    KanOk = true;
            }

            // These names are raised by hand because each of them is derived from Pagina and the
            // pages.
            RaisePropertyChanged("HuidigePagina");
            RaisePropertyChanged("Pagina");
            RaisePropertyChanged("VorigeActief");
            RaisePropertyChanged("VolgendeActief");
            RaisePropertyChanged("VolgendeTekst");
        }

        /// <summary>
        /// The wizard's own cleanup runs first, then each page's in the order the pages were added.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            foreach (WizardPage pagina in m_Paginas)
            {
                pagina.Cleanup();
            }
        }

        /// <summary>
        /// Laad alle pagina's van de wizard.
        /// </summary>
        public virtual void Laad()
        {
            foreach (WizardPage pagina in m_Paginas)
            {
                pagina.Laad();
            }
        }

        #endregion Interface
    }
    #endregion

    /// <summary>
    /// Basis voor een pagina van een wizard.
    /// </summary>
    public partial class WizardPage : VullenViewModelBase
    {
        #region Properties

        /// <summary>
        /// De data van de betreffende wizard page
        /// </summary>
        public WizardData Data { get; private set; }

        /// <summary>
        /// De naam van de wizard stap
        /// </summary>
        public string Stap => m_Stap;

        #endregion Properties

        #region Members

        private string _Melding;
        /// <summary>
        /// Raises a change notice only when the text actually differs.
        /// </summary>
        public string Melding
        {
            get { return _Melding; }
            set
            { 
                if (_Melding != value)
                {
                    _Melding = value;
                    RaisePropertyChanged("Melding");
                }
            }
        }


        /// <summary>
        /// De stap naam.
        /// </summary>
        protected string m_Stap = "";

        #endregion Members

        #region Construction

        public WizardPage(WizardData data, string stapNaam)
        {
            this.Data = data;
            m_Stap = stapNaam;
        }

        #endregion Construction

        #region Interface

        private bool m_KanVolgende;

        public bool KanVolgende
        {
            get
            {
                return m_KanVolgende;
            }
            // Always calls Data.ZetButtons, even when the value is unchanged, so the page needs
            // its Data, which the constructor sets.
            set
            {
                m_KanVolgende = value;
                Data.ZetButtons();
            }
        }

        /// <summary>
        /// Hook run by VolgendeCommand right after the wizard moves onto this page; VorigeCommand
        /// does not call it.
        /// </summary>
        internal virtual void Enter()
        {
        }

        #endregion Interface
    }
}
