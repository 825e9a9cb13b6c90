/*
 * Holds bindable HTML state for a test window. StartCommand switches to read mode, loads a fixed
 * HTML snippet into HtmlText and sets NieuweHtml, and each setter raises its own property change.
 */
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Main
{
    public class TestWindowViewModel : VullenViewModelBase
    {
        private bool m_LeesMode = true;
        private string m_HtmlSaved = "";
        private bool m_NieuweHtml;
        private string m_HtmlText = "";

        public RelayCommand StartCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LeesMode = true;
                    HtmlText = "<html><body>hi</body></html>";
                    NieuweHtml = true;
                });
            }
        }

        public bool LeesMode
        {
            get { return m_LeesMode; }
            set
            {
                m_LeesMode = value;
                RaisePropertyChanged("LeesMode");
            }
        }

        public string HtmlSaved
        {
            get { return m_HtmlSaved; }
            set
            {
                m_HtmlSaved = value;
                RaisePropertyChanged("HtmlSaved");
            }
        }

        public bool NieuweHtml
        {
            get { return m_NieuweHtml; }
            set
            {
                m_NieuweHtml = value;
                RaisePropertyChanged("NieuweHtml");
            }
        }

        public string HtmlText
        {
            get { return m_HtmlText; }
            set
            {
                // Unlike the other setters, HtmlText notifies only on an actual change. Running
                // StartCommand twice therefore raises HtmlText once, while LeesMode and NieuweHtml
                // notify both times.
                if (value != m_HtmlText)
                {
                    m_HtmlText = value;
                    RaisePropertyChanged("HtmlText");
                }
            }
        }
    }
}
