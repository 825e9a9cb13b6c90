/*
 * A message dialog with OK enabled. Toon shows plain text, and Vraag reuses Toon to make a yes/no
 * question. Vraag starts with No as the result, so only the Ja command records Yes and every other
 * way of closing leaves No. KopieerNaarKlembord copies the message to the clipboard.
 */
using System.Windows;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Dialogen
{
	public class MeldingDialoogViewModel : DialoogViewModel
	{
		#region publieke functies
		public static MeldingDialoogViewModel Toon(string melding)
		{
			return new MeldingDialoogViewModel { Tekst = melding, KanOk = true };
		}

		public static MeldingDialoogViewModel Vraag(string bericht)
		{
			var Result = Toon(bericht);
			Result.IsJaNeeDialoog = true;
			Result.MessageBoxResult = MessageBoxResult.No;
			return Result;

		}
		#endregion

		#region publiek
		public string Tekst { get; set; }

		public RelayCommand KopieerNaarKlembord => new RelayCommand(
											delegate
											{
												System.Windows.Clipboard.SetData(
													 DataFormats.Text, Tekst);
											});

		public RelayCommand Nee => new RelayCommand(
			delegate
			{
				CloseDialog();
			});

		public RelayCommand Ja => new RelayCommand(
			delegate
			{
				// The result is set before closing, so Yes is already stored when the dialog
				// closes.
				MessageBoxResult = MessageBoxResult.Yes;
				CloseDialog();
			});

		public MessageBoxResult MessageBoxResult { get; set; }
		public bool IsJaNeeDialoog { get; set; }
		#endregion
	}
}
