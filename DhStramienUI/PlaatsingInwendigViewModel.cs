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
	public class PlaatsingInwendigViewModel : INotifyPropertyChanged
	{
		#region "Delegates en events"
		/// <summary>
		/// Delegate voor de gebeurtenis wanneerde plaatsing gewijzigd is
		/// </summary>
		public delegate void PlaatsingGewijzigdHandler();

		/// <summary>
		/// Gebeurtenis wanneer de plaatsing gewijzigd is
		/// </summary>
		public PlaatsingGewijzigdHandler PlaatsingGewijzigd;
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
		public PlaatsingInwendigViewModel() 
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
				// All start and end coordinates, offsets, orientation and visibility read through
				// the placement, so all of them are announced when it is replaced, including by
				// null. PlaatsingGewijzigd is not raised here; only edits raise it.
				OnPropertyChanged("VanX");
				OnPropertyChanged("VanY");
				OnPropertyChanged("VanZ");
				OnPropertyChanged("TotX");
				OnPropertyChanged("TotY");
				OnPropertyChanged("TotZ");
				OnPropertyChanged("VanOffsetX");
				OnPropertyChanged("VanOffsetY");
				OnPropertyChanged("VanOffsetZ");
				OnPropertyChanged("TotOffsetX");
				OnPropertyChanged("TotOffsetY");
				OnPropertyChanged("TotOffsetZ");
				OnPropertyChanged("GeselecteerdeOrientatie");
				OnPropertyChanged("Zichtbaar");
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
				// 1234.7 shows as 1234 and -0.5 as 0.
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
		/// De x-coordinaat van het binnendeel
		/// </summary>
		public int TotX
		{
			get {
				if (mPlaatsing == null) return 0;
				// The end point follows the same rule as the start point: it is truncated toward
				// zero when shown and stored as a whole number when edited.
				return (int)mPlaatsing.Tot.x; 
				}
			set {
				if (mPlaatsing == null) return;

				// The end point is changed in place, and the change is reported afterwards.
				mPlaatsing.Tot.x = (double)value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De y-coordinaat van het binnendeel
		/// </summary>
		public int TotY
		{
			get {
				if (mPlaatsing == null) return 0;
				return (int)mPlaatsing.Tot.y; 
				}
			set {
				if (mPlaatsing == null) return;
				
				mPlaatsing.Tot.y = (double)value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// De z-coordinaat van het binnendeel
		/// </summary>
		public int TotZ
		{
			get {
				if (mPlaatsing == null) return 0;
				return (int)mPlaatsing.Tot.z; 
				}
			set {
				if (mPlaatsing == null) return;
				
				mPlaatsing.Tot.z = (double)value;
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
				// Start offsets keep their decimals, unlike the coordinates.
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
		/// Offset om van het goede punt te beginnen
		/// </summary>
		public double TotOffsetX
		{
			get {
				if (mPlaatsing == null) return 0;
				// End offsets also keep their decimals.
				return mPlaatsing.TotOffset.x; 
				}
			set {
				if (mPlaatsing == null) return;

				mPlaatsing.TotOffset.x = value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Offset om van het goede punt te beginnen
		/// </summary>
		public double TotOffsetY
		{
			get {
				if (mPlaatsing == null) return 0;
				return mPlaatsing.TotOffset.y; 
				}
			set { 
				if (mPlaatsing == null) return;
				
				mPlaatsing.TotOffset.y = value;
				  PlaatsingGewijzigd?.Invoke();
				}
		}
		/// <summary>
		/// Offset om van het goede punt te beginnen
		/// </summary>
		public double TotOffsetZ
		{
			get {
				if (mPlaatsing == null) return 0;
				return mPlaatsing.TotOffset.z; 
				}
			set { 
				if (mPlaatsing == null) return;
				
				mPlaatsing.TotOffset.z = value;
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
				// Here an orientation change is reported as an ordinary PlaatsingGewijzigd,
				// without the old value.
				mPlaatsing.Orientatie = value;
				PlaatsingGewijzigd?.Invoke(); 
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
