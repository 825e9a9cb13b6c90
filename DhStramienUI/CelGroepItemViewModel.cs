using System.ComponentModel;
using DhStramien;

namespace DhStramienUI
{
	/// <summary>
	/// One cell group in the group list of the cells editor: its shown name and whether it is
	/// drawn.
	/// </summary>
	public class CelGroepItemViewModel : INotifyPropertyChanged
	{
		private DhStramienCelGroep mCelGroep;
		private string mNaam;
		private bool mAfbeelden;

		public delegate void CelGroepAfbeeldenGewijzigdHandler();
		public event CelGroepAfbeeldenGewijzigdHandler CelGroepAfbeeldenGewijzigd;

		public DhStramienCelGroep CelGroep
		{
			get { return mCelGroep; }
			set
			{
				mCelGroep = value;
				Naam = value?.Naam;
			}
		}

		public string Naam
		{
			get { return mNaam; }
			set
			{
				mNaam = value;
				OnPropertyChanged(nameof(Naam));
			}
		}

		/// <summary>
		/// Every assignment is reported, so the editor redraws unless it has muted itself.
		/// </summary>
		public bool Afbeelden
		{
			get { return mAfbeelden; }
			set
			{
				mAfbeelden = value;
				OnPropertyChanged(nameof(Afbeelden));
				CelGroepAfbeeldenGewijzigd?.Invoke();
			}
		}

		public override string ToString()
		{
			return mNaam;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
