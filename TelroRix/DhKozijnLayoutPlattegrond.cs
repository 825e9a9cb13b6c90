/*
 * Supplies the drawing settings for the plan of a frame; the distance, text and dimension settings
 * live in the DhKozijnLayoutSnede base. Default takes the distance from the current session's user
 * settings, left-aligns the text on layer 117.3 and adds one dimension placement on layer 119.6.
 * Copy leaves all copying to the base class.
 */
using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnLayoutPlattegrond : DhKozijnLayoutSnede
    {
        public DhKozijnLayoutPlattegrond()
        {
        }

        private DhKozijnLayoutPlattegrond(DhKozijnLayoutPlattegrond bron)
            : base(bron)
        {
        }

        public static DhKozijnLayoutPlattegrond Default
        {
            get
            {
                DhKozijnLayoutPlattegrond plattegrond = new DhKozijnLayoutPlattegrond();
                // Requires a current session whenever Default is read.
                plattegrond.Afstand = (double)DhKozijnSessieFactory.Huidig().GebruikerInstellingen.AfstandPlattegrond;

                plattegrond.Tekst = new DhKozijnLayoutTekst();
                plattegrond.Tekst.Voorvoegsel = string.Empty;
                plattegrond.Tekst.Achtervoegsel = string.Empty;
                plattegrond.Tekst.Uitlijning = DhGeHorizontaleUitlijning.Links;
                
                DhKozijnLayoutLocatieWeergave weergaveTekst = new DhKozijnLayoutLocatieWeergave();
                weergaveTekst.Laag = new DhGeometrie.DhGeLaag("117.3");
                weergaveTekst.SchaalSet = DhKozijnGeometrieHelper.MaakSchaalSet(3, 6);
                weergaveTekst.OffsetX = 0;
                weergaveTekst.OffsetY = 250;
                weergaveTekst.Lettertype = DhKozijnLayoutMaatTekst.DefaultFontTekst;
                plattegrond.Tekst.LocatieWeergaven.Add(weergaveTekst);

                plattegrond.Maatvoering = new DhKozijnLayoutMaatTekst();

                DhKozijnLayoutLocatieWeergave weergaveMaat = new DhKozijnLayoutLocatieWeergave();
                weergaveMaat.Laag = new DhGeometrie.DhGeLaag("119.6");
                weergaveMaat.SchaalSet = DhKozijnGeometrieHelper.MaakSchaalSet(2, 5);
                // The first dimension line sits 500 out, twice the 250 used by the view and the
                // cross-section, while the following lines keep 250 between them.
                weergaveMaat.OffsetEerste = 500;
                weergaveMaat.OffsetVolgende = 250;
                weergaveMaat.Lettertype = DhKozijnLayoutMaatTekst.DefaultFontMaat;
                plattegrond.Maatvoering.LocatieWeergaven.Add(weergaveMaat);

                return plattegrond;
            }
        }

        public DhKozijnLayoutPlattegrond Copy()
        {
            return new DhKozijnLayoutPlattegrond(this);
        }
    }
}
