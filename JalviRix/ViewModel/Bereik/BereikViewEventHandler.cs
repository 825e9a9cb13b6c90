/*
 * Delegate for events raised by a range view controller on itself.
 */
namespace JalviRix.ViewModel.Bereik
{
    public delegate void BereikViewEventHandler(IBereikViewController sender);
}
