/*
 * Collects exceptions and exposes the most recent one as text. ErrorText reads whatever
 * ToonExceptie appended last and falls back to a placeholder when nothing has been reported.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;

namespace JalviRix.ViewModel.Error
{
	public class ErrorViewModel : ViewModelBase
	{
		private ObservableCollection<Exception> m_Exceptions;

		public void ToonExceptie(string s, Exception e)
        {
			// The add and the ErrorText notification run inside the same submitted action, so the
			// binding rereads ErrorText only after the list holds the new exception.
			Context.SubmitUIPrioOrNow(Context.PrioHigh, () =>
            {
				m_Exceptions.Add(e);
				RaisePropertyChanged("ErrorText");
			});
		}

		public string ErrorText
		{
			get
			{
				if (m_Exceptions.Count > 0)
                {
					return m_Exceptions[m_Exceptions.Count - 1].ToString();
                }
				return "<< Geen Exceptie aanwezig >>";
			}
		}

		public ErrorViewModel()
        {
			m_Exceptions = new ObservableCollection<Exception>();

		}
    }
}
