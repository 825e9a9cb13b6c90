using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TelteNor.Helpers
{
    /// <summary>
    /// Plaatjes als bytes voor de webpagina's.
    /// </summary>
    public static class BitmapHelper
    {
        /// <summary>
        /// De bytes van het plaatje in het opgegeven formaat, zonder formaat als PNG.
        /// </summary>
        public static byte[] ImageToByteArray(this Image image, ImageFormat formaat = null)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, formaat ?? ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Het plaatje midden op een wit vierkant zo groot als zijn langste zijde, als PNG-bytes.
        /// </summary>
        public static byte[] MaakBitmapCanvasVierkant(this Bitmap bitmap)
        {
            int zijde = System.Math.Max(bitmap.Width, bitmap.Height);
            using (Bitmap canvas = new Bitmap(zijde, zijde))
            using (Graphics graph = Graphics.FromImage(canvas))
            {
                graph.Clear(Color.White);
                graph.DrawImageUnscaled(bitmap, (zijde - bitmap.Width) / 2, (zijde - bitmap.Height) / 2);
                return canvas.ImageToByteArray();
            }
        }
    }
}
