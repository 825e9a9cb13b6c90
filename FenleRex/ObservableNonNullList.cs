using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace FenleRex
{
	/// <summary>
	/// Lijst die nooit null-elementen bevat en wijzigingen meldt via <see cref="CollectionChanged"/>.
	/// </summary>
	public class ObservableNonNullList<T> : List<T>, INonNullList<T>
	{
		/// <summary>
		/// Indien waar worden geen wijzigingen gemeld.
		/// </summary>
		private bool mSuppressNotification;

		/// <summary>
		/// Indexeerder.
		/// </summary>
		/// <param name="index">De index.</param>
		/// <returns>Het object met de opgegeven index.</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index"/> is kleiner dan nul.</para>
		/// <para>-of-</para>
		/// <para>index is groter dan of gelijk aan <see cref="List{T}.Count"/>.</para>
		/// </exception>
		/// <exception cref="ArgumentNullException">De toegekende waarde is null-reference.</exception>
		public new T this[int index]
		{
			get
			{
				// The explicit check throws before List<T> would, so the bounds rule matches the
				// setter and RemoveAt.
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException();
				}
				return base[index];
			}
			set
			{
				// The null check comes first, so a null value at an invalid index reports
				// ArgumentNullException, not ArgumentOutOfRangeException.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException();
				}
				// The old element is read before the write, because the Replace notification needs
				// both the new and the replaced item.
				T oude = base[index];
				base[index] = value;
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
						NotifyCollectionChangedAction.Replace, value, oude);
				OnCollectionChanged(e);
			}
		}

		/// <summary>
		/// Indien waar zal er geen wijziging worden gemeld.
		/// </summary>
		public bool SuppressNotification
		{
			get { return mSuppressNotification; }
			set { mSuppressNotification = value; }
		}

		/// <summary>
		/// Meldt de wijziging aan eventuele observers.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Initialiseert een nieuwe instantie van de klasse <see cref="ObservableNonNullList{T}"/>,
		/// die leeg is en de standaardinitiële capaciteit heeft.
		/// </summary>
		public ObservableNonNullList()
		{
		}

		/// <summary>
		/// Initialiseert een nieuwe instantie van de klasse <see cref="ObservableNonNullList{T}"/>,
		/// die de elementen bevat in de opgegeven verzameling en de capaciteit heeft die nodig is
		/// om deze elementen te kunnen opnemen.
		/// </summary>
		/// <param name="collection">
		/// De verzameling waarvan de elementen worden gekopieerd naar de nieuwe lijst.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="collection"/> is null-reference.</exception>
		/// <exception cref="ArgumentException"><paramref name="collection"/> bevat null-elementen.</exception>
		public ObservableNonNullList(IEnumerable<T> collection)
		{
			// AddRange raises CollectionChanged, but no handler can be attached yet inside the
			// constructor, so nothing is reported here.
			AddRange(collection); // ook controle op null.
		}

		/// <summary>
		/// Initialiseert een nieuwe instantie van de klasse <see cref="ObservableNonNullList{T}"/>,
		/// die leeg is en de capaciteit heeft die is opgegeven.
		/// </summary>
		/// <param name="capacity">
		/// Het aantal elementen dat de nieuwe lijst aanvankelijk kan bevatten.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="capacity"/> is kleiner dan 0.</exception>
		public ObservableNonNullList(int capacity) : base(capacity)
		{
		}

		/// <summary>
		/// Voegt een object toe aan het einde van de <see cref="ObservableNonNullList{T}"/>.
		/// </summary>
		/// <param name="item">
		/// Het object dat aan het einde wordt toegevoegd. De waarde mag niet null zijn.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is null-reference.</exception>
		public new void Add(T item)
		{
			// Because these members are declared with new, not override, the null check and
			// notification only run when the call goes through ObservableNonNullList<T>; a call
			// through List<T> or IList<T> skips both.
			if (item == null)
			{
				throw new ArgumentNullException();
			}
			base.Add(item);
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Add, item);
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Voegt de elementen van de opgegeven verzameling toe het einde van de lijst.
		/// </summary>
		/// <param name="collection">
		/// De verzameling waarvan de elementen aan het einde van de lijst worden opgenomen.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="collection"/> is null-reference.</exception>
		/// <exception cref="ArgumentException"><paramref name="collection"/> bevat null-elementen.</exception>
		public new void AddRange(IEnumerable<T> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException();
			}
			// The whole collection is checked before anything is added, so a null element leaves
			// the list unchanged instead of half-filled.
			foreach (T item in collection)
			{
				if (item == null)
				{
					throw new ArgumentException();
				}
			}
			// The collection is enumerated three times (check, add, notify); a lazy sequence must
			// return the same elements each time, or the check and the event do not match what was
			// added.
			base.AddRange(collection);
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Add, new List<T>(collection));
			OnCollectionChanged(e);
		}

		/// <summary>Verwijdert alle elementen uit de lijst.</summary>
		public new void Clear()
		{
			// The contents are copied before clearing because base.Clear leaves nothing to report;
			// an empty list still raises a Remove event with no items.
			List<T> oude = new List<T>(this);
			base.Clear();
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Remove, new List<T>(oude));
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Voegt een element in de lijst in op de opgegeven index.
		/// </summary>
		/// <param name="index">Het nulgebaseerde indexpunt waarop het <paramref name="item"/> moet worden ingevoegd.</param>
		/// <param name="item">Het object dat moet worden ingevoegd. De waarde mag niet null zijn.</param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is null-reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index" /> is kleiner dan nul.</para>
		/// <para>-of-</para>
		/// <para><paramref name="index" /> is groter dan <see cref="List{T}.Count"/>.</para>
		/// </exception>
		public new void Insert(int index, T item)
		{
			if (item == null)
			{
				throw new ArgumentNullException();
			}
			// Index may equal Count, which inserts at the end; that is why this bound uses > where
			// the indexer uses >=.
			if (index < 0 || index > Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			base.Insert(index, item);
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Add, item);
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Voegt de elementen van de opgegeven verzameling in in de lijst op de opgegeven index.
		/// </summary>
		/// <param name="index">De op nul gebaseerde index waarop de nieuwe elementen worden ingevoegd.</param>
		/// <param name="collection">
		/// De verzameling waarvan de elementen in de lijst worden ingevoegd.
		/// De collectie en haar elementen mogen niet null zijn.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index" /> is kleiner dan nul.</para>
		/// <para>-of-</para>
		/// <para><paramref name="index" /> is groter dan <see cref="List{T}.Count"/>.</para>
		/// </exception>
		/// <exception cref="ArgumentNullException"><paramref name="collection"/> is null-reference.</exception>
		/// <exception cref="ArgumentException"><paramref name="collection"/> bevat null-elementen.</exception>
		public new void InsertRange(int index, IEnumerable<T> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException();
			}
			foreach (T item in collection)
			{
				if (item == null)
				{
					throw new ArgumentException();
				}
			}
			// Null elements are checked before the index, so a collection holding nulls at an
			// invalid index throws ArgumentException.
			if (index < 0 || index > Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			base.InsertRange(index, collection);
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Add, new List<T>(collection));
			OnCollectionChanged(e);
		}

		/// <summary>Verwijdert het eerste voorkomen van het opgegeven object uit de <see cref="ObservableNonNullList{T}"/>.</summary>
		/// <param name="item">Het te verwijderen object.</param>
		/// <returns>
		/// true indien het <paramref name="item" /> is gevonden en verwijderd; anders, is het false.
		/// </returns>
		public new bool Remove(T item)
		{
			// Only a found and removed item raises an event; a missing item returns false
			// silently.
			bool verwijderd = base.Remove(item);
			if (verwijderd)
			{
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
						NotifyCollectionChangedAction.Remove, item);
				OnCollectionChanged(e);
			}
			return verwijderd;
		}

		/// <summary>
		/// Verwijdert alle elementen die overeenkomen met de voorwaarden van het opgegeven predikaat.
		/// </summary>
		/// <param name="match">
		/// De <see cref="Predicate{T}" />-gemachtigde die het te verwijderen element definieert.
		/// </param>
		/// <returns>Het aantal verwijderde elementen.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="match"/> is null-reference.</exception>
		public new int RemoveAll(Predicate<T> match)
		{
			if (match == null)
			{
				throw new ArgumentNullException();
			}
			// Matches are gathered first and then removed one by one with base.Remove, so the
			// event lists every removed item in list order.
			List<T> tBeVerwijderen = FindAll(match);
			foreach (T item in tBeVerwijderen)
			{
				base.Remove(item);
			}
			int aantalVerwijderd = tBeVerwijderen.Count;
			// No event is raised when nothing matched.
			if (aantalVerwijderd > 0)
			{
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
						NotifyCollectionChangedAction.Remove, tBeVerwijderen);
				OnCollectionChanged(e);
			}
			return aantalVerwijderd;
		}

		/// <summary>
		/// Hiermee wordt het element verwijderd met de opgegeven index uit <see cref="ObservableNonNullList{T}"/>.
		/// </summary>
		/// <param name="index">De op nul gebaseerde index van het te verwijderen element.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index" /> is kleiner dan 0.</para>
		/// <para>-of-</para>
		/// <para><paramref name="index" /> is groter dan of gelijk aan <see cref="List{T}.Count"/>.</para>
		/// </exception>
		public new void RemoveAt(int index)
		{
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			// The item is read before removal so the Remove event can carry it.
			T item = base[index];
			base.RemoveAt(index);
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Remove, item);
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Hiermee wordt het opgegeven bereik aan elementen uit de hele lijst verwijderd.
		/// </summary>
		/// <param name="index">De op nul gebaseerde index van het te verwijderen elementbereik.</param>
		/// <param name="count">Het aantal te verwijderen elementen.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> is kleiner dan 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="count" /> is kleiner dan 0.</exception>
		/// <exception cref="ArgumentException"><paramref name="index" /> en <paramref name="count" /> geen geldig aanzicht geven op de <see cref="ObservableNonNullList{T}" />.</exception>
		public new void RemoveRange(int index, int count)
		{
			if (index < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			// An index equal to Count is accepted when count is 0, so removing an empty range
			// at the end succeeds.
			if (Count - index < count)
			{
				throw new ArgumentException();
			}
			// GetRange captures the removed elements before they leave the list; for example index
			// 2 and count 3 report the elements that were at 2, 3 and 4.
			List<T> oude = GetRange(index, count);
			base.RemoveRange(index, count);
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Remove, oude);
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Roept de <see cref="CollectionChanged"/> gebeurtenis aan.
		/// </summary>
		/// <param name="e">Gebeurtenisgegevens om door te geven.</param>
		private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// While SuppressNotification is true, changes are not reported and no catch-up event
			// is raised afterwards.
			if (!SuppressNotification && CollectionChanged != null)
			{
				CollectionChanged(this, e);
			}
		}
	}
}
