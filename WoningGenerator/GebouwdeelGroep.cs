/*
 * Holds a named group of building pieces (Gebouwbrok) with an optional image name and camera
 * standpoint, and raises PropertyChanged when the name, the image name or the collection instance
 * changes. Assigning a collection subscribes to its CollectionChanged, so removals raise
 * GebouwbrokVerwijderd and added pieces whose Id already occurs are dropped.
 * GeefToegestaneGebouwbrokken filters the pieces against a Woning, and Copy duplicates the group,
 * optionally re-pointing pieces and camera to supplied instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace CylaZo.BlokDefinitie
{
	[DebuggerDisplay("{" + nameof(Naam) + "}")]
	public class GebouwdeelGroep : INotifyPropertyChanged, IExtensibleDataObject
	{
		#region Properties

		private string mNaam;
		public string Naam
		{
			get { return mNaam; }
			set {
				var oude = Naam;
				mNaam = value;
				if (oude != Naam)
				{
					OnPropertyChanged(nameof(Naam));
				}
			}
		}

		private string mAfbeeldnaam;
		public string Afbeeldnaam
		{
			get { return mAfbeeldnaam; }
			set
			{
				var oude = Afbeeldnaam;
				mAfbeeldnaam = value;
				if (oude != Afbeeldnaam)
				{
					OnPropertyChanged(nameof(Afbeeldnaam));
				}
			}
		}

		[Obsolete("De Gebouwdelen-property is vervangen door GebouwBrokken")]
		public ObservableCollection<Gebouwdeel> Gebouwdelen
		{
			get
			{
				// Builds a fresh collection on each read, so adding to or removing from the result
				// does not change Gebouwbrokken.
				return new ObservableCollection<Gebouwdeel>(Gebouwbrokken.OfType<Gebouwdeel>());
			}
			set
			{
				// Takes effect only while Gebouwbrokken is empty, so it cannot overwrite pieces
				// already set through the newer property.
				if (!Gebouwbrokken.Any())
				{
					Gebouwbrokken = new ObservableCollection<Gebouwbrok>(value);
				}
			}
		}

		private ObservableCollection<Gebouwbrok> mGebouwbrokken;
		public ObservableCollection<Gebouwbrok> Gebouwbrokken
		{
			get { return mGebouwbrokken; }
			set
			{
				var oude = Gebouwbrokken;
				mGebouwbrokken = value;
				// Assigning the same instance again neither subscribes a second time nor raises
				// PropertyChanged.
				if (!ReferenceEquals(oude, Gebouwbrokken))
				{
					Gebouwbrokken.CollectionChanged += Gebouwbrokken_CollectionChanged;
					OnPropertyChanged(nameof(Gebouwbrokken));
				}
			}
		}

		public CameraStandpunt CameraStandpunt
		{
			get; set;
		}
		#endregion

		private void Gebouwbrokken_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				OnGebouwbrokVerwijderd();
			}

			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				bool wasChanged = false;
				var newList = new ObservableCollection<Gebouwbrok>(Gebouwbrokken);
				foreach (var nieuwBrok in e.NewItems.OfType<Gebouwbrok>().ToList())
				{
					// Skip(1).Any() is true when at least two pieces share the new piece's Id. For
					// example, with Ids [5, 7], adding a piece with Id 5 gives two matches, so it
					// is taken out of the copy.
					if (Gebouwbrokken.Where(brok => brok.Id == nieuwBrok.Id).Skip(1).Any())
					{
						//Dupe gevonden, verwijderen
						newList.Remove(nieuwBrok);
						wasChanged = true;
					}
				}
				if (wasChanged)
				{
					// The filtered copy replaces the collection through the setter, which
					// subscribes the new list and raises PropertyChanged.
					Gebouwbrokken = newList;
				}
			}
		}

		public GebouwdeelGroep()
		{
			Gebouwbrokken = new ObservableCollection<Gebouwbrok>();
		}

		public GebouwdeelGroep(string naam, IEnumerable<Gebouwbrok> gebouwdelen)
		{
			Naam = naam;
			Gebouwbrokken = new ObservableCollection<Gebouwbrok>(gebouwdelen);
		}

		#region Bewerken
		public List<Gebouwbrok> GeefToegestaneGebouwbrokken(Woning woning)
		{
			// The cache level is raised around both filters and lowered before the result is
			// built.
			woning.ToegestaanCache.VerhoogCacheNivo();
			// A Gebouwdeel is kept only if it is allowed and at least one of its Opties is
			// allowed. Any outcome other than a bool counts as not allowed.
			var delen = Gebouwbrokken.OfType<Gebouwdeel>()
				.Where(gebouwdeel => woning.IsToegestaan(gebouwdeel).Or(_ => false,b => b) && gebouwdeel.Opties.Any(optie => woning.IsToegestaan(optie).Or(_ => false, b => b)))
				.ToList();
			var materiaalbrokken = Gebouwbrokken.OfType<Materiaalbrok>()
				.Where(materiaalbrok => woning.IsToegestaan(materiaalbrok).Or(_ => false, b => b))
				.ToList();

			woning.ToegestaanCache.VerlaagCacheNivo();
			// Lists Gebouwdelen first, then Materiaalbrokken. Other Gebouwbrok kinds are left out.
			return delen.Cast<Gebouwbrok>().Concat(materiaalbrokken).ToList();
		}

		public string GeefAfbeeldnaam()
		{
			if (!string.IsNullOrEmpty(Afbeeldnaam))
			{
				return Afbeeldnaam;
			}
			return Naam;
		}
		#endregion

		#region Copy
		public GebouwdeelGroep Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null, IEnumerable<Gebouwbrok> gebouwbrokken = null)
		{
			var kopie = new GebouwdeelGroep();

			// Fields are set directly so the copy raises no PropertyChanged. This is why the
			// handler is attached by hand below.
			kopie.mNaam = Naam;
			kopie.mAfbeeldnaam = Afbeeldnaam;
			if (gebouwbrokken == null)
			{
				kopie.mGebouwbrokken = new ObservableCollection<Gebouwbrok>(Gebouwbrokken);
			}
			else
			{
				// Each piece is swapped for the first supplied piece with the same Id. First
				// throws if none matches.
				kopie.mGebouwbrokken = new ObservableCollection<Gebouwbrok>(Gebouwbrokken.Select(gebouwbrok => gebouwbrokken.First(bestaand => bestaand.Id == gebouwbrok.Id)));
			}
			kopie.mGebouwbrokken.CollectionChanged += kopie.Gebouwbrokken_CollectionChanged;
			if (CameraStandpunt != null)
			{
				if (cameraStandpunten == null)
				{
					kopie.CameraStandpunt = CameraStandpunt.Copy();
				}
				else
				{
					// Matches by Naam and otherwise falls back to the first standpoint, or null if
					// none are supplied.
					kopie.CameraStandpunt = cameraStandpunten.FirstOrDefault(standpunt => standpunt.Naam == CameraStandpunt.Naam) ?? cameraStandpunten.FirstOrDefault();
				}
			}

			return kopie;
		}
		#endregion
 
		public event EventHandler GebouwbrokVerwijderd;

		protected virtual void OnGebouwbrokVerwijderd()
		{
			if (GebouwbrokVerwijderd != null)
			{
				GebouwbrokVerwijderd(this, new EventArgs());
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region Obsolete Properties
		private ExtensionDataObject mObsoleteProperties;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get { return mObsoleteProperties; }
			set { mObsoleteProperties = value; }
		}
		#endregion
	}
}
