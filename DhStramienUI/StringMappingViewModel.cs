using System;
using System.Windows;
using LorsaLin;
using System.ComponentModel;

namespace DhStramienUI
{	
	/// <summary>
	/// ViewModel voor het weergeven van stringMappinginformatie
	/// </summary>
	public class StringMappingViewModel : INotifyPropertyChanged
	{

		#region "Eigenschappen"
		/// <summary>
		/// Delegate voor de gebeurtenis wanneerde mapping gewijzigd is
		/// </summary>
		public delegate void MappingGewijzigdHandler();

		/// <summary>
		/// Gebeurtenis wanneer de mapping gewijzigd is
		/// </summary>
		public MappingGewijzigdHandler MappingGewijzigd;

		/// <summary>
		/// Stringmapping in wrapper
		/// </summary>
		private DhStringMapping mMapping;
		#endregion// Eigenschappen

		#region "Constructors en destructors"
		/// <summary>
		/// Standaard constructor
		/// </summary>
		public StringMappingViewModel() 
		{
			// A fresh mapping means the getters never read through null.
			mMapping = new DhStringMapping();
		}
		/// <summary>
		/// Constructor met initialisatie StringMapping object
		/// </summary>
		public StringMappingViewModel(DhStringMapping _Mapping)
		{
			// Edits made through this view model are written into the given mapping.
			mMapping = _Mapping;
		}
		#endregion

		#region "Eigenschappen"
		/// <summary>
		/// de bron van de mapping
		/// </summary>
		public string Bron
		{
			get { return mMapping.Bron; }
			// Each edit writes into the mapping first, then marks it as changed, then raises
			// MappingGewijzigd. Listeners therefore see the new value already stored.
			set { mMapping.Bron = value; 
				  mMapping.WijzigStatus = eWijzigStatus.DhGewijzigd;
				  MappingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Het doel
		/// </summary>
		public string Doel
		{
			get { return mMapping.Doel; }
			// Same order as for Bron: store, mark as changed, then report.
			set { mMapping.Doel = value;
				  mMapping.WijzigStatus = eWijzigStatus.DhGewijzigd;
				  MappingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Guid van het object
		/// </summary>
		public Guid ObjectId
		{
			get { return mMapping.ObjectId; }
		}
		#endregion
		#region"Implementatie interface INotifyPropertyChanged"
		/// <summary>
		/// Implementatie INotifyPropertyChanged
		/// </summary>
		public event PropertyChangedEventHandler? PropertyChanged;

		/// <summary>
		/// Implementatie INotifyPropertyChanged
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion		
	}
}
