/*
 * Merk/serie wizard page: it holds the chosen merk and serie and builds a tree of existing group
 * features filtered on the current merk. It also checks whether the merk/serie combination
 * conflicts with properties that are not yet approved. The wizard's OnClose reads the conflict
 * flags and the chosen resolution to decide whether properties are moved to features.
 */
using System.Collections.Generic;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Main;

namespace JalviRix.ViewModel.Dialogen
{
	public class NieuwBouwObjectDialoogViewModel_MerkSerie : WizardPage
	{
		public enum GroepskenmerkConflictOplossing
		{
			Annuleren,
			MerkSerie,
			Kenmerken
		}

		private string _Merk;

		private string _Serie;

		private bool _Nieuw;

		private string m_MerkSerieNietActiefMelding = "";

		public KoppelingenViewModel KoppelingenViewModel { get; set; }

		public string MerkSerieNietActiefMelding
		{
			get
			{
				return m_MerkSerieNietActiefMelding;
			}
			set
			{
				m_MerkSerieNietActiefMelding = value;
				RaisePropertyChanged("MerkSerieNietActiefMelding");
			}
		}

		public string Merk
		{
			get
			{
				return _Merk;
			}
			set
			{
				if (value != _Merk)
				{
					_Merk = value;
				}
				// Runs on every set, even when the value is unchanged: Next is enabled only for a
				// non-empty merk, and SerieActief is announced again because it depends on _Merk.
				base.KanVolgende = value != null && value.Length > 0;
				RaisePropertyChanged("Merk");
				RaisePropertyChanged("SerieActief");
			}
		}

		public bool SerieActief => !string.IsNullOrEmpty(_Merk);

		public string Serie
		{
			get
			{
				return _Serie;
			}
			set
			{
				if (value != _Serie)
				{
					_Serie = value;
				}
				RaisePropertyChanged("Serie");
				// Every set reruns the conflict check, including the "" set in the constructor.
				ControleerMS();
			}
		}

		public bool Nieuw
		{
			get
			{
				return _Nieuw;
			}
			set
			{
				if (value != _Nieuw)
				{
					_Nieuw = value;
				}
				RaisePropertyChanged("Nieuw");
			}
		}

		public NieuwBouwObjectDialoogViewModel NieuwBouwObjectDialoogViewModel => base.Data as NieuwBouwObjectDialoogViewModel;

		public NieuwBouwObjectDialoogViewModel_MerkSerie(WizardData data)
			: base(data, "Kies de serie naam")
		{
			// Both start empty, so Next begins disabled until a merk is given or LaadBoom enables
			// it.
			Merk = "";
			Serie = "";
		}

		internal override void Laad()
		{
		}

		public override void Cleanup()
		{
			base.Cleanup();
			if (KoppelingenViewModel != null)
			{
				KoppelingenViewModel.Cleanup();
			}
		}

		internal void LaadBoom()
		{
			base.KanVolgende = true;
			List<DeelObjectType> list = new List<DeelObjectType>();
			list.Add(NieuwBouwObjectDialoogViewModel.BouwObject.BouwObjectType.GroepsKenmerkType);
			// The filter reads Merk when it is invoked, not when it is built, so later changes to
			// Merk affect it.
			System.Func<string, bool> filterMerk = (string p) => p == Merk;
			KoppelingenViewModel = ViewModel.Main.KoppelingenViewModel.MaakVoorNieuwBouwObjectDialoog(NieuwBouwObjectDialoogViewModel.BouwObject, list, false, filterMerk);
			// Kenmerken is the default resolution; ControleerMS replaces it with MerkSerie when
			// the properties cannot be moved.
			OplossingType = GroepskenmerkConflictOplossing.Kenmerken.ToString();
			KoppelingenViewModel.BouwObjectConsistent += delegate (bool b)
			{
				base.KanVolgende = b;
			};
			KoppelingenViewModel.SelectieGewijzigd += delegate (DeelObject d)
			{
				string merk = d.GeefItemStringWaardeViaNaam("merk");
				string serie = d.GeefItemStringWaardeViaNaam("serie");
				// An empty merk or serie on the selected node leaves the current value as it is.
				if (merk.Length > 0)
				{
					Merk = merk;
				}
				if (serie.Length > 0)
				{
					Serie = serie;
				}
				ControleerMS();
			};
			RaisePropertyChanged("KoppelingenViewModel");
		}

		private void ControleerMS()
		{
			// The three results are plain auto-properties, so the change notifications below are
			// raised by hand after all of them are set.
			HeeftItemConflict = DeelObjectDiensten.MerkSerieHeeftNietGefiatteerdeEigenschappen(NieuwBouwObjectDialoogViewModel.BouwObject, null, Merk, Serie, new List<string> { "serie" }, out var kunnenVerplaatstWorden);
			KanNaarKenmerkenKopieren = kunnenVerplaatstWorden;
			if (!kunnenVerplaatstWorden)
			{
				OplossingType = GroepskenmerkConflictOplossing.MerkSerie.ToString();
			}
			RaisePropertyChanged("HeeftItemConflict");
			RaisePropertyChanged("OplossingType");
			RaisePropertyChanged("KanNaarKenmerkenKopieren");
		}

		public string OplossingType { get; set; }

		public bool HeeftItemConflict { get; set; }

		public bool KanNaarKenmerkenKopieren { get; set; }
	}
}
