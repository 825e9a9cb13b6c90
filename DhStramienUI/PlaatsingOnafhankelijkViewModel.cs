using System.Windows;
using LorsaLin;
using DhGeometrie;
using DhStramien;
using System.ComponentModel;

namespace DhStramienUI
{	
	/// <summary>
	/// ViewModel voor het weergeven van plaatsingsinformatie van hulplijnen en hulpvlakken
	/// </summary>
	public class PlaatsingOnafhankelijkViewModel : INotifyPropertyChanged
	{
		#region "Delegates en events"

        /// <summary>
        /// Definitie van de delegate voor gebeurtenis wijziging plaatsing
        /// </summary>
		public delegate void PlaatsingGewijzigdHandler();
        /// <summary>
        /// Gebeurtenis wijziging plaatsing
        /// </summary>
		public PlaatsingGewijzigdHandler PlaatsingGewijzigd;
		#endregion// Delegates en events

		#region "Eigenschappen"
		/// <summary>
		/// plaatsing in object
		/// </summary>
		private DhStramienPlaatsingOnafhankelijk? mPlaatsing;
		#endregion// Eigenschappen

		#region "Constructors en destructors"
		/// <summary>
		/// Standaard constructor
		/// </summary>
		public PlaatsingOnafhankelijkViewModel() 
		{
			// The view model starts without a placement. Until Plaatsing is set, the getters
			// return 0 and the setters ignore input.
			mPlaatsing = null;
		}
		#endregion// Constructors en destructors

		#region "Eigenschappen"
		/// <summary>
		/// De plaatsing
		/// </summary>
		public DhStramienPlaatsingOnafhankelijk? Plaatsing
		{
			get { return mPlaatsing; }
			set { 
				mPlaatsing = value; 
				// Replacing the placement announces all bound properties. It also raises
				// PlaatsingGewijzigd, even when the new value is null.
				OnPropertyChanged("PlaatsX");
				OnPropertyChanged("PlaatsY");
				OnPropertyChanged("PlaatsZ");
				OnPropertyChanged("Hoek");
				OnPropertyChanged("Zichtbaar");
				PlaatsingGewijzigd?.Invoke();
			}
		}
		/// <summary>
		/// De x-coordinaat van de plaats
		/// </summary>
		public double PlaatsX
		{
			get {
				if (mPlaatsing == null) return 0;
				// Coordinates keep their decimals here, with no rounding.
				return mPlaatsing.Oorsprong.x; 
				}
			set {
				if (mPlaatsing == null) return;
				
				// Oorsprong is replaced by a new point built from the new x and the current y and
				// z, instead of being changed in place.
				mPlaatsing.Oorsprong = new DhGePunt(value,mPlaatsing.Oorsprong.y,mPlaatsing.Oorsprong.z);
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De y-coordinaat van de plaats
		/// </summary>
		public double PlaatsY
		{
			get {
				if (mPlaatsing == null) return 0;
				return mPlaatsing.Oorsprong.y; 
				}
			set {
				if (mPlaatsing == null) return;
				
				// A new point is built from the current x, the new y and the current z.
				mPlaatsing.Oorsprong = new DhGePunt(mPlaatsing.Oorsprong.x,value,mPlaatsing.Oorsprong.z);
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De z-coordinaat van de plaats
		/// </summary>
		public double PlaatsZ
		{
			get {
				if (mPlaatsing == null) return 0;
				return mPlaatsing.Oorsprong.z; 
				}
			set {
				if (mPlaatsing == null) return;
				
				// A new point is built from the current x and y and the new z.
				mPlaatsing.Oorsprong = new DhGePunt(mPlaatsing.Oorsprong.x,mPlaatsing.Oorsprong.y,value);
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De hoek van de plaats
		/// </summary>
		public double Hoek
		{
			get {
				if (mPlaatsing == null) return 0;
				return mPlaatsing.Hoek; 
				}
			set {
				if (mPlaatsing == null) return;

				// The angle is stored as given, and the change is reported afterwards.
				mPlaatsing.Hoek = value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Zichtbaarheidsindicator
		/// </summary>
		public Visibility Zichtbaar
		{
			get {
				if (mPlaatsing==null) return Visibility.Collapsed;
				else return Visibility.Visible;
				}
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
