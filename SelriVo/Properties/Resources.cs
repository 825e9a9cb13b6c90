using System.Drawing;

namespace SelriVo.Properties
{
    /// <summary>
    /// The ribbon images of the toolbox. The .resx and its pictures are not in the code: blank
    /// pictures of the button sizes stand in for them.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Leeg(int grootte) => new Bitmap(grootte, grootte);

        internal static Bitmap naardhg => Leeg(32);
        internal static Bitmap vandhg => Leeg(32);
        internal static Bitmap batchconvert => Leeg(32);
        internal static Bitmap coarse => Leeg(32);
        internal static Bitmap medium => Leeg(32);
        internal static Bitmap fine => Leeg(32);
        internal static Bitmap config32 => Leeg(32);
        internal static Bitmap config16 => Leeg(16);
    }
}
