// Stand-in for the imaging types of WPF's PresentationCore (ImageSource, BitmapImage) that the Revit add-ins'
// ribbon images pass through; Mono has no WPF. Only under Mono, at run time: the code is compiled against the real one.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCacheOption { Default, OnDemand, OnLoad, None }

    public abstract class BitmapSource : ImageSource
    {
    }

    /// <summary> Holds the picture's bytes as given by StreamSource (read at EndInit when CacheOption is OnLoad). </summary>
    public class BitmapImage : BitmapSource
    {
        public IO.Stream StreamSource { get; set; }
        public BitmapCacheOption CacheOption { get; set; }
        public byte[] Bytes { get; private set; }
        public void BeginInit() { }
        public void EndInit()
        {
            if (CacheOption != BitmapCacheOption.OnLoad || StreamSource == null) return;
            var kopie = new IO.MemoryStream();
            StreamSource.CopyTo(kopie);
            Bytes = kopie.ToArray();
        }
    }
}
