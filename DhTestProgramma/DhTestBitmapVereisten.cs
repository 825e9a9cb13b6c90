using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace DhTestProgramma
{
    /// <summary>
    /// Checks the bitmaps of a dataset folder under DatabaseFolder. Each rule that a file breaks is logged as
    /// "file TAB rule" and fails the test; StartTestIntern of the subclass picks the folder and the rules.
    /// </summary>
    public abstract class DhTestBitmapVereisten : DhTestRoutineInterface
    {
        private static readonly Dictionary<string, ImageFormat> mFormaten = new Dictionary<string, ImageFormat>(StringComparer.OrdinalIgnoreCase)
        {
            { ".bmp", ImageFormat.Bmp }, { ".jpg", ImageFormat.Jpeg }, { ".jpeg", ImageFormat.Jpeg }, { ".png", ImageFormat.Png },
            { ".gif", ImageFormat.Gif }, { ".tif", ImageFormat.Tiff }, { ".tiff", ImageFormat.Tiff }
        };

        /// <summary>Files that are collected: all but the system's thumbnail caches.</summary>
        protected Predicate<string> mBestandsFilter = f => !Path.GetFileName(f).Equals("Thumbs.db", StringComparison.OrdinalIgnoreCase);

        protected abstract bool StartTestIntern();

        public override bool StartTest()
        {
            return StartTestIntern();
        }

        /// <summary>The folder Naam under DatabaseFolder; when it is missing, Map holds the message.</summary>
        protected bool BepaalMap(string Naam, out string Map)
        {
            Map = Path.Combine(DatabaseFolder, Naam);
            if (Directory.Exists(Map))
                return true;
            Map = "Map '" + Map + "' bestaat niet";
            return false;
        }

        protected void TraverseTree(string Map, Predicate<string> Directoriefilter, Predicate<string> Bestandsfilter, Action<string> Actie)
        {
            foreach (string Bestand in Directory.GetFiles(Map).OrderBy(f => f))
                if (Bestandsfilter(Bestand))
                    Actie(Bestand);
            foreach (string Sub in Directory.GetDirectories(Map).OrderBy(d => d))
                if (!CancelPending && Directoriefilter(Sub))
                    TraverseTree(Sub, Directoriefilter, Bestandsfilter, Actie);
        }

        /// <summary>Opens the files Van up to Tot and checks each; a file that is no bitmap breaks the file-type rule.</summary>
        protected bool DoeTests(List<string> Bestanden, Action<Bitmap, FileInfo> Check, int Van, int Tot)
        {
            for (int i = Van; i < Tot; i++)
            {
                if (CancelPending)
                    return false;
                SchrijfVoortgang(Bestanden[i], i + 1, Tot);
                Bitmap Img;
                try { Img = new Bitmap(Bestanden[i]); }
                catch (Exception) { Fout(new FileInfo(Bestanden[i]), "geen erkend bestandstype"); continue; }
                using (Img)
                    Check(Img, new FileInfo(Bestanden[i]));
            }
            return true;
        }

        protected void DoeBestandstypeTest(Bitmap Img, FileInfo FI)
        {
            if (!mFormaten.TryGetValue(FI.Extension, out ImageFormat Formaat) || !Img.RawFormat.Equals(Formaat))
                Fout(FI, "bestandstype past niet bij de extensie");
        }

        protected void DoeKleurruimteTest(Bitmap Img, FileInfo FI)
        {
            if (((ImageFlags)Img.Flags & (ImageFlags.ColorSpaceCmyk | ImageFlags.ColorSpaceYcck | ImageFlags.ColorSpaceGray)) != 0)
                Fout(FI, "geen RGB-kleurruimte");
        }

        protected void DoeBitDiepteTest(Bitmap Img, FileInfo FI)
        {
            int Diepte = Image.GetPixelFormatSize(Img.PixelFormat);
            if (Diepte != 24 && Diepte != 32)
                Fout(FI, "bitdiepte " + Diepte + " (24 of 32 vereist)");
        }

        protected void DoeMachtVanTweeTest(Bitmap Img, FileInfo FI)
        {
            if ((Img.Width & (Img.Width - 1)) != 0 || (Img.Height & (Img.Height - 1)) != 0)
                Fout(FI, "afmeting " + Img.Width + "x" + Img.Height + " is geen macht van twee");
        }

        /// <summary>Transparency (an alpha channel) is kept only by PNG files.</summary>
        protected void DoeTransparantieTest(Bitmap Img, FileInfo FI)
        {
            if (Image.IsAlphaPixelFormat(Img.PixelFormat) && !Img.RawFormat.Equals(ImageFormat.Png))
                Fout(FI, "transparantie alleen in PNG");
        }

        private void Fout(FileInfo FI, string Regel)
        {
            SchrijfNaarLog("{0}\t{1}", FI.FullName, Regel);
            ZetTestGeslaagd(false);
        }
    }
}
