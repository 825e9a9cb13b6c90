/*
 * Exposes one characteristic cell of a building-object matrix: a value for one item property
 * (ItemEigenschap) on either a single Kenmerk or a GroepsKenmerk of a BouwObject. The static
 * factory wires the instance to a value provider and a value view model, and later changes arrive
 * through EigenschapGewijzigd, which re-selects the shown part-value item and raises change
 * notifications. The context menu is built on demand from the item's state: its range, its method,
 * who owns the value, and whether the value can be edited. Menu commands for pasting, copying to
 * other characteristics and clearing values or ranges change the model inside
 * Context.SubmitObjectDocument and then send EigenschapGewijzigdEvent or DirtyEvent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Linq;
using LorsaLin;
using JalviRix.BouwModel;
using DhObject;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Items;
using JalviRix.ViewModel.Items.WaardeProvider;
using JalviRix.ViewModel.Waarde;
using JalviRix.Support;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Matrix
{
	/// <summary>
	/// Kenmerkitem op lijn met KenmerkEigenschap als context. (Bij kolom met eigenschappen)
	/// </summary>
	public class BouwObjectKenmerkItemViewModel: ItemViewModel
	{
		/// <summary>
		/// Private so that instances only come from MaakVoorGroepsOfKenmerk, which sets up the
		/// provider and value view model in the order the other members rely on.
		/// </summary>
		private BouwObjectKenmerkItemViewModel() : base()
		{
		}
		/// <summary>
		/// The row view model this cell belongs to; paste, row replacement and the uniqueness check
		/// reach the matrix and its rows through it.
		/// </summary>
		public BouwObjectKenmerkViewModel BouwObjectKenmerkViewModel { get; private set; }

		/// <summary>
		/// Null when ObjectContext is not a BouwObject; most members below dereference it without
		/// checking.
		/// </summary>
		public BouwObject BouwObject { get { return this.ObjectContext as BouwObject; } }

		public bool IsGroepsKenmerk
		{
			get
			{
				// Anything whose DeelObject is not a GroepsKenmerk, including a plain Kenmerk,
				// counts as a single characteristic here.
				if (this.DeelObject is GroepsKenmerk)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Looks up the item for this cell's property on the BouwObject, branching on the kind of
		/// DeelObject, and returns the first candidate the filter accepts as decided by the
		/// BouwObject lookups. If DeelObject is neither a Kenmerk nor a GroepsKenmerk, the group
		/// lookup receives null.
		/// </summary>
		public override Item BepaalItem(Func<Item, bool> Filter)
		{
			Item item = null;
			if (this.DeelObject is Kenmerk)
			{
				item = this.BouwObject.GeefKenmerkItem((Kenmerk) this.DeelObject, this.WaardeProvider.GeefItemEigenschap(), Filter);
			} else
			{
				item = this.BouwObject.GeefGroepsKenmerkItem(this.DeelObject as GroepsKenmerk, this.WaardeProvider.GeefItemEigenschap(), Filter);
			}
			return item;
		}

		/// <summary>
		/// Read through the provider on each access, so it follows whatever property the provider
		/// currently holds.
		/// </summary>
		public ItemEigenschap ItemEigenschap {  get { return this.WaardeProvider.GeefItemEigenschap();  } }

		/// <summary>
		/// Raises a smaller set than EigenschapGewijzigd: MethodeOorsprong, ToolTipMessage and
		/// WaardeStatus are not refreshed here.
		/// </summary>
		public void RaiseProperties()
		{
			this.RaisePropertyChanged("Bereiken");
			this.RaisePropertyChanged("HeeftMeerdereWaarden");
			this.RaisePropertyChanged("HeeftMeerdereWaardenTekst");
			this.RaisePropertyChanged("WaardeOorsprongString");
			this.RaisePropertyChanged("WaardeOorsprong");
			this.RaisePropertyChanged("HeeftBereik");
			this.RaisePropertyChanged("HeeftMethode");
			this.RaisePropertyChanged("MenuOpties");
		}

		/// <summary>
		/// Finds the item that supplies a range of the given category for this cell, reusing
		/// BepaalItem with a category filter.
		/// </summary>
		public override Item GeefBereikItem(eBereikKategorie categorie)
		{
			return this.BepaalItem((Item i) =>
			{
				// The dynamic category is special: an item whose DhItemEigenschap has its own
				// dynamic range method qualifies even when no stored dynamic range exists.
				if (categorie == eBereikKategorie.DhDynamisch)
				{
					var ditem = i.DhItem as DhItemEigenschap;
					if(ditem != null && ditem.HeeftEigenDynamischBereikMethode)
					{
						return true;
					}
				}

				// For every other case, including a dynamic item without its own method, the item
				// must both declare its own range in that category and actually return a non-null
				// range.
				return i.DhItem.HeeftEigenBereikInKategorie(categorie) && i.DhItem.GeefBereikInKategorie(categorie) != null;
			});

		}

		/// <summary>
		/// Picks the single-characteristic or group-characteristic provider from the DeelObject
		/// type, so DeelObject, ObjectContext, m_InstantieBouwObject and HuidigeDeelWaarde must
		/// already be set. The item argument is not used.
		/// </summary>
		private Items.WaardeProvider.WaardeProvider MaakProvider(Item item, ItemEigenschap eigenschap)
		{
			WaardeItemProvider provider;
			if (this.DeelObject is Kenmerk)
			{
				provider = BouwObjectKenmerkWaardeProvider.Maak(this, this.BouwObject, (Kenmerk) this.DeelObject, this.m_InstantieBouwObject, this.HuidigeDeelWaarde, eigenschap);
			} else
			{
				provider = BouwObjectGroepsKenmerkWaardeProvider.Maak(this, this.BouwObject, this.DeelObject as GroepsKenmerk, this.m_InstantieBouwObject, this.HuidigeDeelWaarde, eigenschap);
			}
			// Each provider created here refreshes the value view model's UI whenever the provider
			// reports a change.
			provider.Gewijzigd += delegate
														{
															this.WaardeViewModel.UpdateUI();
														};
			return provider;
		}

		/// <summary>
		/// The temporary building-object instance handed in by the factory; EigenschapGewijzigd
		/// recomputes sources and value statuses on its DhBouwObject.
		/// </summary>
		private BouwObjectInstantie m_InstantieBouwObject;

		/// <summary>
		/// Builds a fully wired cell. The order matters: context and part object come first because
		/// MaakProvider reads them, and the value view model is created from the provider before
		/// ZetProviderItem, which writes to WaardeViewModel.
		/// </summary>
		public static BouwObjectKenmerkItemViewModel MaakVoorGroepsOfKenmerk(BouwObjectKenmerkViewModel kenmerkViewModel,
		    BouwObjectInstantie tijdelijkBouwObject, ItemEigenschap itemEigenschap, BouwObject bouwobject,
		    DeelObject deelobject, bool zichtbaar)
		{
			BouwObjectKenmerkItemViewModel vm = new BouwObjectKenmerkItemViewModel();
			vm.BouwObjectKenmerkViewModel = kenmerkViewModel;
			vm.ObjectContext = bouwobject;
			vm.DeelObject = deelobject;
			vm.m_InstantieBouwObject = tijdelijkBouwObject;
			vm.WaardeProvider = vm.MaakProvider(null, itemEigenschap);
			vm.WaardeProvider.IsZichtbaar = zichtbaar;
			vm.WaardeViewModel = HulpWaardeConvertor.MaakWaardeViewModel(vm.WaardeProvider);
			// Selects the initial part-value item without tracing; after that, range data and the
			// item menu are attached.
			vm.ZetProviderItem(vm.BepaalDeelWaarde(), false);
			vm.BepaalBereik();
			vm.WaardeViewModel.ZetItemMenu(vm);
			// Only visible cells redraw right away, matching EigenschapGewijzigd, which ignores
			// cells whose provider is not visible.
			if(zichtbaar)
			{
				vm.WaardeViewModel.UpdateUI();
			}
			return vm;
		}

		/// <summary>
		/// Assembles the context menu as base options, then the optional "Waarde leegmaken" entry,
		/// then the item options, then "Herbereken", with null entries between non-empty groups
		/// (see VoegMenuSamen).
		/// </summary>
		public override List<MenuItem> MijnMenuOpties()
		{
			var opties = new List<MenuItem>(base.MijnMenuOpties());
			List<MenuItem> waardeOpties = this.WaardeViewModel.MijnMenuOpties();
			List<MenuItem> itemOpties = new List<MenuItem>();

			MenuItem leegMakenWaardeItem = null;
			MenuItem herberekenItem = null;

			if (!this.IsGroepsKenmerk)
			{
				// For a single characteristic, the forfaitaire and default part-value choices are
				// disabled whenever the BouwObject already has a group-characteristic value for
				// this property.
				if (m_DeelWaardeMenuGroep != null)
				{
					bool heeftGroepsKenmerkWaarde = this.BouwObject.HeeftGroepsKenmerkWaarde(this.WaardeProvider.GeefItemEigenschap());
					m_DeelWaardeMenuGroep.ZetEnabled(Item.DeelWaarde.ItemForfaitaire, !heeftGroepsKenmerkWaarde);
					m_DeelWaardeMenuGroep.ZetEnabled(Item.DeelWaarde.ItemDefault, !heeftGroepsKenmerkWaarde);
				}
			}


			// A cell that may not be changed from the model gets a reduced menu: at most a
			// row-replacement entry, and neither the base options nor the value options.
			if (!this.WaardeProvider.IsWijzigbaarVanuitModel())
			{
				//mag waarde niet wijzigen; dan is waarde wss door DhDeo ingevuld
				//Natte ruimte geeft daar een slecht voorbeeld van
				if (!this.BouwObjectKenmerkViewModel.DeelObjectIsUniek)
				{
					itemOpties.Add(new MenuItem("Vervang dit kenmerk") {Command = new RelayCommand(() => BouwObjectKenmerkViewModel.BouwObjectMatrixViewModel.VervangRij(BouwObjectKenmerkViewModel))});
				}
				return itemOpties;
			}

			if(waardeOpties != null)
			{
				itemOpties.AddRange(waardeOpties);
			}


			Item waardeitem = this.WaardeProvider.GeefItem();
			Item schaduwItem = this.WaardeProvider.GeefSchaduwItem();

			Item bereikitem = this.GeefBereikItem(eBereikKategorie.DhBouwkundig);
			Item courantitem = this.GeefBereikItem(eBereikKategorie.DhCourant);
			Item prognoseitem = this.GeefBereikItem(eBereikKategorie.DhAbsoluut);
			Item dynamischitem = this.GeefBereikItem(eBereikKategorie.DhDynamisch);
			bool isKenmerkItem = waardeitem != null && (waardeitem.Eigenaar is Kenmerk || waardeitem.Eigenaar is GroepsKenmerk);
			bool isPersoonlijkKenmerkItem = waardeitem != null && waardeitem.Eigenaar is Kenmerk;

			// The range entry is offered only while the shadow item carries no value; "Wijzig" is
			// used when a changeable range exists, otherwise "Voeg toe".
			if(this.KanBereikHebben || this.HeeftWijzigbaarBereik)
			{
				if(!ItemDiensten.GeefDhItemHeeftWaarde(schaduwItem.DhItem))
				{
					if(this.HeeftWijzigbaarBereik)
					{
						itemOpties.Add(new MenuItem("Wijzig bereik") { Command = WijzigBereikCommand });
					}
					else
					{
						itemOpties.Add(new MenuItem("Voeg bereik toe") { Command = WijzigBereikCommand });
					}
				}
			}
			// The dynamic-range entry follows the same shadow-item condition, but only
			// KanBereikHebben is checked.
			if(this.KanBereikHebben && !ItemDiensten.GeefDhItemHeeftWaarde(schaduwItem.DhItem))
			{
				itemOpties.Add(new MenuItem("Wijzig dynamisch bereik") { Command = WijzigDynamischBereikCommand });

			}

			if(waardeitem != null)
			{
				// Method entries depend on the value item: with a method it can be edited or
				// copied, a geometry value gets "Wijzig geometrie", and anything else gets "Voeg
				// methode toe". The recalculation entry is kept aside so it ends up last in the
				// menu.
				if(this.KanMethodeHebben)
				{
					if(waardeitem.HeeftMethode)
					{
						itemOpties.Add(new MenuItem("Wijzig methode") { Command = WijzigMethodeCommand });
						itemOpties.Add(new MenuItem("Kopieer methode naar klembord") { Command = KopieerMethodeNaarKlembord });
					}
					else
					{
						if(waardeitem.GeefWaardeType() == eItemWaardeType.DhGeometrie)
						{
							itemOpties.Add(new MenuItem("Wijzig geometrie") { Command = WijzigMethodeCommand });
						}
						else
						{
							itemOpties.Add(new MenuItem("Voeg methode toe") { Command = WijzigMethodeCommand });
						}
					}
					herberekenItem = new MenuItem("Herbereken") { Command = HerberekenenCommand };
				}

				// Clearing the method excludes the value, range and "all characteristics" clearing
				// entries; those are only offered when the item has no method of its own.
				if(isKenmerkItem && waardeitem.HeeftEigenMethode)
				{
					var ontkoppelMethodeItem = new MenuItem("Methode leegmaken") { Command = this.OntkoppelMethodeCommand };
					itemOpties.Add(ontkoppelMethodeItem);
				}
				else
				{
					if(isKenmerkItem && waardeitem.HeeftWaardeIngevuld)
					{
						// Kept in a separate variable so it is merged just after the base options
						// instead of among the item options.
						leegMakenWaardeItem = new MenuItem("Waarde leegmaken") { Command = this.OntkoppelWaardeCommand };


					}

					if(isKenmerkItem && waardeitem.HeeftEigenBereik)
					{
						var ontkoppelBereikItem = new MenuItem("Bereik leegmaken") { Command = this.OntkoppelBereikCommand };
						itemOpties.Add(ontkoppelBereikItem);
					}

					if (this.IsGroepsKenmerk && this.BouwObject.HeeftKenmerken)
					{
						var ontkoppelWaardeKenmerkenItem = new MenuItem("Alle kenmerken leegmaken") { Command = this.OntkoppelWaardeKenmerkenCommand };
						itemOpties.Add(ontkoppelWaardeKenmerkenItem);
					}
				}

				bool waardekopieerMenuItemIsToegevoegd = false;
				// The value copy is offered only for an item owned by a single Kenmerk that holds
				// a value or a method; otherwise the range copy below can take its place under the
				// same caption.
				if(isPersoonlijkKenmerkItem)
				{
					if (waardeitem.HeeftWaardeIngevuld || waardeitem.HeeftMethode)
					{
						var mnuXy = new MenuItem("Kopieer dit item naar alle overige kenmerken") { Command = this.KopieerWaardeNaarKenmerkenCommand };
						itemOpties.Add(mnuXy);
						waardekopieerMenuItemIsToegevoegd = true;
					}
				}

				if (!waardekopieerMenuItemIsToegevoegd)
				{
					// The range copy applies when any of the four range categories is supplied by
					// an item owned by a Kenmerk, which is the same precedence
					// KopieerBereikNaarKenmerkenCommand uses to pick its source.
					if ((bereikitem != null && bereikitem.Eigenaar is Kenmerk) || (courantitem != null && courantitem.Eigenaar is Kenmerk) || (prognoseitem != null && prognoseitem.Eigenaar is Kenmerk) || (dynamischitem != null && dynamischitem.Eigenaar is Kenmerk))
					{
						var mnuXy = new MenuItem("Kopieer dit item naar alle overige kenmerken") { Command = this.KopieerBereikNaarKenmerkenCommand };
						itemOpties.Add(mnuXy);
					}
				}

				// Paste is offered only for value types that can be converted to and from a
				// string, since PlakWaarde parses clipboard text.
				if(waardeitem.IsStringSerialiseerbaarType(waardeitem.GeefWaardeType()))
				{
					itemOpties.Add(new MenuItem("Plakken") { Command = this.PasteCommand });
				}



			}



			List<MenuItem> result1 = VoegMenuSamen(opties, leegMakenWaardeItem);
			List<MenuItem> result2 = VoegMenuSamen(result1, itemOpties);
			return VoegMenuSamen(result2, herberekenItem);
		}

		/// <summary>
		/// Joins two menu groups with a null entry between them when both are non-empty. Example:
		/// [A,B] and [C] give [A,B,null,C]; an empty first list returns the second list itself, not
		/// a copy.
		/// </summary>
		List<MenuItem> VoegMenuSamen(List<MenuItem> menuBoven, List<MenuItem> menuOnder)
		{
			if (menuBoven.Count > 0 && menuOnder.Count > 0)
			{
				var list = new List<MenuItem>(menuBoven) { null };
				list.AddRange(menuOnder);
				return list;
			}

			if(menuBoven.Count == 0)
			{
				return menuOnder;
			}
			return menuBoven;
		}

		/// <summary>
		/// A null single item leaves the menu unchanged, so optional entries such as "Herbereken"
		/// add no stray null entry.
		/// </summary>
		List<MenuItem> VoegMenuSamen(List<MenuItem> menuBoven, MenuItem menuOnderItem)
		{
			if (menuOnderItem == null)
			{
				return menuBoven;
			}
			var menuOnder = new List<MenuItem> { menuOnderItem };
			return this.VoegMenuSamen(menuBoven, menuOnder);
		}


		/// <summary>
		/// Each read returns a new command instance.
		/// </summary>
		public RelayCommand PasteCommand
		{ get
			{
				return new RelayCommand(() => this.Paste()); }
		}

		/// <summary>
		/// Pastes from the current row downwards. Example: rows [R0,R1,R2,R3] with this cell in R2
		/// gives index 2, so [R2,R3] receive clipboard rows 0 and 1. If the row is not found the
		/// index is -1 and pasting starts at the first row.
		/// </summary>
		private void Paste()
		{
			var cellen = ClipboardHelper.ParseClipboardData();
			List<BouwObjectKenmerkViewModel> viewmodels = this.BouwObjectKenmerkViewModel.BouwObjectMatrixViewModel.BouwObjectKenmerkWaarden.ToList();
			int huidigeIndex = viewmodels.IndexOf(this.BouwObjectKenmerkViewModel);
			if (huidigeIndex > 0)
			{
				viewmodels.RemoveRange(0, huidigeIndex);
			}
			Context.SubmitObjectDocument(() => this.PlakWaarde(cellen, viewmodels));
		}

		/// <summary>
		/// Maps clipboard row i2 onto the i2-th remaining row and clipboard column i onto the
		/// matrix column property i, parsing each cell with the target cell's own value view model.
		/// </summary>
		private void PlakWaarde(List<string[]> cellen, List<BouwObjectKenmerkViewModel> viewmodels)
		{
			if (cellen == null)
			{
				return;
			}

			var aangepasteItems = new List<BouwObjectKenmerkItemViewModel>();

			int i2 = 0;
			foreach (BouwObjectKenmerkViewModel viewmodel in viewmodels)
			{
				// More characteristic rows than clipboard rows reach this point; pasting stops
				// without touching the remaining rows.
				if (i2 >= cellen.Count)
				{
					break;
				}
				var rij = cellen[i2];
				for (int i = 0; i < rij.Count(); i++)
				{
					// A cell whose length equals its column index plus one and whose last
					// character is a NUL ends the current clipboard row.
					if (rij[i].Length == (i + 1) && rij[i][i] == '\0')
					{
						break;
					}
					// The column is resolved relative to this cell and not the target row; a
					// missing column reports a message and skips the rest of the row.
					var eigenschap = viewmodel.BouwObjectMatrixViewModel.GeefKolomEigenschap(this, i);
					if (eigenschap == null)
					{
						GebruikerBerichtEvent.Stuur("Geen kolom aanwezig om waarde " + rij[i] + " op te slaan", null);
						break;
					}

					var item = viewmodel.GeefKenmerkItemViaEigenschap(eigenschap);
					bool tringOk;
					var ding = item.WaardeViewModel.VanBereikString(rij[i], out tringOk);
					// Cells that cannot be parsed are reported per characteristic and property;
					// the other cells of the row are still pasted.
					if (tringOk)
					{
						ZetWaardeDebug(ding, item);
						aangepasteItems.Add(item);
					}
					else
					{
						GebruikerBerichtEvent.Stuur("Kan waarde niet opslaan bij kenmerk " + item.BouwObjectKenmerkViewModel.Naam
							 + ", eigenschap " + eigenschap.Naam, null);
					}


				}
				i2++;
			}
			// i2 is now the zero-based index of the first clipboard row without a target. Example:
			// 3 clipboard rows and 2 remaining characteristic rows give i2 = 2 and the message
			// "Rij nummer 2".
			if (i2 < cellen.Count)
			{
				GebruikerBerichtEvent.Stuur("Rij nummer " + i2.ToString() + ": geen kenmerken meer aanwezig om waarden in op te slaan", null);
			}
		}

		/// <summary>
		/// Writes the value only through a single-characteristic provider; for any other provider
		/// type the call does nothing.
		/// </summary>
		private static void ZetWaardeDebug(object waarde, BouwObjectKenmerkItemViewModel itemViewmodel)
		{
			if(itemViewmodel.WaardeProvider is BouwObjectKenmerkWaardeProvider)
			{

				((BouwObjectKenmerkWaardeProvider) itemViewmodel.WaardeProvider).ZetWaarde(waarde);
			}
		}


		/// <summary>
		/// Replaces this property's item on every other Kenmerk of the BouwObject with a fresh item
		/// that takes the inherited properties of this cell's item. One change event is sent for
		/// the whole BouwObject, with a null part object.
		/// </summary>
		public RelayCommand KopieerWaardeNaarKenmerkenCommand
		{
			get
			{
				return new RelayCommand(() =>
				                        {
					                        Context.SubmitObjectDocument(() =>
					                                                          {
						                                                          Item.DeelWaarde aDeelWaarde = this.HuidigeDeelWaarde;
						                                                          // With no current value the event reports
						                                                          // ItemOngeldig instead of the cell's current part
						                                                          // value.
						                                                          if (this.WaardeProvider.GeefWaarde() == null)
						                                                          {
							                                                          aDeelWaarde = Item.DeelWaarde
								                                                          .ItemOngeldig;
						                                                          }
						                                                          foreach (DeelObject deelobject in
							                                                          this.BouwObject.Kenmerken)
						                                                          {
							                                                          if (deelobject != this.DeelObject)
							                                                          {
								                                                          Item oudeItem;
								                                                          // Any existing item for the property is removed
								                                                          // first, so MaakDeelObjectItem always starts from an
								                                                          // empty slot.
								                                                          if(deelobject.Items.TryGetValue(WaardeProvider.GeefItemEigenschap(),
								                                                                                          out oudeItem))
								                                                          {
									                                                          ItemDiensten.VerwijderDeelObjectItem(oudeItem,
									                                                                                               deelobject,
									                                                                                               false);
								                                                          }

								                                                          Item nieuwItem = ItemDiensten
									                                                          .MaakDeelObjectItem(this.BouwObject,
									                                                                              this
										                                                                              .ItemEigenschap,
									                                                                              deelobject);
								                                                          ItemDiensten.KopieerTeErvenItemEigenschappen(nieuwItem, this.WaardeProvider.GeefItem(), false, false);
							                                                          }
						                                                          }
						                                                          EigenschapGewijzigdEvent.Stuur(this.WaardeProvider.GeefItemEigenschap(),
							                                                                                   aDeelWaarde,
							                                                                                   null, true,
							                                                                                   this
								                                                                                   .BouwObject);
						                                                          DirtyEvent.Stuur();
					                                                          });
				                        });
			}
		}

		/// <summary>
		/// Copies a range item to all other characteristics. The source is the first range found in
		/// the order bouwkundig, courant, absoluut, dynamisch, and each candidate counts only if a
		/// Kenmerk owns it; a range inherited from elsewhere moves the search on to the next
		/// category.
		/// </summary>
		public RelayCommand KopieerBereikNaarKenmerkenCommand
		{
			get
			{
				return new RelayCommand(() =>
				                        {
					                        Context.SubmitObjectDocument(() =>
					                                                          {
						                                                          Item.DeelWaarde aDeelWaarde =
							                                                          Item.DeelWaarde.ItemBereik;
						                                                          Item teKopierenItem = this
							                                                          .GeefBereikItem(eBereikKategorie
								                                                                          .DhBouwkundig);
						                                                          if (teKopierenItem != null &&
						                                                              !(teKopierenItem.Eigenaar is Kenmerk))
						                                                          {
							                                                          teKopierenItem = null;
						                                                          }
						                                                          if (teKopierenItem == null)
						                                                          {
							                                                          teKopierenItem = this
								                                                          .GeefBereikItem(eBereikKategorie
									                                                          .DhCourant);
							                                                          if (teKopierenItem != null &&
							                                                              !(teKopierenItem.Eigenaar is
								                                                              Kenmerk))
							                                                          {
								                                                          teKopierenItem = null;
							                                                          }
						                                                          }
						                                                          if (teKopierenItem == null)
						                                                          {
							                                                          teKopierenItem = this
								                                                          .GeefBereikItem(eBereikKategorie
									                                                          .DhAbsoluut);
							                                                          if (teKopierenItem != null &&
							                                                              !(teKopierenItem.Eigenaar is
								                                                              Kenmerk))
							                                                          {
								                                                          teKopierenItem = null;
							                                                          }
						                                                          }
						                                                          if (teKopierenItem == null)
						                                                          {
							                                                          teKopierenItem = this
								                                                          .GeefBereikItem(eBereikKategorie
									                                                          .DhDynamisch);
							                                                          if (teKopierenItem != null &&
							                                                              !(teKopierenItem.Eigenaar is
								                                                              Kenmerk))
							                                                          {
								                                                          teKopierenItem = null;
							                                                          }
						                                                          }
						                                                          // The existing item for the source's property is
						                                                          // replaced on each other Kenmerk, in the same way as
						                                                          // the value copy.
						                                                          foreach (DeelObject deelobject in
							                                                          this.BouwObject.Kenmerken)
						                                                          {
							                                                          if (deelobject != this.DeelObject)
							                                                          {
																					          Item oudeItem;
																					          if(deelobject.Items.TryGetValue(teKopierenItem.Eigenschap,
																					                                          out oudeItem))
																					          {
																						          ItemDiensten.VerwijderDeelObjectItem(oudeItem, deelobject, false);
																					          }

																					          Item nieuwItem = ItemDiensten.MaakDeelObjectItem(BouwObject, teKopierenItem.Eigenschap, deelobject);
																					          ItemDiensten.KopieerTeErvenItemEigenschappen(nieuwItem, teKopierenItem, false, false);

							                                                          }
						                                                          }
						                                                          // The event is always sent as a range change
						                                                          // (ItemBereik) for the source property.
						                                                          EigenschapGewijzigdEvent.Stuur(teKopierenItem.Eigenschap,
							                                                                                   aDeelWaarde,
							                                                                                   null, true,
							                                                                                   this
								                                                                                   .BouwObject);
						                                                          DirtyEvent.Stuur();
					                                                          });
				                        });
			}
		}

		/// <summary>
		/// Removes this property's item from every Kenmerk that has one, sending a separate
		/// ItemOngeldig event per affected characteristic. The menu offers it only on a
		/// group-characteristic cell.
		/// </summary>
		public RelayCommand OntkoppelWaardeKenmerkenCommand
		{
			get
			{
				return new RelayCommand(() =>
				                        {
					                        Context.SubmitObjectDocument(() =>
					                                                 {
						                                                 foreach (DeelObject deelobject in this.BouwObject.Kenmerken)
						                                                 {
							                                                 Item item;
							                                                 if(deelobject.Items.TryGetValue(this.WaardeProvider.GeefItemEigenschap(), out item))
							                                                 {
								                                                 JalviRix.ObjectenLaag.ItemDiensten.VerwijderDeelObjectItem(item, deelobject,
									                                                                                 false);
								                                                 EigenschapGewijzigdEvent.Stuur(
									                                                 this.WaardeProvider.GeefItemEigenschap(),
									                                                 Item.DeelWaarde.ItemOngeldig, deelobject,
									                                                 true, this.BouwObject);
							                                                 }
						                                                 }
					                                                 });
				                        });
			}
		}

		/// <summary>
		/// Clears only this cell's value through the provider, and only when the provider currently
		/// has an item.
		/// </summary>
		public RelayCommand OntkoppelWaardeCommand
		{
			get
			{
				return new RelayCommand(() =>
				                        {
					                        Context.SubmitObjectDocument(() =>
					                                                 {
						                                                 if (this.WaardeProvider.GeefItem() != null)
						                                                 {
							                                                 this.WaardeProvider.VerwijderWaarde();
						                                                 }
					                                                 });
				                        });
			}
		}

		/// <summary>
		/// Visits the provider's items and clears the bouwkundig and courant ranges the item itself
		/// owns; ranges in the other categories are left as they are.
		/// </summary>
		public RelayCommand OntkoppelBereikCommand
		{
			get
			{
				return new RelayCommand(() =>
				                        {
					                        Context.SubmitObjectDocument(() =>
					                                                 {
						                                                 this.WaardeProvider.VoorIederItem(null, null, delegate(Item i)
						                                                                                               {
							                                                                                               if (i.HeeftEigenBereik)
							                                                                                               {
								                                                                                               if (i.DhItem.HeeftEigenBouwkundigBereik)
								                                                                                               {
									                                                                                               i.DhItem
								                                                                                                .BouwkundigBereik = null;
								                                                                                               }
								                                                                                               if (i.DhItem.HeeftEigenCourantBereik)
								                                                                                               {
									                                                                                               i.DhItem
																														.CourantBereik = null;
								                                                                                               }
							                                                                                               }
						                                                                                               },
						                                                                                               null,
						                                                                                               Item.
							                                                                                               DeelWaarde
							                                                                                               .ItemOngeldig,
						                                                                                               false);
					                                                 });
				                        });
			}
		}

		public bool HeeftMeerdereWaarden
		{
			// True when the provider's item combines several sources into an ItemVerzameling.
			get { return this.WaardeProvider.GeefItem() is ItemVerzameling; }
		}

		public string HeeftMeerdereWaardenTekst
		{
			get
			{
				var verzameling = this.WaardeProvider.GeefItem() as ItemVerzameling;
				if(verzameling == null)
				{
					return null;
				}
				// Translates the origin of the combined values into a pointer to where the
				// separate values live. Example: an origin of WaardeKenmerk gives "Zie kenmerken",
				// and an origin not listed falls through to "Onbekende meerdere waarden".
				switch (this.GeefWaardeOorsprong(verzameling))
				{
					case ItemOorsprong.WaardeDeelObjectenEnKenmerken:
					case ItemOorsprong.WaardeGroepsKenmerk:
					case ItemOorsprong.WaardeKenmerkEnGroepsKenmerk:
						return "Zie Merk serie";
					case ItemOorsprong.WaardeKenmerk:
						return "Zie kenmerken";
					case ItemOorsprong.WaardeDeelObject:
						return "Zie deelobjecten";
					case ItemOorsprong.WaardeContainer:
						return "Zie itemcontainer";
				}
				return "Onbekende meerdere waarden";
			}
		}

		public ItemOorsprong WaardeOorsprong
		{
			get
			{
				// Derived from BepaalEigenItem rather than the provider's current item, so it can
				// differ from the item behind HeeftMeerdereWaardenTekst.
				return this.GeefWaardeOorsprong(this.BepaalEigenItem());
			}
		}

		public string WaardeOorsprongString
		{
			get
			{
				return this.WaardeOorsprong.ToString();
			}
		}

		/// <summary>
		/// Points the provider at the item for the current part value. ItemOngeldig and ItemBereik
		/// never replace HuidigeDeelWaarde, but the item is still looked up again and passed to the
		/// provider.
		/// </summary>
		internal void ZetProviderItem(Item.DeelWaarde deelwaarde, bool trace)
		{
			bool wijziging = false;
			switch(deelwaarde)
			{
				case Item.DeelWaarde.ItemOngeldig:
				case Item.DeelWaarde.ItemBereik:
					//ongeldige waarde niet bijwerken
					break;
				default:
					if(deelwaarde != this.HuidigeDeelWaarde)
					{
						this.HuidigeDeelWaarde = deelwaarde;
						wijziging = true;
					}
					break;
			}

			Item item = this.BepaalDeelWaardeItem();
			this.WaardeProvider.ZetNieuwItem(item, trace);
			if(wijziging)
			{
				// The provider is told the new part value only after a real change, and only if it
				// is a WaardeItemProvider.
				var provider = this.WaardeProvider as WaardeItemProvider;
				if(provider != null)
				{
					provider.ZetDeelWaarde(this.HuidigeDeelWaarde);
				}
			}

			// Grid editability is recomputed on each call, because the new item can gain or lose
			// its own method or input status.
			this.WaardeViewModel.IsWijzigbaarInGrid = IsWijzigbaarVoorGrid;
			this.WaardeViewModel.RaiseProperties();


		}

		/// <summary>
		/// Reacts to a change of this property; cells whose provider is not visible ignore it
		/// completely, so they may show stale data until they become visible.
		/// </summary>
		internal override void
			EigenschapGewijzigd(Item.DeelWaarde deelwaarde, bool bepaalbronnen, bool trace)
		{
			if (this.WaardeProvider.IsZichtbaar)
			{

				// When asked, sources and value statuses are recomputed on the temporary instance
				// for the DhItem matching this property before the item is selected again.
				if (bepaalbronnen)
				{
					DhItem ditem = this.m_InstantieBouwObject.DhBouwObject.Items[this.ItemEigenschap.DhItem.ObjectId];
					if (ditem != null)
					{
						this.m_InstantieBouwObject.DhBouwObject.BepaalBronnen(ditem, ditem.GeefContainerItem().DbObject);
						this.m_InstantieBouwObject.DhBouwObject.BepaalItemWaardeStatussen(true);
					}
				}

				// A range change while the cell shows its own value, where that value item holds
				// no data, falls back to the default part value. Example: ItemBereik arrives,
				// HuidigeDeelWaarde is ItemWaarde and the item is empty, so ItemDefault is
				// selected.
				if (deelwaarde == Item.DeelWaarde.ItemBereik &&
				    this.HuidigeDeelWaarde == Item.DeelWaarde.ItemWaarde &&
				    !ItemDiensten.GeefDhItemHeeftWaarde(this.BepaalDeelWaardeItem().DhItem))
				{
					deelwaarde = Item.DeelWaarde.ItemDefault;
				}

				this.ZetProviderItem(deelwaarde, trace);

				// Only default, forfaitaire and own-value part values are marked in the part-value
				// menu group; ItemBereik and ItemOngeldig leave the mark unchanged.
				if (m_DeelWaardeMenuGroep != null)
				{
					if (deelwaarde == Item.DeelWaarde.ItemDefault ||
					    deelwaarde == Item.DeelWaarde.ItemForfaitaire ||
					    deelwaarde == Item.DeelWaarde.ItemWaarde)
					{
						m_DeelWaardeMenuGroep.ZetTag(deelwaarde);
					}
				}

				this.UpdateBereik();
				this.RaisePropertyChanged("Bereiken");
				this.RaisePropertyChanged("HeeftMeerdereWaarden");
				this.RaisePropertyChanged("HeeftMeerdereWaardenTekst");
				this.RaisePropertyChanged("WaardeOorsprongString");
				this.RaisePropertyChanged("WaardeOorsprong");
				this.RaisePropertyChanged("MethodeOorsprong");
				this.RaisePropertyChanged("HeeftBereik");
				this.RaisePropertyChanged("HeeftMethode");
				this.RaisePropertyChanged("ToolTipMessage");
				this.RaisePropertyChanged("WaardeStatus");
				this.RaisePropertyChanged("MenuOpties");

			}
		}

		/// <summary>
		/// A double click opens, in order of precedence, the range editor (when asked for the
		/// range), the method editor (when a method exists), the value view model's own
		/// double-click handling, and finally the method editor for geometry values.
		/// </summary>
		protected override void DubbelKlik(bool voorBereik)
		{
			// Nothing happens when there is no provider item or the cell may not be changed from
			// the model.
			if (!this.IsWijzigbaarVanuitModel)
			{
				//mag waarde niet wijzigen; dan is waarde wss door DhDeo ingevuld
				//Natte ruimte geeft daar een slecht voorbeeld van
				return;
			}

			Item item = this.WaardeProvider.GeefItem();
			if (item != null)
			{
				if (voorBereik)
				{
					this.WijzigBereik(false);
					return;
				}
				if (item.HeeftMethode)
				{
					this.WijzigMethode(false, false, false, false);
					return;
				}

				//als waarde niet zelf dubbelklikwaarde heeft, combinatie van waarde en bereik niet instelbaar
				if(!this.WaardeViewModel.DubbelKlik(voorBereik))
				{
					//dubbelklik op geo object
					if(this.WaardeProvider.GeefWaardeType() == eItemWaardeType.DhGeometrie)
					{
						this.WijzigMethode(false, false, false, false);
						return;
					}
				}
			}
		}

		/// <summary>
		/// After a value edit the range data is rebuilt before notifying, so range-bound properties
		/// read fresh data.
		/// </summary>
		public override void WaardeAangepast()
		{
			this.BepaalBereik();
			RaiseProperties();
		}

		/// <summary>
		/// Read-only cases: a single Kenmerk on a row whose part object is not unique; an item
		/// named GeschiktVoorRaamKraam, compared without regard to case; and items named exactly
		/// "merk" or "serie" when the object type defines a group-characteristic type. A combined
		/// item is judged by its property name rather than its item name.
		/// </summary>
		public override bool IsWijzigbaarVanuitModel
		{
			get
			{
				if (this.DeelObject is Kenmerk && !this.BouwObjectKenmerkViewModel.DeelObjectIsUniek)
				{
					return false;
				}

				Item item = this.WaardeProvider.GeefItem();
				if (item != null)
				{
					string itemnaam = "";
					var colItem = item as ItemVerzameling;
					if (colItem != null)
					{
						itemnaam = colItem.Eigenschap.Naam;
					}
					else
					{
						if (item.Naam != null)
						{
							itemnaam = item.Naam;
						}
					}
					if (itemnaam.Equals("GeschiktVoorRaamKraam",
											StringComparison.CurrentCultureIgnoreCase))
					{
						return false;
					}
					if(itemnaam == "merk" ||
						itemnaam == "serie")
					{
						if (this.BouwObject.BouwObjectType.GroepsKenmerkType != null)
						{
							return false;
						}
					}

				}
				return true;
			}
		}

		/// <summary>
		/// Grid editing needs a cell changeable from the model, a value type the value view model
		/// can edit, no own method on an item owned by a characteristic, and a value status of
		/// DhInvoer. Every other status, including an empty cell, is refused.
		/// </summary>
		public override bool IsWijzigbaarVoorGrid
		{
			get
			{
				if (!this.IsWijzigbaarVanuitModel)
				{
					//waarde mag niet worden gewijzigd
					return false;
				}

				if (!this.WaardeViewModel.IsTypeWijzigbaar())
				{
					return false;
				}
				Item item = this.WaardeProvider.GeefItem();
				if(item !=null)
				{
					if (item.Eigenaar is Kenmerk || item.Eigenaar is GroepsKenmerk)
					{
						if(item.HeeftEigenMethode)
						{
							return false;
						}
					}
				}

				if(this.WaardeStatus == eItemWaardeStatus.DhInvoer)
				{
					//waarde is ingevuld; kan waarde editen in grid
					return true;
				}

				return false;
			}
		}





	}
}
