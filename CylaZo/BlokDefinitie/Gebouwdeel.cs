using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using FenteNia;
using CylaZo.Dependencies;
using CylaZo.Serializatie;
using CylaZo.WoningInstantie;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Gebouwdeel is onderdeel van een Gebouwblok. Het bevat opties die elkaar vervangen en die
	/// aan verschillende voorwaarden worden onderworpen. Zie ook: <see cref="GebouwdeelOptie" />
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay,nq}")]
	public class Gebouwdeel : Gebouwbrok
	{
		private WeergaveInMenu mWeergaveStijl = WeergaveInMenu.Tekst;
		private int mAantalKolommen = 1;
		private ObservableDictionary<Typologie, string> mAfbeeldnamenPerTypologie;
		private ObservableCollection<GebouwdeelOptie> mOpties;
		private string mRelatie;
		private string mNabewerkingsRecept;
		private ObservableCollection<NabewerkingsRecept> mNabewerkingsRecepten;
		private string mX;
		private string mY;
		private string mZ;
		private string mRotatie;
		private bool mSpiegelXZ;
		private bool mSpiegelYZ;
		private ObservableDictionary<Typologie, bool> mMeespiegelenPerTypologie;
		private string mPlaatsingsPuntGebouwdeel;
		private string mPlaatsingspuntPuntNaam;
		private bool mZichtbaar = true;
		private CameraStandpunt mCameraStandpunt;
		private string mVereist = "";
		private int mHoogsteOptieId;
		private EnergiePakketCriteria mEnergiePakketCriteria = new EnergiePakketCriteria();
		private string mBeschrijvendeTekst;
		private List<ConsequentieType> mRelevantVoor = new List<ConsequentieType>();
		private bool mAbsoluutGepositioneerd;
		private string mAfbeelding;
		private ObservableCollection<Mutatie> mMutaties = new ObservableCollection<Mutatie>();
		private bool mHeeftStramienConstructie;
		private string mStramienConstructie;

		public Gebouwdeel()
		{
			PropertyChanged += Gebouwdeel_PropertyChanged;
			mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>();
			mAfbeeldnamenPerTypologie.CollectionChanged += AfbeeldNamenPerTypologie_CollectionChanged;
			mOpties = new ObservableCollection<GebouwdeelOptie>();
			mMeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>();
			mMeespiegelenPerTypologie.CollectionChanged += MeespiegelenPerTypologie_CollectionChanged;
			mNabewerkingsRecepten = new ObservableCollection<NabewerkingsRecept>();
			mNabewerkingsRecepten.CollectionChanged += NabewerkingsRecepten_CollectionChanged;
		}

		public ObservableDictionary<Typologie, string> AfbeeldnamenPerTypologie
		{
			get { return mAfbeeldnamenPerTypologie; }
			set
			{
				// The comparison is by reference, so assigning the same dictionary again neither
				// resubscribes nor notifies.
				ObservableDictionary<Typologie, string> oudeAfbeeldnamenPerTypologie =
					AfbeeldnamenPerTypologie;
				mAfbeeldnamenPerTypologie = value;
				if (oudeAfbeeldnamenPerTypologie != AfbeeldnamenPerTypologie)
				{
					mAfbeeldnamenPerTypologie.CollectionChanged +=
						AfbeeldNamenPerTypologie_CollectionChanged;
					OnPropertyChanged("AfbeeldnamenPerTypologie");
				}
			}
		}

		/// <summary>
		/// De verschillende opties voor het gebouwdeel, die elkaar in een woning kunnen vervangen.
		/// </summary>

		public ObservableCollection<GebouwdeelOptie> Opties
		{
			get { return mOpties; }
			set
			{
				// Unlike the other collection setters, the handlers and parents are attached even
				// when the same instance is assigned again. Doing that twice would subscribe the
				// handlers twice.
				ObservableCollection<GebouwdeelOptie> oudeOpties = Opties;
				mOpties = value;
				foreach (GebouwdeelOptie optie in Opties)
				{
					optie.Parent = this;
				}
				Opties.CollectionChanged += Opties_CollectionChanged;
				AttachOptieNotifiers(Opties);

				// The receipt variable and dependencies are recomputed only for a new instance,
				// because the option names may differ.
				if (!ReferenceEquals(Opties, oudeOpties))
				{
					UpdateReceptVariabele();
					UpdateDependencies();
					OnPropertyChanged("Opties");
				}
			}
		}

		/// <summary>
		/// Relatie met parent. Vul in met &apos;BrokB.RelatieGebouwdeel&apos; om de positie coupling
		/// te laten werken.
		/// </summary>
		public string Relatie
		{
			get { return mRelatie; }
			set
			{
				string oudeRelatie = Relatie;
				mRelatie = value;
				if (Relatie != oudeRelatie)
				{
					UpdateDependencies();
					OnPropertyChanged("Relatie");
				}
			}
		}

		/// <summary>
		/// Wordt niet meer gebruikt in deze versie van de WoonConnect software. De aanwezige
		/// functionaliteit is wel in de software aanwezig, maar voor het maken van nabewerkingen op
		/// gebouwdelen is de property &apos;NabewerkingsRecepten&apos; in gebruik
		/// </summary>
		[Obsolete("De NabewerkingsRecept-property is vervangen door NabewerkingsRecepten")]
		public string NabewerkingsRecept
		{
			get { return mNabewerkingsRecept; }
			set
			{
				string oud = NabewerkingsRecept;
				mNabewerkingsRecept = value;
				if (oud != NabewerkingsRecept)
				{
					OnPropertyChanged("NabewerkingsRecept");
				}
			}
		}

		/// <summary>
		/// Voor deze versie van de WoonConnect software is het gebruik van nabewerkingsrecepten
		/// beperkt tot gebouwdelen.
		/// </summary>
		public ObservableCollection<NabewerkingsRecept> NabewerkingsRecepten
		{
			get { return mNabewerkingsRecepten; }
			set
			{
				ObservableCollection<NabewerkingsRecept> oud = NabewerkingsRecepten;
				mNabewerkingsRecepten = value;
				if (!ReferenceEquals(oud, NabewerkingsRecepten))
				{
					NabewerkingsRecepten.CollectionChanged += NabewerkingsRecepten_CollectionChanged;
					AttachNabewerkingsReceptNotifiers(NabewerkingsRecepten);
					UpdateDependencies();
					OnPropertyChanged("NabewerkingsRecepten");
				}
			}
		}

		/// <summary>
		/// X-positie van het kadeelement ten opzichte van de bovenliggende ingang of gebouwedeel.
		/// </summary>
		public string X
		{
			get { return mX; }
			set
			{
				string oudeX = X;
				mX = value;
				if (X != oudeX)
				{
					UpdateDependencies();
					OnPropertyChanged("X");
				}
			}
		}

		/// <summary>
		/// Y-positie van het kadeelement ten opzichte van de bovenliggende ingang of gebouwedeel.
		/// </summary>
		public string Y
		{
			get { return mY; }
			set
			{
				string oudeY = Y;
				mY = value;
				if (Y != oudeY)
				{
					UpdateDependencies();
					OnPropertyChanged("Y");
				}
			}
		}

		/// <summary>
		/// Z-positie van het kadeelement ten opzichte van de bovenliggende ingang of gebouwedeel.
		/// </summary>
		public string Z
		{
			get { return mZ; }
			set
			{
				string oudeZ = Z;
				mZ = value;
				if (Z != oudeZ)
				{
					UpdateDependencies();
					OnPropertyChanged("Z");
				}
			}
		}

		/// <summary>
		/// Rotatie van het kadeelement ten opzichte van de bovenliggende ingang of gebouwedeel.
		/// </summary>
		public string Rotatie
		{
			get { return mRotatie; }
			set
			{
				string oudeRotatie = Rotatie;
				mRotatie = value;
				if (Rotatie != oudeRotatie)
				{
					UpdateDependencies();
					OnPropertyChanged("Rotatie");
				}
			}
		}

		/// <summary>
		/// Geeft aan of svg gespiegeld wordt om de xz-as
		/// </summary>
		public bool SpiegelXZ
		{
			get { return mSpiegelXZ; }
			set
			{
				bool oudeSpiegelXZ = SpiegelXZ;
				mSpiegelXZ = value;
				if (SpiegelXZ != oudeSpiegelXZ)
				{
					OnPropertyChanged("SpiegelXZ");
				}
			}
		}

		/// <summary>
		/// Geeft aan of het svg gespiegeld wordt om de yz-as.
		/// </summary>
		public bool SpiegelYZ
		{
			get { return mSpiegelYZ; }
			set
			{
				bool oudeSpiegelYZ = SpiegelYZ;
				mSpiegelYZ = value;
				if (SpiegelYZ != oudeSpiegelYZ)
				{
					OnPropertyChanged("SpiegelYZ");
				}
			}
		}

		/// <summary>
		/// Geeft aan hoe de keuze in het menu moet worden weergegeven.
		/// </summary>
		[EmitDefault]
		public WeergaveInMenu WeergaveStijl
		{
			get
			{
				return mWeergaveStijl;
			}
			set
			{
				WeergaveInMenu oudeWeergaveStijl = WeergaveStijl;
				mWeergaveStijl = value;
				if (oudeWeergaveStijl != WeergaveStijl)
				{
					OnPropertyChanged("WeergaveStijl");
				}
			}
		}

		/// <summary>
		/// Geeft aan uit hoeveel kolommen het menu zou moeten bestaan.
		/// </summary>
		public int AantalKolommen
		{
			get
			{
				return mAantalKolommen;
			}
			set
			{
				// Values below 1 are clamped to 1, so the menu always has at least one column.
				// This setter raises no change notification.
				mAantalKolommen = Math.Max(1, value);
			}
		}

		/// <summary>
		/// Geeft per typologie aan of het brok in het gebouwdeel gespiegeld moet worden.
		/// </summary>
		public ObservableDictionary<Typologie, bool> MeespiegelenPerTypologie
		{
			get { return mMeespiegelenPerTypologie; }
			set
			{
				ObservableDictionary<Typologie, bool> oudeMeespiegelingList = MeespiegelenPerTypologie;
				mMeespiegelenPerTypologie = value;
				if (oudeMeespiegelingList != MeespiegelenPerTypologie)
				{
					MeespiegelenPerTypologie.CollectionChanged += MeespiegelenPerTypologie_CollectionChanged;
					OnPropertyChanged("MeespiegelenPerTypologie");
				}
			}
		}

		/// <summary>
		/// Punt (uit de punten.json) waarop ten opzichte de het svg wordt geplaatst.
		/// </summary>
		public string PlaatsingspuntGebouwdeel
		{
			get { return mPlaatsingsPuntGebouwdeel; }
			set
			{
				string oudeuPlaatsingsPuntGebouwdeel = PlaatsingspuntGebouwdeel;
				mPlaatsingsPuntGebouwdeel = value;
				if (oudeuPlaatsingsPuntGebouwdeel != PlaatsingspuntGebouwdeel)
				{
					OnPropertyChanged("PlaatsingspuntGebouwdeel");
				}
			}
		}

		/// <summary>
		/// Punt op het brok in het svg wat en punt in het svg wat gematched moet worden met het punt
		/// op het gebouwdeel, zodat het svg op het juiste punt in het gebouwdeel wordt gelegd.
		/// </summary>
		public string PlaatsingspuntPuntNaam
		{
			get { return mPlaatsingspuntPuntNaam; }
			set
			{
				string oudePlaatsingspuntNaam = PlaatsingspuntPuntNaam;
				mPlaatsingspuntPuntNaam = value;
				if (oudePlaatsingspuntNaam != PlaatsingspuntPuntNaam)
				{
					OnPropertyChanged("PlaatsingspuntPuntNaam");
				}
			}
		}

		/// <summary>
		/// Wordt momenteel nog niet gebruikt.
		/// </summary>
		[EmitDefault]
		public bool Zichtbaar
		{
			get
			{
				return mZichtbaar;
			}
			set
			{
				bool oudeZichtbaar = Zichtbaar;
				mZichtbaar = value;
				if (Zichtbaar != oudeZichtbaar)
				{
					OnPropertyChanged("Zichtbaar");
				}
			}
		}

		/// <summary>
		/// Geeft aan het welk punt en welke richting de camera bij gebruik van dit gebouwdeel naar
		/// zou moeten kijken.
		/// </summary>
		/// <remarks>
		/// Op dit moment nog niet in gebruik.
		/// </remarks>
		public CameraStandpunt CameraStandpunt
		{
			get { return mCameraStandpunt; }
			set
			{
				CameraStandpunt oudeCameraStandpunt = CameraStandpunt;
				mCameraStandpunt = value;
				if (!ReferenceEquals(CameraStandpunt, oudeCameraStandpunt))
				{
					OnPropertyChanged("CameraStandpunt");
				}
			}
		}

		public string Vereist
		{
			get { return mVereist; }
			set
			{
				string oudeVereist = Vereist;
				mVereist = value;
				if (oudeVereist != Vereist)
				{
					UpdateDependencies();
					OnPropertyChanged("Vereist");
				}
			}
		}

		/// <summary>
		/// ReVariabele die in het recept van de woning te gebruiken is om te bepalen welke optie
		/// geselecteerd is in de woning.
		/// </summary>
		public DhReVariabele ReceptVariabele { get; private set; }

		/// <summary>
		/// ID van (één van de) opties van het gebouwdeel met het hoogste ID.
		/// </summary>
		public int HoogsteOptieId
		{
			get { return mHoogsteOptieId; }
			set
			{
				int oudeHoogsteOptieId = HoogsteOptieId;
				mHoogsteOptieId = value;
				if (oudeHoogsteOptieId != HoogsteOptieId)
				{
					OnPropertyChanged("HoogsteOptieId");
				}
			}
		}

		/// <summary>
		/// De lijst met malliendingen, minimum waarden en/of maximum waarden voor de verschillende
		/// energiepakketten die voor dit gebouwdeel geldig zijn. Deze waarden worden gebruikt bij de
		/// berekeningen met de berekeningenwizard.
		/// </summary>
		public EnergiePakketCriteria EnergiePakketCriteria
		{
			get { return mEnergiePakketCriteria; }
			set
			{
				EnergiePakketCriteria oudeEnergiePakketCriteria = EnergiePakketCriteria;
				mEnergiePakketCriteria = value;
				if (!ReferenceEquals(oudeEnergiePakketCriteria, EnergiePakketCriteria))
				{
					OnPropertyChanged("EnergiePakketCriteria");
				}
			}
		}

		/// <summary>
		/// De beschrijvende tekst mag in het EPA bestand worden gezet ter aanvulling en verduidelijk
		/// van de keuze zoals de client te zien kreeg.
		/// </summary>
		public string BeschrijvendeTekst
		{
			get { return mBeschrijvendeTekst; }
			set
			{
				string oudeBeschrijvendeTekst = BeschrijvendeTekst;
				mBeschrijvendeTekst = value;
				if (oudeBeschrijvendeTekst != BeschrijvendeTekst)
				{
					OnPropertyChanged("BeschrijvendeTekst");
				}
			}
		}

		/// <summary>
		/// Voor welk classificatie onderdeel is wat de client en voor welk classificatie onderdeel is
		/// het een extra?
		/// </summary>
		public List<ConsequentieType> RelevantVoor
		{
			get { return mRelevantVoor; }
			set
			{
				List<ConsequentieType> oud = RelevantVoor;
				mRelevantVoor = value;
				if (!ReferenceEquals(oud, RelevantVoor))
				{
					OnPropertyChanged("RelevantVoor");
				}
			}
		}

		/// <summary>
		/// Als true, dan doet het gebouwdeel aan positiecoupling
		/// </summary>
		public bool AbsoluutGepositioneerd
		{
			get { return mAbsoluutGepositioneerd; }
			set
			{
				bool oud = AbsoluutGepositioneerd;
				mAbsoluutGepositioneerd = value;
				if (oud != AbsoluutGepositioneerd)
				{
					OnPropertyChanged("AbsoluutGepositioneerd");
				}
			}
		}

		/// <summary>
		/// Zorg ervoor dat deze property gelijk is aan het ID van minimaal 1 gebouwdeelOptie.Afbeeling
		/// </summary>
		public string Afbeelding
		{
			get { return mAfbeelding; }
			set
			{
				string oudeAfbeelding = Afbeelding;
				mAfbeelding = value;
				if (oudeAfbeelding != Afbeelding)
				{
					OnPropertyChanged("Afbeelding");
				}
			}
		}

		/// <summary>
		/// De lijst met mutaties die op een gebouwdeel kunnen worden uitgevoerd. De mutaties staan
		/// 1-op-1 gekoppeld aan de opties. Het verwijderen/toevoegen van opties vereist het opnieuw
		/// bewerken van de betreffende mutatie(s). 
		/// </summary>
		public ObservableCollection<Mutatie> Mutaties
		{
			get { return mMutaties; }
			set
			{
				var oud = Mutaties;
				mMutaties = value;
				if (oud != Mutaties) OnPropertyChanged("Mutaties");
			}
		}

		/// <summary>
		/// Bepaalt of dit gebouwdeel op een stramien wordt gerenderd.
		/// </summary>
		public bool HeeftStramienConstructie
		{
			get { return mHeeftStramienConstructie; }
			set
			{
				bool oudeHeeftStramienConstructie = HeeftStramienConstructie;
				mHeeftStramienConstructie = value;
				if (oudeHeeftStramienConstructie != HeeftStramienConstructie)
				{
					OnPropertyChanged("HeeftStramienConstructie");
				}
			}
		}

		/// <summary>
		/// De te renderen stramienconstructie bij dit gebouwdeel.
		/// </summary>
		public string StramienConstructie
		{
			get { return mStramienConstructie; }
			set
			{
				string oudeStramienConstructie = StramienConstructie;
				mStramienConstructie = value;
				if (oudeStramienConstructie != StramienConstructie)
				{
					OnPropertyChanged("StramienConstructie");
				}
			}
		}

		private void Gebouwdeel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The receipt variable carries the part's name, so a rename must rebuild it.
			if (e.PropertyName == "Naam")
			{
				UpdateReceptVariabele();
			}
		}

		private void Opties_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Removed or replaced options stop being tracked.
			if (e.OldItems != null && e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
			{
				foreach (GebouwdeelOptie optie in e.OldItems.OfType<GebouwdeelOptie>())
					optie.PropertyChanged -= optie_PropertyChanged;
			}
			// Remove and Reset carry no NewItems, so removals only refresh the receipt variable
			// and dependencies.
			if (e.NewItems == null)
			{
				UpdateReceptVariabele();
				UpdateDependencies();
				return;
			}
			if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
			{
				foreach (GebouwdeelOptie optie in e.NewItems.OfType<GebouwdeelOptie>())
				{
					optie.Parent = this;
				}
				UpdateReceptVariabele();
				UpdateDependencies();
				AttachOptieNotifiers(e.NewItems.OfType<GebouwdeelOptie>());
			}
		}

		private void NabewerkingsRecepten_CollectionChanged(object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("NabewerkingsRecepten");
			// The change is raised before this check, so removals still notify listeners even
			// though they stop here.
			if (e.NewItems == null)
			{
				UpdateDependencies();
				return;
			}
			if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
			{
				AttachNabewerkingsReceptNotifiers(e.NewItems.OfType<NabewerkingsRecept>());
				UpdateDependencies();
			}
		}

		internal void AttachOptieNotifiers(IEnumerable<GebouwdeelOptie> opties)
		{
			foreach (GebouwdeelOptie optie in opties)
			{
				optie.PropertyChanged += optie_PropertyChanged;
			}
		}

		internal void AttachNabewerkingsReceptNotifiers(IEnumerable<NabewerkingsRecept> nabewerkingsRecepten)
		{
			foreach (NabewerkingsRecept nabewerkingsRecept in nabewerkingsRecepten)
			{
				nabewerkingsRecept.PropertyChanged += nabewerkingsRecept_PropertyChanged;
			}
		}

		private void optie_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Naam")
			{
				GebouwdeelOptie optie = sender as GebouwdeelOptie;

				// A rename that collides with a sibling appends "_kopie". That assignment fires
				// this handler again, so the receipt-variable update and the OptieNaam event only
				// happen once the name is unique. Each further collision appends again, for
				// example "A" then "A_kopie" then "A_kopie_kopie".
				if (Opties.Any(bestaand => ReferenceEquals(bestaand, optie) == false && bestaand.Naam == optie.Naam))
				{
					// Ja, de naam is al in gebruik. Maak er een kopie van.
					optie.Naam += "_kopie";
				}
				else
				{
					UpdateReceptVariabele();
					// The cast assumes that option name changes are raised with
					// PropertyValueChangedEventArgs; plain PropertyChangedEventArgs would throw
					// here.
					OnPropertyChanged("OptieNaam", ((PropertyValueChangedEventArgs)e).OldValue, ((PropertyValueChangedEventArgs)e).NewValue);
				}
			}
			else if (e.PropertyName == "Vereist")
			{
				UpdateDependencies();
				OnPropertyChanged("OptieVereist", sender);
			}
			else if (e.PropertyName == "Uitgeschakeld")
			{
				OnPropertyChanged("OptieUitgeschakeld", sender);
			}
			else if (e.PropertyName == "StatusPerTypologie")
			{
				// We doen geen update dependencies, omdat de status per typologie op geen enkele manier de ConnectorNaam,
				// afbeeldingen en positie beïnvloedt.
				OnPropertyChanged("StatusPerTypologie", sender);
				// Returning here skips the shared UpdateDependencies call below.
				return;
			}

			// This runs for every property except StatusPerTypologie, including the Vereist case,
			// which already called it above.
			UpdateDependencies();
			// Only these properties take part in the dependencies or the serialised option list,
			// so only they re-raise "Opties".
			if (new[] { "Naam", "RelatieOverride", "Vereist", "OffsetX", "OffsetY", "OffsetZ", "Functie" }.Contains(e.PropertyName))
			{
				OnPropertyChanged("Opties");
			}
		}

		private void nabewerkingsRecept_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateDependencies();
			OnPropertyChanged("NabewerkingsRecepten");
		}

		private void AfbeeldNamenPerTypologie_CollectionChanged(object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// The event name differs in casing from the property name "AfbeeldnamenPerTypologie"
			// that the setter raises.
			OnPropertyChanged("AfbeeldNamenPerTypologie");
		}

		//Als de standaard typologie wordt aangepast, moet dit doorgevoerd worden op alle typologieën.
		private void MeespiegelenPerTypologie_CollectionChanged(object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Only the first new item is examined. If its key is the Standaard typology, that
			// value is copied to every typology. The copy is installed through the property, which
			// hooks the new dictionary and raises the change, so nothing is raised here before
			// returning.
			if (e.NewItems != null
				&& e.NewItems.Count > 0
				&& ((ObservableKeyValuePair<Typologie,bool>)e.NewItems[0]).Key.Naam == "Standaard")
			{
				// Assigning a new dictionary leaves this handler attached to the old one, because
				// the setter never unsubscribes.
				MeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>(
					this.MeespiegelenPerTypologie.Select(kv =>
						new ObservableKeyValuePair<Typologie, bool>(kv.Key, ((ObservableKeyValuePair<Typologie, bool>)e.NewItems[0]).Value)));
				return;
			}
			OnPropertyChanged("MeespiegelenPerTypologie");
		}

		/// <summary>
		/// Fields are written directly so the copy raises no change events and does not rebuild
		/// dependencies while it is being built. Handlers are wired by hand afterwards.
		/// </summary>
		public override Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null,
			IEnumerable<Typologie> typologieen = null,
			IEnumerable<MateriaalSet> materiaalSets = null,
			IEnumerable<Bouwlaag> bouwlagen = null)
		{
			Gebouwdeel copy = new Gebouwdeel();

			copy.mNaam = Naam;
			copy.mId = Id;
			copy.mPersistenceId = PersistenceId;
			copy.mHoogsteOptieId = HoogsteOptieId;
			copy.mRelatie = Relatie;
			copy.mNabewerkingsRecepten = new ObservableCollection<NabewerkingsRecept>(
				NabewerkingsRecepten.Select(recept => recept.Copy()));
			copy.mNabewerkingsRecepten.CollectionChanged += copy.NabewerkingsRecepten_CollectionChanged;
			copy.AttachNabewerkingsReceptNotifiers(copy.mNabewerkingsRecepten);
			copy.mRotatie = Rotatie;
			copy.mSpiegelXZ = SpiegelXZ;
			copy.mSpiegelYZ = SpiegelYZ;
			copy.mX = X;
			copy.mY = Y;
			copy.mZ = Z;
			copy.PlaatsingspuntGebouwdeel = PlaatsingspuntGebouwdeel;
			copy.PlaatsingspuntPuntNaam = PlaatsingspuntPuntNaam;
			copy.mZichtbaar = Zichtbaar;
			// Throws if ReceptVariabele is null. It is set whenever Opties or Naam is assigned
			// through a property.
			copy.ReceptVariabele = ReceptVariabele.Copy() as DhReVariabele;
			copy.mDependencies =
				new HashSet<PadDependency>(Dependencies.Select(dependency => dependency.Copy()));
			copy.mWeergaveStijl = WeergaveStijl;
			copy.mAantalKolommen = AantalKolommen;
			copy.mVereist = Vereist;
			copy.mUitgeschakeld = Uitgeschakeld;
			// The constructor already subscribed this handler, so the copy handles name changes
			// twice.
			copy.PropertyChanged += copy.Gebouwdeel_PropertyChanged;

			if (CameraStandpunt != null)
			{
				if (cameraStandpunten == null)
				{
					copy.mCameraStandpunt = CameraStandpunt.Copy();
				}
				else
				{
					// When target camera viewpoints are given, the one with the same name is
					// reused, falling back to the first. An empty list gives null.
					copy.mCameraStandpunt = cameraStandpunten.FirstOrDefault(standpunt => standpunt.Naam == CameraStandpunt.Naam)
						?? cameraStandpunten.FirstOrDefault();
				}
			}
			// The options are copied before the mutations, because each mutation copy is linked to
			// copy.mOpties.
			copy.mOpties = new ObservableCollection<GebouwdeelOptie>(Opties.Select(optie => optie.Copy(cameraStandpunten, typologieen)).ToList());
			foreach (GebouwdeelOptie optie in copy.mOpties)
			{
				optie.Parent = copy;
			}
			copy.mOpties.CollectionChanged += copy.Opties_CollectionChanged;
			copy.AttachOptieNotifiers(copy.mOpties);
			if (typologieen == null)
			{
				copy.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(
					AfbeeldnamenPerTypologie.Select(kv => kv.Copy()));
				copy.mMeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>(
					MeespiegelenPerTypologie.Select(kv => kv.Copy()));
			}
			else
			{
				// With typologieen given, every key must have a match by ID, otherwise First
				// throws.
				copy.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie
					.Select(kv => new ObservableKeyValuePair<Typologie, string>(
						typologieen.First(typologie => typologie.ID == kv.Key.ID),
						kv.Value)));
				copy.mMeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>(MeespiegelenPerTypologie
					.Select(kv => new ObservableKeyValuePair<Typologie, bool>(
						typologieen.First(typologie => typologie.ID == kv.Key.ID),
						kv.Value)));
			}
			copy.mAfbeeldnamenPerTypologie.CollectionChanged += copy.AfbeeldNamenPerTypologie_CollectionChanged;
			copy.mMeespiegelenPerTypologie.CollectionChanged += copy.MeespiegelenPerTypologie_CollectionChanged;
			copy.mEnergiePakketCriteria = EnergiePakketCriteria.Copy(bouwlagen);
			copy.mBeschrijvendeTekst = BeschrijvendeTekst;
			copy.mRelevantVoor = RelevantVoor.ToList();
			copy.mAbsoluutGepositioneerd = AbsoluutGepositioneerd;
			copy.mAfbeelding = Afbeelding;
			// The new mutation collection gets no CollectionChanged handler.
			copy.mMutaties = new ObservableCollection<Mutatie>(Mutaties.Select(mutatie => mutatie.Copy(copy.mOpties, copy)));
			copy.mHeeftStramienConstructie = HeeftStramienConstructie;
			copy.mStramienConstructie = StramienConstructie;
			return copy;
		}

		/// <summary>
		/// Typology overrides on nested parts apply only when the definition allows overrides at
		/// all levels. Otherwise, or when the typology is missing, the Standaard entry is used, and
		/// false if there is none.
		/// </summary>
		public bool GeefMeespiegelen(Typologie typologie, Woning definitie)
		{
			if ((definitie.TypologieOverridesOpAlleNiveaus || Parent == null) && MeespiegelenPerTypologie.ContainsKey(typologie))
			{
				return MeespiegelenPerTypologie[typologie];
			}
			return MeespiegelenPerTypologie.FirstOrDefault(kv => kv.Key.IsStandaard)
				?.Value ?? false;
		}

		public string GeefAfbeeldnaam(WoningInstantie.WoningInstantie woning, bool gebruikFallback = true)
		{
			// Without the fallback, null is passed instead of the part's name.
			return woning.GeefAfbeeldNaam(AfbeeldnamenPerTypologie, this, gebruikFallback ? Naam : null);
		}

		public void VerwijderOptie(GebouwdeelOptie optie)
		{
			Opties.Remove(optie);
			// After a removal the highest ID is recomputed, so a later duplicate may reuse the
			// removed ID. For example, with IDs {1,2,3}, removing 3 gives 2 and the next duplicate
			// gets 3 again. An empty list resets it to 0.
			HoogsteOptieId = Opties.Any() ? Opties.Max(o => o.Id) : 0;
		}

		public GebouwdeelOptie DupliceerOptie(GebouwdeelOptie optie, WoningInstantie.WoningInstantie woningInstantie)
		{
			GebouwdeelOptie kopie = optie.Copy(woningInstantie.Definitie.CameraStandpunten);
			kopie.PersistenceId = Guid.NewGuid();
			// The suffix is appended until the name is unique, for example "A" then "A - Kopie"
			// then "A - Kopie - Kopie".
			while (Opties.Any(o => o.Naam == kopie.Naam))
			{
				kopie.Naam += " - Kopie";
			}
			// The new ID is one more than the stored highest ID, not a recomputed maximum.
			HoogsteOptieId++;
			kopie.Id = HoogsteOptieId;
			// The copy goes directly after the original. If optie is not in the list, IndexOf
			// gives -1 and the copy lands at the front.
			Opties.Insert(Opties.IndexOf(optie) + 1, kopie);
			return kopie;
		}

		/// <summary>
		/// Geeft het pad van een afbeelding relatief weer ivm. het delen van de omgevingseditor omgeving met een andere gebruiker.
		/// </summary>
		public string GeefRelatiefAfbeeldingPad(string subMap, string absoluutAfbeeldingenPad)
		{
			if (string.IsNullOrEmpty(Afbeelding))
			{
				return "";
			}
			// Afbeelding is a file name without extension; ".png" is always added.
			return Geometrie.BestandZoeker.GeefBestandRelatief(absoluutAfbeeldingenPad, subMap, Afbeelding + ".png");
		}

		public void UpdateReceptVariabele()
		{
			int intWaarde = 0;
			double doubleWaarde = 0;

			// intWaarde and doubleWaarde are only scratch outputs for TryParse; their final values
			// are never read.
			bool allesIsAlsInt = Opties.All(optie => Int32.TryParse(optie.Naam, out intWaarde));
			// A name like "1,5" counts as a double: the comma is turned into a point and parsed
			// with the invariant culture. Integers take precedence, so only a mix of forms falls
			// back to String. With no options at all, All is true and the variable becomes
			// Integer.
			bool allesIsAlsDouble = !allesIsAlsInt && Opties.All(optie => Double.TryParse((optie.Naam ?? "").Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out doubleWaarde));

			if (allesIsAlsInt)
				ReceptVariabele = new DhReVariabele() { Naam = this.Naam, WaardeType = LorsaLin.eItemWaardeType.DhInt };
			else if(allesIsAlsDouble)
				ReceptVariabele = new DhReVariabele() { Naam = this.Naam, WaardeType = LorsaLin.eItemWaardeType.DhDouble };
			else
				ReceptVariabele = new DhReVariabele() { Naam = this.Naam, WaardeType = LorsaLin.eItemWaardeType.DhString };
		}

		protected override IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies()
		{
			// Each source string becomes a dependency with its kind: Vereist for requirements, Cad
			// for position and post-processing inputs, Overig for option images. Each input line's
			// Conditie comes before its values.
			return new[] { new PropertyWithDependency(Vereist, DependencyType.Vereist) }
				.Concat(new[] { Relatie, Rotatie, X, Y, Z, PlaatsingspuntGebouwdeel }.Select(prop => new PropertyWithDependency(prop, DependencyType.Cad)))
				.Concat(NabewerkingsRecepten.SelectMany(nabewerkingsRecept => nabewerkingsRecept.Invoer.ReceptInvoerRegels, (nabewerkingsRecept, invoerRegel) => new { nabewerkingsRecept, invoerRegel })
					.SelectMany(a => a.invoerRegel.Waardes.Select(kv => new PropertyWithDependency(kv.Value, DependencyType.Cad)).Prepend(new PropertyWithDependency(a.invoerRegel.Conditie, DependencyType.Cad)),
						((a, dep) => dep))
				.Concat(Opties != null ? Opties.SelectMany(optie => optie.AfbeeldingenPerTypologie.Select(kv => new PropertyWithDependency(kv.Value, DependencyType.Overig))
																	.Concat(new[] { new PropertyWithDependency(optie.Vereist, DependencyType.Vereist) }
																	.Concat(new[] { optie.RelatieOverride, optie.OffsetX, optie.OffsetY, optie.OffsetZ }.Select(prop => new PropertyWithDependency(prop, DependencyType.Cad))))) :
														new PropertyWithDependency[] { }));
		}

		/// <summary>
		/// The new part gets a name not yet used in scope, two options "1" and "2" with
		/// HoogsteOptieId 2 to match, the first camera viewpoint (which throws if there are none)
		/// and a status per typology.
		/// </summary>
		public static Gebouwdeel MaakDefault(Woning woning, IEnumerable<Gebouwbrok> gebouwbrokkenInScope)
		{
			Gebouwdeel gebouwdeel = new Gebouwdeel();
			gebouwdeel.PersistenceId = Guid.NewGuid();
			gebouwdeel.Naam = GeefOngebruikteNaam(gebouwbrokkenInScope);
			// Assigning through the property sets the parents, the handlers and the receipt
			// variable.
			gebouwdeel.Opties = new ObservableCollection<GebouwdeelOptie>
			{
				new GebouwdeelOptie{Id = 1, Naam = "1", Functie = new FunctieStatus(FunctieStatus.Geen)},
				new GebouwdeelOptie{Id = 2, Naam = "2", Functie = new FunctieStatus(FunctieStatus.Geen)}
			};
			gebouwdeel.CameraStandpunt = woning.CameraStandpunten.First();
			gebouwdeel.HoogsteOptieId = 2;
			gebouwdeel.HeeftStramienConstructie = true;
			ZetStatusPerTypologie(gebouwdeel, woning);
			return gebouwdeel;
		}

		private static void ZetStatusPerTypologie(Gebouwdeel gebouwdeel, Woning woning)
		{
			foreach (GebouwdeelOptie optie in gebouwdeel.Opties)
			{
				foreach (Typologie typologie in woning.Typologieen)
				{
					if (typologie.IsStandaard)
					{
						// The standard typology gets the first status that is allowed and not the
						// default. The other typologies get the status that follows the standard
						// one. First throws if no such status exists.
						optie.StatusPerTypologie.Add(typologie, GebouwdeelOptie.Statussen.First(status => status.IsToegestaan && !status.IsDefault));
					}
					else
					{
						optie.StatusPerTypologie.Add(typologie, GebouwdeelOptie.Statussen.First(status => status.AlsStandaard));
					}
				}
			}
		}

		private static string GeefOngebruikteNaam(IEnumerable<Gebouwbrok> gebouwbrokkenInScope)
		{
			int beschikbaar = 1;
			// The lowest free number is chosen. For example, with "Gebouwdeel 1" and "Gebouwdeel
			// 3" present, this gives "Gebouwdeel 2".
			while (gebouwbrokkenInScope.Any(g => g.Naam == "Gebouwdeel " + beschikbaar))
			{
				beschikbaar++;
			}

			return $"Gebouwdeel {beschikbaar}";
		}

		/// <inheritdoc />
		/// <remarks>
		/// Ook de PersistenceId van de opties van dit gebouwdeel krijgen een nieuwe waarde gegenereerd.
		/// </remarks>
		public override void GeefUniekeIds(Woning woning)
		{
			base.GeefUniekeIds(woning);
			// The option IDs (Id) are kept; only their PersistenceIds are renewed.
			foreach (GebouwdeelOptie optie in Opties)
			{
				optie.PersistenceId = Guid.NewGuid();
			}
		}
	}
}
