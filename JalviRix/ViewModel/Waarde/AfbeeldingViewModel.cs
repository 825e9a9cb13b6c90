/*
 * Presents one external image reference as a bitmap for binding. The constructor turns the
 * referenced document's file name into a full path and keeps a Uri only if that file exists.
 * BitmapImage then fetches the image lazily from the shared document cache, and when that first
 * lookup finds nothing it queues a second fetch followed by a property change.
 */
using System;
using System.Windows.Media.Imaging;
using System.IO;
using DhObject;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.Support;
using GalaSoft.MvvmLight.Messaging;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Items.WaardeProvider;
using System.Windows.Threading;
using JalviRix.ObjectenLaag;
using JalviRix.Properties;
using DhBasisUI;
using LorsaLin;
using JalviRix.BouwModel;
using DhDocument;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  public class AfbeeldingViewModel : ExterneReferentieViewModel
  {
    private Uri m_uri;
    public AfbeeldingViewModel(WaardeAfbeeldingenViewModel viewmodel, DhExterneReferentie afbeelding)
      : base(viewmodel, afbeelding)
    {
      // Without a file on disk the Uri stays null, so BitmapImage returns null on every read.
      string bestandsLokatie = DhBestandsSysteem.GeefVolledigPad(ExterneReferentie.Document.BestandsNaam);
      if (File.Exists(bestandsLokatie))
      {
        m_uri = new Uri(bestandsLokatie);
      }
      else
      {
        m_uri = null;
      }
    }

    BitmapImage _BitmapImage;
    public BitmapImage BitmapImage
    {
      get
      {
        if (_BitmapImage == null && m_uri != null)
        {
          _BitmapImage = DocumentenDienstenCache.Instantie.Geef(m_uri, false);
          if (_BitmapImage == null)
          {
            Context.SubmitBackground(DispatcherPriority.Normal, () =>
              {
                // The getter can queue several tasks before the first one runs; later tasks skip
                // the fetch once an earlier one has set the image.
                if (_BitmapImage == null)
                {
                  // nu wel laden als nog niet gevonden
                  _BitmapImage = DocumentenDienstenCache.Instantie.Geef(m_uri, true);
                  this.RaisePropertyChanged("BitmapImage");
                }
              });
          }
        }
        return _BitmapImage;
      }
    }
  }
}
