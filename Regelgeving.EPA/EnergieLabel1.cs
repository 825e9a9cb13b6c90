/*
 * Builds the first page of the report as one chapter: a main grid of 7 rows and 4 columns whose
 * cells hold nested tables. Those tables show the label picture and letter, the dwelling and
 * adviser details, the address block and the standard energy use. Every value comes from Gegevens,
 * and the class letter comes from GeefLabel, so a threshold change shows here too. The street text
 * is measured with mDoc.Opmeten, which is why Render creates mDoc before calling this method. The
 * house picture and the signature are added after the grid as floating anchors, and the finished
 * chapter is appended to mDoc last.
 */
using AlbeNia;
using Regelgeving.Rapportage;

namespace Regelgeving.EPA
{
    public partial class EnergieLabel
    {
        private void RenderLabel()
        {
            HoofdstukElement hoofdstuk = new HoofdstukElement();
            // Chapter page settings; RenderAdvies and RenderIndex use the same values.
            hoofdstuk.PaginaInstelling = new PaginaInstellingen(8, 8, 14, 0);

            #region Opmaak tekening top 3-kolommen

            // TabelElement takes rows, then columns, and Cellen is indexed [row, column]. Columns
            // 0 and 3 are 5-wide margins, column 2 is the 50-wide grey side column, and column 1
            // gets no explicit width.
            TabelElement tabel30 = new TabelElement(7, 4);
            tabel30.Kolommen[0].Breedte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel30.Kolommen[2].Breedte = new Eenheid(50, EenheidTypeEnum.Graden);
            tabel30.Kolommen[3].Breedte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel30.Kolommen[2].AchtergrondKleur = Kleur.V3;

            // Hoogte van de rijen
            tabel30.Rijen[0].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            // Rows 1, 3 and 5 hold the three content blocks. Rows 0, 2 and 4 are 10-high heading
            // rows above them.
            tabel30.Rijen[1].Hoogte = new Eenheid(92, EenheidTypeEnum.Graden);
            tabel30.Rijen[2].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            tabel30.Rijen[3].Hoogte = new Eenheid(92, EenheidTypeEnum.Graden);
            tabel30.Rijen[4].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            tabel30.Rijen[5].Hoogte = new Eenheid(57, EenheidTypeEnum.Graden);

            // Kolom 0, Eerste blok - Energielabel woning
            tabel30.Rijen[1].Randen.Boven = Lijn.L1;
            // L1, L2 and L3 are all 1.5-point black lines, one above each content block.
            tabel30.Rijen[3].Randen.Boven = Lijn.L2;
            tabel30.Rijen[5].Randen.Boven = Lijn.L3;
            // Page title in the heading row of the first block.
            tabel30.Cellen[0, 1].Inhoud = new TekstElement("Energielabel woning", Lettertype.V1);
            tabel30.Cellen[0, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            // Kolom 2, Tweede blok - Energielabel woning
            tabel30.Cellen[2, 1].Inhoud = new TekstElement("Uw woning", Lettertype.V8);
            tabel30.Cellen[2, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            // Heading of the third block, whose figures come from tabel35 and tabel36.
            tabel30.Cellen[4, 1].Inhoud = new TekstElement("Standaard energiegebruik voor uw woning", Lettertype.V14);
            tabel30.Cellen[4, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            #endregion

            #region Opmaak tekening werkelijke label waarde

            // Kolom 4, Kolom 2, Tweede 'stap' - Energielabel woning

            TabelElement tabel31 = new TabelElement(4, 2);

            // Column 0 holds the texts and the label picture; column 1 is kept as a 7.5-wide empty
            // strip.
            tabel31.Kolommen[1].Breedte = new Eenheid(7.5, EenheidTypeEnum.Graden);

            tabel31.Rijen[0].Hoogte = new Eenheid(2, EenheidTypeEnum.Graden);
            tabel31.Rijen[1].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            tabel31.Rijen[2].Hoogte = new Eenheid(4, EenheidTypeEnum.Graden);
            // Row 3 is 72 high to hold the 71-high label picture, which RapportResources chooses
            // from the energy index.
            tabel31.Rijen[3].Hoogte = new Eenheid(72, EenheidTypeEnum.Graden);

            // Regeling energieprestatie....
            tabel31.Cellen[1, 0].Inhoud = new TekstElement("Afgegeven conform de Regeling energieprestatie gebouwen.", Lettertype.V2);
            tabel31.Cellen[1, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            // Veel besparingsmogelijkheden
            tabel31.Cellen[2, 0].Inhoud = new TekstElement("Veel besparingsmogelijkheden", Lettertype.V4);
            tabel31.Cellen[2, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            // Label-afbeelding
            tabel31.Cellen[3, 0].Inhoud = new AfbeeldingElement(RapportResources.GeefLabelAfbeeldingEPA(Gegevens.Resultaten.EnergieIndex))
            {
                Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Rechts, AfbeeldingUitlijningVerticaalEnum.Midden),
                Hoogte = new Eenheid(71, EenheidTypeEnum.Graden),                
            };

            // Weinig besparingsmogelijkheden
            tabel31.Cellen[4, 0].Inhoud = new TekstElement("Weinig besparingsmogelijkheden", Lettertype.V7, HorizontaleUitlijningEnum.rechts);
            // Bottom alignment keeps this text at the foot of its cell, below the label picture.
            tabel31.Cellen[4, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;
            // The finished label table goes into the first content block at row 1, column 1.
            tabel30.Cellen[1, 1].Inhoud = tabel31;

            #endregion

            #region Opmaak tekening werkelijke label waarde

            // Kolom 4, Kolom h, Tweede 'stap' - Energielabel woning
            TabelElement tabel32 = new TabelElement(3, 1);


            // Row 0 shows the class letter bottom-aligned in a 50-high row, for example A for
            // index 0.8. Row 1 refers the reader to the appendix that RenderIndex builds.
            tabel32.Rijen[0].Hoogte = new Eenheid(50, EenheidTypeEnum.Graden);
            tabel32.Rijen[1].Hoogte = new Eenheid(5, EenheidTypeEnum.Graden);

            tabel32.Cellen[0, 0].Inhoud = new TekstElement(GeefLabel(Gegevens.Resultaten.EnergieIndex), Lettertype.V6, HorizontaleUitlijningEnum.midden);
            tabel32.Cellen[0, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;

            // Both texts of this table are centred horizontally and bottom-aligned.
            tabel32.Cellen[1, 0].Inhoud = new TekstElement("(zie toelichting in bijlage)", Lettertype.V6toelichting, HorizontaleUitlijningEnum.midden);
            tabel32.Cellen[1, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;

            // Placed in the grey column beside the label picture.
            tabel30.Cellen[1, 2].Inhoud = tabel32;
            #endregion

            #region Opmaak tekening werkelijke label waarde

            // Kolom 4, Kolom h, Tweede 'stap' - Energielabel woning
            TabelElement tabel33 = new TabelElement(6, 1);

            // Row 3 is 42 high for the details grid tabel38. Row 5, below it, gets tabel34 about a
            // representative building.
            tabel33.Rijen[0].Hoogte = new Eenheid(2, EenheidTypeEnum.Graden);
            tabel33.Rijen[1].Hoogte = new Eenheid(8, EenheidTypeEnum.Graden);
            tabel33.Rijen[2].Hoogte = new Eenheid(12, EenheidTypeEnum.Graden);
            tabel33.Rijen[3].Hoogte = new Eenheid(42, EenheidTypeEnum.Graden);
            tabel33.Rijen[4].Hoogte = new Eenheid(3, EenheidTypeEnum.Graden);

            tabel33.Cellen[1, 0].Inhoud = new TekstElement("Labelklasse maakt vergelijking met woning(en) van het volgende type mogelijk.", Lettertype.V2);
            tabel33.Cellen[1, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            // Woningtype is printed as given; it is a free string and is not derived from the type
            // passed to GeefWoningAfbeelding.
            tabel33.Cellen[2, 0].Inhoud = new TekstElement(Gegevens.Opname.Woningtype, Lettertype.V10Invul);
            tabel33.Cellen[2, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;


            // Kolom 4, Kolom h, Tweede 'stap' - Energielabel woning
            TabelElement tabel38 = new TabelElement(9, 6);

            // Every row except the last gets height 5, because the loop stops at Count - 1.
            for (int regel = 0; regel < tabel38.Rijen.Count - 1; regel++)
                tabel38.Rijen[regel].Hoogte = new Eenheid(5, EenheidTypeEnum.Graden);
            // Each item is a heading row with its value in the row below it. Left items use column
            // 0 and right items column 2; columns 1 and 3 separate them, and column 4 holds the
            // adviser logo.
            tabel38.Kolommen[0].Breedte = new Eenheid(40, EenheidTypeEnum.Graden);
            tabel38.Kolommen[1].Breedte = new Eenheid(10, EenheidTypeEnum.Graden);
            tabel38.Kolommen[2].Breedte = new Eenheid(40, EenheidTypeEnum.Graden);
            tabel38.Kolommen[3].Breedte = new Eenheid(6, EenheidTypeEnum.Graden);
            tabel38.Kolommen[4].Breedte = new Eenheid(26, EenheidTypeEnum.Graden);

            // One shared left indent for the heading cells; the value cells below them get none.
            Eenheid ruimteVanLinks = new Eenheid(2, EenheidTypeEnum.Graden);

            tabel38.Cellen[0, 0].Inhoud = new TekstElement("Gebruiksoppervlak", Lettertype.V10Kop);
            tabel38.Cellen[0, 0].Stijl.Padding.Links = ruimteVanLinks;
            tabel38.Cellen[0, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            tabel38.Cellen[1, 0].Inhoud = new TekstElement(Gegevens.Opname.Gebruiksoppervlak, Lettertype.V10Invul);
            tabel38.Cellen[1, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            tabel38.Cellen[0, 2].Inhoud = new TekstElement("Adviesbedrijf", Lettertype.V10Kop);
            tabel38.Cellen[0, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel38.Cellen[0, 2].Stijl.Padding.Links = ruimteVanLinks;

            // Filled from Adviseur, which the constructor sets to SelreTo. An empty
            // AdviseurGegevens prints nothing here.
            tabel38.Cellen[1, 2].Inhoud = new TekstElement(Gegevens.Adviseur.Adviesbedrijf, Lettertype.V10Invul);
            tabel38.Cellen[1, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            // The company name spans columns 2 to 4. The span is set first, and then the two cells
            // it covers in row 1 are removed.
            tabel38.Cellen[1, 2].ColSpan = 3;

            // Removing (1, 3) and (1, 4) leaves only the spanning cell in that part of row 1.
            tabel38.Cellen.RemoveAt(1, 3);
            tabel38.Cellen.RemoveAt(1, 4);




            tabel38.Cellen[2, 0].Inhoud = new TekstElement("Opnamedatum", Lettertype.V10Kop);
            tabel38.Cellen[2, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel38.Cellen[2, 0].Stijl.Padding.Links = ruimteVanLinks;

            // Formatted with the current culture as day, full month name and four-digit year.
            tabel38.Cellen[3, 0].Inhoud = new TekstElement(Gegevens.Opname.OpnameDatum.ToString("d MMMM yyyy"), Lettertype.V10Invul);
            tabel38.Cellen[3, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            tabel38.Cellen[2, 2].Inhoud = new TekstElement("Inschrijfnummer", Lettertype.V10Kop);
            tabel38.Cellen[2, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel38.Cellen[2, 2].Stijl.Padding.Links = ruimteVanLinks;

            tabel38.Cellen[3, 2].Inhoud = new TekstElement(Gegevens.Adviseur.Inschrijfnummer, Lettertype.V10Invul);
            tabel38.Cellen[3, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;



            tabel38.Cellen[4, 0].Inhoud = new TekstElement("Energielabel geldig tot", Lettertype.V10Kop);
            tabel38.Cellen[4, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel38.Cellen[4, 0].Stijl.Padding.Links = ruimteVanLinks;

            tabel38.Cellen[5, 0].Inhoud = new TekstElement(Gegevens.Opname.GeldigTot.ToString("d MMMM yyyy"), Lettertype.V10Invul);
            tabel38.Cellen[5, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            tabel38.Cellen[4, 2].Inhoud = new TekstElement("Handtekening", Lettertype.V10Kop);
            tabel38.Cellen[4, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel38.Cellen[4, 2].Stijl.Padding.Links = ruimteVanLinks;
            // The signature heading spans rows 4 to 6 of column 2, so cells (5, 2) and (6, 2) are
            // removed below. The signature image itself is floated onto the page at the end of
            // this method.
            tabel38.Cellen[4, 2].RowSpan = 3;


            tabel38.Cellen.RemoveAt(5, 2);
            tabel38.Cellen.RemoveAt(6, 2);




            // Afmeldnummer heading and value take rows 6 and 7 of column 0, beside the signature
            // span.
            tabel38.Cellen[6, 0].Inhoud = new TekstElement("Afmeldnummer", Lettertype.V10Kop);
            tabel38.Cellen[6, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel38.Cellen[6, 0].Stijl.Padding.Links = ruimteVanLinks;

            tabel38.Cellen[7, 0].Inhoud = new TekstElement(Gegevens.Opname.Afmeldnummer, Lettertype.V10Invul);
            tabel38.Cellen[7, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            // verkleind
            tabel38.Cellen[2, 4].RowSpan = 6;
            // The logo cell at (2, 4) spans six rows; this loop removes the column-4 cells of rows
            // 3 through 8.
            for (int rij = 3; rij < 9; rij++)
                tabel38.Cellen.RemoveAt(rij, 4);

            // Without a logo, the spanning cell stays empty; adviser data assigned as null through
            // Adviseur ends up here.
            if (Gegevens.Adviseur.Logo != null)
            {
                // The anchor and the image both get a size of 20 by 20, and the cell centres the
                // anchor both ways.
                AnkerElement logo = new AnkerElement();
                logo.Breedte = new Eenheid(20, EenheidTypeEnum.Graden);
                logo.Hoogte = new Eenheid(20, EenheidTypeEnum.Graden);
                AfbeeldingElement logoAfbeelding = new AfbeeldingElement(Gegevens.Adviseur.Logo);
                logoAfbeelding.Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middenvoor, AfbeeldingUitlijningVerticaalEnum.Bovenkant);
                logoAfbeelding.Breedte = logo.Breedte;
                logoAfbeelding.Hoogte = logo.Hoogte;
                logo.Elementen.Add(logoAfbeelding);



                tabel38.Cellen[2, 4].Inhoud = logo;
                tabel38.Cellen[2, 4].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.midden;
                tabel38.Cellen[2, 4].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.midden;
            }

            // The details grid fills the 42-high row 3 of tabel33.
            tabel33.Cellen[3, 0].Inhoud = tabel38;

            // Address block for the grey column. Row 0 is a 17-high top space, rows 1–8 alternate
            // heading and value, row 9 is a spacer, and row 10 holds the LogoEPBD picture.
            TabelElement tabel37 = new TabelElement(12, 1);

            tabel37.Rijen[0].Hoogte = new Eenheid(17, EenheidTypeEnum.Graden);
            for (int regel = 1; regel < 9; regel++)
                tabel37.Rijen[regel].Hoogte = new Eenheid(5, EenheidTypeEnum.Graden);

            // One Padding object with a left indent of 5 is assigned to every heading and value
            // cell of this block.
            Padding deFormaatlinks = new Padding() { Links = new Eenheid(5, EenheidTypeEnum.Graden) };

            tabel37.Cellen[1, 0].Inhoud = new TekstElement("Straat", Lettertype.V11Kop);
            tabel37.Cellen[1, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[1, 0].Stijl.Padding = deFormaatlinks;

            // Trims the street from its end, one character per pass, until Opmeten reports a width
            // of at most 40. No ellipsis is added, and a street that already fits is printed
            // unchanged.
            string straat = Gegevens.Opname.Straat;
            var breedte = mDoc.Opmeten(straat, Lettertype.V11Invul);
            while (breedte.Waarde > 40)
            {
                straat = straat.Substring(0, straat.Length - 1);
                breedte = mDoc.Opmeten(straat, Lettertype.V11Invul);
            }

            tabel37.Cellen[2, 0].Inhoud = new TekstElement(straat, Lettertype.V11Invul);
            tabel37.Cellen[2, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[2, 0].Stijl.Padding = deFormaatlinks;


            tabel37.Cellen[3, 0].Inhoud = new TekstElement("Nummer/toevoeging", Lettertype.V11Kop);
            tabel37.Cellen[3, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[3, 0].Stijl.Padding = deFormaatlinks;

            tabel37.Cellen[4, 0].Inhoud = new TekstElement(Gegevens.Opname.Nummer, Lettertype.V11Invul);
            tabel37.Cellen[4, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[4, 0].Stijl.Padding = deFormaatlinks;

            tabel37.Cellen[5, 0].Inhoud = new TekstElement("Postcode", Lettertype.V11Kop);
            tabel37.Cellen[5, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[5, 0].Stijl.Padding = deFormaatlinks;

            tabel37.Cellen[6, 0].Inhoud = new TekstElement(Gegevens.Opname.Postcode, Lettertype.V11Invul);
            tabel37.Cellen[6, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[6, 0].Stijl.Padding = deFormaatlinks;

            tabel37.Cellen[7, 0].Inhoud = new TekstElement("Woonplaats", Lettertype.V11Kop);
            tabel37.Cellen[7, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[7, 0].Stijl.Padding = deFormaatlinks;

            tabel37.Cellen[8, 0].Inhoud = new TekstElement(Gegevens.Opname.Woonplaats, Lettertype.V11Invul);
            tabel37.Cellen[8, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;
            tabel37.Cellen[8, 0].Stijl.Padding = deFormaatlinks;

            // Row 9 is a 6-high spacer above the 23-high logo row.
            tabel37.Rijen[9].Hoogte = new Eenheid(6, EenheidTypeEnum.Graden);
            tabel37.Rijen[10].Hoogte = new Eenheid(23, EenheidTypeEnum.Graden);

            // A fixed resource, the same on every report, drawn 22.5 by 22.5 and centred at the
            // top of its row.
            tabel37.Cellen[10, 0].Inhoud = new AfbeeldingElement(Regelgeving.Rapportage.Properties.Resources.LogoEPBD)
            {
                Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middenvoor, AfbeeldingUitlijningVerticaalEnum.Bovenkant),
                Breedte = new Eenheid(22.5, EenheidTypeEnum.Graden),
                Hoogte = new Eenheid(22.5, EenheidTypeEnum.Graden),
            };

            // The address block goes into the grey column of the middle content block.
            tabel30.Cellen[3, 2].Inhoud = tabel37;

            // Four rows by three columns for the representative-building question. Column 1 is 44
            // wide, and column 2, which holds the Ja/Nee answer, is 13 wide.
            TabelElement tabel34 = new TabelElement(4, 3);

            // Rows 0 to 2 are 4.5 high; the last row keeps its default height.
            for (int regel = 0; regel < tabel34.Rijen.Count - 1; regel++)
                tabel34.Rijen[regel].Hoogte = new Eenheid(4.5, EenheidTypeEnum.Graden);

            tabel34.Kolommen[2].Breedte = new Eenheid(13, EenheidTypeEnum.Graden);
            tabel34.Kolommen[1].Breedte = new Eenheid(44, EenheidTypeEnum.Graden);

            tabel34.Cellen[0, 0].Inhoud = new TekstElement("Energielabel op basis van een ander representatief gebouw of gebouwdeel?", Lettertype.V13);
            // The question spans columns 0 and 1, so the answer lands in column 2.
            tabel34.Cellen[0, 0].ColSpan = 2;

            // Prints Ja when AnderRepresentatiefGebouw is true and Nee otherwise.
            tabel34.Cellen[0, 2].Inhoud = new TekstElement(Gegevens.Opname.AnderRepresentatiefGebouw ? "Ja" : "Nee", Lettertype.V13);

            tabel34.Cellen[1, 0].Inhoud = new TekstElement("Adres representatief gebouw of gebouwdeel:", Lettertype.V13);
            tabel34.Cellen[1, 1].ColSpan = 2;
            if (Gegevens.Opname.AnderRepresentatiefGebouw)
            {
                tabel34.Cellen[1, 1].Inhoud = new TekstElement(Gegevens.Opname.AdresRepresentatiefGebouw1, Lettertype.V13);
                tabel34.Cellen[2, 0].Inhoud = new TekstElement(Gegevens.Opname.AdresRepresentatiefGebouw2, Lettertype.V13);
            }
            tabel34.Cellen[2, 0].ColSpan = 3;

            tabel33.Cellen[5, 0].Inhoud = tabel34;
            // tabel33, holding tabel38 and tabel34, goes into the middle content block at column
            // 1.
            tabel30.Cellen[3,1].Inhoud = tabel33;
            #endregion

            #region Opmaak tekening werkelijke label waarde

            // Kolom 4, Kolom 2, Tweede 'stap' - Energielabel woning

            TabelElement tabel35 = new TabelElement(3, 2);

            tabel35.Rijen[0].Hoogte = new Eenheid(2, EenheidTypeEnum.Graden);
            tabel35.Rijen[1].Hoogte = new Eenheid(10, EenheidTypeEnum.Graden);
            // The same 7.5-wide right strip as in tabel31.
            tabel35.Kolommen[1].Breedte = new Eenheid(7.5, EenheidTypeEnum.Graden);

            tabel35.Cellen[1, 0].Inhoud = new TekstElement("Energiegebruik maakt vergelijking met andere woning(en) mogelijk.", Lettertype.V15);
            tabel35.Cellen[1, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Bovenkant;

            AnkerElement inspringingMiddenUitleg = new AnkerElement();

            // Bullet list indented 5. Each item gets a width of 160 through breedteNa.
            OpsommingElement punten2 = new OpsommingElement("•", Lettertype.V16);
            punten2.Inspringing = new Eenheid(5, EenheidTypeEnum.Graden);


            float breedteNa = 160;

            // Fixed explanatory bullets; only the figures in tabel36 change per dwelling.
            punten2.Elementen.Add(new OpsommingItem("Het standaard energiegebruik is de hoeveelheid primaire energie die nodig is voor de verwarming van uw woning, de productie van warm water, ventilatie en verlichting.", breedteNa));
            punten2.Elementen.Add(new OpsommingItem("De eventuele opbrengst van een zonnepaneel wordt hiervan afgetrokken.", breedteNa));
            punten2.Elementen.Add(new OpsommingItem("Het energiegebruik wordt berekend op basis van de bouwkundige eigenschappen en de installaties van uw woning.", breedteNa));
            punten2.Elementen.Add(new OpsommingItem("Bij de berekening wordt uitgegaan van het gemiddelde Nederlandse klimaat, een gemiddeld aantal bewoners en gemiddeld bewonersgedrag.", breedteNa));
            punten2.Elementen.Add(new OpsommingItem("Het standaard energiegebruik wordt uigedrukt in de eenheid 'megajoules', dit wordt uitgesplitst naar elektriciteit (kWh), gas (m³) en warmte (GJ).", breedteNa));

            // The list is wrapped in an anchor before it goes into row 2.
            inspringingMiddenUitleg.Elementen.Add(punten2);
            tabel35.Cellen[2, 0].Inhoud = inspringingMiddenUitleg;

            tabel30.Cellen[5, 1].Inhoud = tabel35;

            TabelElement tabel36 = new TabelElement(6, 1);

            // Row 0 holds the megajoule total and row 1 its unit; rows 2–4 hold electricity, gas
            // and heat, one each.
            tabel36.Rijen[0].Hoogte = new Eenheid(15, EenheidTypeEnum.Graden);
            tabel36.Rijen[1].Hoogte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel36.Rijen[2].Hoogte = new Eenheid(15, EenheidTypeEnum.Graden);
            tabel36.Rijen[3].Hoogte = new Eenheid(5, EenheidTypeEnum.Graden);
            tabel36.Rijen[4].Hoogte = new Eenheid(5, EenheidTypeEnum.Graden);

            // N0 groups thousands and drops decimals according to the current culture. The sample
            // 101317 prints as 101.317 MJ under a Dutch culture and as 101,317 MJ under an English
            // one.
            tabel36.Cellen[0, 0].Inhoud = new TekstElement(Gegevens.Resultaten.Megajoules.ToString("N0") + " MJ", Lettertype.V17Groot, HorizontaleUitlijningEnum.midden);
            tabel36.Cellen[0, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;

            tabel36.Cellen[1, 0].Inhoud = new TekstElement("(megajoules)", Lettertype.V17Eenheid, HorizontaleUitlijningEnum.midden);
            tabel36.Cellen[1, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;

            // Value and unit are two paragraphs of one text element, so the number uses the bold
            // V17Energie font and the unit the plain V17Eenheid font.
            TekstElement tekst = new TekstElement("", HorizontaleUitlijningEnum.midden);
            tekst.Paragrafen.Add(new TekstParagraafElement(Gegevens.Resultaten.Elektriciteit.ToString("N0") + " kWh", Lettertype.V17Energie));
            tekst.Paragrafen.Add(new TekstParagraafElement(" (elektriciteit)", Lettertype.V17Eenheid));

            tabel36.Cellen[2, 0].Inhoud = tekst;
            tabel36.Cellen[2, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;

            TekstElement gas = new TekstElement("", HorizontaleUitlijningEnum.midden);
            gas.Paragrafen.Add(new TekstParagraafElement(Gegevens.Resultaten.Gas.ToString("N0") + " m³", Lettertype.V17Energie));
            gas.Paragrafen.Add(new TekstParagraafElement(" (gas)", Lettertype.V17Eenheid));
            tabel36.Cellen[3, 0].Inhoud = gas;
            tabel36.Cellen[3, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;

            TekstElement warmte = new TekstElement("", HorizontaleUitlijningEnum.midden);
            warmte.Paragrafen.Add(new TekstParagraafElement(Gegevens.Resultaten.Warmte.ToString("N0") + " GJ", Lettertype.V17Energie));
            warmte.Paragrafen.Add(new TekstParagraafElement(" (warmte)", Lettertype.V17Eenheid));
            tabel36.Cellen[4, 0].Inhoud = warmte;
            tabel36.Cellen[4, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onderkant;


            // The standard energy figures sit in the grey column of the bottom block.
            tabel30.Cellen[5, 2].Inhoud = tabel36;


            #endregion


            // The grid is added to the chapter first; the floating anchors below are added after
            // it.
            hoofdstuk.Elementen.Add(tabel30);

            // overig
            AnkerElement overig = new AnkerElement();
            // Floats the dwelling picture, sized 45 by 45, at the position given by the two
            // Eenheid values rather than in a grid cell.
            overig.Float(new Eenheid(141, EenheidTypeEnum.Graden), new Eenheid(80, EenheidTypeEnum.Graden), 10);
            AfbeeldingElement afb = new AfbeeldingElement(Gegevens.Opname.WonginAfbeelding);
            afb.Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middenvoor, AfbeeldingUitlijningVerticaalEnum.Bovenkant);
            afb.Breedte = new Eenheid(45, EenheidTypeEnum.Graden);
            afb.Hoogte = new Eenheid(45, EenheidTypeEnum.Graden);
            overig.Elementen.Add(afb);
            hoofdstuk.Elementen.Add(overig);

            // The signature is floated only when the adviser has one; a null Handtekening leaves
            // the area under the Handtekening heading empty.
            if (Gegevens.Adviseur.Handtekening != null)
            {
                AnkerElement handtekening = new AnkerElement();
                handtekening.Float(new Eenheid(50, EenheidTypeEnum.Graden), new Eenheid(157, EenheidTypeEnum.Graden), 10);
                AfbeeldingElement handtekeningAfbeelding = new AfbeeldingElement(Gegevens.Adviseur.Handtekening);
                handtekeningAfbeelding.Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middenvoor, AfbeeldingUitlijningVerticaalEnum.Bovenkant);
                handtekeningAfbeelding.Breedte = new Eenheid(30, EenheidTypeEnum.Graden);
                handtekeningAfbeelding.Hoogte = new Eenheid(30, EenheidTypeEnum.Graden);
                handtekening.Elementen.Add(handtekeningAfbeelding);
                hoofdstuk.Elementen.Add(handtekening);
            }

            // Appended to mDoc before RenderAdvies runs, so this chapter comes first.
            mDoc.Elementen.Add(hoofdstuk);
        }
    }
}
