using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// What a cost line of an element and its sub-lines share: the work, its requirement, the
	/// quantity and price expressions, VAT, cost category, the years it runs and the subsidies,
	/// loans and part mutations it belongs to. Each setter raises PropertyChanged only on a
	/// real change.
	/// </summary>
	public abstract class KostenRegelBase : INotifyPropertyChanged
	{
		public static List<BtwType> BtwTypes { get { return KostenRegel.BtwTypes; } }

		/// <summary>
		/// The position decides how a cost counts (KostenRegelResultaat.GeefKosten): 0 and 2 are
		/// one-off, 1, 4 and 5 recurring, 3 both (the alternative price one-off).
		/// </summary>
		public static List<KostenCategorie> BeschikbareKostenCategorieen { get { return beschikbareKostenCategorieen; } }

		private static List<KostenCategorie> beschikbareKostenCategorieen = new List<KostenCategorie>()
		{
			new KostenCategorie(0, "Investering"),
			new KostenCategorie(1, "Huurverhoging"),
			new KostenCategorie(2, "Eenmalig"),
			new KostenCategorie(3, "Eenmalig en huurverhoging"),
			new KostenCategorie(4, "Energie"),
			new KostenCategorie(5, "Onderhoud")
		};

		protected Guid mId;
		protected string mWerkOmschrijving;
		protected string mVereist;
		protected string mHoeveelheid;
		protected string mEenheid;
		protected string mEenheidsprijs;
		protected string mGehanteerdePrijs;
		protected BtwType mBTWTarief;
		protected KostenCategorie mKostenCategorie;
		protected int mStartjaar;
		protected int mEindjaar;
		protected int mCyclus;
		protected ObservableCollection<Mutatie> mMutaties = new ObservableCollection<Mutatie>();

		public Guid Id { get => mId; set => Zet(ref mId, value, nameof(Id)); }
		public string WerkOmschrijving { get => mWerkOmschrijving; set => Zet(ref mWerkOmschrijving, value, nameof(WerkOmschrijving)); }
		public string Vereist { get => mVereist; set => Zet(ref mVereist, value, nameof(Vereist)); }
		public string Hoeveelheid { get => mHoeveelheid; set => Zet(ref mHoeveelheid, value, nameof(Hoeveelheid)); }
		public string Eenheid { get => mEenheid; set => Zet(ref mEenheid, value, nameof(Eenheid)); }
		public string Eenheidsprijs { get => mEenheidsprijs; set => Zet(ref mEenheidsprijs, value, nameof(Eenheidsprijs)); }
		public string GehanteerdePrijs { get => mGehanteerdePrijs; set => Zet(ref mGehanteerdePrijs, value, nameof(GehanteerdePrijs)); }
		public BtwType BTWTarief { get => mBTWTarief; set => Zet(ref mBTWTarief, value, nameof(BTWTarief)); }
		public KostenCategorie KostenCategorie { get => mKostenCategorie; set => Zet(ref mKostenCategorie, value, nameof(KostenCategorie)); }
		public int Startjaar { get => mStartjaar; set => Zet(ref mStartjaar, value, nameof(Startjaar)); }
		public int Eindjaar { get => mEindjaar; set => Zet(ref mEindjaar, value, nameof(Eindjaar)); }
		public int Cyclus { get => mCyclus; set => Zet(ref mCyclus, value, nameof(Cyclus)); }
		public ObservableCollection<Subsidie> Subsidies { get; set; } = new ObservableCollection<Subsidie>();
		public ObservableCollection<Lening> Leningen { get; set; } = new ObservableCollection<Lening>();
		public ObservableCollection<Mutatie> Mutaties { get => mMutaties; set => Zet(ref mMutaties, value, nameof(Mutaties)); }

		public event PropertyChangedEventHandler PropertyChanged;

		protected void Zet<T>(ref T veld, T waarde, string naam)
		{
			if (EqualityComparer<T>.Default.Equals(veld, waarde))
				return;
			veld = waarde;
			OnPropertyChanged(naam);
		}

		protected void ClearPropertyChanged()
		{
			PropertyChanged = null;
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// A cost line of an element: its price is split over the dwellings by a named distribution
	/// key, it has an investment price beside the running price, and sub-lines of its own.
	/// </summary>
	public class NieuweKostenRegel : KostenRegelBase
	{
		private string mInvesteringsprijs;
		private string mGehanteerdeInvesteringsPrijs;
		private StringWrapper mVerdeelsleutel;
		private ObservableCollection<SubKostenRegel> mSubKostenRegels = new ObservableCollection<SubKostenRegel>();

		public string Investeringsprijs { get => mInvesteringsprijs; set => Zet(ref mInvesteringsprijs, value, nameof(Investeringsprijs)); }
		public string GehanteerdeInvesteringsPrijs { get => mGehanteerdeInvesteringsPrijs; set => Zet(ref mGehanteerdeInvesteringsPrijs, value, nameof(GehanteerdeInvesteringsPrijs)); }
		/// <summary>The name of the distribution key, one of ElementenLijst.Verdeelsleutels.</summary>
		public StringWrapper Verdeelsleutel { get => mVerdeelsleutel; set => Zet(ref mVerdeelsleutel, value, nameof(Verdeelsleutel)); }
		public ObservableCollection<SubKostenRegel> SubKostenRegels { get => mSubKostenRegels; set => Zet(ref mSubKostenRegels, value, nameof(SubKostenRegels)); }

		public NieuweKostenRegel()
		{
			mId = Guid.NewGuid();
			mBTWTarief = BtwTypes.Last();
			mKostenCategorie = BeschikbareKostenCategorieen.First();
		}

		public NieuweKostenRegel Copy(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			var kopie = (NieuweKostenRegel)MemberwiseClone();
			kopie.ClearPropertyChanged();
			kopie.Subsidies = new ObservableCollection<Subsidie>(Subsidies.Select(subsidie => subsidie.Copy()));
			kopie.Leningen = new ObservableCollection<Lening>(Leningen.Select(lening => lening.Copy()));
			kopie.mSubKostenRegels = new ObservableCollection<SubKostenRegel>(SubKostenRegels.Select(regel => regel.Copy(gebouwbrokken)));
			kopie.mMutaties = new ObservableCollection<Mutatie>(Mutaties.Select(mutatie => (gebouwbrokken.FirstOrDefault(gebouwbrok => gebouwbrok.Id == mutatie.Gebouwdeel.Id) as Gebouwdeel)?.Mutaties.FirstOrDefault(m => m.PersistenceId == mutatie.PersistenceId)).Where(mutatie => mutatie != null));
			return kopie;
		}
	}

	/// <summary>
	/// A loan that finances (part of) a cost line.
	/// </summary>
	public class Lening
	{
		public string Naam { get; set; }
		public string Bedrag { get; set; }
		public double Rente { get; set; }
		public int Looptijd { get; set; }

		public Lening Copy()
		{
			return (Lening)MemberwiseClone();
		}
	}
}
