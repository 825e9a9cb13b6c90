/*
 * Builds and edits the view model for one product-page item set that wraps a DhPPItemSet. Maak
 * turns each stored item into a ProductPaginaItemViewModel, except the questions-page item, which
 * only sets a flag. It also turns each object link into a ProductPaginaObjectViewModel. The
 * Voegtoe and Voeg methods add items through ProductPaginaDiensten and then save the whole set
 * with Opslaan. Items that need a file first ask for a path through
 * VullenConfiguratie.SelecteerPad and finish in its callback. Child view models keep a reference
 * back here, and they remove themselves from ItemLijst or Objecten.
 */
using System.Collections.Generic;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Dialogen;
using DhProductPagina;
using GalaSoft.MvvmLight.Command;
using TorleVel;
using System;

namespace JalviRix.ViewModel.ProductPagina
{
	public class ProductPaginaItemSetViewModel : VullenViewModelBase
	{
		/// <summary>
		/// Created on first read of ItemLijst, so a new set view model starts with an empty list.
		/// </summary>
		private ObservableCollectionEx<ProductPaginaItemViewModel> m_ItemLijst;
		private bool m_HTMLEditMode;
		/// <summary>
		/// Tracks whether the set holds a VragenPagina item; such an item never gets an entry in
		/// ItemLijst.
		/// </summary>
		private bool m_HeeftVragenPagina;
		/// <summary>
		/// The owning page view model, which VerwijderSet needs. MaakDesign leaves it null.
		/// </summary>
		private ProductPaginaViewModel m_ProductPaginaViewModel;
		/// <summary>
		/// MaakDesign leaves this null; every member that reads it needs a view model from Maak or
		/// MaakNieuw.
		/// </summary>
		private DhPPItemSet m_ItemSet;
		/// <summary>
		/// Filled only by ZetDeelObjectKoppelingen, and shrunk by
		/// ProductPaginaObjectViewModel.Ontkoppel.
		/// </summary>
		private ObservableCollectionEx<ProductPaginaObjectViewModel> m_Objecten = new ObservableCollectionEx<ProductPaginaObjectViewModel>();

		internal static ProductPaginaItemSetViewModel MaakDesign(string NieuwItemSetNaam)
		{
			var result = new ProductPaginaItemSetViewModel();
			result.Bestandsnaam = NieuwItemSetNaam;
			return result;
		}

		/// <summary>
		/// Wraps an existing set. For example, a set with three items, one of them a VragenPagina,
		/// gives two ItemLijst entries and sets m_HeeftVragenPagina. The out value comes from
		/// ZetDeelObjectKoppelingen.
		/// </summary>
		internal static ProductPaginaItemSetViewModel Maak(string NieuwItemSetNaam, DhPPItemSet itemset, ProductPaginaViewModel productpaginaVM, out bool alleGevonden)
		{
			var result = new ProductPaginaItemSetViewModel();
			result.Bestandsnaam = NieuwItemSetNaam;
			result.m_ProductPaginaViewModel = productpaginaVM;
			result.m_ItemSet = itemset;

			for (int i = 0; i < itemset.Count; i++)
			{
				DhPPItem item = itemset[i];

				if (item.ItemType == DhPPItem.DhPPItemType.VragenPagina)
				{
					result.m_HeeftVragenPagina = true;
				}
				else
				{
					var itemvm = ProductPaginaItemViewModel.Maak(result, item);

					result.ItemLijst.Add(itemvm);
				}
			}

			// Runs after the item loop. The object view models it creates receive this view model,
			// whose fields are already set.
			alleGevonden = ZetDeelObjectKoppelingen(itemset, result);

			return result;
		}

		/// <summary>
		/// Returns true only when every link resolves to an object whose Populariteit is not 95, so
		/// a set with no links returns true. A link that does not resolve still gets a view model,
		/// so it stays visible and can be unlinked.
		/// </summary>
		private static bool ZetDeelObjectKoppelingen(DhPPItemSet itemset, ProductPaginaItemSetViewModel vm)
		{
			bool alleGevonden = true;
			foreach (DhPPObjectKoppeling koppeling in itemset.GeefObjectKoppelingen())
			{
				ProductPaginaObjectViewModel deelobjectvm = null;

				// A lookup by the linked id returns null when the object is no longer in the
				// model.
				DhObject.DhDbObject obj = vm.DhBouwModel.Model[koppeling.ObjectId];
				if (obj != null)
				{
					DeelObjectType type = DeelObjectType.Geef(obj.KlasseId);
					var deelobject = DeelObject.MaakOfZoek(obj as DhObject.DhDeelObject, type);
					deelobjectvm = ProductPaginaObjectViewModel.MaakProductPaginaObjectViewModel(deelobject, vm);
					if (deelobject.Populariteit == 95)
					{
						alleGevonden = false;
					}
				}
				else
				{
					// Keeps only the Guid, so the view model can show the id and unlink it.
					deelobjectvm = ProductPaginaObjectViewModel.MaakProductPaginaObjectViewModel(koppeling.ObjectId, vm);
					alleGevonden = false;
				}
				vm.Objecten.Add(deelobjectvm);
			}
			return alleGevonden;
		}

		/// <summary>
		/// Creates a new empty set in storage and returns null when the service returns none. No
		/// items or links are loaded.
		/// </summary>
		internal static ProductPaginaItemSetViewModel MaakNieuw(string NieuwItemSetNaam, ProductPaginaViewModel productpaginaVM)
		{
			DhPPItemSet itemset = ProductPaginaDiensten.MaakProductPaginaItemSet(NieuwItemSetNaam);
			if (itemset == null)
			{
				return null;
			}

			ProductPaginaItemSetViewModel result = new ProductPaginaItemSetViewModel();
			result.m_ItemSet = itemset;
			result.m_ProductPaginaViewModel= productpaginaVM;
			result.Bestandsnaam = NieuwItemSetNaam;
			return result;
		}

		public string Bestandsnaam
		{
			get;
			private set;
		}

		/// <summary>
		/// Writes to the set and saves it only when the value changes. No PropertyChanged is
		/// raised.
		/// </summary>
		public DateTime? GeldigVanaf
		{
			get => m_ItemSet.GeldigVanaf;
			set
			{
				DateTime? oldVal = m_ItemSet.GeldigVanaf;
				if (oldVal != value)
				{
					m_ItemSet.GeldigVanaf = value;
					ProductPaginaDiensten.Opslaan(m_ItemSet);
				}
			}
		}
		public DateTime? GeldigTot
		{
			get => m_ItemSet.GeldigTot;
			set
			{
				DateTime? oldVal = m_ItemSet.GeldigTot;
				if (oldVal != value)
				{
					m_ItemSet.GeldigTot = value;
					ProductPaginaDiensten.Opslaan(m_ItemSet);
				}
			}
		}

		public ObservableCollectionEx<ProductPaginaItemViewModel> ItemLijst
		{
			get
			{
				if (m_ItemLijst == null)
				{
					m_ItemLijst = new ObservableCollectionEx<ProductPaginaItemViewModel>();
				}
				return m_ItemLijst;
			}
		}

		public bool HTMLEditMode
		{
			get
			{
				return m_HTMLEditMode;
			}
			set
			{
				if (value != m_HTMLEditMode)
				{
					m_HTMLEditMode = value;
					RaisePropertyChanged(nameof(HTMLEditMode));
				}
			}
		}

		/// <summary>
		/// Adds or removes the VragenPagina link item in the stored set and saves. ItemLijst is not
		/// touched because that item type never has an item view model there.
		/// </summary>
		public bool VragenPagina
		{
			get
			{
				return m_HeeftVragenPagina;
			}
			set
			{
				if (m_HeeftVragenPagina != value)
				{
					m_HeeftVragenPagina = value;

					if (m_HeeftVragenPagina)
					{
						ProductPaginaDiensten.MaakLinkItem(m_ItemSet, Bestandsnaam, DhPPItem.DhPPItemType.VragenPagina);
						ProductPaginaDiensten.Opslaan(m_ItemSet);
					}
					else
					{
						ProductPaginaDiensten.VerwijderItem(m_ItemSet, DhPPItem.DhPPItemType.VragenPagina);
						ProductPaginaDiensten.Opslaan(m_ItemSet);
					}
				}
			}
		}

		public ObservableCollectionEx<ProductPaginaObjectViewModel> Objecten
		{
			get
			{
				return m_Objecten;
			}
		}

		/// <summary>
		/// After validating both strings, the picture path dialog runs, and the item is created
		/// only when a file is chosen. Unlike VoegtoeHTMLKlein, the html name is passed on without
		/// removing an extension.
		/// </summary>
		public void VoegtoeHTMLGroot(string html, string titel)
		{
			if (string.IsNullOrEmpty(html))
			{
				GebruikerBerichtEvent.Stuur("Geen HTML bestandsnaam opgegeven.");
				return;
			}

			if (string.IsNullOrEmpty(titel))
			{
				GebruikerBerichtEvent.Stuur("Geen titel opgegeven.");
				return;
			}

			if (ProductPaginaDiensten.BestandBestaat(m_ItemSet, html + ".htm"))
			{
				GebruikerBerichtEvent.Stuur("HTML bestand bestaat al");
			}

			VullenConfiguratie.SelecteerPad(VullenConfiguratie.PadTypen.PadProductPaginaLogos, bestand =>
			{
				// A null path means the selection gave no file, so nothing is created or saved.
				if (bestand == null)
				{
					return;
				}

				DhPPItem item = ProductPaginaDiensten.MaakHTMLPaginaGroot(m_ItemSet, html, bestand, titel);
				if (item != null)
				{
					// Switches to HTML edit mode before the new item is added, and only when the
					// service returned an item.
					this.HTMLEditMode = true;
					var itemvm = ProductPaginaItemViewModel.Maak(this, item);

					ItemLijst.Add(itemvm);
					ProductPaginaDiensten.Opslaan(m_ItemSet);
				}
			}, "Selecteer plaatje dat bij de HTML getoond moet worden");
		}

		public void VoegtoeHTMLKlein(string html, string titel)
		{
			if (string.IsNullOrEmpty(html))
			{
				GebruikerBerichtEvent.Stuur("Geen HTML bestandsnaam opgegeven.");
				return;
			}

			if (string.IsNullOrEmpty(titel))
			{
				GebruikerBerichtEvent.Stuur("Geen titel opgegeven.");
				return;
			}

			// Removes an HTML extension before the name is used to create the page.
			html = ProductPaginaDiensten.VerwijderHTMLExtensie(html);

			DhPPItem item = ProductPaginaDiensten.MaakHTMLPaginaKlein(m_ItemSet, html, titel);
			if (item != null)
			{
				this.HTMLEditMode = true;
				var itemvm = ProductPaginaItemViewModel.Maak(this, item);

				ItemLijst.Add(itemvm);
				ProductPaginaDiensten.Opslaan(m_ItemSet);
			}
		}

		public void VoegtoeRegelgevingHTML(string html, string titel)
		{
			if (string.IsNullOrEmpty(html))
			{
				GebruikerBerichtEvent.Stuur("Geen HTML bestandsnaam opgegeven.");
				return;
			}

			if (string.IsNullOrEmpty(titel))
			{
				GebruikerBerichtEvent.Stuur("Geen titel opgegeven.");
				return;
			}

			html = ProductPaginaDiensten.VerwijderHTMLExtensie(html);

			DhPPItem item = ProductPaginaDiensten.MaakHTMLPaginaRegelgeving(m_ItemSet, html, titel);
			if (item != null)
			{
				this.HTMLEditMode = true;
				var itemvm = ProductPaginaItemViewModel.Maak(this, item);

				ItemLijst.Add(itemvm);
				ProductPaginaDiensten.Opslaan(m_ItemSet);
			}
		}

		/// <summary>
		/// Adds a RegelgevingPagina file item from the regelgeving path. The chosen file goes
		/// through no ControleerBestand check.
		/// </summary>
		internal void VoegRegelgevingToe()
		{
			VullenConfiguratie.SelecteerPad(VullenConfiguratie.PadTypen.PadProductPaginaRegelgeving, bestand =>
			{
				if (bestand == null)
				{
					return;
				}

				DhPPItem item = ProductPaginaDiensten.MaakBestandItem(m_ItemSet, this.Bestandsnaam, DhPPItem.DhPPItemType.RegelgevingPagina, bestand, true);
				if (item != null)
				{
					var itemvm = ProductPaginaItemViewModel.Maak(this, item);

					ItemLijst.Add(itemvm);
					ProductPaginaDiensten.Opslaan(m_ItemSet);
				}
			}, "Kies regelgeving bestand", false, true);
		}

		/// <summary>
		/// ControleerBestand returns null when the file suits the type. Otherwise its error text is
		/// shown after the prefix and nothing is added.
		/// </summary>
		public void VoegBestandToe(DhPPItem.DhPPItemType type)
		{
			VullenConfiguratie.SelecteerPad(VullenConfiguratie.PadTypen.PadProductPaginaLogos, bestand =>
			{
				if (bestand == null)
				{
					return;
				}

				string fout = ProductPaginaDiensten.ControleerBestand(type, bestand);
				if (fout != null)
				{
					GebruikerBerichtEvent.Stuur("Toevoegen bestand: " + fout);
					return;
				}

				DhPPItem item = ProductPaginaDiensten.MaakBestandItem(m_ItemSet, this.Bestandsnaam, type, bestand, true);
				if (item != null)
				{
					var itemvm = ProductPaginaItemViewModel.Maak(this, item);

					ItemLijst.Add(itemvm);
					ProductPaginaDiensten.Opslaan(m_ItemSet);
				}
			}, null);
		}

		internal DhPPItemSet GeefItemSet()
		{
			return m_ItemSet;
		}

		/// <summary>
		/// Offers a single context-menu option, which deletes this set.
		/// </summary>
		public override List<MenuItem> MijnMenuOpties()
		{
			return new List<MenuItem>
			{
				new MenuItem("Verwijder set") { Command = new RelayCommand(() => VerwijderSet()) }
			};
		}

		/// <summary>
		/// Deletes the set in storage first and then removes this view model from the page's list.
		/// </summary>
		private void VerwijderSet()
		{
			ProductPaginaDiensten.VerwijderItemSet(m_ItemSet);
			m_ProductPaginaViewModel.ProductPaginaSetLijst.Remove(this);
		}
	}
}
