/*
 * Builds the advice chapter: a five-column grid with a heading, fixed explanatory text and one row
 * per entry in Gegevens.Verbeteringen. Each row shows the title and explanation of a measure on
 * the left and its name in a boxed picture on the right. When more than one listed measure has
 * Opmerking1 set, a note row follows the measures. Render appends this chapter after the label
 * chapter and before the index chapter.
 */
using AlbeNia;
using Regelgeving.Rapportage;
using System.Linq;

namespace Regelgeving.EPA
{
    public partial class EnergieLabel
    {
        private void RenderAdvies()
        {
            HoofdstukElement hoofdstuk = new HoofdstukElement();
            hoofdstuk.PaginaInstelling = new PaginaInstellingen(8, 8, 14, 0);

            #region opmaak

            // Columns 0 and 4 are margins, column 2 is a 7.5-wide gap, and column 3 is the 50-wide
            // grey column, as on the first page.
            TabelElement tabel2 = new TabelElement(5, 5);

            tabel2.Kolommen[0].Breedte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel2.Kolommen[2].Breedte = new Eenheid(7.5, EenheidTypeEnum.Graden); ;
            tabel2.Kolommen[3].Breedte = new Eenheid(50, EenheidTypeEnum.Graden);
            tabel2.Kolommen[4].Breedte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel2.Kolommen[3].AchtergrondKleur = Kleur.V3;

            tabel2.Rijen[0].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            tabel2.Rijen[1].Hoogte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel2.Rijen[3].Hoogte = new Eenheid(11, EenheidTypeEnum.Graden);

            tabel2.Rijen[1].Randen.Boven = Lijn.L4;

            tabel2.ZetHeader(0, 2);
            tabel2.Cellen[0, 1].Inhoud = new TekstElement("Advies voor uw woning", Lettertype.V18);
            tabel2.Cellen[0, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            TekstElement uitlegRechts = new TekstElement("");
            uitlegRechts.RegelAfstand = 150;
            uitlegRechts.Paragrafen.Add(new TekstParagraafElement("Een goed moment om energiebesparende maatregelen te treffen is tijdens het plegen van (groot)onderhoud of een verbouwing. De kosten van de energiebesparende maatregelen kunnen dan lager zijn. U kunt een advies op maat aanvragen, speciaal op uw huishouden afgestemd (maatwerkadvies). De adviseur zet op een rij waar u energie kunt besparen, hoeveel u daarvoor moet investeren en op welke termijn u de investering kunt terugverdienen. Meer informatie over het energielabel en het maatwerkadvies kunt u vinden op ", Lettertype.V19));
            uitlegRechts.Paragrafen.Add(new TekstParagraafElement("www.vrom.nl/energielabel", Lettertype.V19link));

            tabel2.Cellen[2, 1].Inhoud = uitlegRechts;
            tabel2.Cellen[2, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            tabel2.Cellen[4, 1].Inhoud = new TekstElement("De volgende verbetermaatregelen zijn voor uw woning van belang:", Lettertype.V20);
            tabel2.Cellen[4, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            #endregion
            // Rows 0 to 4 hold the heading and the fixed texts, so measure rows start at index 5.
            int aantalRegels = 5;

            // Measure n goes into row 5 + n; with the four sample measures from Test, that is rows
            // 5 to 8.
            for (int regel = 0; regel < Gegevens.Verbeteringen.Count; regel++)
            {
                Maatregel verb = Gegevens.Verbeteringen[regel];

                TabelElement tabelRegel = new TabelElement(2, 1);

                tabelRegel.Rijen[0].Hoogte = new Eenheid(12, EenheidTypeEnum.Graden);

                tabelRegel.Cellen[0, 0].Inhoud = new TekstElement(verb.Titel, Lettertype.V21eerste);
                tabelRegel.Cellen[0, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;
                tabelRegel.Cellen[0, 0].Stijl.Padding.Onder = new Eenheid(2, EenheidTypeEnum.Graden);

                tabelRegel.Cellen[1, 0].Inhoud = new TekstElement(verb.Uitleg, Lettertype.V21, HorizontaleUitlijningEnum.links, 150);

                tabel2.Cellen[aantalRegels + regel, 1].Inhoud = tabelRegel;

                AnkerElement ruimteVoorKaders = new AnkerElement();


                // A 3-by-3 frame whose centre cell holds the name. The 4-wide outer columns and
                // the 4-high top row form a margin around it.
                TabelElement kaders = new TabelElement(3, 3);

                kaders.Kolommen[0].Breedte = new Eenheid(4, EenheidTypeEnum.Graden);
                kaders.Kolommen[2].Breedte = new Eenheid(4, EenheidTypeEnum.Graden);

                kaders.Rijen[0].Hoogte = new Eenheid(4, EenheidTypeEnum.Graden);
                kaders.Rijen[1].Hoogte = new Eenheid(8, EenheidTypeEnum.Graden);

                AfbeeldingElement blokje = new AfbeeldingElement(Regelgeving.Rapportage.Properties.Resources.maatregelenblokje_D_A);
                blokje.Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middenvoor, AfbeeldingUitlijningVerticaalEnum.Bovenkant);
                blokje.Breedte = new Eenheid(46, EenheidTypeEnum.Graden);
                blokje.Hoogte = new Eenheid(7, EenheidTypeEnum.Graden);
                kaders.Cellen[1, 1].AchtergrondAfbeelding = blokje;

                // The name is drawn in Kleur.V22, white, over the background picture blokje.
                kaders.Cellen[1, 1].Inhoud = new TekstElement(verb.Naam, Lettertype.V22, HorizontaleUitlijningEnum.midden) { Kleur = Kleur.V22 };
                kaders.Cellen[1, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.midden;
                kaders.Cellen[1, 1].Stijl.Padding.Onder = new Eenheid(0.5, EenheidTypeEnum.Graden);
                ruimteVoorKaders.Elementen.Add(kaders);

                // The boxed name sits in the grey column of the same row as its explanation.
                tabel2.Cellen[aantalRegels + regel, 3].Inhoud = ruimteVoorKaders;
            }

            // The first free row after the measures, for example 9 when there are four.
            int nieuweRegels = aantalRegels + Gegevens.Verbeteringen.Count;
            // Only two or more flagged measures add the note; a single flagged measure does not.
            // The flagged measures in Maatregelen are HR107Ketel, HR107CombiKetel and Warmtepomp.
            if (Gegevens.Verbeteringen.Where(c => c.Opmerking1).ToList().Count > 1)
            {
                TabelElement tabelRegel = new TabelElement(3, 1);

                tabelRegel.Rijen[0].Hoogte = new Eenheid(8, EenheidTypeEnum.Graden);
                // A thin 0.3-point line (L6) under the top row separates the note from the
                // measures.
                tabelRegel.Rijen[0].Randen.Onder = Lijn.L6;
                tabelRegel.Rijen[1].Hoogte = new Eenheid(2, EenheidTypeEnum.Graden);

                tabelRegel.Cellen[2, 0].Inhoud = new TekstElement("De energiebeparende maatregelen 'HR-107 ketel', 'HR-107 combiketel' en 'warmtepomp voor verwarming' kunnen gelijktijdig op het certificaat verschijnen, slechts één van de maatregelen is zinvol om uit te voeren. U kunt hieruit dus een keuze maken.", Lettertype.V25, 150);

                tabel2.Cellen[nieuweRegels, 1].Inhoud = tabelRegel;
                // The note takes one row, so the next free row moves down by one, from 9 to 10 in
                // the sample.
                nieuweRegels++;
            }

            // Puts an empty element in every column of the row after the last filled one.
            for (int kolom = 0; kolom < tabel2.Kolommen.Count; kolom++)
                tabel2.Cellen[nieuweRegels, kolom].Inhoud = new LeegElement();


            hoofdstuk.Elementen.Add(tabel2);

            mDoc.Elementen.Add(hoofdstuk);
        }
    }
}
