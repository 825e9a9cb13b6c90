/*
 * Element is a tree node holding text fields, a build year, nested sub-elements and cost lines. It
 * raises PropertyChanged when one of its own values changes, and also when a sub-element or cost
 * line it listens to raises PropertyChanged. Because a parent listens to its children the same
 * way, a change deep in the tree reaches every ancestor as a SubElementen or KostenRegels
 * notification. Items already in a collection are wired when the collection is set or copied, and
 * the CollectionChanged handlers wire items added later.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using CylaZo.Serializatie;

namespace CylaZo.BlokDefinitie
{
	[DebuggerDisplay("{Naam}")]
	public class Element : NonVersionedData, INotifyPropertyChanged
	{
		private ObservableCollection<Element> mSubElementen;
		private string mCode;
		private string mNaam;
		private string mEenheid;
		private string mHoeveelheid;
		private string mVereist;
		private string mGrenzen;
		private string mLocatie;
		private int mBouwjaar;
		private ObservableCollection<NieuweKostenRegel> mKostenRegels;

		public ObservableCollection<Element> SubElementen
		{
			get => mSubElementen;
			// The comparison is by reference, not contents, so assigning the same collection again
			// raises nothing and attaches no second set of handlers.
			set
			{
				var oude = SubElementen;
				mSubElementen = value;
				if (oude != SubElementen)
				{
					SubElementen.CollectionChanged += SubElementen_CollectionChanged;
					AttachElementNotifiers(SubElementen);
					OnPropertyChanged(nameof(SubElementen));
				}
			}
		}

		public string Code
		{
			get => mCode;
			set
			{
				var oud = Code;
				mCode = value;
				// String != compares values, so assigning equal text raises no event; the same
				// pattern holds for every scalar setter below.
				if ( oud != Code)
				{
					OnPropertyChanged(nameof(Code));
				}
			}
		}

		public string Naam
		{
			get => mNaam;
			set
			{
				var oud = Naam;
				mNaam = value;
				if ( oud != Naam)
				{
					OnPropertyChanged(nameof(Naam));
				}
			}
		}

		public string Eenheid
		{
			get => mEenheid;
			set
			{
				var oud = Eenheid;
				mEenheid = value;
				if ( oud != Eenheid)
				{
					OnPropertyChanged(nameof(Eenheid));
				}
			}
		}

		public string Hoeveelheid
		{
			get => mHoeveelheid;
			set
			{
				var oud = Hoeveelheid;
				mHoeveelheid = value;
				if ( oud != Hoeveelheid)
				{
					OnPropertyChanged(nameof(Hoeveelheid));
				}
			}
		}

		public string Vereist
		{
			get => mVereist;
			set
			{
				var oud = Vereist;
				mVereist = value;
				if (oud != Vereist)
				{
					OnPropertyChanged(nameof(Vereist));
				}
			}
		}

		public string Grenzen
		{
			get => mGrenzen;
			set
			{
				var oud = Grenzen;
				mGrenzen = value;
				if (oud != Grenzen)
				{
					OnPropertyChanged(nameof(Grenzen));
				}
			}
		}

		public string Locatie
		{
			get => mLocatie;
			set
			{
				var oud = Locatie;
				mLocatie = value;
				if (oud != Locatie)
				{
					OnPropertyChanged(nameof(Locatie));
				}
			}
		}

		public int Bouwjaar
		{
			get => mBouwjaar;
			set
			{
				var oud = Bouwjaar;
				mBouwjaar = value;
				if (oud != Bouwjaar)
				{
					OnPropertyChanged(nameof(Bouwjaar));
				}
			}
		}

		public ObservableCollection<NieuweKostenRegel> KostenRegels
		{
			get => mKostenRegels;
			set
			{
				var oude = KostenRegels;
				mKostenRegels = value;
				if (oude != KostenRegels)
				{
					KostenRegels.CollectionChanged += KostenRegels_CollectionChanged;
					AttachKostenRegelNotifiers(KostenRegels);
					OnPropertyChanged(nameof(KostenRegels));
				}
			}
		}

		public Element()
		{
			// Going through the setters, not the fields, is what wires the handlers on the empty
			// collections.
			SubElementen = new ObservableCollection<Element>();
			KostenRegels = new ObservableCollection<NieuweKostenRegel>();
		}


		public Element Copy(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			// The initializer writes fields directly and bypasses the setters, so the copy raises
			// no events while it is built and its handlers must be wired by hand below. Children
			// and cost lines are copied recursively with the same gebouwbrokken.
			Element e = new Element
			{
				mSubElementen = new ObservableCollection<Element>(
					SubElementen.Select(elem => elem.Copy(gebouwbrokken))),
				mCode = Code,
				mNaam = Naam,
				mEenheid = Eenheid,
				mHoeveelheid = Hoeveelheid,
				mVereist = Vereist,
				mGrenzen = Grenzen,
				mLocatie = Locatie,
				mBouwjaar = Bouwjaar,
				mKostenRegels = new ObservableCollection<NieuweKostenRegel>(
					KostenRegels.Select(regel => regel.Copy(gebouwbrokken)))
			};

			e.mSubElementen.CollectionChanged += e.SubElementen_CollectionChanged;
			e.AttachElementNotifiers(e.mSubElementen);

			e.mKostenRegels.CollectionChanged += e.KostenRegels_CollectionChanged;
			e.AttachKostenRegelNotifiers(e.mKostenRegels);

			return e;
		}

		/// <summary>
		/// Assigns a new Guid to every cost line in this element, then recurses depth-first into
		/// all sub-elements, so the whole subtree gets fresh ids.
		/// </summary>
		public void MaakKostenRegelIdsUniek()
		{
			foreach (NieuweKostenRegel regel in KostenRegels)
			{
				regel.Id = System.Guid.NewGuid();
			}

			foreach (Element subelem in SubElementen)
			{
				subelem.MaakKostenRegelIdsUniek();
			}
		}

		private void SubElementen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Remove and Reset carry no NewItems and return here. Move is skipped because moved
			// items are already subscribed. Replace does carry NewItems, so the incoming item gets
			// subscribed.
			if (e.NewItems == null) return;
			if (e.Action != NotifyCollectionChangedAction.Move)
			{
				AttachElementNotifiers(e.NewItems.OfType<Element>());
			}
		}

		internal void AttachElementNotifiers(IEnumerable<Element> elementen)
		{
			foreach (var subelement in elementen)
			{
				subelement.PropertyChanged += element_PropertyChanged;
			}
		}

		/// <summary>
		/// Any child property name is collapsed to SubElementen, so listeners learn only that
		/// something in the subtree changed, not what.
		/// </summary>
		private void element_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(SubElementen));
		}

		private void KostenRegels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems == null) return;
			if (e.Action != NotifyCollectionChangedAction.Move)
			{
				AttachKostenRegelNotifiers(e.NewItems.OfType<NieuweKostenRegel>());
			}
		}

		internal void AttachKostenRegelNotifiers(IEnumerable<NieuweKostenRegel> kostenRegels)
		{
			foreach (var kostenRegel in kostenRegels)
			{
				kostenRegel.PropertyChanged += kostenRegel_PropertyChanged;
			}
		}

		/// <summary>
		/// Any property change on a cost line is reported as a change of KostenRegels.
		/// </summary>
		private void kostenRegel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(KostenRegels));
		}

		#region INCC_INTERFACES

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The handler is copied to a local first, so a subscriber leaving between the null
			// check and the call cannot cause a null invoke.
			var handler = PropertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
