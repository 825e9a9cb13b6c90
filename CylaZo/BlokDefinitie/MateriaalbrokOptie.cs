/*
 * Models an option of a Materiaalbrok. It holds a name, a Vereist string, a chosen MateriaalSet
 * with a default material from that set, and three dictionaries keyed by Typologie for display
 * names, images and status. Setters raise PropertyChanged only when the value actually changes,
 * and edits inside the dictionaries are forwarded as a change of the dictionary property.
 * GeefStatus picks the status for a typologie, falling back to the entry whose key IsStandaard.
 * Copy builds a detached copy and can re-point its material set and typologie keys to supplied
 * objects, matched by name and ID.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using CylaZo.WoningInstantie;

namespace CylaZo.BlokDefinitie
{
	[DebuggerDisplay("{Naam}")]
	public class MateriaalbrokOptie : INotifyPropertyChanged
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

		private Materiaalbrok mParent;
		public Materiaalbrok Parent
		{
			get { return mParent; }

			set
			{
				Materiaalbrok oldValue = Parent;
				mParent = value;
				if (oldValue != Parent)
				{
					OnPropertyChanged("Parent");
				}
			}
		}

        private string mVereist;
        public string Vereist
        {
            get { return mVereist; }
            set
            {
                string oldValue = Vereist;
                mVereist = value;
                if (Vereist != oldValue)
                {
                    OnPropertyChanged("Vereist");
                }
            }
        }

        private MateriaalSet mMateriaalSet;
		public MateriaalSet MateriaalSet
		{
			get { return mMateriaalSet; }

			set 
			{
			    MateriaalSet oldValue = MateriaalSet;
			    mMateriaalSet = value;
			    if (oldValue != MateriaalSet)
			    {
			        // Clearing the set also clears the default.
			        if (MateriaalSet == null)
			        {
			            DefaultMateriaal = null;
			        }
			        else if (!MateriaalSet.Materialen.Contains(DefaultMateriaal))
			        {
			            DefaultMateriaal = MateriaalSet.Materialen.FirstOrDefault();
			        }
			        OnPropertyChanged("MateriaalSet");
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

		private ObservableDictionary<Typologie, string> mAfbeeldnamenPerTypologie;
		public ObservableDictionary<Typologie, string> AfbeeldnamenPerTypologie
		{
			get { return mAfbeeldnamenPerTypologie; }

			set
			{
				var oldValue = AfbeeldnamenPerTypologie;
				mAfbeeldnamenPerTypologie = value;
				// Subscribes to the assigned dictionary, so that adding or replacing entries is
				// reported as an AfbeeldnamenPerTypologie change.
				mAfbeeldnamenPerTypologie.CollectionChanged += AfbeeldnamenPerTypologie_CollectionChanged;
				if (oldValue != AfbeeldnamenPerTypologie)
				{
					OnPropertyChanged("AfbeeldnamenPerTypologie");
				}
			}
		}

		private ObservableDictionary<Typologie, string> mAfbeeldingenPerTypologie;
		public ObservableDictionary<Typologie, string> AfbeeldingenPerTypologie
		{
			get { return mAfbeeldingenPerTypologie; }

			set
			{
				var oldValue = AfbeeldingenPerTypologie;
				mAfbeeldingenPerTypologie = value;
				mAfbeeldingenPerTypologie.CollectionChanged += AfbeeldingenPerTypologie_CollectionChanged;
				if (oldValue != AfbeeldingenPerTypologie)
				{
					OnPropertyChanged("AfbeeldingenPerTypologie");
				}
			}
		}

		private ObservableDictionary<Typologie, TypologieStatus> mStatusPerTypologie;
		public ObservableDictionary<Typologie, TypologieStatus> StatusPerTypologie
		{
			get { return mStatusPerTypologie; }

			set
			{
				var oldValue = StatusPerTypologie;
				mStatusPerTypologie = value;
				// Status changes inside the dictionary are forwarded only for Add and Replace; see
				// StatusPerTypologie_CollectionChanged.
				StatusPerTypologie.CollectionChanged += StatusPerTypologie_CollectionChanged;
				if (oldValue != StatusPerTypologie)
				{
					OnPropertyChanged("StatusPerTypologie");
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// All three dictionaries start empty and are already hooked, so they are never null on a
		/// new instance and Copy can read them.
		/// </summary>
		public MateriaalbrokOptie()
		{
			mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>();
			mAfbeeldnamenPerTypologie.CollectionChanged += AfbeeldnamenPerTypologie_CollectionChanged;

			mAfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>();
			mAfbeeldingenPerTypologie.CollectionChanged += AfbeeldingenPerTypologie_CollectionChanged;

        	mStatusPerTypologie = new ObservableDictionary<Typologie, TypologieStatus>();
			mStatusPerTypologie.CollectionChanged += StatusPerTypologie_CollectionChanged;
		}

		#endregion

		public TypologieStatus GeefStatus(Typologie typologie, Woning definitie)
		{
			// The standard entry is used in three cases: overrides are off and the owning
			// Materiaalbrok has a Parent, the typologie has no entry, or its entry is marked
			// AlsStandaard. For example, with TypologieOverridesOpAlleNiveaus false and
			// Parent.Parent non-null, every typologie gets the standard status. Parent is only
			// read when overrides are off.
			if (!(definitie.TypologieOverridesOpAlleNiveaus || Parent.Parent == null) || !StatusPerTypologie.ContainsKey(typologie) || StatusPerTypologie[typologie].AlsStandaard)
		    {
		        // First throws InvalidOperationException when no key has IsStandaard set, so a
		        // standard entry must exist whenever this fallback is taken.
		        return StatusPerTypologie.First(kv => kv.Key.IsStandaard).Value;
		    }

			return StatusPerTypologie[typologie];
		}

		public MateriaalbrokOptie Copy(
			System.Collections.Generic.IEnumerable<Typologie> typologieen = null,
			System.Collections.Generic.IEnumerable<MateriaalSet> materiaalSets = null)
		{
			// Parent is not copied; the caller must set it on the copy.
			var copy = new MateriaalbrokOptie { mNaam = Naam, mVereist = Vereist };

			// Without replacement sets, the copy shares the same MateriaalSet instance. Otherwise
			// the set with the same Naam is used, or null if none matches.
			if (materiaalSets == null || MateriaalSet == null)
		    {
		        copy.mMateriaalSet = MateriaalSet;
		    }
		    else
		    {
		        copy.mMateriaalSet = materiaalSets.FirstOrDefault( set => set.Naam == MateriaalSet.Naam);
		    }

			if (DefaultMateriaal == null || copy.MateriaalSet == null)
			{
                copy.mDefaultMateriaal = null;
			}
			else
			{
				// The default is looked up by Naam in the copy's set, so it stays null when that
				// set has no material with the original default's name.
				copy.mDefaultMateriaal = copy.mMateriaalSet.Materialen.FirstOrDefault(materiaal => materiaal.Naam == DefaultMateriaal.Naam);
			}

			if (typologieen == null)
			{
				copy.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie.Select(kv => kv.Copy()));
				copy.mAfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldingenPerTypologie.Select(kv => kv.Copy()));
				copy.mStatusPerTypologie = new ObservableDictionary<Typologie, TypologieStatus>(StatusPerTypologie.Select(kv => kv.Copy()));
			}
			else
			{
				// Each key is swapped for the supplied typologie with the same ID, while the
				// values are kept. First throws if any key's ID is missing from typologieen.
				copy.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(
					AfbeeldnamenPerTypologie.Select(
						kv => new ObservableKeyValuePair<Typologie, string>(
							typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));

				copy.mAfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(
					AfbeeldingenPerTypologie.Select(
						kv => new ObservableKeyValuePair<Typologie, string>(
							typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));

				copy.mStatusPerTypologie = new ObservableDictionary<Typologie, TypologieStatus>(
					StatusPerTypologie.Select(
						kv => new ObservableKeyValuePair<Typologie, TypologieStatus>(
							typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));
			}

			// The dictionaries were assigned to fields rather than through the setters, so the
			// copy's handlers are attached here.
			copy.mAfbeeldnamenPerTypologie.CollectionChanged += copy.AfbeeldnamenPerTypologie_CollectionChanged;
			copy.mAfbeeldingenPerTypologie.CollectionChanged += copy.AfbeeldingenPerTypologie_CollectionChanged;
			copy.mStatusPerTypologie.CollectionChanged += copy.StatusPerTypologie_CollectionChanged;

			return copy;
		}

		/// <summary>
		/// Returns the name of the material set, or a placeholder text when no set is chosen.
		/// Neither parameter is used.
		/// </summary>
		public string GeefAfbeeldNaam(WoningInstantie.WoningInstantie woningInstantie, bool gebruikFallback = true)
		{
			if (MateriaalSet != null)
			{
				return MateriaalSet.Naam;
			}
			return "<geen materiaalset>";
		}

		void AfbeeldnamenPerTypologie_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("AfbeeldnamenPerTypologie");
		}

		void AfbeeldingenPerTypologie_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("AfbeeldingenPerTypologie");
		}

		void StatusPerTypologie_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Remove, Move and Reset on the status dictionary are not reported.
			if (e.Action == NotifyCollectionChangedAction.Add ||
			    e.Action == NotifyCollectionChangedAction.Replace)
			{
				OnPropertyChanged("StatusPerTypologie");
			}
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
