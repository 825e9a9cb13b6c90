/*
 * Supplies the drawing settings for the cross-section of a frame, with the distance, text and
 * dimension settings kept in the DhKozijnLayoutSnede base. Default reads the distance from the
 * current session's user settings and fills in right-aligned text on layer 117.3 and one dimension
 * placement on layer 119.6. Copy delegates all copying to the base class.
 */
using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnLayoutDoorsnede : DhKozijnLayoutSnede
    {
        public DhKozijnLayoutDoorsnede()
        {
        }

        private DhKozijnLayoutDoorsnede(DhKozijnLayoutDoorsnede bron)
            : base(bron)
        {
        }

        public static DhKozijnLayoutDoorsnede Default
        {
            get
            {
                DhKozijnLayoutDoorsnede doorsnede = new DhKozijnLayoutDoorsnede();
                // Needs a current session; each read of Default takes the setting as it stands at
                // that moment.
                doorsnede.Afstand = (double)DhKozijnSessieFactory.Huidig().GebruikerInstellingen.AfstandDoorsnede;

                doorsnede.Tekst = new DhKozijnLayoutTekst();
                doorsnede.Tekst.Voorvoegsel = string.Empty;
                doorsnede.Tekst.Achtervoegsel = string.Empty;
                doorsnede.Tekst.Uitlijning = DhGeHorizontaleUitlijning.Rechts;
                
                DhKozijnLayoutLocatieWeergave weergaveTekst = new DhKozijnLayoutLocatieWeergave();
                weergaveTekst.Laag = new DhGeometrie.DhGeLaag("117.3");
                weergaveTekst.SchaalSet = DhKozijnGeometrieHelper.MaakSchaalSet(3, 6);
                // The text is shifted 100 across, where the view and the plan use 0.
                weergaveTekst.OffsetX = 100;
                weergaveTekst.OffsetY = 250;
                weergaveTekst.Lettertype = DhKozijnLayoutMaatTekst.DefaultFontTekst;
                doorsnede.Tekst.LocatieWeergaven.Add(weergaveTekst);
                
                doorsnede.Maatvoering = new DhKozijnLayoutMaatTekst();

                DhKozijnLayoutLocatieWeergave weergaveMaat = new DhKozijnLayoutLocatieWeergave();
                weergaveMaat.Laag = new DhGeometrie.DhGeLaag("119.6");
                weergaveMaat.SchaalSet = DhKozijnGeometrieHelper.MaakSchaalSet(2, 5);
                weergaveMaat.OffsetEerste = 250;
                weergaveMaat.OffsetVolgende = 250;
                weergaveMaat.Lettertype = DhKozijnLayoutMaatTekst.DefaultFontMaat;
                doorsnede.Maatvoering.LocatieWeergaven.Add(weergaveMaat);

                return doorsnede;
            }
        }

        public DhKozijnLayoutDoorsnede Copy()
        {
            return new DhKozijnLayoutDoorsnede(this);
        }
    }
}
