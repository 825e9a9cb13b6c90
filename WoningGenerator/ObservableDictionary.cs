using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.ObjectModel;

namespace CylaZo.BlokDefinitie {
    /// <summary>
    /// An observable version of a dictionary, using an observable collection for easy databinding.
    /// For some reason still not implimented in .net Framework:
    /// http://msdn.microsoft.com/en-us/library/ms668604.aspx
    /// http://codereview.stackexchange.com/questions/18400/implementing-observabledictionarytkey-tvalue
    /// </summary>
    /// <typeparam name="TKey">key type</typeparam>
    /// <typeparam name="TValue">value type</typeparam>
    public partial class ObservableDictionary<TKey, TValue> : ObservableCollection<ObservableKeyValuePair<TKey, TValue>>, IObservableDictionary {

        public ObservableDictionary() {
        }

        public ObservableDictionary(IEnumerable<ObservableKeyValuePair<TKey, TValue>> items)
            : base(items) {
        }

        public void Add(TKey key, TValue value) {
            Add(new ObservableKeyValuePair<TKey, TValue>(key, value));
        }

        /// <summary>
        /// Checks if the dictionary contains the provided key.
        /// </summary>
        /// <param name="key">The key to check for.</param>
        /// <returns>A boolean indicating the presence of the key in the dictionary.</returns>
        public bool ContainsKey(object key) {
            // A key that is not a TKey, including null, gives false rather than an exception.
            return key is TKey && ContainsKey((TKey)key);
        }

        /// <summary>
        /// Checks if the dictionary contains the provided key.
        /// </summary>
        /// <param name="key">The key to check for.</param>
        /// <returns>A boolean indicating the presence of the key in the dictionary.</returns>
        public bool ContainsKey(TKey key) {
            // Lookup is a linear scan with the default comparer. Add never checks for duplicates,
            // so the first matching pair wins here and in the indexers.
            if (GeefHash(key, out var gevonden)) return gevonden != null;
            return this.Any(kv => EqualityComparer<TKey>.Default.Equals(kv.Key, key));
        }

        /// <summary>
        /// Removes a key and value pair from the dictionary by their key.
        /// </summary>
        /// <param name="key">The key of the pair to remove.</param>
        public void RemoveKey(TKey key) {
            var itemToRemove = this.FirstOrDefault(kv => EqualityComparer<TKey>.Default.Equals(kv.Key, key));
            // A missing key is a no-op. Only the first pair with that key is removed.
            if (itemToRemove != null)
                Remove(itemToRemove);
        }

        /// <summary>
        /// Attempt to access or set a value by a provided key.  If the value
        /// provided as a key is not of the generic type, the method will 
        /// throw an exception.
        /// </summary>
        /// <param name="key">The key of the value to access or set.</param>
        /// <returns>The value stored by the specified key.</returns>
        public object this[object key] {
            get {
                // A null key also fails the type test and throws.
                if (!(key is TKey)) throw new Exception("Provided key does not have the correct type");
                return this[(TKey)key];
            }
            set {
                if (!(key is TKey)) throw new Exception("Provided key does not have the correct type");
                // A null value throws even when TValue itself allows null.
                if (!(value is TValue)) throw new Exception("Provided value does not have the correct type");
                this[(TKey)key] = (TValue)value;
            }
        }

        /// <summary>
        /// Accesses or sets a value in the dictionary by the provided key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve or replace.</param>
        /// <returns>The value stored in the slot specified by the key.</returns>
        public TValue this[TKey key] {
            get { 
                // First throws InvalidOperationException when the key is absent; the getter never
                // returns a default.
                if (GeefHash(key, out var gevonden) && gevonden != null) return gevonden.Value;
                return this.First(kv => EqualityComparer<TKey>.Default.Equals(kv.Key, key)).Value; 
            }
            set {
                var item = this.First(kv => EqualityComparer<TKey>.Default.Equals(kv.Key, key));
				// Writing an equal value raises neither PropertyChanged nor CollectionChanged.
				if (!EqualityComparer<TValue>.Default.Equals(item.Value, value)) {
                    item.Value = value;
                    // The pair is changed in place, so the Replace event carries null as the old
                    // item and the same pair as the new item. The pair has also raised its own
                    // Value notification.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, null));
                }
            }
        }
    }
}
