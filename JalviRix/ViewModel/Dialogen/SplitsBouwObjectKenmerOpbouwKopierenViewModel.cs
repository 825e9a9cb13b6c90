namespace JalviRix.ViewModel.Dialogen
{
    /// <summary>
    /// ViewModel van de kopieeropdracht opbouw.
    /// </summary>
    public class SplitsBouwObjectKenmerOpbouwKopierenViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Is geselecteerd?
        /// </summary>
        private bool m_IsSelected;

        /// <summary>
        /// Referentie naar de wizard.
        /// </summary>
        public SplitsBouwObjectWizardViewModel m_SplitsBouwObjectWizardViewModel;

        /// <summary>
        /// Naam van diegene die de opbouw levert.
        /// </summary>
        public string Naam
        {
            get
            {
                return Opbouw.Naam;
            }
        }

        /// <summary>
        /// Geselecteerd als relatie mee moet verhuizen?
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                // Only real changes notify and recompute the warnings. Setting the same value
                // again does nothing.
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    RaisePropertyChanged("IsSelected");

                    // This field is set only by MaakVoorOpbouw. An instance created any other way
                    // throws here on the first change.
                    m_SplitsBouwObjectWizardViewModel.KopieerSelectieGewijzigd();
                }
            }
        }

        /// <summary>
        /// Maak het VM voor de opbouw.
        /// </summary>
        /// <param name="vmOuder">De wizard VM.</param>
        /// <param name="referentie">De opbouw referentie.</param>
        /// <returns>Het VM.</returns>
        internal static SplitsBouwObjectKenmerOpbouwKopierenViewModel MaakVoorOpbouw(SplitsBouwObjectWizardViewModel vmOuder, OpbouwReferentie referentie)
        {
            return new SplitsBouwObjectKenmerOpbouwKopierenViewModel() { Opbouw = referentie, m_SplitsBouwObjectWizardViewModel = vmOuder };
        }

        /// <summary>
        /// De opbouw die gekopieerd kan worden.
        /// </summary>
        public OpbouwReferentie Opbouw { get; set; }
    }
}
