/*
 * Bindable view of a run: its name, total step count, active state and stop command.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;

namespace CylaZo.Performance
{
    public interface IRunViewModel : INotifyPropertyChanged
    {
        int TotaalStappen { get; }
        bool Actief { get; }
        RelayCommand StopCommand { get; }
        string Naam { get; }
    }
}
