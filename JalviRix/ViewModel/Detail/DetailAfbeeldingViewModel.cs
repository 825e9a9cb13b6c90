/*
 * Exposes an image file as a lazily loaded BitmapImage. The constructor resolves the name to a
 * full path and keeps a Uri only if the file exists. The getter first asks DocumentenDienstenCache
 * without waiting. If nothing comes back, it queues a background load that stores the image and
 * raises a change notification, so bindings read it again.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using JalviRix.ObjectenLaag;
using DhDocument;

namespace JalviRix.ViewModel.Detail
{
    public class DetailAfbeeldingViewModel : VullenViewModelBase
    {
        private Uri m_uri;
        private BitmapImage _BitmapImage;

        public DetailAfbeeldingViewModel(String bestandsnaam)
        {
            String pad = DhBestandsSysteem.GeefVolledigPad(bestandsnaam);
            if (System.IO.File.Exists(pad))
            {
                m_uri = new Uri(pad);
            }
            else
            {
                m_uri = null;
            }
        }

        public BitmapImage BitmapImage
        {
            get
            {
                // A missing file leaves m_uri null, so the getter returns null and never touches
                // the cache.
                if (_BitmapImage == null && m_uri != null)
                {
                    _BitmapImage = DocumentenDienstenCache.Instantie.Geef(m_uri, false);
                    if (_BitmapImage == null)
                    {
                        Context.SubmitBackground(DispatcherPriority.Normal, () =>
                        {
                            // Checked again inside the queued work because each get that finds no
                            // image queues another load, and an earlier one may already have
                            // filled it.
                            if (_BitmapImage == null)
                            {
                                _BitmapImage = DocumentenDienstenCache.Instantie.Geef(m_uri, true); // Nu door gaan tot we hem hebben
                                RaisePropertyChanged("BitmapImage");
                            }
                        });
                    }
                }
                return _BitmapImage;
            }
        }
    }
}
