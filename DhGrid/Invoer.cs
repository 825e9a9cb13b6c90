/*
 * Lists the kinds of content a grid cell can hold, and whether selection works on single cells,
 * whole rows or whole columns.
 */
namespace DhGrid {
    public enum CelSoorten {
        Onbepaald = -4,
        Buiten = -2,
        Leeg = -1,
        Titel = 0,
        Tekst = 1,
        Bestandsnaam = 4,
        TekstLijst = 5,
        Vink = 6,
        TriVink = 7,
        Kleur = 8,
        Afbeelding = 9,
        Datum = 10,
        Variabel = 11
    }

    public enum SelectieModi {
        Cel = 1,
        Rij = 2,
        Kolom = 3
    }
}
