/*
 * Presents one item of a product-page item set: its type and name, its HTML files and picture, and
 * its title and dates. Maak stores the item and the owning set view model, then LaadHtmlEnImages
 * resolves the file URIs. The picture loads lazily in BitmapImage: first from
 * DocumentenDienstenCache, and otherwise once on a background task that raises PropertyChanged
 * when done. Each edit writes to the item and saves its parent set with
 * ProductPaginaDiensten.Opslaan. The commands edit HTML in a dialog, replace the picture, or
 * delete the item and remove it from the set view model's ItemLijst.
 */
using System.Collections.Generic;
using System.Windows.Forms;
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
using System.IO;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Windows;

namespace JalviRix.ViewModel.ProductPagina
{
	public class ProductPaginaItemViewModel : VullenViewModelBase
	{
		private ProductPaginaItemSetViewModel m_ProductPaginaItemSetViewModel;
		private DhPPItem m_Item;
		/// <summary>
		/// Shared by all instances and incremented on each design-mode read of Bestandsnaam, so
		/// successive reads return "item 1", "item 2" and so on.
		/// </summary>
		static int ms_DesignerVolgNummer;

		private Uri m_HtmlMeerTextSource;
		private Uri m_HtmlTextSource;
		/// <summary>
		/// Set by ZetUriVanItem only when the picture file exists on disk. Null means there is no
		/// picture to load.
		/// </summary>
		private Uri m_FileUri = null;
		/// <summary>
		/// Keeps BitmapImage to one background load until ZetUriVanItem resets it.
		/// </summary>
		private bool m_BitmapImageOpgevraagd = false;

		private BitmapImage m_BitmapImage = null;

		internal static ProductPaginaItemViewModel Maak(ProductPaginaItemSetViewModel setVM, DhPPItem item)
		{
			ProductPaginaItemViewModel result = new ProductPaginaItemViewModel();
			result.m_Item = item;
			result.m_ProductPaginaItemSetViewModel = setVM;
			result.LaadHtmlEnImages();
			return result;
		}

		/// <summary>
		/// Only the HTML types get a text source. Every HTML type except RegelgevingHtml also gets
		/// a read-more source.
		/// </summary>
		private void LaadHtmlEnImages()
		{
			m_FileUri = null;
			ZetUriVanItem();

			if (IsHTML())
			{
				string htmlfile = DhDocument.DhBestandsSysteem.GeefVolledigPad(m_Item.GeefBestandsSolsarenLokatie());
				m_HtmlTextSource = new Uri(htmlfile);

				if (m_Item.ItemType != DhPPItem.DhPPItemType.RegelgevingHtml)
				{
					// Creates the extended page when the item has no read-more name yet, so the
					// location lookup below has a name.
					if (m_Item.HTMLLeesMeerBestandsnaam == null)
					{
						ProductPaginaDiensten.MaakHTMLPaginaUitgebreid(m_Item);
					}

					string jsonvarfile = ProductPaginaDiensten.GeefHTMLPaginaLokatie(m_ProductPaginaItemSetViewModel.Bestandsnaam, m_Item.HTMLLeesMeerBestandsnaam);
					m_HtmlMeerTextSource = new Uri(jsonvarfile);
				}
			}
		}

		/// <summary>
		/// Picks the picture file by type: Nieuws uses the HTML picture, Banner and LogoGroot use
		/// the item file, and other types have none. It then clears the cached bitmap and the load
		/// flag, and raises a change so bindings read BitmapImage again.
		/// </summary>
		private string ZetUriVanItem()
		{
			string filename = null;
			if (m_Item.ItemType == DhPPItem.DhPPItemType.Nieuws)
			{
				filename = m_Item.GeefHTMLPlaatjeSolsarenLokatie();
			}
			else if ((m_Item.ItemType == DhPPItem.DhPPItemType.Banner) || (m_Item.ItemType == DhPPItem.DhPPItemType.LogoGroot))
			{
				filename = m_Item.GeefBestandsSolsarenLokatie();
			}

			if (!string.IsNullOrEmpty(filename))
			{
				string filepath = DhDocument.DhBestandsSysteem.GeefVolledigPad(filename);
				if (File.Exists(filepath))
				{
					m_FileUri = new Uri(filepath);
				}
			}
			m_BitmapImage = null;
			m_BitmapImageOpgevraagd = false;
			RaisePropertyChanged(nameof(BitmapImage));
			return filename;
		}

		public string Bestandsnaam
		{
			get
			{
				if (IsInDesignMode)
				{
					return "item " + System.Threading.Interlocked.Increment(ref ms_DesignerVolgNummer).ToString();
				}
				return m_Item.Bestandsnaam;
			}
		}

		/// <summary>
		/// False only for NieuwsKlein and true for every other type, including those
		/// KanPlaatjeVervangen rejects.
		/// </summary>
		public bool MagPlaatjeVervangen
		{
			get
			{
				if (m_Item.ItemType == DhPPItem.DhPPItemType.NieuwsKlein)
				{
					return false;
				}
				return true;
			}
		}

		public string Beschrijving
		{
			get
			{
				return TypeToNaam(m_Item.ItemType) + ": " + this.Bestandsnaam;
			}
		}

		public string TypeNaam
		{
			get
			{
				return TypeToNaam(m_Item.ItemType);
			}
		}

		/// <summary>
		/// Returns the picture URI found by ZetUriVanItem, not the HTML text source.
		/// </summary>
		public Uri HtmlSource
		{
			get
			{
				return m_FileUri;
			}
		}

		/// <summary>
		/// A new command is built on each read. After the edit, the HTML text source is set to a
		/// new Uri made from the same address.
		/// </summary>
		public RelayCommand EditHtmlCommand
		{
			get
			{
				return new RelayCommand(() =>
				{
					EditHtml(true);
					this.HTMLTextSource = new Uri(this.HTMLTextSource.AbsoluteUri);
				});
			}
		}

		/// <summary>
		/// normaal selects the main HTML file; otherwise the read-more file is used. The edited
		/// HTML is saved, and VerversHTMLEvent is sent, only when the dialog callback receives
		/// true.
		/// </summary>
		private void EditHtml(bool normaal)
		{
			string file = (normaal ? m_Item.Bestandsnaam : m_Item.HTMLLeesMeerBestandsnaam);
			string html = ProductPaginaDiensten.LaadHTMLPagina(m_ProductPaginaItemSetViewModel.Bestandsnaam, file);
			WijzigHTMLViewModel vm = WijzigHTMLViewModel.Maak(html);

			ToonDialoogEvent.Stuur("WijzigHTML", "Wijzig HTML", vm, true, b =>
			{
				if (b)
				{
					ProductPaginaDiensten.SlaHtTMLPaginaOp(m_ProductPaginaItemSetViewModel.GeefItemSet(), file, vm.GeefHtml());
					Context.Messenger.Send(new VerversHTMLEvent());
				}
			});
		}

		public RelayCommand EditHtmlMeerCommand
		{
			get
			{
				return new RelayCommand(() => EditHtml(false));
			}
		}

		public Uri HTMLMeerTextSource
		{
			get => m_HtmlMeerTextSource;
			set
			{
				if (value != m_HtmlMeerTextSource)
				{
					m_HtmlMeerTextSource = value;
					RaisePropertyChanged(nameof(HTMLMeerTextSource));
				}
			}
		}

		public Uri HTMLTextSource
		{
			get => m_HtmlTextSource;
			set
			{
				if (value != m_HtmlTextSource)
				{
					m_HtmlTextSource = value;
					RaisePropertyChanged(nameof(HTMLTextSource));
				}
			}
		}

		/// <summary>
		/// Raises a change and saves the parent set only when the title differs.
		/// </summary>
		public string HTMLTitel
		{
			get { return m_Item.HTMLTitel; }
			set
			{
				if (m_Item.HTMLTitel != value)
				{
					m_Item.HTMLTitel = value;
					RaisePropertyChanged(nameof(HTMLTitel));
					ProductPaginaDiensten.Opslaan(m_Item.Ouder as DhPPItemSet);
				}
			}
		}

		/// <summary>
		/// Date setters save the parent set only on a real change and raise no PropertyChanged.
		/// </summary>
		public DateTime? GeldigVanaf
		{
			get => m_Item.GeldigVanaf;
			set
			{
				DateTime? oldVal = m_Item.GeldigVanaf;
				if (oldVal != value)
				{
					m_Item.GeldigVanaf = value;
					ProductPaginaDiensten.Opslaan(m_Item.Ouder as DhPPItemSet);
				}
			}
		}
		public DateTime? GeldigTot
		{
			get => m_Item.GeldigTot;
			set
			{
				DateTime? oldVal = m_Item.GeldigTot;
				if (oldVal != value)
				{
					m_Item.GeldigTot = value;
					ProductPaginaDiensten.Opslaan(m_Item.Ouder as DhPPItemSet);
				}
			}
		}

		public DateTime? PrioriteitVanaf
		{
			get => m_Item.PrioriteitVanaf;
			set
			{
				DateTime? oldVal = m_Item.PrioriteitVanaf;
				if (oldVal != value)
				{
					m_Item.PrioriteitVanaf = value;
					ProductPaginaDiensten.Opslaan(m_Item.Ouder as DhPPItemSet);
				}
			}
		}
		public DateTime? PrioriteitTot
		{
			get => m_Item.PrioriteitTot;
			set
			{
				DateTime? oldVal = m_Item.PrioriteitTot;
				if (oldVal != value)
				{
					m_Item.PrioriteitTot = value;
					ProductPaginaDiensten.Opslaan(m_Item.Ouder as DhPPItemSet);
				}
			}
		}

		/// <summary>
		/// On the first read with a file URI and no bitmap, a cache call with false is made. If it
		/// returns null, the flag is set, a background task is queued and null is returned. Later
		/// reads return null without queuing again. The task calls the cache with true, stores the
		/// result and raises a change, so the binding reads the bitmap next time.
		/// </summary>
		public BitmapImage BitmapImage
		{
			get
			{
				if (m_FileUri != null)
				{
					Context.Log("Opvragen bitmapimage: " + m_FileUri.ToString());
				}
                else
					Context.Log("Opvragen bitmapimage: Geen URI");
				if (m_BitmapImage == null && m_FileUri != null)
				{
					var bm = DocumentenDienstenCache.Instantie.Geef(m_FileUri, false);
					if (bm != null)
					{
						m_BitmapImage = bm;
					}
					Context.Log("Opvragen bitmapimage: " + m_FileUri.ToString() + " => " + (m_BitmapImage != null ? "Bitmap aanwezig" : "Bitmap niet aanwezig"));

					if (m_BitmapImage == null)
					{
						if (!m_BitmapImageOpgevraagd)
						{
							m_BitmapImageOpgevraagd = true;
							Context.SubmitBackground(DispatcherPriority.Normal, () =>
							{
								// Checked again because the bitmap may have been set between
								// queuing and running.
								if (m_BitmapImage == null)
								{
									Context.Log("Opvragen bitmapimage in hulpthread: " + m_FileUri.ToString() + (m_BitmapImage != null ? "Bitmap aanwezig" : "Bitmap niet aanwezig"));
									var l_Begin = DateTime.Now;
									m_BitmapImage = DocumentenDienstenCache.Instantie.Geef(m_FileUri, true);
									var l_Eind = DateTime.Now;
									Context.Log("Image berekend: " + m_FileUri.ToString() + " " + (l_Eind - l_Begin).TotalMilliseconds.ToString());
									RaisePropertyChanged(nameof(BitmapImage));
								}
								else
                                {
									Context.Log("Opvragen bitmapimage in hulpthread: aanwezig");

								}
							});
						}
                    }
					else
					{
						Context.Log("Opvragen bitmapimage in UI thread: aanwezig");
					}
				}

				return m_BitmapImage;
			}
		}

		/// <summary>
		/// True for Banner, LogoGroot, Nieuws and NieuwsKlein.
		/// </summary>
		public bool KanPlaatjeVervangen
		{
			get
			{
				return m_Item.ItemType == DhPPItem.DhPPItemType.Banner ||
					   m_Item.ItemType == DhPPItem.DhPPItemType.LogoGroot ||
					   m_Item.ItemType == DhPPItem.DhPPItemType.Nieuws ||
					   m_Item.ItemType == DhPPItem.DhPPItemType.NieuwsKlein;
			}
		}

		public RelayCommand VervangPlaatjeCommand
		{
			get
			{
				return new RelayCommand(() =>
				{
					VullenConfiguratie.SelecteerPad(VullenConfiguratie.PadTypen.PadProductPaginaLogos, bestand =>
					{
						if (bestand != null)
						{
							var result = ProductPaginaDiensten.VervangPlaatje(m_Item, bestand);
							if (result != null)
							{
								// Recomputes the picture URI and drops the cached bitmap, so the
								// new picture is loaded on the next read.
								ZetUriVanItem();
							}
						}

					}, null);
				});
			}
		}

		public RelayCommand VerwijderItemCommand
		{
			get
			{
				return new RelayCommand(() =>
				{
					// Evicts the picture from the cache before the item is deleted, and only when
					// a picture URI was found.
					if (m_FileUri != null)
					{
						DocumentenDienstenCache.Instantie.Verwijder(m_FileUri);
					}
					
					ProductPaginaDiensten.VerwijderItem(m_Item);
					m_ProductPaginaItemSetViewModel.ItemLijst.Remove(this);
				});
			}
		}

		public bool IsHTML()
		{
			// In design mode there is no item, so no type is read.
			if (this.IsInDesignMode)
			{
				return false;
			}

			return m_Item.ItemType == DhPPItem.DhPPItemType.Nieuws ||
				   m_Item.ItemType == DhPPItem.DhPPItemType.NieuwsKlein ||
				   m_Item.ItemType == DhPPItem.DhPPItemType.RegelgevingHtml;
		}

		private string TypeToNaam(DhPPItem.DhPPItemType itemType)
		{
			switch (itemType)
			{
				case DhPPItem.DhPPItemType.Ongeldig:
					return "Ongeldig";
				case DhPPItem.DhPPItemType.Nieuws:
					return "Nieuws";
				case DhPPItem.DhPPItemType.NieuwsKlein:
					return "Nieuws klein";
				case DhPPItem.DhPPItemType.Banner:
					return "Banner";
				case DhPPItem.DhPPItemType.RegelgevingPagina:
					return "Regelgevingpagina";
				case DhPPItem.DhPPItemType.VragenPagina:
					return "Vragenpagina";
				case DhPPItem.DhPPItemType.LogoGroot:
					return "Logo groot";
				case DhPPItem.DhPPItemType.RegelgevingHtml:
					return "Regelgeving HTML";
			}
			// Any type value not listed above gets this name.
			return "Onbekend";
		}

        /// <summary>
        /// Ignores p and leaves m_Item null; only design-mode members work on the result.
        /// </summary>
        internal static ProductPaginaItemViewModel MaakVoorDesign(string p)
        {
			return new ProductPaginaItemViewModel();
        }

        public bool IsLink()
        {
			return m_Item.ItemType == DhPPItem.DhPPItemType.RegelgevingPagina;
        }
    }
}
