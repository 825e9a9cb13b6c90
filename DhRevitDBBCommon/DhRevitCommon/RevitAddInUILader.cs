using System.Drawing;
using System.Windows.Media.Imaging;
using DhRevitCommonUI;

namespace ApplicatieLader
{
    /// <summary>
    /// What the add-ins take from the loader of their ribbon: button images and the version of the
    /// Revit that loaded them (empty until the loader has set it).
    /// </summary>
    public static class RevitAddInUILader
    {
        public static string RevitVersionNumber { get; set; }

        public static string RevitVersionBuild { get; set; }

        public static BitmapImage getPngImage(Bitmap beeld) => UIHelperFuncties.getPngImage(beeld);
    }
}
