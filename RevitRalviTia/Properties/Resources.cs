using System.Drawing;

namespace RevitRalviTia.Properties
{
    /// <summary>
    /// The button images of the ribbon. The images are not in the code: each stands as a blank 32x32 image.
    /// </summary>
    internal static class Resources
    {
        static Bitmap Leeg => new Bitmap(32, 32);
        internal static Bitmap wcExportDhg => Leeg;
        internal static Bitmap wcRekpunt => Leeg;
        internal static Bitmap wcBereik => Leeg;
        internal static Bitmap wcParams => Leeg;
        internal static Bitmap wcSmarkPunt => Leeg;
        internal static Bitmap wcHoofdMaatlijn => Leeg;
        internal static Bitmap wcSnedeMaatlijn => Leeg;
        internal static Bitmap wcBinnenMaatlijn => Leeg;
        internal static Bitmap Help => Leeg;
    }
}
