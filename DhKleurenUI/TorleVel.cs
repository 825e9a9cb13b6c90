using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using TorleVel;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace DhKleurenUI
{
    public static class DhKleurenExtensions
    {
        /// <summary>
        /// Always draws without a library-level icon, using the full width for the colour.
        /// </summary>
        public static void Teken(this DhKleurverwijzing Verwijzing, Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, bool Selected, bool Focused, bool Disabled)
        {
            DhKleurenUIManager.Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Verwijzing.Kleur);
        }
        public static void Teken(this DhKleurverwijzing Verwijzing, Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, bool Selected, bool Focused, bool Disabled, bool TekenBiebNiveau)
        {
            // When false, no level icon is drawn and the colour keeps the full width.
            if ( TekenBiebNiveau )
                DhKleurenUIManager.Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Verwijzing.Kleur, Verwijzing.BiebNiveau);
            else
                DhKleurenUIManager.Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Verwijzing.Kleur);
        }
    }

    // Houdt de beheerstatus van de 'Bibliotheek'. Ook is het statische toegangspunt voor
    // het hele systeem van kleurbeheer.
    static public class DhKleurenUIManager
    {
        #region Afscheidbare dialogen (op aanvraag)
        /// <summary>
        /// Each access creates a new dialog, so the caller owns it and must dispose it.
        /// </summary>
        public static KleurbeheerDialoog KleurbeheerDialoog { get { return new KleurbeheerDialoog(); } }
        public static KleurkeuzeDialoog KleurkeuzeDialoog { get { return new KleurkeuzeDialoog(); } }
        public static RGBADialoog RGBDialoog { get { return new RGBADialoog(true); } }
        public static RGBADialoog RGBADialoog { get { return new RGBADialoog(false); } }
        public static RGBCMYKHSBDialoog RGBCMYKHSBDialoog { get { return new RGBCMYKHSBDialoog(); } }
        #endregion Afscheidbare dialogen (op aanvraag)

        private const string  cGeenKleurTekst       = "Geen";

        // Het canonistisch niveau
        public enum TekenHint { Geen = 0, Uitgebreid = 1, Beknopt = 2, Summier = 3 }

        #region Instanties beheren (singleton)
        private static Bitmap mGeenRGB      = null;                         // Uitgangspunt: GeenRGB op aanvraag ombouwen
        /// <summary>
        /// Loaded on first use and then shared by every caller. Callers must not dispose it.
        /// </summary>
        public static  Bitmap IcoonGeenRGB  { get { if ( mGeenRGB == null ) mGeenRGB = DhKleurenUI.Properties.Resources.GeenRGB ; return mGeenRGB ; } }

        private static Bitmap mGeenKleur      = null;                       // Uitgangspunt: GeenKleur op afvraag ombouwen
        /// <summary>
        /// Same lazy, shared caching as the no-RGB icon.
        /// </summary>
        public static  Bitmap IcoonGeenKleur  { get { if ( mGeenKleur == null ) mGeenKleur = DhKleurenUI.Properties.Resources.GeenKleur ; return mGeenKleur ; } }

        private static Bitmap[] mBiebIconen = new Bitmap[4];
        #endregion Instanties beheren (singleton)
        #region Afhandelen vertegenwoordiging
        static DhKleurenUIManager()
        {
            // The eye icon is loaded once here. It is the backdrop for semi-transparent swatches
            // in TekenKleurvlak.
            mIcoonOog = DhKleurenUI.Properties.Resources.Oog;
        }

        // Gebruik deze methode om een tekenopdracht uit te voeren zonder specifieke niveauaanduiding (Nothing).
        public static DhKleurenUIManager.TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, bool Disabled, DhKleur Kleur)
        {
            // Hint Geen has value 0, so the layout follows the available space alone.
            return Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Kleur, DhKleurenUIManager.TekenHint.Geen, null);
        }
        // Gebruik deze methode om een tekenopdracht uit te voeren met specifieke niveauaanduiding (niet Nothing).
        public static DhKleurenUIManager.TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, bool Disabled, DhKleur Kleur, NivoType? Niveau)
        {
            return Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Kleur, DhKleurenUIManager.TekenHint.Geen, Niveau);
        }
        // Gebruik deze methode om een tekenopdracht uit te voeren zonder specifieke niveauaanduiding (Nothing), met hint voor canonistisch niveau.
        public static DhKleurenUIManager.TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, bool Disabled, DhKleur Kleur, TekenHint Hint)
        {
            return Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Kleur, Hint, null);
        }
        // Gebruik deze methode om een tekenopdracht uit te voeren met specifieke niveauaanduiding (niet Nothing), met hint voor canonistisch niveau.
        // Op deze laatste methode komen de andere drie methodes samen.
        public static DhKleurenUIManager.TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, bool Disabled, DhKleur Kleur, TekenHint Hint, NivoType? Niveau)
        {
            // Width is tested first, so a narrow cell is always Summier, whatever its height.
            DhKleurenUIManager.TekenHint BepaaldHint = DhKleurenUIManager.TekenHint.Geen;
            int StandaardBreedte = Bounds.Height * 2;
            // The standard swatch is twice the cell height, and there must be room for at least
            // two swatches. For a 20-pixel-high cell, the standard width is 40, so a width of 60
            // (less than 80) falls back to Summier.
            if ( Bounds.Width < 2 * StandaardBreedte )   // er is te weinig ruimte om uitgebreid te kunnen tonen
                BepaaldHint = DhKleurenUIManager.TekenHint.Summier;
            else if ( Bounds.Height < TextFont.Height )  // er is te weinig ruimte om beknopt te kunnen tonen
                BepaaldHint = DhKleurenUIManager.TekenHint.Summier;
            else if ( Bounds.Height < 2 * TextFont.Height )  // er is te weinig ruimte om uitgebreid te kunnen tonen
                BepaaldHint = DhKleurenUIManager.TekenHint.Beknopt;
            else  // uitgebreid tonen is wel mogelijk
                BepaaldHint = DhKleurenUIManager.TekenHint.Uitgebreid;

            // vul het achtergrondvlak
            Rectangle Tekenbreedte;
            // The whole cell is filled, including any level-icon strip, so selection colours the
            // full row.
            using ( SolidBrush Vulkwast = new SolidBrush(Selected ? System.Drawing.SystemColors.Highlight : BackColour) )
                Graph.FillRectangle(Vulkwast, Bounds);

            Tekenbreedte = Bounds;

            // optioneel: teken het niveau-icoon aan de linkerkant van het tekenvlak en bereken de rest van de tekenruimte
            if (Niveau != null)
            {
                // The level icon takes a fixed 16-pixel strip on the left. The colour layout is
                // then shifted right and narrowed by the same amount.
                Tekenbreedte.Width = 16;
                Graph.DrawImageUnscaled(DhKleurenUIManager.IcoonBibliotheek((NivoType)Niveau), Tekenbreedte);

                Tekenbreedte = Bounds;
                Tekenbreedte.X += 16;
                Tekenbreedte.Width -= 16;
            }

            // respecteer optionele hint en/of afdwingen voldoende beeldruimte
            Hint = (DhKleurenUIManager.TekenHint) Math.Max((int) BepaaldHint, (int) Hint);

            switch (Hint)
            {
                case DhKleurenUIManager.TekenHint.Summier:
                    TekenSummier(Graph, Tekenbreedte, BackColour, ForeColour, TextFont, Selected, Disabled, Kleur);
                    break;
                case DhKleurenUIManager.TekenHint.Beknopt:
                    TekenBeknopt(Graph, Tekenbreedte, BackColour, ForeColour, TextFont, Selected, Disabled, Kleur);
                    break;
                case DhKleurenUIManager.TekenHint.Uitgebreid:
                    TekenUitgebreid(Graph, Tekenbreedte, BackColour, ForeColour, TextFont, Selected, Disabled, Kleur);
                    break;
            }

            if ( Focused )
                ControlPaint.DrawFocusRectangle(Graph, Bounds, ForeColour, Selected ? System.Drawing.SystemColors.Highlight : BackColour);

            // Returns the layout actually used, which can be more compact than the hint that was
            // asked for.
            return Hint;
        }
        #endregion Afhandelen vertegenwoordiging
        #region Behulpzaam tekenen in cel bij aggregeren van rij(en) en kolom(men) (aangeroepen door DhNavTabel)
        // Alleen weergave van kleurvlak
        private static void TekenSummier(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, bool Selected, bool Disabled, DhKleur Kleur)
        {

            Rectangle KleurBounds = Bounds;
            // The one-pixel inset keeps the swatch frame clear of the cell edges and the focus
            // rectangle.
            KleurBounds.Inflate(-1, -1);
            TekenKleurvlak(Graph, KleurBounds, Disabled ? ControlPaint.LightLight(ForeColour) : ForeColour, Kleur);
        }   // TekenSummier()

        // Kleur naast kleurvlak
        private static void TekenBeknopt(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, bool Selected, bool Disabled, DhKleur Kleur)
        {
            // As in the layout choice, the swatch is twice the height and the name gets the rest.
            // In a 100 by 20 area, the text gets 60 and the swatch 40, on the right.
            int KleurBreedte = Bounds.Height * 2;  // wat wel wordt ingevuld
            Rectangle KleurRect = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width - KleurBreedte, Bounds.Height);   // wat zo mogelijk de kleur moet toelichten
            Rectangle VlakRect = new Rectangle(Bounds.Left + KleurRect.Width, Bounds.Top, KleurBreedte, Bounds.Height);  // wat alleen de kleur toont

            // teken toelichting op restende breedte 'buiten' het canonistisch vlak van het kleurtje
            Rectangle TekstBounds = KleurRect;
            if (Kleur != null)
            {
                Color Letterkleur = Selected ? SystemColors.HighlightText : ForeColour ;

                // A disabled look takes precedence over the selection colour.
                Letterkleur = Disabled ? ControlPaint.LightLight(ForeColour) : Letterkleur;

                TextRenderer.DrawText(Graph, Kleur.Naam, TextFont, TekstBounds, Letterkleur, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }
            else
            {
                // With no colour, the placeholder text is always dimmed unless the row is
                // selected.
                Color Letterkleur = Selected ? SystemColors.HighlightText : ControlPaint.LightLight(ForeColour);

                TextRenderer.DrawText(Graph, cGeenKleurTekst, TextFont, TekstBounds, Letterkleur, TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }

            // Teken nu (rechts) het kleurvlak
            TekstBounds = VlakRect;
            TekstBounds.Inflate(-1, -1);
            TekenKleurvlak(Graph, TekstBounds, Disabled ? ControlPaint.LightLight(ForeColour) : ForeColour, Kleur);
        }   // TekenBeknopt()

        // Kleur boven gamma, naast kleurvlak
        private static void TekenUitgebreid(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, bool Selected, bool Disabled, DhKleur Kleur)
        {
            int KleurBreedte = Bounds.Height * 2;  // wat wel wordt ingevuld
            Rectangle KleurRect  = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width - KleurBreedte, Bounds.Height);
            Rectangle VlakRect  = new Rectangle(Bounds.Left + KleurRect.Width, Bounds.Top, KleurBreedte, Bounds.Height);

            // teken toelichting op restende breedte 'buiten' het canonistisch vlak van het kleurtje
            Rectangle TekstBounds = KleurRect;
            if (Kleur != null)
            {
                // The name and alias go in the top half and the range in the bottom half. With an
                // odd height such as 21, both lines are 10 high.
                TekstBounds.Height = TekstBounds.Height / 2;
                Color Letterkleur = Selected ? SystemColors.HighlightText : ForeColour ;
                Letterkleur = Disabled ? ControlPaint.LightLight(ForeColour) : Letterkleur;

                // The alias is shown in quotes after the name only when it is not the empty
                // string.
                string ToonDaarvanTekst = string.Format((Kleur.Alias != string.Empty) ? "{0}     \"{1}\"" : "{0}", Kleur.Naam  , Kleur.Alias);
                TextRenderer.DrawText(Graph, ToonDaarvanTekst, TextFont, TekstBounds, Letterkleur, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);

                TekstBounds.Y += TekstBounds.Height;
                // The range line is dimmed even when the name is not, unless the row is selected.
                Letterkleur = Selected ? SystemColors.HighlightText : ControlPaint.LightLight(ForeColour);
                TextRenderer.DrawText(Graph, Kleur.Gamma , TextFont, TekstBounds, Letterkleur, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }
            else
            {
                // Only the top half is used, so the placeholder sits where the name would be.
                TekstBounds.Height = TekstBounds.Height / 2;
                Color Letterkleur = Selected ? SystemColors.HighlightText : ControlPaint.LightLight(ForeColour);
                TextRenderer.DrawText(Graph, cGeenKleurTekst, TextFont, TekstBounds, Letterkleur, TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }

            // Teken nu (rechts) het kleurvlak
            TekstBounds = VlakRect;
            TekstBounds.Inflate(-1, -1);
            TekenKleurvlak(Graph, TekstBounds, Disabled ? ControlPaint.LightLight(ForeColour) : ForeColour, Kleur);
        }   // TekenUitgebreid()
        #endregion Behulpzaam tekenen in cel bij aggregeren van rij(en) en kolom(men) (aangeroepen door DhNavTabel)
        #region Behulpzaam tekenen in vak bij vertegenwoordiging, 
        // Verzorgt het tekenen van het 'vak' met de kleur erin uitgewerkt, de tekst eromheen is aan de orde bij
        // de aanroepende context.

        // Normale weergave van afbeeldbare kleuren, anders een icoontje
        internal static void TekenKleurvlak(Graphics Graph, Rectangle Bounds, Color Kaderkleur, DhKleur Vlakkleur)
        {
            // No colour, a colour that cannot be shown in RGB, and a drawable colour each get
            // their own rendering. All three get the frame afterwards.
            if (Vlakkleur == null)
            { TekenKleurvlakIcoon(Graph, Bounds, IcoonGeenKleur); }
            else if (Vlakkleur.IsAfbeeldbaar)
            {
                // IsAfbeeldbaar was checked just above, so the RGBA value can be converted to a
                // drawable Color here.
                Color KleurCAlpha = (Color)Vlakkleur.RGBA; // dit kan op deze manier omdat we IsAfbeeldbaar ervoor controleren
                // Only a fully opaque alpha may cover the whole swatch. Anything less uses the
                // split layout below.
                if (KleurCAlpha.A == TorleVel.Kleurruimten.KleurruimteRGB.Max)  // voor opaque kleuren kunnen we het hele tekenvlak vullen
                {
                    using (SolidBrush Vulkwast = new SolidBrush(KleurCAlpha))
                        Graph.FillRectangle(Vulkwast, Bounds);
                }
                else   // voor transparante kleuren moeten we met 2 traps tekenen
                {
                    // The left half shows the colour opaque, and the right half shows it over
                    // white and the eye icon, so the transparency stays visible. For a width of
                    // 21, the left part is 10 and the right part is 11.
                    int WitBreedte = Bounds.Width / 2;
                    Rectangle KleurRect = new Rectangle(Bounds.Location, Bounds.Size);
                    KleurRect.Width = WitBreedte;

                    // teken eerst kleurstaal zonder transparantie, dan wit, dan icoon met daarover de kleur met transparantie
                    using(SolidBrush Vulkwast = new SolidBrush(Color.FromArgb(TorleVel.Kleurruimten.KleurruimteRGB.Max, KleurCAlpha)))
                        Graph.FillRectangle(Vulkwast, KleurRect);

                    KleurRect.X = KleurRect.X + WitBreedte;
                    KleurRect.Width = (Bounds.Width - WitBreedte);
                    Graph.FillRectangle(System.Drawing.Brushes.White, KleurRect);

                    // The icon goes under the translucent fill, so the colour tints it and
                    // transparency reads clearly.
                    TekenKleurvlakIcoon(Graph, KleurRect, mIcoonOog);
                    
                    using(SolidBrush Vulkwast = new SolidBrush(KleurCAlpha))
                        Graph.FillRectangle(Vulkwast, KleurRect);
                }
            }
            else   // geval: out-of-gamut: teken icoontje
                TekenKleurvlakIcoon(Graph, Bounds, IcoonGeenRGB);

            // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the frame
            // inside Bounds.
            Bounds.Width -= 1;
            Bounds.Height -= 1;
            using (Pen Kader = new Pen(Kaderkleur)) Graph.DrawRectangle(Kader, Bounds);
        }   // TekenKleurvlak()

        private static void TekenKleurvlakIcoon(Graphics Graph, Rectangle Bounds, Bitmap Icoon)
        {
            // Vul eerst altijd het vlak met wit
            Graph.FillRectangle(System.Drawing.Brushes.White, Bounds);

            // Bepaal waar de uiterste linkerbovenhoek van het icoontje moet komen en stel daarmee dan de locatie van 'kanteel' in
            Rectangle Kanteel = new Rectangle(Bounds.Left + (Bounds.Width - Icoon.Width) / 2, Bounds.Top + (Bounds.Height - Icoon.Height) / 2, Icoon.Width, Icoon.Height);
            // When the icon is larger than the area, the centring offset turns negative.
            // Intersecting keeps the drawn part within Bounds.
            Kanteel.Intersect(Bounds);   // het icoon kan niet buiten de gegeven omsluiting staan, dus klip het icoon op Omsl

            // teken het icoon, en knip de icoonrand er indien nodig af
            Graph.DrawImageUnscaledAndClipped(Icoon, Kanteel);
        }
        #endregion Behulpzaam tekenen in vak bij vertegenwoordiging 
        #region Afbeeldingen opvragen
        // Biedt de icoontjes voor de bibliotheekniveaus aan.
        internal static Bitmap IcoonBibliotheek(NivoType Niveau)
        {
            // The level value plus 1 is the slot, so level values from -1 to 2 map to slots 0 to 3
            // of the four-entry cache. Each icon is loaded and made transparent only once, then
            // shared.
            if (mBiebIconen[(int)Niveau + 1] == null)
            {
                Bitmap Afb = null;
                switch ((int)Niveau + 1)
                {
                    case 0: Afb = DhKleurenUI.Properties.Resources.OnbepaaldBieb; break;
                    case 1: Afb = DhKleurenUI.Properties.Resources.SolsaRenBieb; break;
                    case 2: Afb = DhKleurenUI.Properties.Resources.BuroBieb; break;
                    case 3: Afb = DhKleurenUI.Properties.Resources.ProjectBieb; break;
                }
                // Magenta pixels in the resource act as the transparent colour. This runs only on
                // first load, before the bitmap is cached.
                Afb.MakeTransparent(Color.Magenta);
                mBiebIconen[(int)Niveau + 1] = Afb;
            }
            return mBiebIconen[(int)Niveau + 1];
        }
		#endregion Afbeeldingen opvragen

        private static Bitmap mIcoonOog = null;

        #region Behulpzaam bij Dialoog-tonen
        // Zorgt ervoor dat een dialoog die niet geheel binnen het werkgebied van zijn beeldscherm valt,
        // (met inachtneming van de marge) binnen dat werkgebied wordt geplaatst.
        internal static void ClampDesktopLocation(Form Dialoog)
        {
            ClampDesktopLocation(Dialoog, new Padding(0));
        }

        internal static void ClampDesktopLocation(Form Dialoog, Padding Marge)
        {
            // The screen is chosen by the dialog's top-left corner, not its centre.
            Rectangle WerkGebied  = Screen.FromPoint(Dialoog.Location).WorkingArea;
            Rectangle StatusDialg = Dialoog.Bounds;

            // A dialog already fully inside the working area is left where it is, even if it lies
            // within the margin.
            if ( !WerkGebied.Contains(StatusDialg) )
            {
                // Beperk de x- en y-componenten van de locatie van deze dialoog tot het beeldgebied
                int x = Math.Max(StatusDialg.Left, WerkGebied.Left + Marge.Left);
                // Min runs after Max, so when a dialog is wider than the area minus margins, the
                // right-edge limit decides the position.
                x = Math.Min(x, WerkGebied.Right - Marge.Right - StatusDialg.Width);

                int y = Math.Max(StatusDialg.Top, WerkGebied.Top + Marge.Top);
                y = Math.Min(y, WerkGebied.Bottom - Marge.Bottom - StatusDialg.Height);

                Dialoog.DesktopLocation = new Point(x, y);
            }
        }
        #endregion Behulpzaam bij Dialoog-tonen
    }   // DhKleurenUIManager
}   // DhKleurenUI
