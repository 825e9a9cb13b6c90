namespace JalviRix.ViewModel.Dialogen
{
    public partial class WizardPage
    {
        /// <summary>
        /// Laad de gegevens van de pagina; de wizard roept dit voor elke pagina aan.
        /// </summary>
        internal virtual void Laad()
        {
        }
    }
}
