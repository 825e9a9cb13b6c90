/*
 * Builds the appendix chapter with the energy-index scale and the disclaimer. A nine-column table
 * lists each class from A++ to G with its index range. The column of the class that GeefLabel
 * returns gets the colour from GeefLabelKleur, with the index printed below it. The letter cells
 * of the first three columns all read A, and the ++ and + marks are separate floating texts added
 * to the chapter. This chapter is the last one appended to mDoc.
 */
using AlbeNia;
using Regelgeving.Rapportage;
using System.Drawing;

namespace Regelgeving.EPA
{
    public partial class EnergieLabel
    {
        private void RenderIndex()
        {
            // Width value passed to each long text of this chapter.
            float breedte150 = 150;
            HoofdstukElement hoofdstuk = new HoofdstukElement();
            hoofdstuk.PaginaInstelling = new PaginaInstellingen(8, 8, 14, 0);

            #region opmaak

            // Seven rows by three columns: 5-wide margins in columns 0 and 2 and content in column
            // 1. Rows 0, 2, 4 and 6 hold the title, subtitle, class table and disclaimer.
            TabelElement tabel3 = new TabelElement(7, 3);

            tabel3.Kolommen[0].Breedte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel3.Kolommen[2].Breedte = new Eenheid(5, EenheidTypeEnum.Graden);

            tabel3.Rijen[0].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            tabel3.Rijen[1].Hoogte = new Eenheid(20, EenheidTypeEnum.Graden);
            tabel3.Rijen[2].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            tabel3.Rijen[3].Hoogte = new Eenheid(7, EenheidTypeEnum.Graden);
            tabel3.Rijen[5].Hoogte = new Eenheid(6, EenheidTypeEnum.Graden);

            // Lines above rows 1, 3 and 5 separate the title, the index section and the
            // disclaimer.
            tabel3.Rijen[1].Randen.Boven = Lijn.L7;
            tabel3.Rijen[3].Randen.Boven = Lijn.L8;
            tabel3.Rijen[5].Randen.Boven = Lijn.L9;


            tabel3.Cellen[0, 1].Inhoud = new TekstElement("BIJLAGE", Lettertype.V26);

            tabel3.Cellen[2, 1].Inhoud = new TekstElement("Energie-index", Lettertype.V27);

            TabelElement tabelA = new TabelElement(3, 1);
            tabelA.Rijen[1].Hoogte = new Eenheid(7, EenheidTypeEnum.Graden);
            tabelA.Cellen[0, 0].Inhoud = new TekstElement("Voor uw woning wordt een energie-index berekend. Deze bepaalt in welke labelklasse uw woning valt. De letter hieronder geeft de labelklasse van uw woning aan. Het getal geeft de energie-index van de woning aan. De energie-index wordt berekend op basis van de bouwkundige eigenschappen en gebouwgebonden installaties. De berekening gaat uit van een gemiddeld aantal bewoners en gemiddeld bewonersgedrag.", Lettertype.V28, HorizontaleUitlijningEnum.links, breedte150);

            // Four rows and nine columns, one per class, from A++ in column 0 to G in column 8.
            // Row 0 holds the letters and row 1 the grey range texts; rows 2 and 3 get the index
            // and its caption only in the matching column.
            TabelElement tabelB = new TabelElement(4, 9);
            tabelB.Rijen[0].Hoogte = new Eenheid(22, EenheidTypeEnum.Graden);
            tabelB.Rijen[1].Hoogte = new Eenheid(8, EenheidTypeEnum.Graden);
            tabelB.Rijen[2].Hoogte = new Eenheid(13, EenheidTypeEnum.Graden);
            tabelB.Rijen[3].Hoogte = new Eenheid(7, EenheidTypeEnum.Graden);
            tabelB.Rijen[1].AchtergrondKleur = Kleur.V3;

            LijnDef rand = new LijnDef(new Eenheid(0.5, EenheidTypeEnum.Punten), Color.Black);
            // Draws a grid around rows 0 and 1. Each cell gets a right border, column 0 also a
            // left one, row 0 top borders and row 1 bottom borders; rows 2 and 3 stay open.
            for (int rij = 0; rij < 2; rij++)
            {
                tabelB.Cellen[rij, 0].Stijl.Randen.Links = rand;
                for (int kol = 0; kol < tabelB.Kolommen.Count; kol++)
                {
                    tabelB.Cellen[rij, kol].Stijl.Randen.Rechts = rand;
                    if (rij == 0)
                        tabelB.Cellen[rij, kol].Stijl.Randen.Boven = rand;
                    else
                        tabelB.Cellen[rij, kol].Stijl.Randen.Onder = rand;
                }
            }


            tabelB.Cellen[0, 0].Inhoud = new TekstElement("A", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            // The range texts are fixed strings with decimal commas and are not derived from the
            // thresholds in GeefLabel, so a threshold change has to be copied here by hand.
            tabelB.Cellen[1, 0].Inhoud = new TekstElement("≤ 0,50", HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 1].Inhoud = new TekstElement("A", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 1].Inhoud = new TekstElement("0,51 - 0,70", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 2].Inhoud = new TekstElement("A", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 2].Inhoud = new TekstElement("0,71 - 1,05", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 3].Inhoud = new TekstElement("B", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 3].Inhoud = new TekstElement("1,06 - 1,30", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 4].Inhoud = new TekstElement("C", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 4].Inhoud = new TekstElement("1,31 - 1,60", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 5].Inhoud = new TekstElement("D", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 5].Inhoud = new TekstElement("1,61 - 2,00", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 6].Inhoud = new TekstElement("E", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 6].Inhoud = new TekstElement("2,01 - 2,40", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 7].Inhoud = new TekstElement("F", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 7].Inhoud = new TekstElement("2,41 - 2,90", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            tabelB.Cellen[0, 8].Inhoud = new TekstElement("G", Lettertype.V29, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[1, 8].Inhoud = new TekstElement("> 2,90", Lettertype.V29index, HorizontaleUitlijningEnum.midden);

            // Maps the class to its column. Every value GeefLabel can return is listed, so the
            // starting value 5 is always replaced; for example, index 0.8 gives A and column 2.
            int kolom = 5;
            string wlabel = GeefLabel(Gegevens.Resultaten.EnergieIndex);
            switch (wlabel)
            {
                case "A++": kolom = 0; break;
                case "A+": kolom = 1; break;
                case "A": kolom = 2; break;
                case "B": kolom = 3; break;
                case "C": kolom = 4; break;
                case "D": kolom = 5; break;
                case "E": kolom = 6; break;
                case "F": kolom = 7; break;
                case "G": kolom = 8; break;
            }

            // The colour comes from GeefLabelKleur, which has its own thresholds; for index 0.8 it
            // is the RGB triple 0, 144, 88.
            tabelB.Cellen[0, kolom].Stijl.AchtergrondKleur = GeefLabelKleur(Gegevens.Resultaten.EnergieIndex);
            // N2 follows the current culture: 0.8 prints as 0,80 under a Dutch culture, matching
            // the range texts, and as 0.80 under an English one.
            tabelB.Cellen[2, kolom].Inhoud = new TekstElement(Gegevens.Resultaten.EnergieIndex.ToString("N2"), Lettertype.V30, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[2, kolom].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;
            tabelB.Cellen[2, kolom].Stijl.Padding.Onder = new Eenheid(2, EenheidTypeEnum.Graden);

            tabelB.Cellen[3, kolom].Inhoud = new TekstElement("(energie-index)", Lettertype.V30index, HorizontaleUitlijningEnum.midden);
            tabelB.Cellen[3, kolom].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            tabelA.Cellen[2, 0].Inhoud = tabelB;
            tabel3.Cellen[4, 1].Inhoud = tabelA;

            // Disclaimer: a bold title and three paragraphs separated by 7-high empty elements,
            // each text with width 150.
            AnkerElement anker = new AnkerElement();
            anker.Elementen.Add(new TekstElement("Disclaimer", Lettertype.V31Titel, HorizontaleUitlijningEnum.links, breedte150));

            anker.Elementen.Add(new TekstElement("De maatregelen die genoemd worden op dit energielabel zijn maatregelen die op dit moment in de meeste gevallen kosteneffectief zijn of dit binnen de geldigheidsduur van het energielabel kunnen worden. Of de genoemde maatregelen daadwerkelijk verantwoord toegepast kunnen worden uit oogpunt van bijvoorbeeld binnenmilieu, comfort, technische mogelijkheden, gezondheid, kosteneffectiviteit en dergelijke is afhankelijk van de huidige specifieke eigenschappen van uw woning. U kunt hierover nader advies inwinnen door bijvoorbeeld een maatwerkadvies.", Lettertype.V31, HorizontaleUitlijningEnum.links, breedte150));

            anker.Elementen.Add(new LeegElement(new Eenheid(7, EenheidTypeEnum.Graden)));

            anker.Elementen.Add(new TekstElement("Het energielabel geeft inzicht in het gestandaardiseerd gebouwgebonden primaire energiegebruik en niet in het daadwerkelijke energiegebruik van de gebruikers van uw woning. Daarom komt het jaarlijks energiegebruik op het energielabel wellicht niet overeen met de informatie op de jaarlijkse energierekening van uw woning.", Lettertype.V31, HorizontaleUitlijningEnum.links, breedte150));

            anker.Elementen.Add(new LeegElement(new Eenheid(7, EenheidTypeEnum.Graden)));

            anker.Elementen.Add(new TekstElement("Alleen een volledig ingevuld energielabel is rechtsgeldig.", Lettertype.V31, HorizontaleUitlijningEnum.links, breedte150));

            tabel3.Cellen[6, 1].Inhoud = anker;

            hoofdstuk.Elementen.Add(tabel3);

            // overig
            AnkerElement overig = new AnkerElement();
            // These floated marks belong to the chapter, not to tabelB, so they keep their fixed
            // positions (18 and 39, both at 80) if the table layout changes.
            TekstElement afb = new TekstElement("++", Lettertype.V29super);

            overig.Elementen.Add(afb);
            overig.Float(new Eenheid(18, EenheidTypeEnum.Graden), new Eenheid(80, EenheidTypeEnum.Graden), 10);
            hoofdstuk.Elementen.Add(overig);

            // overig
            AnkerElement overig2 = new AnkerElement();
            TekstElement afb2 = new TekstElement("+", Lettertype.V29super);

            overig2.Elementen.Add(afb2);
            overig2.Float(new Eenheid(39, EenheidTypeEnum.Graden), new Eenheid(80, EenheidTypeEnum.Graden), 10);
            hoofdstuk.Elementen.Add(overig2);

            #endregion

            // Added after the label and advice chapters, so the appendix ends the document.
            mDoc.Elementen.Add(hoofdstuk);
        }
    }
}
