using System;
using System.Windows;
using System.Windows.Media;
using LorsaLin;
using DhStramien;
using System.ComponentModel;

namespace DhStramienUI
{	
	/// <summary>
	/// ViewModel voor het weergeven van parameterinformatie
	/// </summary>
	public class ParameterViewModel : INotifyPropertyChanged
	{
		#region "Delegates en events"
		/// <summary>
		/// Delegate voor de gebeurtenis wanneerde parameter gewijzigd is
		/// </summary>
		public delegate void ParameterGewijzigdHandler();

		/// <summary>
		/// Gebeurtenis wanneer de parameter gewijzigd is
		/// </summary>
		public ParameterGewijzigdHandler ParameterGewijzigd;
		#endregion// Delegates en events

		#region "Eigenschappen"
		/// <summary>
		/// Parameter in wrapper
		/// </summary>
		private DhStramienParameter mParameter;
		#endregion// Eigenschappen

		#region "Constructors en destructors"
		/// <summary>
		/// Standaard constructor
		/// </summary>
		public ParameterViewModel() 
		{
			// A fresh parameter means the getters never read through null.
			mParameter = new DhStramienParameter();
		}
		/// <summary>
		/// Constructor met initialisatie StramienParameter object
		/// </summary>
		public ParameterViewModel(DhStramienParameter _Parameter)
		{
			mParameter = _Parameter;
		}
		#endregion// Constructors en destructors

		#region "Eigenschappen"
		/// <summary>
		/// Naam van de parameter
		/// </summary>
		public string Naam
		{
			get { return mParameter.Naam; }
			set { mParameter.Naam = value;
				  mParameter.WijzigStatus = eWijzigStatus.DhGewijzigd;
				  ParameterGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Waarde van de parameter in stringvorm
		/// </summary>
		public string StringWaarde
		{
			get 
			{
				// An empty Expressie means the parameter holds a plain number. Otherwise the
				// formula text is shown instead of the number.
				if (mParameter.Expressie == "")
				{
					return DhWaarde.WaardeToString(eItemWaardeType.DhDouble, mParameter.Waarde);
				}
				else
				{
					return mParameter.Expressie;
				}
			}
			set
			{
				// Text that passes the number check is stored as Waarde and clears the expression,
				// so the parameter becomes a plain number again. Any other text is kept as the
				// expression, and Waarde keeps its previous value.
				if (DhWaarde.Check(eItemWaardeType.DhDouble, value).Resultaat)
				{
					mParameter.Waarde = DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, value);
					mParameter.Expressie = "";
				}
				else
				{
					mParameter.Expressie = value;
				}
					  // The parameter is marked as changed and reported in both cases.
					  mParameter.WijzigStatus = eWijzigStatus.DhGewijzigd;
				  ParameterGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Geeft aan of deze parameter wijzigbaar is
		/// </summary>
		public bool Wijzigbaar
		{
			get { return mParameter.Wijzigbaar; }
		}
		/// <summary>
		/// de achtergrondkleur afhankelijk van de wijzigbaarheid
		/// </summary>
		public Brush AchtergrondBrush
		{
			get 
			{
				// Parameters that cannot be changed are shown on a light grey background.
				if (mParameter.Wijzigbaar)
				{
					return Brushes.Transparent;
				}
				else
				{
					return Brushes.LightGray; ;
				}
			}
		}
		/// <summary>
		/// Guid van het object
		/// </summary>
		public Guid ObjectId
		{
			get { return mParameter.ObjectId; }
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
