using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace CylaZo.BlokDefinitie {
	/// <summary>
	/// Een key value pair die INotifyPropertyChanged ondersteund
	/// </summary>
	[DebuggerDisplay("({Key}, {Value})")]
	public class ObservableKeyValuePair<TKey, TValue> : INotifyPropertyChanged {

		/// <summary>
		/// De key
		/// </summary>
		private TKey mKey;
		public TKey Key { 
			get => mKey;
			set {
				var oldValue = Key;
				mKey = value;
				// The event fires only on a real change by the default comparer. Assigning the
				// same key again stays silent.
				if (!EqualityComparer<TKey>.Default.Equals(oldValue, Key)) {
					OnPropertyChanged("Key");
				}
			}
		}

		/// <summary>
		/// De waarde
		/// </summary>
		private TValue mValue;
		public TValue Value {
			get => mValue;
			set {
				var oldValue = Value;
				mValue = value;
				// Same rule as Key: an equal value raises no Value notification.
				if (!EqualityComparer<TValue>.Default.Equals(oldValue, Value)) {
					OnPropertyChanged("Value");
				}
			}
		}

		/// <summary>
		/// Maakt een default key-value-paar
		/// </summary>
		public ObservableKeyValuePair() {
		}

		/// <summary>
		/// Maakt een key-value-paar
		/// </summary>
		public ObservableKeyValuePair(TKey key, TValue value) {
			// This goes through the setters, but a new instance has no subscribers yet, so nothing
			// is delivered.
			Key = key;
			Value = value;
		}

		/// <summary>
		/// Maakt een kopie van het key-value-paar
		/// </summary>
		public ObservableKeyValuePair<TKey, TValue> Copy() {
			// The key and value are copied by assignment. The new pair starts without subscribers.
			return new ObservableKeyValuePair<TKey, TValue>(Key, Value);
		}

		/// <summary>
		/// Implimentatie van INotifyPropertyChanged
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName) {
			// Without this check, raising with no subscribers would throw a
			// NullReferenceException.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
