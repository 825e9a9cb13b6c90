/*
 * Chooses and prepares advertising images for a page: one banner slot and two logo slots, each
 * backed by a series of image file names paired with a company list. Initaliseer stores the search
 * controller and fills all three series through the CYMELIA product page extractor. It then builds
 * the message shown in each slot from the series entry at its current index. VolgendeReclameBlok
 * rebuilds the three messages from the existing series and then advances every index, so repeated
 * calls rotate through the entries without querying again. Each image is read from disk and scaled
 * into a fixed box, and failures are logged rather than thrown.
 */
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhObject;
using DhProductPagina;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Web.Hosting;
using TelteNor.Helpers;
using System.IO;
using DhDocument;

namespace TelteNor.Models
{
    public class ReclameJongen
    {
        /// <summary>
        /// Set only by Initaliseer; while it is null, BepaalProductItemSets and
        /// VervangAfbeeldingenPerType return without doing anything, so Initaliseer must be called
        /// first.
        /// </summary>
        private CYMELIA.ZoekController mZoekController;

        // Een uit de series wordt getoond.
        private ReclameBoodschap mBanner;
        /// <summary>
        /// Null until the first fill; VervangAfbeeldingen never returns null and gives an empty
        /// ReclameBoodschap when the series has no entries.
        /// </summary>
        public ReclameBoodschap Banner { get { return mBanner; } }

        private ReclameBoodschap mLogo1;
        public ReclameBoodschap Logo1 { get { return mLogo1; } }

        private ReclameBoodschap mLogo2;
        public ReclameBoodschap Logo2 { get { return mLogo2; } }

        // De series bestaan uit names en een relaties naar de bedrijven van beledeneres.
        private ReclameSerie BannerSerie = new ReclameSerie();
        /// <summary>
        /// Logo1Serie and Logo2Serie are filled by different extractor calls, but both are sized as
        /// LogoGroot images.
        /// </summary>
        private ReclameSerie Logo1Serie = new ReclameSerie();
        private ReclameSerie Logo2Serie = new ReclameSerie();


        /// <summary>
        /// One session object is kept for the lifetime of this instance and shared by the banner
        /// lookup and BepaalProductItemSets.
        /// </summary>
        private ProductPaginaExtractor.ProductPaginaSessie mSessie = new ProductPaginaExtractor.ProductPaginaSessie();
        public ReclameJongen()
        {
            mBanner = null;
            mLogo1 = null;
            mLogo2 = null;
        }

        /// <summary>
        /// Always returns true; errors during the fill are logged inside VervangAfbeeldingenPerType
        /// and not reported here.
        /// </summary>
        public bool Initaliseer(CYMELIA.ZoekController zoekController)
        {
            mZoekController = zoekController;
            VervangItems();

            return true;
        }

        // Stap twee bepaal item sets aan de hand van het scriptbestand.
        public void BepaalProductItemSets()
        {

            if (mZoekController == null) { return; };
            if (mSessie == null) { return; };

            CYMELIA.ProductPaginaExtractor.BepaalProductPaginaItemSets(mZoekController, mSessie);
        }

        public void VervangItems()
        {
            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VERVANGITEMS1", DhDbLogSeverity.Info, "Opruimen.");

            // Zijn er al eerder items in gebruik, zo ja: opruimen.
            Opruimen();

            // Vervang de banneritems.
            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VERVANGITEMS2", DhDbLogSeverity.Info, "Vervang Banner.");
            // The banner is refilled before the logos; the two steps share no data, and each uses
            // its own series.
            DhPPItem.DhPPItemType PP = DhPPItem.DhPPItemType.Banner;
            VervangAfbeeldingenPerType(PP);

            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VERVANGITEMS3", DhDbLogSeverity.Info, "Vervang Logos groot.");
            // Vervang de logo items.
            PP = DhPPItem.DhPPItemType.LogoGroot;
            VervangAfbeeldingenPerType(PP);

        }

        public void VolgendeReclameBlok()
        {
            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VOLGENDERECLAMEBLOK1", DhDbLogSeverity.Info, "Vervang Banner.");
            // Builds from each series' current index and only then advances the indexes in
            // PlaatjeOphogen. The first call after a fill therefore shows the same entries the
            // fill did, and each later call steps one further.
            mBanner = VervangAfbeeldingen(DhPPItem.DhPPItemType.Banner, BannerSerie);

            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VOLGENDERECLAMEBLOK2", DhDbLogSeverity.Info, "Vervang Logo1 en logo2.");
            mLogo1 = VervangAfbeeldingen(DhPPItem.DhPPItemType.LogoGroot, Logo1Serie);
            mLogo2 = VervangAfbeeldingen(DhPPItem.DhPPItemType.LogoGroot, Logo2Serie);

            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VOLGENDERECLAMEBLOK3", DhDbLogSeverity.Info, "Plaatje ophogen.");
            PlaatjeOphogen();
        }

        private void VervangAfbeeldingenPerType(DhPPItem.DhPPItemType ppItemType)
        {
            if (mZoekController == null) { return; }

            switch (ppItemType)
            {
                case DhPPItem.DhPPItemType.Banner:
                    // The banner item list is reset to empty; only the file-name and company lists
                    // are handed to BepaalBannerItems.
                    BannerSerie.nieuwsItems = new List<DhPPItem>();
                    try
                    {
                        //Strategie ophalen via script
                        CYMELIA.ProductPaginaExtractor.BepaalBannerItems(mSessie, mZoekController, BannerSerie.nieuwsItemBestandNamen, BannerSerie.mBedrijvenLijst);
                    }
                    catch (Exception e)
                    {
                        // The banner message is still built below from whatever the lists hold
                        // after a failure.
                        DhDbLog.LogError("BCBPLAAT_RECLAMEJONGEN_VERVANGAFBEELDINGENPERTYPE1", DhDbLogSeverity.Major, "BepaalBannerItems." + ExceptieNaarASCII(e.Message));
                    }
                    mBanner = VervangAfbeeldingen(ppItemType, BannerSerie);
                    break;

                case DhPPItem.DhPPItemType.LogoGroot:

                    try
                    {
                        // Unlike the banner, the logo item list is replaced by the extractor's
                        // return value. If this call throws, mLogo1 keeps its previous value
                        // because the assignment after it is skipped.
                        Logo1Serie.nieuwsItems = CYMELIA.ProductPaginaExtractor.BepaalLogoGroot(mZoekController, Logo1Serie.nieuwsItemBestandNamen, Logo1Serie.mBedrijvenLijst);
                        mLogo1 = VervangAfbeeldingen(ppItemType, Logo1Serie);
                    }
                    catch (Exception e)
                    {
                        DhDbLog.LogError("BCBPLAAT_RECLAMEJONGEN_VERVANGAFBEELDINGENPERTYPE2A", DhDbLogSeverity.Critical, "LogoGroot-VervangAfbeeldingen." + ExceptieNaarASCII(e.Message));
                    }
                    try
                    {
                        CYMELIA.ProductPaginaExtractor.BepaalBasisLogos(mZoekController, Logo2Serie.nieuwsItemBestandNamen, Logo2Serie.mBedrijvenLijst);
                    }
                    catch (Exception e)
                    {
                        DhDbLog.LogError("BCBPLAAT_RECLAMEJONGEN_VERVANGAFBEELDINGENPERTYPE2B", DhDbLogSeverity.Major, "BepaalBasisLogos." + ExceptieNaarASCII(e.Message));
                    }
                    // Built outside the try, so Logo2 is refreshed even when BepaalBasisLogos
                    // failed.
                    mLogo2 = VervangAfbeeldingen(ppItemType, Logo2Serie);

                    break;

            }
        }
        /// <summary>
        /// Returns image bytes, not a path. When DhBestandsSysteem finds the file, the image is
        /// scaled into a white box of 155 by 90 pixels for logos or 728 by 90 for banners;
        /// otherwise a file of that name under ~/Content/png is returned unscaled. Returns null
        /// when neither file exists or any step throws.
        /// </summary>
        private byte[] ResolveReclamePad(String bestand, bool isVoorBannier)
        {
            String pad = bestand;

            int h = 90;
            int b = 155;

            if (isVoorBannier)
            {
                h = 90;
                b = 728;
            }
            try
            {
                pad = DhDocument.DhBestandsSysteem.GeefVolledigPad(bestand);
                if (DhDocument.DhBestandsSysteem.BestandBestaat(pad))
                {
                    Image image = DhDocument.DhBestandsSysteem.LeesBitmap(pad);

                    // If the loaded image is not a Bitmap, this blank box is returned as it is.
                    Bitmap bmp = new Bitmap(b, h);
                    if (image is Bitmap)
                    {
                        Graphics graph = Graphics.FromImage(bmp);
                        graph.FillRectangle(new SolidBrush(Color.White), new RectangleF(0, 0, b, h));
                        double ratio = image.Width / (double)image.Height;
                        // Fits the height first and falls back to fitting the width when the
                        // result is too wide. A 400 by 100 logo has ratio 4, and 90*4 = 360 > 155,
                        // so it becomes 155 by 38 and is drawn (90-38)/2 = 26 pixels down. A 300
                        // by 100 banner becomes 270 by 90 and is drawn at the top.
                        if ((int)(h * ratio) <= b) image = new Bitmap(image, (int)(h * ratio), h);
                        else image = new Bitmap(image, b, (int)(b / ratio));
                        // Centred vertically only; horizontally the image is drawn at the left
                        // edge of the box.
                        int deltaY = (h - image.Height) / 2;
                        graph.DrawImageUnscaled(image, 0, deltaY);
                    }

                    return BitmapHelper.ImageToByteArray(bmp, null);
                }
                else
                {
                    // als pad niet werkt, dan de OpenGLazuur proberen.
                    pad = HostingEnvironment.MapPath(Path.Combine("~", "Content", "png", bestand));
                    if (File.Exists(pad))
                    {
                        return BitmapHelper.ImageToByteArray(DhBestandsSysteem.LeesBitmap(pad), null);
                    }
                }
            }
            catch (Exception ex)
            {
                DhDbLog.LogError("BCBPLAAT_RECLAMEJONGEN_RESOLVERECLAMEPAD1", DhDbLogSeverity.Major, ExceptieNaarASCII(ex.Message));
            }
            return null;
        }
        /// <summary>
        /// HuidigPlaatje must be a valid index into both the file-name list and the company list.
        /// When either list is empty, a ReclameBoodschap from the parameterless constructor is
        /// returned instead of null.
        /// </summary>
        private ReclameBoodschap VervangAfbeeldingen(DhPPItem.DhPPItemType ppItemType, ReclameSerie nieuwsSerie)
        {
            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VERVANGAFBEELDINGEN1", DhDbLogSeverity.Info, "Start .");

            ReclameBoodschap rb = new ReclameBoodschap();
            if (nieuwsSerie.nieuwsItemBestandNamen.Count > 0 && nieuwsSerie.mBedrijvenLijst.Count > 0)
            {
                DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VERVANGAFBEELDINGEN2", DhDbLogSeverity.Info, "ResolveReclamePad .");
                byte[] pad = ResolveReclamePad(nieuwsSerie.nieuwsItemBestandNamen[nieuwsSerie.HuidigPlaatje], ppItemType == DhPPItem.DhPPItemType.Banner);

                DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VERVANGAFBEELDINGEN4", DhDbLogSeverity.Info, "nieuwsSerie .");

                String naam = nieuwsSerie.mBedrijvenLijst[nieuwsSerie.HuidigPlaatje].Naam;

                rb = new ReclameBoodschap(pad, naam);
            }
            DhDbLog.LogTrace("BCBPLAAT_RECLAMEJONGEN_VERVANGAFBEELDINGEN5", DhDbLogSeverity.Info, "Einde .");

            return rb;
        }
        /// <summary>
        /// The out parameters share names with the fields, hence the this. prefixes below; Logo1
        /// entries come before Logo2 entries in LogoSerie.
        /// </summary>
        public void GeefBannerEnLogoSeries(out List<ReclameBoodschap> BannerSerie, out List<ReclameBoodschap> LogoSerie)
        {
            BannerSerie = new List<ReclameBoodschap>();
            LogoSerie = new List<ReclameBoodschap>();
            if (this.BannerSerie.nieuwsItemBestandNamen.Count > 0 && this.BannerSerie.mBedrijvenLijst.Count > 0)
            {
                // Loops over the company count and indexes the file-name list with the same i, so
                // the name list must be at least as long.
                for (int i = 0; i < this.BannerSerie.mBedrijvenLijst.Count; i++)
                {
                    byte[] pad = ResolveReclamePad(this.BannerSerie.nieuwsItemBestandNamen[i], true);
                    string naam = this.BannerSerie.mBedrijvenLijst[i].Naam;

                    BannerSerie.Add(new ReclameBoodschap(pad, naam));
                }
            }
            if (this.Logo1Serie.nieuwsItemBestandNamen.Count > 0 && this.Logo1Serie.mBedrijvenLijst.Count > 0)
            {
                for (int i = 0; i < this.Logo1Serie.mBedrijvenLijst.Count; i++)
                {
                    byte[] pad = ResolveReclamePad(this.Logo1Serie.nieuwsItemBestandNamen[i], false);
                    string naam = this.Logo1Serie.mBedrijvenLijst[i].Naam;

                    LogoSerie.Add(new ReclameBoodschap(pad, naam));
                }
            }
            if (this.Logo2Serie.nieuwsItemBestandNamen.Count > 0 && this.Logo2Serie.mBedrijvenLijst.Count > 0)
            {
                for (int i = 0; i < this.Logo2Serie.mBedrijvenLijst.Count; i++)
                {
                    byte[] pad = ResolveReclamePad(this.Logo2Serie.nieuwsItemBestandNamen[i], false);
                    string naam = this.Logo2Serie.mBedrijvenLijst[i].Naam;

                    LogoSerie.Add(new ReclameBoodschap(pad, naam));
                }
            }
        }

        /// <summary>
        /// Makes a message loggable one char at a time. Each char is cast to a byte, and the byte
        /// is tested against 32 to 126. A char that fails the test is written as its full code in
        /// hex between markers, e.g. a newline becomes [hex]A[/hex].
        /// </summary>
        private String ExceptieNaarASCII(String Exceptie)
        {
            char[] exc = Exceptie.ToCharArray();
            String s = "";
            foreach (var c in exc)
            {
                Byte b = (Byte)c;
                int i = (int)c;
                if (b >= 32 && b <= 126)
                {
                    s += c.ToString();
                }
                else
                {
                    s += "[hex]" + i.ToString("X") + "[/hex]";
                }
            }
            return s;
        }

        private void Opruimen()
        {
            // Runs before every refill so that entries from an earlier fill do not remain.
            BannerSerie.Clear();
            Logo1Serie.Clear();
            Logo2Serie.Clear();
        }

        private void PlaatjeOphogen()
        {
            BannerSerie.PlaatjeOphogen();
            Logo1Serie.PlaatjeOphogen();
            Logo2Serie.PlaatjeOphogen();
        }
    }
}
