/*
 * Holds HTML for an edit dialog. The text returned by GeefHtml starts as the input and changes
 * only when the view sets HtmlTextSaved, which also closes the dialog through OkCommand. Edits
 * that only reach HTMLText do not change what GeefHtml returns.
 */
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Dialogen
{
    public class WijzigHTMLViewModel : DialoogViewModel
    {
        private WijzigHTMLViewModel()
        {
        }

        /// <summary>
        /// m_InterneHtml and HTMLText both start as the given HTML, and NieuweHtml starts as true.
        /// </summary>
        public static WijzigHTMLViewModel Maak(string HTML)
        {
            WijzigHTMLViewModel vm = new WijzigHTMLViewModel()
            {
                m_InterneHtml = HTML,
                NieuweHtml = true,
                HTMLText = HTML
            };

            return vm;
        }

        private string m_InterneHtml;

        private string m_HtmlText;
        public string HTMLText
        {
            get
            {
                return m_HtmlText;
            }
            set
            {
                if (value != m_HtmlText)
                {
                    m_HtmlText = value;
                    RaisePropertyChanged("HtmlText");
                }
            }
        }

        private bool m_NieuweHtml;
        public bool NieuweHtml
        {
            get
            {
                return m_NieuweHtml;
            }
            set
            {
                if (value != m_NieuweHtml)
                {
                    m_NieuweHtml = value;
                    RaisePropertyChanged("NieuweHtml");
                }
            }
        }

        private string m_HtmlTextSaved;
        public string HtmlTextSaved
        {
            get
            {
                return m_HtmlTextSaved;
            }
            // A new saved value becomes the result and then closes the dialog through CloseDialog;
            // setting the same value again does nothing.
            set
            {
                if (value != m_HtmlTextSaved)
                {
                    m_InterneHtml = value;
                    m_HtmlTextSaved = value;
                    RaisePropertyChanged("HtmlTextSaved");
                    OkCommand.Execute(null);
                }
            }
        }

        protected override bool OnOkCommand()
        {
            return base.OnOkCommand();
        }

        /// <summary>
        /// Returns the initial HTML until a save arrives through HtmlTextSaved.
        /// </summary>
        internal string GeefHtml()
        {
            return m_InterneHtml;
        }
    }
}
