/*
 * Controller contract for the range view with one focus event.
 */
namespace JalviRix.ViewModel.Bereik
{
    public interface IBereikViewController
    {
        event BereikViewEventHandler FocusTextBox;
    }
}
