/*
 * Feeds the footer from LogEvent messages. Each message replaces StatusTekst at once and is
 * appended to StatusLijst through a UI submission. ToonAllesCommand flips ToonHistorie and, with
 * it, the button text between "Laatste" and "Alles".
 */
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;

namespace JalviRix.ViewModel.Main
{
    public class FooterViewModel : VullenViewModelBase
    {
        public MainViewModel m_MainViewModel;

        private string m_StatusTekst = "";

        public FooterViewModel(MainViewModel vm)
        {
            m_MainViewModel = vm;
            StatusLijst = new ObservableCollection<string>();

            Context.Messenger.Register<LogEvent>(this, ev =>
            {
                // StatusTekst is set on whatever thread the messenger calls in on, and it notifies
                // only when the text differs. The list add is routed through SubmitUIOrNow.
                StatusTekst = ev.Tekst;
                Context.SubmitUIOrNow(() =>
                {
                    StatusLijst.Add(ev.Tekst);
                });
            });
            
        }

        public ObservableCollection<string> StatusLijst { get; private set; }

        public bool ToonHistorie { get; private set; }

        public RelayCommand ToonAllesCommand
        {
            get
            {
                // Each get builds a fresh command, so the toggle state lives in ToonHistorie and
                // not in the command.
                return new RelayCommand(() =>
                {
                    ToonHistorie = !ToonHistorie;
                    RaisePropertyChanged("ToonHistorie");
                    RaisePropertyChanged("ToonAllesTekst");
                });
            }
        }

        public string ToonAllesTekst
        {
            get
            {
                if (ToonHistorie)
                {
                    return "Laatste";
                }
                return "Alles";
            }
        }

        public string StatusTekst
        {
            get { return m_StatusTekst; }
            set
            {
                if (value != m_StatusTekst)
                {
                    m_StatusTekst = value;
                    RaisePropertyChanged("StatusTekst");
                }
            }
        }
    }
}
