/*
 * A settings dialog that flips global switches kept on Context and on DataVullenSettings.Default.
 * Each toggle command negates one boolean and raises PropertyChanged for the matching label
 * property, so the button text swaps between its "on" and "off" wording. The constructor is
 * private, so instances come only from Maak, which stores the main view model and fills the
 * slow-action threshold text from Context. The kenmerken and status bar toggles also pass the new
 * state on to the main view model.
 */
using JalviRix.ObjectenLaag;
using JalviRix.Properties;
using JalviRix.ViewModel.Main;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;

namespace JalviRix.ViewModel.Dialogen
{
	public class InstellingenDialoogViewModel : DialoogViewModel
	{
		/// <summary>
		/// Set only by Maak. The kenmerken and status bar commands use it to pass their changes on.
		/// </summary>
		private MainViewModel m_MainViewModel;

		/// <summary>
		/// Holds the threshold text exactly as typed. It can hold text that is not a number while
		/// Context keeps the last value that parsed.
		/// </summary>
		private string m_LogTrageModelActiesTijd;


		private InstellingenDialoogViewModel()
		{
			// OK is enabled from the start because no field here blocks closing.
			KanOk = true;
		}

		public static InstellingenDialoogViewModel Maak(MainViewModel mainvm)
		{
			InstellingenDialoogViewModel vm = new InstellingenDialoogViewModel()
			{
				m_MainViewModel = mainvm,
				LogTrageModelActiesTijd = Context.LogTrageActies.ToString()
			};
			return vm;
		}

		public string SolidTekst
		{
			get
			{
				if (Context.Solids)
				{
					return "Zet solids uit";
				}
				else
				{
					return "Zet solids aan";
				}
			}
		}

		public string LogTrageModelActiesTijd
		{
			get
			{
				return m_LogTrageModelActiesTijd;
			}
			set
			{
				if (m_LogTrageModelActiesTijd != value)
				{
					m_LogTrageModelActiesTijd = value;
					// TryParse uses the current culture. On text such as "abc" the text is kept
					// but Context keeps its previous threshold.
					if (double.TryParse(value, out var result))
					{
						Context.LogTrageActies = result;
					}
				}
			}
		}

		public RelayCommand SolidAanUitCommand =>
			 new RelayCommand(delegate
			 {
				 Context.Solids = !Context.Solids;
				 RaisePropertyChanged("SolidTekst");
			 });

		public RelayCommand DebugAanUitCommand =>
			 new RelayCommand(delegate
			 {
				 Context.DebugFunctieActief = !Context.DebugFunctieActief;
				 RaisePropertyChanged("DebugTekst");
			 });

		public RelayCommand KenmerkenAanCommand =>
			 new RelayCommand(delegate
			 {
				 Context.KenmerkenInHoofdmenu = !Context.KenmerkenInHoofdmenu;
				 // Reads the flag after the flip, so the koppelingen view receives the state that
				 // was just set.
				 m_MainViewModel.KoppelingenViewModel.ZetKenmerkenBOT(Context.KenmerkenInHoofdmenu);
				 RaisePropertyChanged("KenmerkenTekst");
			 });

		public string KenmerkenTekst
		{
			get
			{
				if (Context.KenmerkenInHoofdmenu)
				{
					return "Kenmerken uit";
				}
				else
				{
					return "Kenmerken aan";
				}
			}
		}

		public RelayCommand InstanstieerCommand =>
			 new RelayCommand(delegate
			 {
				 DataVullenSettings.Default.InstantieerDefaultOpbouw = !DataVullenSettings.Default.InstantieerDefaultOpbouw;
				 RaisePropertyChanged("InstantieerTekst");
			 });

		public string InstantieerTekst
		{
			get
			{
				if (DataVullenSettings.Default.InstantieerDefaultOpbouw)
				{
					return "Instantieer default opbouw niet";
				}
				else
				{
					return "Instantieer default opbouw wel";
				}
			}
		}

		public string DebugTekst
		{
			get
			{
				if (Context.DebugFunctieActief)
				{
					return "Extra debug functies uit";
				}
				else
				{
					return "Extra debug functies aan";
				}
			}
		}


		public string StatusBalkTekst
		{
			get
			{
				if (DataVullenSettings.Default.StatusBalk)
				{
					return "Zet statusbalk uit";
				}
				else
				{
					return "Zet statusbalk aan";
				}
			}
		}

		public RelayCommand StatusBalkAanUitCommand =>
			 new RelayCommand(delegate
			 {
				 DataVullenSettings.Default.StatusBalk = !DataVullenSettings.Default.StatusBalk;
				 RaisePropertyChanged("StatusBalkTekst");

				 // Runs after the setting is flipped, so the main view model sees the new value.
				 m_MainViewModel.StatusBalkGewijzigd();
			 });
	}
}
