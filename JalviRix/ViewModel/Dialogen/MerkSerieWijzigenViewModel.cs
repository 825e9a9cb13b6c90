/*
 * A dialog for adding or replacing a brand/series group feature (merk/serie) of a building object.
 * The user either picks an object in the KoppelingenViewModel list or types Merk and Serie, and
 * typing drops any earlier pick. Both paths end in ZetMerkSerie and BerekenOk, which set KanOk and
 * ask DeelObjectDiensten whether properties conflict and whether they can be moved. On OK,
 * OnOkCommand takes the picked object or gets or makes one from the text, moves properties if
 * chosen, then adds or replaces, and sends ObjectDefinitieGewijzigdEvent. VerwijderCommand unlinks
 * the original group feature instead.
 */
using System.Collections.Generic;
using System.Linq;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Main;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Dialogen
{
	public class MerkSerieWijzigenViewModel : DialoogViewModel
	{
		/// <summary>
		/// OplossingType stores one of these as its name text, and OnOkCommand parses it back with
		/// Enum.Parse, so the text must match a member name.
		/// </summary>
		public enum GroepskenmerkConflictOplossing
		{
			Annuleren,
			MerkSerie,
			Kenmerken
		}

		
		#region publieke proeprties
		/// <summary>
		/// Lijst van items die een dialoog wensen te laten weten dat er correcties nodig zijn
		/// </summary>
		public ObservableCollectionEx<string> Waarschuwingen { get; private set; }

		/// <summary>
		/// Het koppelingen modelview van de koppelingen dialoog waarmee elke DeelObjecttype gekozen kan worden
		/// </summary>
		public KoppelingenViewModel KoppelingenViewModel { get; set; }

		public string Merk
		{
			get
			{
				return m_Merk;
			}
			set
			{
				if (m_Merk != value)
				{
					// Typing a brand cancels a list pick, so OK then resolves the object from the
					// typed brand and series.
					m_GekozenNieuweMerkSerie = null;
					ZetMerkSerie(value, Serie);
				}
			}
		}

		public bool SerieActief
		{
			get
			{
				return m_Merk.Length > 0;
			}
		}

		public bool KanVerwijderen
		{
			get
			{
				if (!KanOk)
				{
					return false;
				}

				// Removal is allowed only while more than one group feature exists. With a count
				// of 1 this returns false, so the object keeps at least one.
				return (m_BouwObject.GroepsKenmerken.Count > 1);
			}
		}

		/// <summary>
		/// De geselecteerde serie als tekst
		/// </summary>
		public string Serie
		{
			get
			{
				return m_Serie;
			}
			set
			{
				if (m_Serie != value)
				{
					m_GekozenNieuweMerkSerie = null;
					ZetMerkSerie(Merk, value);
				}
			}
		}


		/// <summary>
		/// Zet  het merk en de serie
		/// </summary>
		/// <param name="merkItem"> Het merkitem indien geen null</param>
		/// <param name="serieItem">Het serieitem indien geen null</param>
		private void ZetMerkSerie(string merkItem, string serieItem)
		{
			m_Merk = merkItem;
			m_Serie = serieItem;

			RaisePropertyChanged("Merk");
			RaisePropertyChanged("Serie");
			RaisePropertyChanged("SerieActief");

			BerekenOk();
		}


		public string HuidigeMerkSerie
		{
			get
			{
				return m_GroepsKenmerk.Naam;
			}
		}
		#endregion

		/// <summary>
		/// Oplossing keuze bij verplaatsen
		/// </summary>
		public string OplossingType
		{
			get;
			set;
		}

		/// <summary>
		/// Berekent deze volledig of de OK knop beschikbaar gemaakt wordt
		/// </summary>
		private void BerekenOk()
		{
			// A series may stay empty (a brand alone, or "Abstract"); a brand is needed unless an
			// object was picked in the list.
			if (m_GekozenNieuweMerkSerie == null && string.IsNullOrEmpty(Merk))
			{
				KanOk = false;
			}
			else
			{
				KanOk = true;
			}
			RaisePropertyChanged("KanVerwijderen");

			bool KanVerplaatsen = false;
			// The service also reports through KanVerplaatsen whether the conflicting properties
			// can be moved into group features.
			HeeftItemConflict = DeelObjectDiensten.MerkSerieHeeftNietGefiatteerdeEigenschappen(m_BouwObject, m_GekozenNieuweMerkSerie, m_Merk, m_Serie, ms_GefiatteerdeUitzonderingen, out KanVerplaatsen);
			KanNaarKenmerkenKopieren = KanVerplaatsen;
			if(!KanVerplaatsen)
			{
				// When moving is impossible, this overrides the Kenmerken default set in Maak, so
				// the UI shows the only possible resolution.
				OplossingType = GroepskenmerkConflictOplossing.MerkSerie.ToString();
			}

			RaisePropertyChanged("HeeftItemConflict");
			RaisePropertyChanged("OplossingType");
			RaisePropertyChanged("KanNaarKenmerkenKopieren");

		}

		#region dialoogfuncties
		/// <summary>
		/// Property names left out of the conflict check and the move. The same list goes to both
		/// calls so they agree.
		/// </summary>
		private static readonly List<string> ms_GefiatteerdeUitzonderingen = new List<string>(){"serie"};

		private string m_Merk = "";
		private string m_Serie = "";
		private DeelObject m_GroepsKenmerk;
		private BouwObject m_BouwObject;
		private DeelObject m_GekozenNieuweMerkSerie;
		private bool m_Toevoegen;

		protected override bool OnOkCommand()
		{
			bool Resultaat = false;

			GroepskenmerkConflictOplossing Keuze = GroepskenmerkConflictOplossing.Annuleren;

			DeelObject DeelObjectNieuw = m_GekozenNieuweMerkSerie;
			if (DeelObjectNieuw == null)
			{
				// Used only when nothing was picked in the list; the object is fetched or made
				// from the typed brand and series.
				DeelObjectNieuw = DeelObjectDiensten.GeefOfMaakMerkSerie(m_BouwObject, m_Merk, m_Serie);
			}

			if (HeeftItemConflict)
			{
				if(KanNaarKenmerkenKopieren)
				{
					// The user's choice counts only when moving is possible. Enum.Parse throws if
					// OplossingType is not a member name.
					Keuze = (GroepskenmerkConflictOplossing)System.Enum.Parse(typeof(GroepskenmerkConflictOplossing), OplossingType);
				}
				else
				{
					Keuze = GroepskenmerkConflictOplossing.MerkSerie;
				}
			}

			// Only Kenmerken moves properties first. Annuleren, which stays the choice when there
			// is no conflict, and MerkSerie go straight to add or replace.
			if (Keuze == GroepskenmerkConflictOplossing.Kenmerken)
			{
				DeelObjectDiensten.VerplaatsNietGefiatteerdeEigenschappen(m_BouwObject, DeelObjectNieuw, ms_GefiatteerdeUitzonderingen);
			}

			if (m_Toevoegen)
			{
				Resultaat = DeelObjectDiensten.VoegtoeMerkSerie(m_BouwObject, m_Merk, DeelObjectNieuw);

			}
			else
			{
				Resultaat = DeelObjectDiensten.VervangMerkSerie(m_BouwObject, m_GroepsKenmerk, m_Merk, DeelObjectNieuw);
			}
			
			// Sent whatever Resultaat is.
			Context.Messenger.Send<ObjectDefinitieGewijzigdEvent>
				 (new ObjectDefinitieGewijzigdEvent()
				 {
					 AlgemeenObject = m_BouwObject
				 });
			return Resultaat;
		}

		/// <summary>
		/// True indien de weergegeven groepskenmerken niet synchroon zijn wat merkseire betreft
		/// </summary>
		public  bool HeeftItemConflict { get; private set; }

		#endregion

		#region publieke dialoog functies
		public RelayCommand VerwijderCommand
		{
			get
			{
				return new RelayCommand(
					 delegate
					 {
						 DeelObjectDiensten.OntkoppelMerkSerie(m_BouwObject, m_GroepsKenmerk);
						 CloseDialog();
					 });
			}
		}

		public string OkButtonTekst
		{
			get
			{
				if (m_Toevoegen)
				{
					return "Toevoegen";
				}
				return "Vervangen";
			}
		}

		public bool IsVervangen
		{
			get
			{
				return !m_Toevoegen;
			}
		}
		#endregion

		public static MerkSerieWijzigenViewModel Maak(BouwObject bouwobject, DeelObject origineelMerkSerie, bool toevoegen)
		{
			MerkSerieWijzigenViewModel vm = new MerkSerieWijzigenViewModel();
			vm.m_Toevoegen = toevoegen;
			vm.m_BouwObject = bouwobject;
            vm.m_GroepsKenmerk = origineelMerkSerie;
			// This is the start value; BerekenOk changes it to MerkSerie when moving is
			// impossible.
			vm.OplossingType = GroepskenmerkConflictOplossing.Kenmerken.ToString();

			List<DeelObjectType> DeelObjectTypen = new List<DeelObjectType>();
			DeelObjectTypen.Add(bouwobject.BouwObjectType.GroepsKenmerkType);
			string merknaam = "";
			// Stays empty when the original has no "merk" item.
			Item MerkItem = origineelMerkSerie.GeefItemViaNaam("merk");
			if (MerkItem != null)
			{
				merknaam = MerkItem.DhItem.Waarde.ToString();
			}

			System.Func<string, bool> altdeelobjecttypeenkelemogelijk = null;

			// When adding, or when there are several group features, the list is limited to names
			// equal to the current brand. Otherwise the filter stays null and the brand is put in
			// the search box instead.
			if (toevoegen || bouwobject.GroepsKenmerken.Count > 1)
			{
				altdeelobjecttypeenkelemogelijk =
					 delegate(string p)
					 {
						 return p == merknaam;
					 };
			}

			vm.KoppelingenViewModel = KoppelingenViewModel.MaakVoorNieuwBouwObjectDialoog(bouwobject, DeelObjectTypen, false, altdeelobjecttypeenkelemogelijk);

			// Dit is het merk waarmee hij mag instantieren, als het huidige merk niet in productbak zit dan toon niets.
			if (altdeelobjecttypeenkelemogelijk == null)
			{
				// The only type given to the koppelingen view model is the group feature type from
				// above.
				vm.KoppelingenViewModel.DeelObjectTypen.First().DeelObjectenBak.ZoekString = merknaam;
			}
			vm.KoppelingenViewModel.SelectieGewijzigd +=
				 delegate(DeelObject d)
				 {
					 string merk = d.GeefItemStringWaardeViaNaam("merk");
					 string serie = d.GeefItemStringWaardeViaNaam("serie");
					 // An object with Populariteit 98 and no brand only clears the pick and
					 // returns, leaving Merk, Serie and the OK state as they were.
					 if (d.Populariteit == 98 && string.IsNullOrEmpty(merk))
					 {
						 merk = d.Naam;
						 serie = "";
						 vm.m_GekozenNieuweMerkSerie = null;
						 return;
					 }
					 else
					 {
						 vm.m_GekozenNieuweMerkSerie = d;
						 // A picked object without a brand empties both text fields, so BerekenOk
						 // relies on the pick alone for KanOk.
						 if (string.IsNullOrEmpty(merk))
						 {
							 merk = "";
							 serie = "";
						 }
					 }
					 vm.ZetMerkSerie(merk, serie);
				 };

			return vm;
		}

		/// <summary>
		/// BerekenOk sets this from the service's out value. When it is false, OnOkCommand always
		/// uses MerkSerie.
		/// </summary>
		public bool KanNaarKenmerkenKopieren
		{
			get;
			set;
		}
	}
}
