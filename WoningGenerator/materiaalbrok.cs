/*
 * Models a building part whose options may each carry a set of materials, and tracks which of
 * those materials is active. The class hooks CollectionChanged on its option list and
 * PropertyChanged on every option. Adding, replacing or editing options therefore re-parents them,
 * updates path dependencies, may pick a new active material and renames options after their
 * material set. Copy rebuilds the same wiring by writing fields directly and attaching the
 * handlers itself, because it bypasses the property setters. Material lists are deduplicated by
 * name, keeping the first occurrence in option order.
 */
namespace WoningGenerator
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;

	[System.Diagnostics.DebuggerDisplay("Materiaalbrok: {Naam}")]
	public class Materiaalbrok : Gebouwbrok
	{
		private string mVereist;

		private ObservableDictionary<Typologie, string> mAfbeeldnamenPerTypologie;

		private Materiaal mActiefMateriaal;

		private ObservableCollection<MateriaalbrokOptie> mOpties = new ObservableCollection<MateriaalbrokOptie>();

		public string Vereist
		{
			get { return mVereist; }

			set
			{
				// The old value is read before assigning, so dependencies are recomputed and a
				// change is raised only when the string really changes.
				var oudeVereist = Vereist;
				mVereist = value;
				if (Vereist != oudeVereist)
				{
					UpdateDependencies();
					OnPropertyChanged("Vereist");
				}
			}
		}

		public ObservableDictionary<Typologie, string> AfbeeldnamenPerTypologie
		{
			get { return mAfbeeldnamenPerTypologie; }

			set
			{
				var oudeAfbeeldnamen = AfbeeldnamenPerTypologie;
				mAfbeeldnamenPerTypologie = value;
				if (object.ReferenceEquals(oudeAfbeeldnamen, AfbeeldnamenPerTypologie) == false)
				{
					// The new dictionary is subscribed, so edits inside it also raise a property
					// change on this part.
					mAfbeeldnamenPerTypologie.CollectionChanged += AfbeeldNamenPerTypologie_CollectionChanged;
					OnPropertyChanged("AfbeeldnamenPerTypologie");
				}
			}
		}

		public ObservableCollection<MateriaalbrokOptie> Opties
		{
			get { return mOpties; }

			set
			{
				var oldOpties = Opties;
				mOpties = value;

				// Zodat alle overervingen aan elkaar kunnen stellen
				foreach (var optie in Opties)
				{
					optie.Parent = this;
				}

				// When no material is active yet, the first deduplicated material of the new
				// options becomes active; it stays null if no option has a material set.
				if (ActiefMateriaal == null)
					ActiefMateriaal = AlleMaterialen.FirstOrDefault();

				// Handlers come off the old collection and its options before the new ones are
				// hooked, so dropped options no longer drive this instance.
				if (oldOpties != null)
				{
					oldOpties.CollectionChanged -= Opties_CollectionChanged;
					foreach (var optie in oldOpties)
					{
						optie.PropertyChanged -= optie_PropertyChanged;
					}
				}
				mOpties.CollectionChanged += Opties_CollectionChanged;
				AttachOptieNotifiers(mOpties);

				if (!ReferenceEquals(oldOpties, Opties))
				{
					UpdateDependencies();
					OnPropertyChanged("Opties");
				}
			}
		}

		public Materiaal ActiefMateriaal
		{
			get { return mActiefMateriaal; }

			set
			{
				var oldMateriaal = ActiefMateriaal;
				mActiefMateriaal = value;
				if (!ReferenceEquals(oldMateriaal, ActiefMateriaal))
				{
					OnPropertyChanged("ActiefMateriaal");
				}
			}
		}

		public WeergaveInMenu WeergaveStijl
		{
			get { return mWeergaveStijl; }

			set
			{
				var oudeWeergaveStijl = WeergaveStijl;
				mWeergaveStijl = value;
				if (oudeWeergaveStijl != WeergaveStijl)
				{
					OnPropertyChanged("WeergaveStijl");
				}
			}
		}

		private WeergaveInMenu mWeergaveStijl = WeergaveInMenu.Tekst;

		private int mAantalKolommen = 1;

		public int AantalKolommen
		{
			get { return mAantalKolommen; }
			// Values below one are clamped, so 0 or -3 become 1; unlike the other setters this
			// raises no change notification.
			set { mAantalKolommen = Math.Max(1, value); }
		}

		private CameraStandpunt mCameraStandpunt;

		public CameraStandpunt CameraStandpunt
		{
			get { return mCameraStandpunt; }

			set
			{
				var oudeWaarde = CameraStandpunt;
				mCameraStandpunt = value;
				if (!ReferenceEquals(CameraStandpunt, oudeWaarde))
				{
					OnPropertyChanged("CameraStandpunt");
				}
			}
		}

		/// <summary>
		/// Recomputed from Opties on every read, so it is left out of serialization. Example:
		/// options holding Eiken, Grijs and Grijs, Wit yield Eiken, Grijs, Wit, where Grijs is the
		/// instance from the first option.
		/// </summary>
		[System.Runtime.Serialization.IgnoreDataMember]
		public IEnumerable<Materiaal> AlleMaterialen
		{
			get { return Opties.Where(optie => optie.MateriaalSet != null).SelectMany(optie => optie.MateriaalSet.Materialen).GroupBy(materiaal => materiaal.Naam).Select(groep => groep.First()); }
		}

		public Materiaalbrok()
		{
			// Assigning through the setter hooks the dictionary's change event from the start.
			AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>();
		}

		public IEnumerable<Materiaal> GeefToegestaneMaterialen(Woning woning, bool negeerParentToegestaan = false)
		{
			// The cache level is raised for the whole query, and ToList forces evaluation before
			// it is lowered, since a lazy query would run outside that level. Options without a
			// set are skipped, and the Or call maps the first case of the IsToegestaan result to
			// false.
			woning.ToegestaanCache.VerhoogCacheNivo();
			var result = Opties
				.Where(optie => optie.MateriaalSet != null)
				.Where(optie => woning.IsToegestaan(optie, negeerParentToegestaan).Or(_ => false, b => b))
				.SelectMany(optie => optie.MateriaalSet.Materialen, (optie, materiaal) => new { optie = optie, materiaal = materiaal })
				.GroupBy(a => a.materiaal.Naam, a => a.materiaal)
				.Select(g => g.First())
				.ToList();
			woning.ToegestaanCache.VerlaagCacheNivo();
			return result;
		}

		public override Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null, IEnumerable<Typologie> typologieen = null, IEnumerable<MateriaalSet> materiaalSets = null)
		{
			// Fields are set directly, so the copy raises no notifications and runs no dependency
			// update while half built; the handlers the setters would attach are added by hand
			// below.
			var kopie = new Materiaalbrok
			{
				mNaam = Naam,
				mId = Id,
				mVereist = Vereist,

				mOpties = new System.Collections.ObjectModel.ObservableCollection<MateriaalbrokOptie>(Opties.Select(optie => optie.Copy(typologieen, materiaalSets)))
			};

			// Zodat alle overervingen aan elkaar kunnen stellen
			foreach (var optie in kopie.mOpties)
			{
				optie.Parent = kopie;
			}

			kopie.mOpties.CollectionChanged += kopie.Opties_CollectionChanged;
			kopie.AttachOptieNotifiers(kopie.mOpties);

			// The active material is looked up by name among the copy's own materials, so it
			// points into the copied sets; it is null when nothing matches.
			kopie.mActiefMateriaal = ActiefMateriaal == null ? null : kopie.AlleMaterialen.FirstOrDefault(materiaal => materiaal.Naam == ActiefMateriaal.Naam);

			if (typologieen == null)
			{
				kopie.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie.Select(kv => kv.Copy()));
			}
			else
			{
				// Each typology key is swapped for the instance in typologieen with the same ID;
				// First throws if none matches.
				kopie.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie.Select(kv => new ObservableKeyValuePair<Typologie, string>(typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));
			}
			kopie.mAfbeeldnamenPerTypologie.CollectionChanged += kopie.AfbeeldNamenPerTypologie_CollectionChanged;

			kopie.mDependencies = new HashSet<PadDependency>(this.Dependencies.Select(dependency => dependency.Copy()));

			kopie.mWeergaveStijl = WeergaveStijl;

			kopie.mAantalKolommen = this.AantalKolommen;

			if (CameraStandpunt != null)
			{
				if (cameraStandpunten == null)
				{
					kopie.mCameraStandpunt = CameraStandpunt.Copy();
				}
				else
				{
					// The camera is matched by name, falling back to the first supplied one, which
					// is null for an empty list.
					kopie.mCameraStandpunt = cameraStandpunten.FirstOrDefault(standpunt => standpunt.Naam == CameraStandpunt.Naam) ?? cameraStandpunten.FirstOrDefault();
				}
			}

			return kopie;
		}

		protected override IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies()
		{
			// The Vereist values of the part and of each option are added with true, and the
			// option image names with false; a null Opties yields only the part's own entry.
			var onAfhankelijkVan = new[] { new PropertyWithDependency(Vereist, true) };

			var optiesAfhankelijk = Opties == null ? new PropertyWithDependency[0] : Opties.SelectMany(optie => optie.AfbeeldingenPerTypologie.Select(kv => new PropertyWithDependency(kv.Value, false)).Concat(new[] { new PropertyWithDependency(optie.Vereist, true) }));

			return onAfhankelijkVan.Concat(optiesAfhankelijk).ToList();
		}

		public string GeefAfbeeldnaam(Woning woning, bool gebruikFallback = true)
		{
			// Without fallback, null is passed in place of Naam.
			return woning.GeefAfbeeldNaam(AfbeeldnamenPerTypologie, this, gebruikFallback ? Naam : null);
		}

		private void AfbeeldNamenPerTypologie_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("AfbeeldNamenPerTypologie");
		}

		private void Opties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Removed or replaced options stop being tracked.
			if (e.OldItems != null && e.Action != NotifyCollectionChangedAction.Move)
			{
				foreach (var optie in e.OldItems.OfType<MateriaalbrokOptie>())
				{
					optie.PropertyChanged -= optie_PropertyChanged;
				}
			}

			// Remove and Reset carry no NewItems, so they trigger no parenting, only a
			// dependency update.
			if (e.NewItems == null)
			{
				UpdateDependencies();
				return;
			}

			// Zodra we een optie toevoegen, stellen we deze als actieve optie in als de actieve optie niet ingesteld is
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				if (ActiefMateriaal == null)
					ActiefMateriaal = Opties.Where(optie => optie.MateriaalSet != null).SelectMany(optie => optie.MateriaalSet.Materialen).FirstOrDefault();
			}

			// Replace also reaches this point, and its new items get parenting and handlers just
			// like added ones.
			if (e.Action != NotifyCollectionChangedAction.Move)
			{
				foreach (var optie in e.NewItems.OfType<MateriaalbrokOptie>())
				{
					// Zodat alle overervingen aan elkaar kunnen stellen
					optie.Parent = this;
				}

				UpdateDependencies();
				AttachOptieNotifiers(e.NewItems.OfType<MateriaalbrokOptie>());
			}
		}

		internal void AttachOptieNotifiers(IEnumerable<MateriaalbrokOptie> opties)
		{
			foreach (var optie in opties)
			{
				optie.PropertyChanged += optie_PropertyChanged;
			}
		}

		void optie_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "MateriaalSet")
			{
				var materiaalbrokOptie = sender as MateriaalbrokOptie;
				// When a set is removed, the active material stays if another option still offers
				// it; otherwise the first remaining material, or null, takes over.
				if (materiaalbrokOptie.MateriaalSet == null)
				{
					if (!Opties.Where(optie => optie.MateriaalSet != null).SelectMany(optie => optie.MateriaalSet.Materialen).Contains(ActiefMateriaal))
					{
						ActiefMateriaal = Opties.Where(optie => optie.MateriaalSet != null).SelectMany(optie => optie.MateriaalSet.Materialen).FirstOrDefault();
					}
				}
				else
				{
					// A newly assigned set renames the option after itself, with a number suffix
					// when the name is taken: if Baksteen and Baksteen 2 exist, the option becomes
					// Baksteen 3.
					var naam = materiaalbrokOptie.MateriaalSet.Naam;
					if (Opties.Any(optie => optie.Naam == naam))
					{
						var i = 2;
						while (Opties.Any(optie => optie.Naam == naam + " " + i))
							i++;
						naam = naam + " " + i;
					}

					materiaalbrokOptie.Naam = naam;
				}
			}
			// Dependencies are recomputed for every option property change, but only MateriaalSet
			// and Vereist are reported onward as a change of Opties.
			UpdateDependencies();
			if (new[] { "MateriaalSet", "Vereist" }.Contains(e.PropertyName))
			{
				OnPropertyChanged("Opties");
			}
		}
	}
}
