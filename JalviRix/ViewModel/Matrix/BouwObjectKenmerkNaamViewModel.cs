/*
 * Provides the name cell for one kenmerk and reads everything through its
 * BouwObjectKenmerkViewModel. It offers context-menu commands to edit, repair, or copy the name
 * and taalregel. Instances come from Maak, which sets BouwObjectKenmerkViewModel only after the
 * constructor has registered for ObjectDefinitieGewijzigdEvent, and the handler relies on that
 * property being set. Editing the definition goes through VoerUitAlsToegestaan, which asks for
 * confirmation when a groepskenmerk is not used by exactly one BouwObject. Document changes run in
 * SubmitObjectDocument and end with DirtyEvent.
 */
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.ProductPagina;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Windows.Input;
using JalviRix.ViewModel.Gedeeld;

namespace JalviRix.ViewModel.Matrix
{
	public class BouwObjectKenmerkNaamViewModel : VullenViewModelBase
	{
		public BouwObjectKenmerkViewModel BouwObjectKenmerkViewModel { get; private set; }

        public BouwObjectKenmerkNaamViewModel()
        {
			Context.Messenger.Register<ObjectDefinitieGewijzigdEvent>(this, ev =>
			{
				// Only definition changes for this row's own DeelObject re-raise Naam. The copy
				// command sends this event for each kenmerk it changes.
				if (ev.AlgemeenObject == BouwObjectKenmerkViewModel.DeelObject)
				{
					RaisePropertyChanged("Naam");
				}
			});
		}

        public static BouwObjectKenmerkNaamViewModel Maak(BouwObjectKenmerkViewModel bouwObjectKenmerkViewModel)
        {
			return new BouwObjectKenmerkNaamViewModel { BouwObjectKenmerkViewModel = bouwObjectKenmerkViewModel };
		}

		public DeelObject.DeelObjectStatus KenmerkStatus
		{
			get
			{
				return BouwObjectKenmerkViewModel.DeelObject.GeefDeelObjectStatus();
			}
		}

		public string Naam
		{
			get
			{
				string s = BouwObjectKenmerkViewModel.Naam;
				// An empty name is shown as <<leeg>> so the cell is not blank.
				if (s.Length == 0)
				{
					return "<<leeg>>";
				}
				return s;
			}
		}

		public void UpdateUI()
		{
			RaisePropertyChanged("Naam");
			RaisePropertyChanged("KenmerkStatus");
		}

		public bool IsMeerdere
        {
			get
			{ 
				return !BouwObjectKenmerkViewModel.DeelObjectIsUniek;
			}
		}

		public bool IsGroepsKenmerk
		{
			get
			{
				return BouwObjectKenmerkViewModel.IsGroepsKenmerk;
			}
		}

        public override List<Gedeeld.MenuItem> MijnMenuOpties()
        {
            List<Gedeeld.MenuItem> mijnMenuOpties = new List<Gedeeld.MenuItem>();

            // The rename entry is always added, the repair entry only when beheer functions are
            // active, and the copy entry only when IsKenmerk is true.
            bool heeftTitelRegel = BouwObjectKenmerkViewModel.IsKenmerk;
            mijnMenuOpties.Add(new Gedeeld.MenuItem("Wijzig naam / taalregel") { Command = this.WijzigDefinitie });

            if (Context.BeheerFunctieActief)
            {
                mijnMenuOpties.Add(new Gedeeld.MenuItem("Repareer waardestatus") { Command = RepareerWaardeStatus });
            }

            if (heeftTitelRegel)
            {
                Gedeeld.MenuItem mijnSubmenu = new Gedeeld.MenuItem("Kopieer de taalregel/naam naar alle overige kenmerken") { Command = this.KopieerTaalregelNaarKenmerkenCommand };
                mijnMenuOpties.Add(mijnSubmenu);
            }

            return mijnMenuOpties;
        }

		public RelayCommand KopieerTaalregelNaarKenmerkenCommand
        {
			get
			{
				return new RelayCommand(()=>
				{
					Context.SubmitObjectDocument(() =>
					{
						DeelObject aktuelekenmerk = BouwObjectKenmerkViewModel.DeelObject;
						string taalRegel = aktuelekenmerk.TaalRegel;
						string naam = aktuelekenmerk.NaamZonderTaalRegel;
						// Copies the name and taalregel from this kenmerk to every other kenmerk
						// of the same BouwObject that WordtUniekGebruikt reports for its type. All
						// other kenmerken are skipped. Each changed kenmerk recomputes its name
						// and announces the change.
						foreach (DeelObject kenmerk in BouwObjectKenmerkViewModel.BouwObjectMatrixViewModel.BouwObject.Kenmerken)
						{
							if (kenmerk != aktuelekenmerk &&
								BouwObjectDiensten.WordtUniekGebruikt(kenmerk, kenmerk.DeelObjectType.BouwObjectType))
							{
								kenmerk.Naam = naam;
								kenmerk.TaalRegel = taalRegel;
								kenmerk.HerberekenNaam();
								Context.Messenger.Send(new ObjectDefinitieGewijzigdEvent { AlgemeenObject = kenmerk });
							}
						}
						// One DirtyEvent after the loop covers all changed kenmerken and is sent
						// even when none matched.
						DirtyEvent.Stuur();
					});
				});
			}
		}

		public RelayCommand RepareerWaardeStatus
		{
			get
			{
				return new RelayCommand(() =>
				{
					Context.SubmitObjectDocument(() =>
				{
					DeelObjectDiensten.RepareerWaardeStatussen(BouwObjectKenmerkViewModel.DeelObject);

				});
				});
			}
		}

		/// <summary>
		/// Runs aktie immediately unless the kenmerk is a groepskenmerk used by other than exactly
		/// one BouwObject. In that case, a conflict dialog opens, and aktie runs from its callback
		/// unless Annuleren was chosen. For example, a groepskenmerk on three BouwObjecten opens
		/// the dialog, while one on a single BouwObject runs directly.
		/// </summary>
		private void VoerUitAlsToegestaan(System.Action aktie)
		{
			if (!BouwObjectKenmerkViewModel.IsGroepsKenmerk)
			{
				aktie.Invoke();
			}
			else
			{
				List<BouwObject> bouwobjecten = BouwObjectDiensten.GeefBouwObjectenNaarDeelObject(BouwObjectKenmerkViewModel.DeelObject, false, false);
				if (bouwobjecten.Count == 1)
				{
					aktie.Invoke();
				}
				else
				{
					GroepskenmerkConflictViewModel vm = GroepskenmerkConflictViewModel.MaakVoorTaalRegel(
						BouwObjectKenmerkViewModel.DeelObject, bouwobjecten);
					ToonDialoogEvent.Stuur("GroepsKenmerkConflictDialoogView", "LET OP: Merk/serie conflict", vm, true, (antw) =>
						{
							// The decision is read from vm.Oplossing, not from antw.
							if (vm.Oplossing == GroepskenmerkConflictViewModel.GroepskenmerkConflictOplossing.Annuleren)
							{
								return;
							}
							else
							{
								aktie.Invoke();
							}
						});
				}

			}
		}

		public RelayCommand WijzigDefinitie
        {
			get
            {
				return new RelayCommand(()=>
				{
					DoeWijzigDefinitie();
				});
			}	
				
		}

		private void DoeWijzigDefinitie()
        {
			VoerUitAlsToegestaan(() =>
			{
				WijzigObjectDefinitieEvent msg = new WijzigObjectDefinitieEvent(
					ObjectDefinitieViewModel.Maak(BouwObjectKenmerkViewModel.DeelObject,
						BouwObjectKenmerkViewModel.BouwObjectMatrixViewModel.BouwObject), "Kenmerk");
				Context.Messenger.Send(msg);
			});
		}

		/// <summary>
		/// A double-click takes the same path as the rename menu entry, including the groepskenmerk
		/// check.
		/// </summary>
		public void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			DoeWijzigDefinitie();
		}

		private void ZetTaalRegel(string s)
		{
			Context.SubmitObjectDocument(() =>
			{
				BouwObjectKenmerkViewModel.DeelObject.TaalRegel = s;
				RaisePropertyChanged("Naam");
				DirtyEvent.Stuur();
			});
		}
	}
}
