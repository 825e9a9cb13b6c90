/*
 * Groups KostenRegel lines under a chapter name and totals their costs. Any property change of a
 * contained line is relayed as a change of the chapter's own KostenRegels property, so one
 * subscription to the chapter covers edits inside its lines. To keep that working, every path that
 * installs or fills the collection subscribes to the lines it brings in: the default constructor,
 * the KostenRegels setter, Copy and the CollectionChanged handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace WoningGenerator
{
	public class KostenRegelHoofdstuk : INotifyPropertyChanged
	{
		private string mNaam;
		public string Naam
		{
			get { return mNaam; }
			set { if (mNaam != value) { mNaam = value; OnPropertyChanged("Naam"); } }
		}

		private ObservableCollection<KostenRegel> mKostenRegels = new ObservableCollection<KostenRegel>();
		public ObservableCollection<KostenRegel> KostenRegels
		{
			get { return mKostenRegels; }
			set
			{
				if (mKostenRegels != value)
				{
					mKostenRegels = value;
					AttachRegelNotifiers(KostenRegels);
					KostenRegels.CollectionChanged += KostenRegels_CollectionChanged;
					OnPropertyChanged("KostenRegels");
				}
			}
		}

		/// <summary>
		/// Only the initial empty collection is hooked here; lines added later are attached by
		/// KostenRegels_CollectionChanged.
		/// </summary>
		public KostenRegelHoofdstuk()
		{
			mKostenRegels.CollectionChanged += KostenRegels_CollectionChanged;
		}

		public KostenRegelHoofdstuk(string naam, IEnumerable<KostenRegel> kostenRegels)
		{
			Naam = naam;
			KostenRegels = new ObservableCollection<KostenRegel>(kostenRegels);
		}

		/// <summary>
		/// Sums only the lines that IsToegestaan allows; overrideHoofdstukken is passed on as the
		/// base for percentage lines.
		/// </summary>
		public double BerekenTotaleKosten(Woning woning, bool metBtw, IEnumerable<KostenRegelHoofdstuk> overrideHoofdstukken = null)
		{
			return KostenRegels.Where(regel => regel.IsToegestaan(woning)).Select(regel => regel.BerekenKosten(woning, metBtw, overrideHoofdstukken)).Sum();
		}

		/// <summary>
		/// The initializer writes backing fields and so bypasses the setter, which is why the
		/// copy's collection and lines are hooked up by hand below.
		/// </summary>
		public KostenRegelHoofdstuk Copy(bool nieuweIds)
		{
			var result = new KostenRegelHoofdstuk
			{
				mNaam = Naam,
				mKostenRegels = new ObservableCollection<KostenRegel>(mKostenRegels.Select(kostenRegel => kostenRegel.Copy(nieuweIds))),
			};

			result.mKostenRegels.CollectionChanged += result.KostenRegels_CollectionChanged;
			result.AttachRegelNotifiers(result.mKostenRegels);
			return result;
		}

		internal void AttachRegelNotifiers(IEnumerable<KostenRegel> regels)
		{
			foreach (var regel in regels)
			{
				regel.PropertyChanged += regel_PropertyChanged;
			}
		}

		private void regel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("KostenRegels");
		}

		/// <summary>
		/// Remove and Reset carry no NewItems and return early. Moved lines are already subscribed,
		/// so skipping Move keeps them from getting a second handler.
		/// </summary>
		void KostenRegels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems == null)
			{
				return;
			}

			if (e.Action != NotifyCollectionChangedAction.Move)
			{
				AttachRegelNotifiers(e.NewItems.OfType<KostenRegel>());
			}
		}

		#region Notify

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
