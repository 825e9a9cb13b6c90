using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Toont een subregel in de todolist van de kosten
	/// </summary>
	public class SubKostenRegel : KostenRegelBase
	{
		private KostenCategorie mCategorie;

		/// <summary>
		/// Geeft de categorie van deze regel terug of stelt deze in
		/// </summary>
		public KostenCategorie Categorie
		{
			get
			{
				return mCategorie;
			}
			set
			{
				// The old category is read before assigning, so the change notice fires only when
				// a different instance is set. Setting the same reference again stays silent.
				KostenCategorie oudeCategorie = Categorie;
				mCategorie = value;
				if (!ReferenceEquals(oudeCategorie, Categorie))
				{
					OnPropertyChanged("Categorie");
				}
			}
		}

		/// <summary>
		/// Initialiseert een nieuw exemplaar van <see cref="SubKostenRegel"/>
		/// </summary>
		public SubKostenRegel()
		{
			this.Id = Guid.NewGuid();
			// A new line gets a fresh Id and the last entry of BtwTypes as its default VAT rate.
			this.mBTWTarief = KostenRegelBase.BtwTypes.Last();
		}

		/// <summary>
		/// Maakt een kopie van deze <see cref="SubKostenRegel"/> die de opgegeven data bevat.
		/// </summary>
		/// <param name="gebouwbrokken">Beschikbare gebouwbrokken.</param>
		/// <returns>kopie van de <see cref="SubKostenRegel"/></returns>
		public SubKostenRegel Copy(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			// The copy keeps the same Id and copies subsidies and loans one by one. Its mutations
			// are not copied but looked up by Id and PersistenceId in the given building parts, so
			// they refer to the instances in gebouwbrokken.
			SubKostenRegel res = new SubKostenRegel
			{
				mId = this.Id,
				mWerkOmschrijving = this.WerkOmschrijving,
				mCategorie = this.Categorie,
				mVereist = this.Vereist,
				mHoeveelheid = this.Hoeveelheid,
				mEenheid = this.Eenheid,
				mEenheidsprijs = this.Eenheidsprijs,
				mGehanteerdePrijs = this.GehanteerdePrijs,
				mBTWTarief = this.BTWTarief,
				mKostenCategorie = this.KostenCategorie,
				mStartjaar = this.Startjaar,
				mEindjaar = this.Eindjaar,
				mCyclus = this.Cyclus,
				Subsidies = new ObservableCollection<Subsidie>(this.Subsidies.Select(subsidie => subsidie.Copy())),
				Leningen = new ObservableCollection<Lening>(this.Leningen.Select(lening => lening.Copy())),
				mMutaties = new ObservableCollection<Mutatie>(this.Mutaties.Select(mutatie => (gebouwbrokken.FirstOrDefault(gebouwbrok => gebouwbrok.Id == mutatie.Gebouwdeel.Id) as Gebouwdeel).Mutaties.FirstOrDefault(m => m.PersistenceId == mutatie.PersistenceId)))
			};
			return res;
		}
	}
}
