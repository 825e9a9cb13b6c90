using System.IO;
using DhBerichtenService;

namespace CYMELIA.WebPlaatser
{
    public class Converteer
    {
        #region STATISCHE METHODEN
        /// <summary>
        /// transformeert een stream object naar een MemoryStream object
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static MemoryStream ReadStreamToMemoryStream(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            MemoryStream ms = new MemoryStream();

            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }

            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// converteert een byte[] met BerichtenPost naar een BerichtenPost object
        /// </summary>
        /// <param name="TerugkomendeBytes"></param>
        /// <returns></returns>
        public static DhBericht BytesNaarAntwoordPost(byte[] TerugkomendeBytes)
        {
            DhBericht result = null;

            if (TerugkomendeBytes != null)
            {
                using (MemoryStream fMS = new MemoryStream(TerugkomendeBytes))
                {
                    using (BinaryReader fBR = new BinaryReader(fMS))
                    {
                        result = DhBericht.LeesDitBerichtViaReader(fBR);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// converteert een byte[] met UitgaandeBytes + VerzoekPost object naar een byte[]
        /// </summary>
        /// <param name="VerzoekPost"></param>
        /// <param name="UitgaandeBytes"></param>
        /// <returns></returns>
        public static byte[] VerzoekPostNaarBytes(DhBerichtAfbeeldstijlVerzoekNaarDBB VerzoekPost, byte[] UitgaandeBytes)
        {
            using (MemoryStream fMS2 = new MemoryStream())
            {
                using (BinaryWriter fBW2 = new BinaryWriter(fMS2))
                {
                    string klasseNaam = VerzoekPost.GetType().Name;
                    fBW2.Write(klasseNaam);
                    VerzoekPost.Write(fBW2);
                }
                return fMS2.ToArray();
            }
        }
        #endregion
    }
}
