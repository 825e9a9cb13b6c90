namespace JalviRix.ViewModel.Interface
{
    /// <summary>
    /// Basis voor een view model dat een zoekresultaat in delen (plakken) naar de UI brengt.
    /// </summary>
    public class PlakbaarViewModel : VullenViewModelBase
    {
    }
}
