using System;
using System.Collections.Generic;
using System.Windows;
using LorsaLin;
using DhStramien;
using System.ComponentModel;
using static DhStramien.DhStramienPlaatsing;

namespace DhStramienUI
{	
	/// <summary>
	/// ViewModel voor het weergeven van dwarsverbanden
	/// </summary>
	public class PlaatsingSimpelViewModel : INotifyPropertyChanged
	{
		#region "Delegates en events"
		/// <summary>
		/// Delegate voor de gebeurtenis wanneerde plaatsing gewijzigd is
		/// </summary>
		public delegate void PlaatsingGewijzigdHandler();

		/// <summary>
		/// gebeurtenis wanneer de plaatsing gewijzigd is
		/// </summary>
		public PlaatsingGewijzigdHandler PlaatsingGewijzigd;

		/// <summary>
		/// Definitie van de delegate voor wijziging van de orientatie
		/// </summary>
		public delegate void OrientatieGewijzigdHandler(DhStramienPlaatsing.OrientatieEnumType Oud, DhStramienPlaatsing.OrientatieEnumType Nieuw);
		/// <summary>
		/// Gebeurtenis wanneer de orientatie gewijzigd is
		/// </summary>
		public OrientatieGewijzigdHandler OrientatieGewijzigd;
		#endregion// Delegates en events

		#region "Eigenschappen"
		/// <summary>
		/// plaatsing in wrapper
		/// </summary>
		private DhStramienPlaatsingInwendig? mPlaatsing;
		#endregion// Eigenschappen

		#region "Constructors en destructors"
		/// <summary>
		/// Standaard constructor
		/// </summary>
		public PlaatsingSimpelViewModel() 
		{
			// The view model starts without a placement. Until Plaatsing is set, the getters
			// return defaults and the setters ignore input.
			mPlaatsing = null;
		}
		#endregion// Constructors en destructors

		#region "Eigenschappen"
		/// <summary>
		/// De plaatsing
		/// </summary>
		public DhStramienPlaatsingInwendig? Plaatsing
		{
			get { return mPlaatsing; }
			set { 
				mPlaatsing = value; 
				// Every bound property reads through the placement, so all of them are announced
				// whenever it is replaced, including by null. PlaatsingGewijzigd is not raised
				// here.
				OnPropertyChanged("VanX");
				OnPropertyChanged("VanY");
				OnPropertyChanged("VanZ");
				OnPropertyChanged("VanOffsetX");
				OnPropertyChanged("VanOffsetY");
				OnPropertyChanged("VanOffsetZ");
				OnPropertyChanged("GeselecteerdeOrientatie");
				OnPropertyChanged("Zichtbaar");
				OnPropertyChanged("ErIsEenPlaatsing");
			}
		}
		/// <summary>
		/// De x-coordinaat van het binnendeel
		/// </summary>
		public int VanX
		{
			get {
				if (mPlaatsing == null) return 0;
				// The coordinate is shown as a whole number. The cast truncates toward zero, so
				// 1234.7 shows as 1234 and -0.5 as 0. Writing a value back stores that whole
				// number.
				return (int)mPlaatsing.Van.x; 
				}
			set { 
				if (mPlaatsing == null) return;

				// The point inside the placement is changed in place, and the change is reported
				// afterwards.
				mPlaatsing.Van.x = (double)value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De y-coordinaat van het binnendeel
		/// </summary>
		public int VanY
		{
			get {
				if (mPlaatsing == null) return 0;
				return (int)mPlaatsing.Van.y; 
				}
			set {
				if (mPlaatsing == null) return;
				
				mPlaatsing.Van.y = (double)value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De z-coordinaat van het binnendeel
		/// </summary>
		public int VanZ
		{
			get {
				if (mPlaatsing == null) return 0;
				return (int)mPlaatsing.Van.z; 
				}
			set { 
				if (mPlaatsing == null) return;
				
				mPlaatsing.Van.z = (double)value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Offset om van het goede punt te beginnen
		/// </summary>
		public double VanOffsetX
		{
			get {
				if (mPlaatsing == null) return 0;
				// Offsets keep their decimals, unlike the coordinates above.
				return mPlaatsing.VanOffset.x; 
				}
			set { 
				if (mPlaatsing == null) return;
				
				mPlaatsing.VanOffset.x = value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Offset om van het goede punt te beginnen
		/// </summary>
		public double VanOffsetY
		{
			get {
				if (mPlaatsing == null) return 0;
				return mPlaatsing.VanOffset.y; 
				}
			set {
				if (mPlaatsing == null) return;
				
				mPlaatsing.VanOffset.y = value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Offset om van het goede punt te beginnen
		/// </summary>
		public double VanOffsetZ
		{
			get {
				if (mPlaatsing == null) return 0;
				return mPlaatsing.VanOffset.z; 
				}
			set {
				if (mPlaatsing == null) return;
				
				mPlaatsing.VanOffset.z = value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De geselecteerde orientatie ten opzichte van het draagwerk
		/// </summary>
		public OrientatieEnumType GeselecteerdeOrientatie
		{
			get {if (mPlaatsing == null) return OrientatieEnumType.Ongedefinieerd; 
				return mPlaatsing.Orientatie;}
			set {if (mPlaatsing == null) return; 
				// The old orientation is read before it is overwritten, so the handler receives
				// both values. This setter raises OrientatieGewijzigd, not PlaatsingGewijzigd.
				OrientatieEnumType oud = mPlaatsing.Orientatie;
				mPlaatsing.Orientatie = value;
				OrientatieGewijzigd?.Invoke(oud,value); 
				}
		}
		/// <summary>
		/// Alle mogelijke orientaties
		/// </summary>
		public List<OrientatieEnumType> Orientaties
		{
			get
			{
				List<OrientatieEnumType> result = new List<DhStramienPlaatsing.OrientatieEnumType>();
				// Each read builds a new list with every value of the enum, Ongedefinieerd
				// included, ordered by numeric value.
				foreach (DhStramienPlaatsing.OrientatieEnumType it in System.Enum.GetValues(typeof(DhStramienPlaatsing.OrientatieEnumType)))
				{
					result.Add(it);
				}
				return result;
			}
		}
		/// <summary>
		/// Zichtbaarheidsindicator
		/// </summary>
		public Visibility Zichtbaar
		{
			get {
				// The panel collapses when there is no placement.
				if (mPlaatsing==null) return Visibility.Collapsed;
				else return Visibility.Visible;
				}
		}
		/// <summary>
		/// Geeft aan of er een plaatsing is gedefinieerd
		/// </summary>
		public bool ErIsEenPlaatsing
		{
			get {
				// This is the same condition as Zichtbaar, given as a bool.
				return (mPlaatsing != null);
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
