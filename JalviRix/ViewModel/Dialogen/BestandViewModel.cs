/*
 * Wraps one external file reference for the file-list dialog, exposing its name, description and
 * notes for editing and, for image-valued providers, a lazily loaded preview. Its commands reorder
 * or remove this item directly in the parent dialog's Bestanden collection, so the order there is
 * the order the user sets.
 */
#region

using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using LorsaLin;
using JalviRix.ViewModel.Helpers;
using DhDocument;
using DhObject;
using GalaSoft.MvvmLight.Command;

#endregion

namespace JalviRix.ViewModel.Dialogen
{
	public class BestandViewModel : VullenViewModelBase
	{
		/// <summary>
		/// Set only in the constructor, and only when the parent's provider holds images and the
		/// file exists on disk; otherwise it stays null and BitmapImage returns null.
		/// </summary>
		private Uri m_uri;

		public DhExterneReferentie Referentie { get; private set; }

		private ToonBestandenDialoogViewModel ToonBestandenDialoogViewModel;

		public BestandViewModel(ToonBestandenDialoogViewModel ouder, DhExterneReferentie referentie)
		{
			ToonBestandenDialoogViewModel = ouder;
			BestandsNaam = referentie.Document.BestandsNaam;
			Omschrijving = referentie.Document.Omschrijving;
			Opmerkingen = referentie.Document.Opmerkingen;
			Referentie = referentie;
			string volledigPad = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
			if (ouder.Provider.GeefWaardeType() == eItemWaardeType.DhAfbeeldingen && File.Exists(volledigPad))
			{
				m_uri = new Uri(volledigPad);
			}
		}

		private BitmapImage _BitmapImage;

		public BitmapImage BitmapImage
		{
			get
			{
				// Once a bitmap has been loaded it is cached and returned on later reads; without
				// a URI nothing is loaded.
				if (_BitmapImage == null && m_uri != null)
				{
					_BitmapImage = ImageLader.LaadBitmap(m_uri);
				}
				return _BitmapImage;
			}
		}

		public string BestandsNaam { get; set; }

		public string Omschrijving { get; set; }

		public string Opmerkingen { get; set; }

		public RelayCommand OntkoppelCommand
		{
			get
			{
				// Each read of a command property builds a new RelayCommand; the delegates act on
				// the parent's list, not on local state.
				return new RelayCommand(delegate
				{
					ToonBestandenDialoogViewModel.Bestanden.Remove(this);
				});
			}
		}

		public RelayCommand NaarBovenCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					int num = ToonBestandenDialoogViewModel.Bestanden.IndexOf(this);
					if (num > 0)
					{
						ToonBestandenDialoogViewModel.Bestanden.Remove(this);
						ToonBestandenDialoogViewModel.Bestanden.Insert(num - 1, this);
					}
				});
			}
		}

		public RelayCommand NaarBenedenCommand
		{
			get
			{
				return new RelayCommand(delegate
				{
					int num = ToonBestandenDialoogViewModel.Bestanden.IndexOf(this);
					// Example: in [a, b, c], moving b down gives num 1, which is below 2, so b is
					// removed and reinserted at index 2, giving [a, c, b]; the last item is left
					// where it is.
					if (num < ToonBestandenDialoogViewModel.Bestanden.Count - 1)
					{
						ToonBestandenDialoogViewModel.Bestanden.Remove(this);
						ToonBestandenDialoogViewModel.Bestanden.Insert(num + 1, this);
					}
				});
			}
		}
	}
}
