/*
 * Wraps one cell group for data binding. Each setter writes into the group, marks it DhGewijzigd,
 * raises its own group event and then PropertyChanged. Without a group, the getters return an
 * empty name and Transparent, and the setters return at once. ZetCelGroep replaces the group and
 * stramien together and passes the group's Plaatsing and ExtraInfo on to the child view models.
 */
using System.ComponentModel;
using System.Drawing;
using LorsaLin;
using DhStramien;

namespace DhStramienUI
{
	/// <summary>
	/// Edits the data of one cell group: name, colour, placement and extra info. ZetCelGroep hands
	/// the group to the placement and info view models, which must be set first.
	/// </summary>
	public class CelGroepDataViewModel : INotifyPropertyChanged
	{
		private DhStramienCelGroep mCelGroep;
		private DhStramienObject mStramien;

		public delegate void CelGroepNaamGewijzigdHandler(DhStramienCelGroep CelGroep);
		public delegate void CelGroepKleurGewijzigdHandler(DhStramienCelGroep CelGroep);
		public event CelGroepNaamGewijzigdHandler CelGroepNaamGewijzigd;
		public event CelGroepKleurGewijzigdHandler CelGroepKleurGewijzigd;

		public DhStramienCelGroep CelGroep
		{
			get { return mCelGroep; }
		}

		public DhStramienObject Stramien
		{
			get { return mStramien; }
		}

		public PlaatsingSimpelViewModel PlaatsingVM { get; set; }

		public StringMappingsViewModel InfoVM { get; set; }

		/// <summary>
		/// Derived from mCelGroep, so its change is announced only by ZetCelGroep, the one place
		/// the group is replaced.
		/// </summary>
		public bool ErIsEenCelGroep
		{
			get { return mCelGroep != null; }
		}

		public string Naam
		{
			get { return mCelGroep == null ? "" : mCelGroep.Naam; }
			set
			{
				if (mCelGroep == null) return;
				mCelGroep.Naam = value;
				mCelGroep.WijzigStatus = eWijzigStatus.DhGewijzigd;
				// The group event fires before PropertyChanged, so its handlers find the new name
				// already stored and the group already marked changed.
				CelGroepNaamGewijzigd?.Invoke(mCelGroep);
				OnPropertyChanged(nameof(Naam));
			}
		}

		public Color CelGroepKleur
		{
			get { return mCelGroep == null ? Color.Transparent : mCelGroep.Kleur; }
			set
			{
				if (mCelGroep == null) return;
				mCelGroep.Kleur = value;
				mCelGroep.WijzigStatus = eWijzigStatus.DhGewijzigd;
				CelGroepKleurGewijzigd?.Invoke(mCelGroep);
				OnPropertyChanged(nameof(CelGroepKleur));
			}
		}

		/// <summary>
		/// A null group empties the panel.
		/// </summary>
		public void ZetCelGroep(DhStramienCelGroep CelGroep, DhStramienObject Stramien)
		{
			mCelGroep = CelGroep;
			mStramien = Stramien;
			PlaatsingVM.Plaatsing = CelGroep?.Plaatsing;
			InfoVM.ZetMappings(CelGroep?.ExtraInfo);
			// All three properties read from the group, so all three are announced when it is
			// swapped; without this, bound controls keep showing the old group's values.
			OnPropertyChanged(nameof(Naam));
			OnPropertyChanged(nameof(CelGroepKleur));
			OnPropertyChanged(nameof(ErIsEenCelGroep));
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
