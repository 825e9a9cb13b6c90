/*
 * Holds the drawing settings for the front view of a frame; the distance, text and dimension
 * settings come from the DhKozijnLayoutSnede base. Default builds a fresh set on each read:
 * left-aligned mark text on layer 109.3 and one dimension placement on layer 109.6. Copy goes
 * through the private constructor, which leaves all copying to the base class.
 */
namespace TelroRix
{
    /// <summary>
    /// Class met alleen eigenschappen ivm het tekenen van het aanzicht (oude kozijn menu).
    /// </summary>
    public class DhKozijnLayoutAanzicht : DhKozijnLayoutSnede
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnLayoutAanzicht";
        private const int mKlasseVersie = 1;

        public DhKozijnLayoutAanzicht()
        {
        }

        private DhKozijnLayoutAanzicht(DhKozijnLayoutAanzicht bron)
            : base(bron)
        {
        }

        public static DhKozijnLayoutAanzicht Default
        {
            get
            {
                DhKozijnLayoutAanzicht aanzicht = new DhKozijnLayoutAanzicht();
                // The view is drawn with no distance, unlike the plan and cross-section, which
                // take theirs from the user settings.
                aanzicht.Afstand = 0;

                aanzicht.Tekst = new DhKozijnLayoutTekst();
                aanzicht.Tekst.Achtervoegsel = string.Empty;
                aanzicht.Tekst.Uitlijning = DhGeometrie.DhGeHorizontaleUitlijning.Links;
                aanzicht.Tekst.Voorvoegsel = string.Empty;
                
                DhKozijnLayoutLocatieWeergave weergaveTekst = new DhKozijnLayoutLocatieWeergave();
                weergaveTekst.Laag = new DhGeometrie.DhGeLaag("109.3");
                weergaveTekst.SchaalSet = DhKozijnGeometrieHelper.MaakSchaalSet(3, 6);
                weergaveTekst.OffsetX = 0;
                // DhKozijnSnedeAanzicht.VoegMerktekstToe places the mark at (OffsetX, -OffsetY),
                // so these values put it at (0, -250).
                weergaveTekst.OffsetY = 250;
                weergaveTekst.Lettertype = DhKozijnLayoutMaatTekst.DefaultFontTekst;
                aanzicht.Tekst.LocatieWeergaven.Add(weergaveTekst);

                aanzicht.Maatvoering = new DhKozijnLayoutMaatTekst();

                DhKozijnLayoutLocatieWeergave weergaveMaat = new DhKozijnLayoutLocatieWeergave();
                weergaveMaat.Laag = new DhGeometrie.DhGeLaag("109.6");
                weergaveMaat.SchaalSet = DhKozijnGeometrieHelper.MaakSchaalSet(2, 5);
                // OffsetEerste and OffsetVolgende share storage with OffsetX and OffsetY. With
                // both at 250, the first horizontal detail dimension line ends up 500 out, because
                // that first offset is doubled, and each following line lies 250 further.
                weergaveMaat.OffsetEerste = 250;
                weergaveMaat.OffsetVolgende = 250;
                weergaveMaat.Lettertype = DhKozijnLayoutMaatTekst.DefaultFontMaat;
                aanzicht.Maatvoering.LocatieWeergaven.Add(weergaveMaat);

                return aanzicht;
            }
        }

        public DhKozijnLayoutAanzicht Copy()
        {
            return new DhKozijnLayoutAanzicht(this);
        }
        internal void XmlRead(System.Xml.XmlNode ParentNode)
        {
        }
        internal void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // Writes only an element named after the class with its version; no setting values are
            // stored.
            System.Xml.XmlElement lNode = LorsaLin.DhXml.XmlCreateElement(ParentNode, DhKozijnLayoutAanzicht.mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(lNode, DhKozijnLayoutAanzicht.mKlasseVersie);
        }
    }
}
