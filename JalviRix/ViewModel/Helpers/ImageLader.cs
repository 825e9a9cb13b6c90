using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;

namespace JalviRix.ViewModel.Helpers
{
    public class ImageLader
    {
        /// <summary>
        /// Returns the first installed GDI+ encoder whose MIME type matches exactly, or null when
        /// none does.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            System.Drawing.Imaging.ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Loads an image for WPF; if WPF rejects the file as corrupted, it is re-read through
        /// System.Drawing and re-encoded as JPEG in memory.
        /// </summary>
        static public BitmapImage LaadBitmap(Uri m_uri)
        {
            try
            {
            return new BitmapImage(m_uri);
            }
            catch (ArgumentException ex)
            {
                //corrupt bestand.
                if (ex.Message.Contains("corrupted") == false && ex.Message.Contains("beschadigde") == false)
                {
                    throw ex;
                }
            }
            // The stream is not disposed because the BitmapImage reads from it through
            // StreamSource.
            MemoryStream ms= new MemoryStream();
            // LocalPath requires a file URI; the using block releases the GDI+ file handle once
            // the copy is saved.
            using (System.Drawing.Bitmap bm = new System.Drawing.Bitmap(m_uri.LocalPath))
            {
                ImageCodecInfo myImageCodecInfo;
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters;
                // Get an ImageCodecInfo object that represents the JPEG codec.
                myImageCodecInfo = GetEncoderInfo("image/jpeg");

                // Create an Encoder object based on the GUID

                // for the Quality parameter category.
                myEncoder = System.Drawing.Imaging.Encoder.Quality;

                // Create an EncoderParameters object.
                // An EncoderParameters object has an array of EncoderParameter

                // objects. In this case, there is only one

                // EncoderParameter object in the array.
                myEncoderParameters = new EncoderParameters(1);


                // Save the bitmap as a JPEG file with quality level 75.
                myEncoderParameter = new EncoderParameter(myEncoder, 75L);
                myEncoderParameters.Param[0] = myEncoderParameter;
                bm.Save(ms, myImageCodecInfo, myEncoderParameters);
            }
            // The stream must be rewound after saving, or the decoder starts reading at the end
            // and finds no data.
            ms.Seek(0, SeekOrigin.Begin);
            BitmapImage lRes = new BitmapImage();
            lRes.BeginInit();
            lRes.StreamSource = ms;
            lRes.EndInit();
            return lRes;
        }
    }
}
