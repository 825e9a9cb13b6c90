using DhBerichtenService;
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CYMELIA
{
    /// <summary>
    /// Bevat hulpmethodes die in applicaties gebruikt zouden kunnen worden.
    /// </summary>
    public static class Utilities
    {
        #region Interop

        /// <summary>
        /// Returning 0 from the callback stops the enumeration; any non-zero value continues it.
        /// </summary>
        private delegate int EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32")]
        private static extern int EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        #endregion Interop

        #region Watermerktekst

        /// <summary>
        /// Constant texts for the abstract watermark; the diagonal one is drawn across the middle
        /// and the other one at the bottom right.
        /// </summary>
        public const string cWatermerkTekstAbstractDiagonaal = "abstract";      //!< Diagonaal, dus liever kleine letters.
        public const string cWatermerkTekstAbstractOnderaan = "Abstracte CAD";  //!< Aan de linkerkant, dus hoofdletter voor de zin.

        #endregion Watermerktekst

        #region Windows methodes

        /// <summary>
        /// Klem een form binnen de beschikbare toepassingsruimte rekening houdend met het schuiven van het scherm.
        /// </summary>
        /// <param name="Dialoog">Het te verplaatsen of juist af te kappen Form.</param>
        public static void ClampDesktopLocation(Form Dialoog)
        {
            //Karakteristieken beeldscherm
            ClampDesktopLocation(Dialoog, new Padding(0));
        }

        /// <summary>
        /// Klem een form binnen de beschikbare toepassingsruimte met een marge rand rekening houdend met het schuiven van het scherm.
        /// </summary>
        /// <param name="Dialoog">Het te verplaatsen of juist af te kappen Form.</param>
        /// <param name="Marge">De posities waarop het scherm niet getekend mag worden in linkeronderhoek. Vanaf daar gemeten. Dit om te voorkomen dat de dialoog buiten het mogelijke wordt getekend.</param>
        public static void ClampDesktopLocation(Form Dialoog, Padding Marge)
        {
            if (Dialoog.WindowState == FormWindowState.Normal)
            {
                //Karakteristieken beeldscherm
                Rectangle ToepassingsRuimte = Screen.FromPoint(Dialoog.Location).WorkingArea;
                Rectangle DialoogRect = Dialoog.Bounds;

                if (!ToepassingsRuimte.Contains(DialoogRect))
                {
                    // The clamp is done in three steps: first push the window past the left
                    // margin, then pull it back from the right, and finally push it past the left
                    // again. A window wider than the available area therefore stays aligned to the
                    // left margin. For example, with a working area of 0 to 1000 and a window 1200
                    // wide, the right step gives -200 and the last step restores 0.
                    int X = Math.Max(DialoogRect.Left, ToepassingsRuimte.Left + Marge.Left);
                    X = Math.Min(X, ToepassingsRuimte.Right - Marge.Right - DialoogRect.Width);
                    X = Math.Max(X, ToepassingsRuimte.Left + Marge.Left);

                    int Y = Math.Max(DialoogRect.Top, ToepassingsRuimte.Top + Marge.Top);
                    Y = Math.Min(Y, ToepassingsRuimte.Bottom - Marge.Bottom - DialoogRect.Height);
                    Y = Math.Max(Y, ToepassingsRuimte.Top + Marge.Top);

                    Dialoog.DesktopLocation = new Point(X, Y);
                }
            }
        }

        /// <summary>
        /// Klem een form binnen de beschikbare toepassingsruimte rekening houdend met het schuiven van het scherm.
        /// </summary>
        /// <param name="Dialoog">Het te verplaatsen of juist af te kappen Form.</param>
        public static void ClampDesktopBounds(Form Dialoog)
        {
            //Karakteristieken beeldscherm
            ClampDesktopBounds(Dialoog, new Size(1, 1));
        }

        /// <summary>
        /// Klem een form binnen de beschikbare toepassingsruimte rekening houdend met het schuiven van het scherm.
        /// </summary>
        /// <param name="Dialoog">Het te verplaatsen of juist af te kappen Form.</param>
        /// <param name="Minimum">De minimale grootte die het mag hebben.</param>
        public static void ClampDesktopBounds(Form Dialoog, Size Minimum)
        {
            if (Dialoog.WindowState == FormWindowState.Normal)
            {
                //Karakteristieken beeldscherm
                Rectangle ToepassingsRuimte = Screen.FromControl(Dialoog).WorkingArea;
                Rectangle DialoogRect = Dialoog.Bounds;

                //Vraag eerst de doorsnijding op
                Rectangle Doorsnijding = Rectangle.Intersect(ToepassingsRuimte, DialoogRect);

                // The window is only moved when the visible part is smaller than Minimum; with the
                // default of 1 by 1 this happens only when it is completely off screen.
                if (Doorsnijding.IsEmpty || Doorsnijding.Width < Minimum.Width || Doorsnijding.Height < Minimum.Height)
                {
                    //De doorsnijding is zelfs te klein, dus verplaats en vergroot
                    DialoogRect.Width = Math.Min(DialoogRect.Width, ToepassingsRuimte.Width);
                    DialoogRect.Height = Math.Min(DialoogRect.Height, ToepassingsRuimte.Height);

                    // These bounds use Width and Height, not Right and Bottom, so they only line
                    // up with the edges when the working area starts at 0,0.
                    DialoogRect.X = Math.Min(DialoogRect.X, ToepassingsRuimte.Width - DialoogRect.Width);
                    DialoogRect.X = Math.Max(DialoogRect.X, ToepassingsRuimte.Left);

                    DialoogRect.Y = Math.Min(DialoogRect.Y, ToepassingsRuimte.Height - DialoogRect.Height);
                    DialoogRect.Y = Math.Max(DialoogRect.Y, ToepassingsRuimte.Top);

                    Dialoog.Bounds = DialoogRect;
                }
            }
        }

        #endregion Windows methodes

        #region Afbeeldingen opslaan en watermerktexten toevoegen

        /// <summary>
        /// Geeft aan de bestanden met welke extenties als afbeelding kan worden opgeslagen.
        /// </summary>
        public static StringCollection OndersteundeBitmapExts
        {
            // A new collection is built on each read, so callers can change it without affecting
            // other callers.
            get
            {
                StringCollection result = new StringCollection();
                result.AddRange(new string[] { ".bmp", ".dib", ".jpg", ".jpeg", ".jpe", ".jfif", ".gif", ".tiff", ".tif", ".png" });
                return result;
            }
        }

        /// <summary>
        /// Helper methode voor het opslaan van een bitmap.
        /// </summary>
        /// <param name="Afb">De af te beelden afbeelding.</param>
        public static void SaveImageAs(Image Afb)
        {
            if (Afb == null)
          {
            throw new CYMELIAArgumentNullException("Geen afbeelding aangeleverd.");
          }
            using (SaveFileDialog Opslaan = new SaveFileDialog())
            {
                Opslaan.Filter = "Png bestanden (*.png)|*.png" + "|Jpeg bestanden (*.jpg; *.jpeg)|*.jpg; *.jpeg" + "|Bmp bestanden (*.bmp)|*.bmp" + "|Gif bestanden (*.gif)|*.gif" + "|Alle bestanden (*.*)|*.*";

                if (Opslaan.ShowDialog() == DialogResult.OK)
                {
                    // auto detect the format from the filename
                    // if the filename has no extension, use the filterindex parameter to set the imageformat
                    ImageFormat fmt = ImageFormat.Png;
                    // The extension decides the format; an unknown extension, or none combined
                    // with the "all files" filter, falls back to PNG. FilterIndex starts at 1 and
                    // follows the order of the Filter string.
                    switch (Path.GetExtension(Opslaan.FileName).ToUpper())
                    {
                        case ".PNG":
                            fmt = ImageFormat.Png;
                            break;
                        case ".BMP":
                            fmt = ImageFormat.Bmp;
                            break;

                        case ".JPG":
                        case ".JPEG":
                            fmt = ImageFormat.Jpeg;
                            break;

                        case ".GIF":
                            fmt = ImageFormat.Gif;
                            break;

                        case "":
                            // filename does not have an extension, use filterindex
                            switch (Opslaan.FilterIndex)
                            {
                                case 1:
                                    fmt = ImageFormat.Png;
                                    break;

                                case 2:
                                    fmt = ImageFormat.Jpeg;
                                    break;

                                case 3:
                                    fmt = ImageFormat.Bmp;
                                    break;

                                case 4:
                                    fmt = ImageFormat.Gif;
                                    break;

                                default:
                                    fmt = ImageFormat.Png;
                                    break;
                            }
                            break;

                        default:
                            fmt = ImageFormat.Png;
                            break;
                    }

                    // save the image
                    Afb.Save(Opslaan.FileName, fmt);
                }
            }
        }

        /// <summary>
        /// Tekent de watermerktekst diagonaal op de afbeelding.
        /// </summary>
        /// <param name="Afb">De af te beelden afbeelding.</param>
        /// <param name="OnderschriftHoogte">De eventuele onderschrifthoogte waar de watermerktekst niet overheen moet komen.</param>
        /// <param name="WatermerkTekst">De te tekenen tekst.</param>
        public static void TekenWatermerkDiagonaal(Bitmap Afb, int OnderschriftHoogte, string WatermerkTekst)
        {
            if (Afb == null)
          {
            throw new CYMELIAArgumentNullException("Geen afbeelding aangeleverd.");
          }
            int Breedte = Afb.Width;
            // A negative caption height is treated as 0; below 10 pixels in either direction
            // nothing is drawn.
            int Hoogte = Afb.Height - Math.Max(0, OnderschriftHoogte);
            if (Math.Min(Breedte, Hoogte) < 10)
            {
                return;
            }

            using (Graphics gfx = Graphics.FromImage(Afb))
            {
                using (GraphicsPath gp = new GraphicsPath())
                {
                    gfx.SmoothingMode = SmoothingMode.AntiAlias;

                    // maak een nieuwe lettertype
                    StringFormat txtFmt = new StringFormat(StringFormat.GenericTypographic);
                    txtFmt.Alignment = StringAlignment.Center;
                    txtFmt.LineAlignment = StringAlignment.Center;

                    //We moeten de lettertypehoogte vinden zodat de tekst precies diagonaal past.
                    double creep = 1;
                    using (Font fnt = new Font(FontFamily.GenericSansSerif, 72, FontStyle.Bold))
                    {
                        // The font size is scaled relative to a fixed reference text, so a shorter
                        // watermark gets a larger size. The Math.Max with 1 prevents division by
                        // zero for an empty text.
                        creep = 0.185 * gfx.MeasureString("factor-ijktekst", fnt).Width / Math.Max(gfx.MeasureString(WatermerkTekst, fnt).Width, 1);
                    }
                    float sz = (float)(creep * Math.Min(Breedte, Hoogte));
                    // The path is built around the origin with centred alignment, so after the
                    // translation the text is centred on the drawing area above the caption.
                    gp.AddString(WatermerkTekst, FontFamily.GenericSansSerif, (int)FontStyle.Bold, sz, new Point(0, 0), txtFmt);

                    // Verplaats de graphics object naar het centrum
                    gfx.TranslateTransform((float)(Breedte / 2), (float)(Hoogte / 2));


                    float rot = 45;
                    if (Breedte != Hoogte)
                    {
                        // The angle of the diagonal follows the aspect ratio; for example, 200 by
                        // 100 gives atan(0.5), about 26.6 degrees. The rotation is negative
                        // because the y-axis points down, so the text rises from left to right.
                        rot = (float)(Math.Atan2(Hoogte, Breedte) * (180f / Math.PI));
                    }

                    gfx.RotateTransform(-rot);

                    // teken binnen-kleur
                    using (Brush brsh = new SolidBrush(Color.FromArgb(128, Color.White)))
                    {
                        gfx.FillPath(brsh, gp);
                    }

                    // teken buiten-kleur
                    using (Pen pn = new Pen(Color.FromArgb(128, Color.Black)))
                    {
                        gfx.DrawPath(pn, gp);
                    }

                    gfx.ResetTransform();
                }
            }
        }

        /// <summary>
        /// Tekent de watermerktekst op de onderkant van de afbeelding.
        /// </summary>
        /// <param name="Afb">De af te beelden afbeelding.</param>
        /// <param name="OnderschriftHoogte">De eventuele onderschrifthoogte waar de watermerktekst boven moet komen.</param>
        /// <param name="WatermerkTekst">De te tekenen tekst.</param>
        public static void TekenWatermerkOnderaan(Bitmap Afb, int OnderschriftHoogte, string WatermerkTekst)
        {
            if (Afb == null)
          {
            throw new CYMELIAArgumentNullException("Geen afbeelding aangeleverd.");
          }

            int Breedte = Afb.Width;
            int Hoogte = Afb.Height - Math.Max(0, OnderschriftHoogte);

            int Marge = 10;
            // The margin of 10 is applied from the bottom right corner of the area above the
            // caption, with the text right- and bottom-aligned to that point.
            if (Math.Min(Breedte, Hoogte) < 10)
            {
                return;
            }

            using (Graphics gfx = Graphics.FromImage(Afb))
            {
                gfx.TextRenderingHint = TextRenderingHint.AntiAlias;

                // maak een nieuwe lettertype
                StringFormat txtFmt = new StringFormat(StringFormat.GenericTypographic);
                txtFmt.Alignment = StringAlignment.Far;
                txtFmt.LineAlignment = StringAlignment.Far;

                // The font size is 7.5 percent of the shortest side; for example, 400 by 300 gives
                // 22.5.
                float fntSize = (float)(0.075 * Math.Min(Breedte, Hoogte));
                using (Font fnt = new Font(FontFamily.GenericSansSerif, fntSize, FontStyle.Bold))
                {
                    using (Brush brsh = new SolidBrush(Color.FromArgb(128, Color.Black)))
                    {
                        gfx.DrawString(WatermerkTekst, fnt, brsh, (float)(Breedte - Marge), (float)(Hoogte - Marge), txtFmt);
                    }
                }
            }
        }

        /// <summary>
        /// Tekent de watermerktekst op de afbeelding op basis van de gegeven populariteit en plaats.
        /// </summary>
        /// <param name="Afb">De af te beelden afbeelding.</param>
        /// <param name="OnderschriftHoogte">De eventuele onderschrifthoogte.</param>
        /// <param name="Populariteit">De te gebruiken populariteit.</param>
        /// <param name="Diagonaal">Geeft aan of het diagonaal of juist onderaan de tekst moet worden getekend</param>
        public static void TekenWatermerk(Bitmap Afb, int OnderschriftHoogte, int Populariteit, bool Diagonaal)
        {
            string Omschrijving = ZoekController.GeefPopulariteitOmschrijving(Populariteit);
            if (string.IsNullOrWhiteSpace(Omschrijving))
            {
                return;
            }

            if (Diagonaal)
            {
                // The diagonal text starts with a lowercase letter, in line with
                // cWatermerkTekstAbstractDiagonaal.
                Omschrijving = EersteLetterNaarKleineLetter(Omschrijving);
                TekenWatermerkDiagonaal(Afb, OnderschriftHoogte, Omschrijving);
            }
            else
            {
                TekenWatermerkOnderaan(Afb, OnderschriftHoogte, Omschrijving);
            }
        }

        /// <summary>
        /// Creeert een lege bitmap met een gedefinieerde breedte, hoogte en achtergrondkleur en tekent daar een watermerktekst bij. Deze lege worden gebruikt bij inconclusieve EBO's. (Grijze vlakken).
        /// </summary>
        /// <param name="Breedte">De breedte van de te genereren bitmap.</param>
        /// <param name="Hoogte">De hoogte van de te genereren bitmap.</param>
        /// <param name="OnderschriftHoogte">De hoogte die nodig is voor eventuele titels.</param>
        /// <param name="AchtergrondKleur">De achtergrondkleur waarmee het lege vak gevuld moet worden.</param>
        /// <param name="Populariteit">De te gebruiken populariteit.</param>
        /// <param name="Diagonaal">Geeft aan of het diagonaal of juist onderaan de tekst moet worden getekend</param>
        /// <returns>De af te beelden afbeelding.</returns>
        public static Bitmap TekenWatermerkLeeg(int Breedte, int Hoogte, int OnderschriftHoogte, Color AchtergrondKleur, int Populariteit, bool Diagonaal)
        {
            // The whole bitmap is filled, including the caption strip; the watermark is then kept
            // above that strip.
            Bitmap Afb = new Bitmap(Breedte, Hoogte);
            using (Graphics gfx = Graphics.FromImage(Afb))
            {
                using (SolidBrush brsh = new SolidBrush(AchtergrondKleur))
                {
                    gfx.FillRectangle(brsh, 0, 0, Afb.Width, Afb.Height);
                }
            }

            TekenWatermerk(Afb, OnderschriftHoogte, Populariteit, Diagonaal);

            return Afb;
        }

        /// <summary>
        /// Tekent de watermerktekst diagonaal op de afbeelding met tekst "abstract"
        /// </summary>
        /// <param name="Afb">De af te beelden afbeelding.</param>
        /// <param name="OnderschriftHoogte">De eventuele onderschrifthoogte waar de watermerktekst op moet komen.</param>
        /// <param name="Diagonaal">Geeft aan of het diagonaal of juist onderaan de tekst moet worden getekend</param>
        public static void TekenAbstractWatermerk(Bitmap Afb, int OnderschriftHoogte, bool Diagonaal)
        {
            if (Diagonaal)
            {
                TekenWatermerkDiagonaal(Afb, OnderschriftHoogte, cWatermerkTekstAbstractDiagonaal);
            }
            else
            {
                TekenWatermerkOnderaan(Afb, OnderschriftHoogte, cWatermerkTekstAbstractOnderaan);
            }
        }

        /// <summary>
        /// Zorgt ervoor dat de eerste letter in de gegeven tekst tot hoofdletter wordt gemaakt.
        /// </summary>
        /// <param name="Tekst">De te vormen tekst.</param>
        /// <returns>De aldus gevormde tekst.</returns>
        public static string EersteLetterNaarHoofdletter(string Tekst)
        {
            // Null or whitespace text is returned unchanged; only the first character is changed,
            // and the check uses the current culture while the conversion is invariant.
            if (string.IsNullOrWhiteSpace(Tekst) || char.IsUpper(Tekst, 0))
            {
                return Tekst;
            }
            else
            {
                return new string(char.ToUpperInvariant(Tekst[0]), 1) + Tekst.Substring(1);
            }
        }

        /// <summary>
        /// Zorgt ervoor dat de eerste letter in de gegeven tekst tot kleine letter wordt gemaakt.
        /// </summary>
        /// <param name="Tekst">De te vormen tekst.</param>
        /// <returns>De aldus gevormde tekst.</returns>
        public static string EersteLetterNaarKleineLetter(string Tekst)
        {
            if (string.IsNullOrWhiteSpace(Tekst) || char.IsLower(Tekst, 0))
            {
                return Tekst;
            }
            else
            {
                return new string(char.ToLowerInvariant(Tekst[0]), 1) + Tekst.Substring(1);
            }
        }

        #endregion Afbeeldingen opslaan en watermerktekst

        #region Berichtenservice

        /// <summary>
        /// Geeft aan of de gegeven app aan het Windows besturingssysteem bekend is en sluitings bericht kan ontvangen.
        /// </summary>
        /// <param name="AppWindowHandle">Het handvat van het toepassingsvenster.</param>
        /// <returns>Geeft aan of de gegeven app nog in de lijst wordt bijgehouden.</returns>
        private static bool IsAppActief(IntPtr AppWindowHandle)
        {
            // Gebruik een lokale variabele zodat dit thread-safe is.
            var IsActief = false;
            // The callback returns 0 on a match, which stops EnumWindows. A captured local is used
            // instead of a shared field, so parallel calls do not interfere.
            EnumWindows((hWnd, lParam) =>
            {
                if (AppWindowHandle == hWnd)
                {
                    IsActief = true;
                    return 0;
                }
                return 1;
            }, IntPtr.Zero);
            return IsActief;
        }

        /// <summary>
        /// Geeft aan of de gegeven app aan het Windows besturingssysteem bekend is en sluitings bericht kan ontvangen.
        /// </summary>
        /// <param name="Postadres">Het adres waarmee de app zich geregistreerd heeft bij de ::DhPubShare.</param>
        /// <returns>Geeft aan of de gegeven app nog in de lijst wordt bijgehouden.</returns>
        public static bool IsAppActief(ePostAdres Postadres)
        {
            // An app counts as active if any of its registered window handles is still a top-level
            // window.
            IntPtr[] RegistrantenIntPtr = DhBericht.GeefRegistranten(Postadres).ToArray();
            foreach (IntPtr iIntPtr in RegistrantenIntPtr)
            {
                if (IsAppActief(iIntPtr)) return true;
            }
            return false;
        }

        /// <summary>
        /// Bepaalt het actieve Postadressensysteem, als het overzicht gemaakt moet worden.
        /// </summary>
        /// <returns>Het ePostAdres</returns>
        public static ePostAdres BepaalActiefPakket()
        {
            // The order sets the priority: the first active app in this list is returned, and
            // apOnbekend if none is active.
            ePostAdres[] cPostAdresAanwezig = new ePostAdres[] { ePostAdres.apDHObjectBrowserMetCAD, ePostAdres.apDHObjectBrowserMetKAD, ePostAdres.apDHObjectBrowserMetProduct, ePostAdres.apDHObjectBrowserMetWarehouse };
            foreach (ePostAdres iPostAdres in cPostAdresAanwezig)
            {
                if (IsAppActief(iPostAdres))
                    return iPostAdres;
            }
            return ePostAdres.DhOnbekend;
        }
        #endregion
    }
}
