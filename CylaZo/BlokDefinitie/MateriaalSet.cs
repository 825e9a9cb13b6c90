/*
 * Holds a named list of Materiaal objects, a default material taken from that list and a highest
 * material id, and raises PropertyChanged when any of these change. Materials added to the list
 * are subscribed to, so a property change on one of them is reported as a "Materialen" change of
 * the set. Copy builds an independent set with copied materials and finds the default again by
 * name. IsGelijkAan compares two sets by value, with materials compared in list order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace CylaZo.BlokDefinitie
{
	public class MateriaalSet : INotifyPropertyChanged
	{
		#region Properties

		private string mNaam;
		public string Naam
		{
			get { return mNaam; }

			set
			{
				string oldValue = Naam;
				mNaam = value;
				if (oldValue != Naam)
				{
					OnPropertyChanged("Naam");
				}
			}
		}

		private ObservableCollection<Materiaal> mMaterialen = new ObservableCollection<Materiaal>();
		public ObservableCollection<Materiaal> Materialen
		{
			get { return mMaterialen; }

			set
			{
				ObservableCollection<Materiaal> oldValue = Materialen;
				mMaterialen = value;
				// When the current default is not in the new list, the first material becomes the
				// default, or null if the list is empty.
				if (!Materialen.Contains(DefaultMateriaal))
				{
					DefaultMateriaal = Materialen.FirstOrDefault();
				}
				if (oldValue != Materialen)
				{
					// Hooks the new list and its existing items, so later additions and edits of
					// materials are reported as "Materialen" changes.
					Materialen.CollectionChanged += Materialen_CollectionChanged;
					AttachMateriaalNotifiers(Materialen);
					OnPropertyChanged("Materialen");
				}
			}
		}

		private Materiaal mDefaultMateriaal;
		public Materiaal DefaultMateriaal
		{
			get { return mDefaultMateriaal; }

			set
			{
				Materiaal oldValue = DefaultMateriaal;
				mDefaultMateriaal = value;
				if (oldValue != DefaultMateriaal)
				{
					OnPropertyChanged("DefaultMateriaal");
				}
			}
		}

		private int mHoogsteMateriaalId;
		public int HoogsteMateriaalId
		{
			get { return mHoogsteMateriaalId; }
			set
			{
				int oldValue = HoogsteMateriaalId;
				mHoogsteMateriaalId = value;
				if (oldValue != HoogsteMateriaalId)
				{
					OnPropertyChanged("HoogsteMateriaalId");
				}
			}
		}

		#endregion

		#region Constructors

		public MateriaalSet()
		{
			mMaterialen.CollectionChanged += Materialen_CollectionChanged;
		}

		public MateriaalSet(string naam, IEnumerable<Materiaal> materialen)
		{
			Naam = naam;
			Materialen = new ObservableCollection<Materiaal>(materialen);
		}

		#endregion

		public MateriaalSet Copy()
		{
			// Fields are set directly, so the copy raises no events and skips the setter's default
			// selection. The parameterless constructor hooked the discarded empty list, not this
			// one.
			var result = new MateriaalSet {mNaam = Naam, mHoogsteMateriaalId = HoogsteMateriaalId, mMaterialen = new ObservableCollection<Materiaal> (Materialen.Select(materiaal => materiaal.Copy()))};
			// The replaced list is hooked here instead, and so are its copied materials.
			result.mMaterialen.CollectionChanged += result.Materialen_CollectionChanged;
			result.AttachMateriaalNotifiers(result.mMaterialen);
			if (DefaultMateriaal != null)
			{
				// The default is found by Naam among the copies. If no copy has that name the
				// default is null, and if several do, the first is used.
				result.mDefaultMateriaal = result.mMaterialen.FirstOrDefault(materiaal => materiaal.Naam == DefaultMateriaal.Naam);
			}
			return result;
		}

		public bool IsGelijkAan(MateriaalSet materiaalSet)
		{
		    if(ZijnGelijk(Naam,materiaalSet.Naam))
		    {
		        if (Materialen.Count == materiaalSet.Materialen.Count)
		        {
		            // Zip pairs materials by position, so two sets with the same materials in a
		            // different order are not equal.
		            if (Materialen.Zip(materiaalSet.Materialen, (a, b) => a.IsGelijkAan(b)).All(x => x))
		            {
		                if (DefaultMateriaal == null ? materiaalSet.DefaultMateriaal == null : DefaultMateriaal.IsGelijkAan(materiaalSet.DefaultMateriaal))
		                {
		                    return HoogsteMateriaalId == materiaalSet.HoogsteMateriaalId;
		                }
		            }
		        }
		    }
		    return false;
		}

		/// <summary>
		/// Null-safe equality: two nulls are equal, and a null never equals a non-null value.
		/// </summary>
		private bool ZijnGelijk(object o1, object o2)
		{
		    if(o1 == null)
		    {
		        return o2==null;
		    }
            return o1.Equals(o2);
		}

		private void Materialen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Remove and Reset carry no NewItems, so there is nothing to subscribe to.
			if (e.NewItems == null)
			{
				return;
			}
			// A Move reports items that are already in the list, so they are skipped to avoid
			// subscribing to them a second time.
			if (e.Action != NotifyCollectionChangedAction.Move)
			{
				AttachMateriaalNotifiers(e.NewItems.OfType<Materiaal>());
			}
		}

		internal void AttachMateriaalNotifiers(IEnumerable<Materiaal> materialen)
		{
			foreach (Materiaal materiaal in materialen)
			{
				materiaal.PropertyChanged += materiaal_PropertyChanged;
			}
		}

		/// <summary>
		/// Any change inside a material is reported as a change of the whole Materialen property.
		/// </summary>
		void materiaal_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("Materialen");
		}

		#region Interface Implementation

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
