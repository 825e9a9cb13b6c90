/*
 * Caches frozen bitmaps by URI in one shared instance that can be replaced. Geef returns a stored
 * bitmap or, when maak is set, loads, freezes and stores one. GroteSchoonmaak swaps in an empty
 * instance, so fetch Instantie on each use instead of keeping a reference.
 */
using JalviRix.ViewModel.Helpers;
using System;
using System.Collections.Concurrent;
using System.Windows.Media.Imaging;

namespace JalviRix.ObjectenLaag
{
    // Cache, want BitmapImage samples zijn soms groot
    public class DocumentenDienstenCache
    {
        private DocumentenDienstenCache()
        {
        }

        // grote schoonmaak
        public static void GroteSchoonmaak()
        {
            ms_Instantie = new DocumentenDienstenCache();
        }

        // Zorgt voor leesens schrijfbeveiliging
        private ConcurrentDictionary<Uri, BitmapImage> m_UriToBitmapCache = new ConcurrentDictionary<Uri, BitmapImage>();

        public BitmapImage Geef(Uri uri, bool maak)
        {
            BitmapImage bitmpImage = null;
            // Probeer te lezen
            if (m_UriToBitmapCache.TryGetValue(uri, out bitmpImage))
            {
                return bitmpImage;
            }
            // Staat nog niet in de cache, maak hem dan
            if (maak)
            {
                bitmpImage = ImageLader.LaadBitmap(uri);
                // Freezing makes the bitmap read-only, so it can be shared across threads.
                bitmpImage.Freeze();
                // If another thread stored this URI first, TryAdd fails and this caller returns
                // its own copy.
                m_UriToBitmapCache.TryAdd(uri, bitmpImage);
            }
            // Null when the URI is absent and maak is false.
            return bitmpImage;
        }

        public void Verwijder(Uri uri)
        {
            if (uri == null) return;
            BitmapImage bitmpImage;
            m_UriToBitmapCache.TryRemove(uri,out bitmpImage);
        }

        private static DocumentenDienstenCache ms_Instantie = new DocumentenDienstenCache();

        public static DocumentenDienstenCache Instantie
        {
            get { return ms_Instantie; }
        }
    }
}
