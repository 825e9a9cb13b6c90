/*
 * Scales bitmaps to fit within a given width and height while keeping the aspect ratio. Images in
 * CMYK, YCCK or YCbCr colour spaces are rejected. The public ScaleImageToFit overloads compute the
 * target size and hand it to ResizeImage, which draws onto a white 24-bit RGB canvas. A null
 * result means either no resize was needed or the image could not be scaled.
 */
using LorsaLin;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace CYMELIA.Helpers
{
    /// <summary>
    /// Contains functions for resizing images and checking their color space.
    /// </summary>
    public class ImageManipulator
    {
        /// <summary>
        /// Resizes an <see cref="Image"/> to a <see cref="Bitmap"/>.
        /// </summary>
        public static Bitmap ScaleImageToFit(Image Afbeelding, int BeschikbareBreedte, int BeschikbareHoogte, bool VergrotenMag = false)
        {
            // Images other than Bitmap return null; a Bitmap goes on to the Bitmap overload.
            if (Afbeelding is Bitmap)
            {
                return ScaleImageToFit(Afbeelding as Bitmap, BeschikbareBreedte, BeschikbareHoogte, VergrotenMag);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Resizes a <see cref="Bitmap"/>
        /// </summary>
        public static Bitmap ScaleImageToFit(Bitmap Afbeelding, int BeschikbareBreedte, int BeschikbareHoogte, bool VergrotenMag = false)
        {
            // A null bitmap throws, while a non-positive available size returns null without an
            // exception.
            if (Afbeelding == null)
            {
                throw new DhException("Geen afbeelding aangeleverd.");
            }
            if (BeschikbareBreedte <= 0 || BeschikbareHoogte <= 0)
            {
                return null;
            }
            var ScaleX = (double)BeschikbareBreedte / Afbeelding.Width;
            var ScaleY = (double)BeschikbareHoogte / Afbeelding.Height;
            // Without permission to enlarge, each factor is capped at 1, so small images never
            // grow.
            if (!VergrotenMag)
            {
                ScaleX = Math.Min(1, ScaleX);
                ScaleY = Math.Min(1, ScaleY);
            }
            // The smaller factor applies to both sides to keep the aspect ratio. For example,
            // 400x200 into 100x100 gives factors 0.25 and 0.5, so 0.25 and a result of 100x50.
            var ScaleFactor = Math.Min(ScaleX, ScaleY);
            // A factor of exactly 1 returns null, so the caller keeps the original image.
            if (ScaleFactor == 1)
            {
                return null;
            }

            // Rounds half away from zero and never goes below 1 pixel, so very thin images still
            // give a valid bitmap.
            var GewensteBreedte = Math.Max(1, (int)Math.Round(Afbeelding.Width * ScaleFactor, MidpointRounding.AwayFromZero));
            var GewensteHoogte = Math.Max(1, (int)Math.Round(Afbeelding.Height * ScaleFactor, MidpointRounding.AwayFromZero));

            return ResizeImage(Afbeelding, GewensteBreedte, GewensteHoogte);

        }

        private static Bitmap ResizeImage(Bitmap Afbeelding, int GewensteBreedte, int GewensteHoogte)
        {
            // An unsupported colour space throws inside the try block and is caught below, so
            // callers only ever see null.
            try
            {
                if (!IsKleurruimteToegestaan(Afbeelding))
                {
                    throw new DhException("De afbeelding heeft een niet-ondersteunde kleurruimte.");
                }

                var destRect = new Rectangle(0, 0, GewensteBreedte, GewensteHoogte);

                Bitmap resizedImg = new Bitmap(GewensteBreedte, GewensteHoogte, PixelFormat.Format24bppRgb);
                using (var graphics = Graphics.FromImage(resizedImg))
                {
                    // The output format has no alpha channel, so the canvas is filled white first
                    // and transparent areas end up white.
                    graphics.FillRectangle(Brushes.White, destRect);

                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                    graphics.DrawImage(Afbeelding, destRect);
                }
                return resizedImg;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool IsKleurruimteToegestaan(Bitmap Img)
        {
            ImageFlags flags = (ImageFlags)Img.Flags;
            bool CMYK = IsCMYK(Img);

            bool YCCK = flags.HasFlag(ImageFlags.ColorSpaceYcck);
            bool YCbCr = flags.HasFlag(ImageFlags.ColorSpaceYcbcr);


            return !(CMYK || YCCK || YCbCr);
        }
        /// <summary>
        /// Determines whether or not the accompanying color space in the <see cref="Bitmap"/> is of the CMYK type.
        /// </summary>
        public static bool IsCMYK(Bitmap Img)
        {
            ImageFlags flags = (ImageFlags)Img.Flags;

            // True when the pixel format equals a fixed value or the CMYK colour-space flag is
            // set.
            return (Img.PixelFormat == (PixelFormat)0x200F || flags.HasFlag(ImageFlags.ColorSpaceCmyk));
        }
    }
}
