/*
 * Builds an energy-index report as a PDF from the public properties, which the caller must set
 * before calling GenereerPdf. That method lays out a front page as a 20-row, 4-column table. Two
 * small nested tables show the index values, a footnote list follows, and a signature image is
 * added as a floating anchor when one can be found; the document is then rendered and saved. The
 * private helpers turn the index string into a letter and a range text, and a house-type code into
 * a description. The static GeefWoningType builds those house-type codes from two integers.
 */
using System;
using System.Drawing;
using System.IO;
using AlbeNia;
using LorsaLin;

namespace Regelgeving.Rapportage
{
    /// <summary>
    /// Holds the report data in settable properties and the shared layout constants in instance
    /// fields; one instance can be rendered more than once, but GenereerPdf may fill
    /// EnergieIndexKlasse on the first run, and that value is kept.
    /// </summary>
    public class EnergieIndexRapport
    {
        /// <summary>
        /// Page margins for the content chapter; the document itself gets zero margins in
        /// GenereerPdf, so these four values set the printed margins.
        /// </summary>
        PaginaInstellingen cPaginaInstellingen = new PaginaInstellingen(20F, 20F, 25F, 10F);
        /// <summary>
        /// Largest font, used for the index value and the energy letter inside the nested tables.
        /// </summary>
        Font cFontKop1 = new Font("arial", 24);
        /// <summary>
        /// Used for the page title and for the "EI", ":" and "Energieklasse:" labels in the nested
        /// tables.
        /// </summary>
        Font cFontKop2 = new Font("arial", 18);
        Font cFontKop3 = new Font("arial", 16);
        Font cFontStandaard = new Font("arial", 10);
        Font cFontCursief = new Font("arial", 9, FontStyle.Italic);
        Font cFontVoetnoot = new Font("arial", 8);
        /// <summary>
        /// Small regular font for the labels printed beside "EI"; with zero padding and top
        /// alignment they sit like a subscript.
        /// </summary>
        Font cFontSubscript = new Font("arial", 8, FontStyle.Regular);
        /// <summary>
        /// Light shade used for the title row and for the empty separator row 12 of the front page.
        /// </summary>
        Color cAchtergrondKleurRij = Color.FromArgb(248, 250, 249);
        /// <summary>
        /// Half-point black line shared by the outer border, the column right edges and the row top
        /// edges of the front-page table.
        /// </summary>
        LijnDef cTabelRandLijn = new LijnDef(new Eenheid(0.5, EenheidTypeEnum.Punten), Color.Black);

        /// <summary>
        /// File path of the advisory firm's logo; when no file exists at this path (including
        /// null), a built-in resource logo is used instead.
        /// </summary>
        public string PadLogoAdviesbureau { get; set; }

        public string Straatnaam { get; set; }

        public string Huisnummer { get; set; }

        public string Toevoeging { get; set; }

        public string Postcode { get; set; }

        public string Plaatsnaam { get; set; }

        /// <summary>
        /// House-type code such as "1", "5c" or "7i"; it selects the house picture and is turned
        /// into text by GeefWoningTypeAanduiding, where unknown codes print as "onbekend".
        /// </summary>
        public string Woningtype { get; set; }

        /// <summary>
        /// Printed exactly as given; no unit or formatting is added.
        /// </summary>
        public string Gebruiksoppervlakte { get; set; }

        public string EnergieIndex { get; set; }

        /// <summary>
        /// Range text printed under the index; when null or empty, GenereerPdf computes it from
        /// EnergieIndex and stores it back here.
        /// </summary>
        public string EnergieIndexKlasse { get; set; }

        /// <summary>
        /// Second index value, printed as given in the nested table for the declaration variant; it
        /// is not parsed.
        /// </summary>
        public string EnergieIndexEmg { get; set; }

        /// <summary>
        /// Printed with the short date pattern ("d") of DhCultureInfo.Standaard, as are
        /// Afmelddatum-free GeldigTot below; an unset value prints as DateTime.MinValue.
        /// </summary>
        public DateTime Opnamedatum { get; set; }

        public DateTime Afmelddatum { get; set; }

        public string Afmeldnummer { get; set; }

        public DateTime GeldigTot { get; set; }

        /// <summary>
        /// Printed as "Ja" or "Nee" on the front page.
        /// </summary>
        public bool OpBasisVanAndereWoning { get; set; }

        /// <summary>
        /// Printed whether or not OpBasisVanAndereWoning is true.
        /// </summary>
        public string AdresAndereWoning { get; set; }

        public string Adviesbedrijf { get; set; }

        public string Certifictaatnummer { get; set; }

        public string KvKNummer { get; set; }

        public string Adviseurnaam { get; set; }

        /// <summary>
        /// Besides being printed, a non-blank value is the second source for the signature image
        /// when PadHandtekening has no file.
        /// </summary>
        public string Examennummer { get; set; }

        /// <summary>
        /// First source for the signature image; a missing file or null path falls through to the
        /// Examennummer lookup.
        /// </summary>
        public string PadHandtekening { get; set; }

        /// <summary>
        /// Builds the whole document in memory and writes it to Pad. The front-page table is filled
        /// row by row with rijIndex as a cursor. Every ColSpan or RowSpan is paired with RemoveAt
        /// calls for exactly the cells it covers, so a changed span needs matching removals. Row
        /// map: 0 title, 1-4 picture and address, 5-7 house data, 8-11 registration data, 12
        /// spacer, 13-19 advisor data and signature.
        /// </summary>
        public void GenereerPdf(string Pad)
        {
            var doc = new Document();
            // Set before any element is built, so it is in place for the TekstElement calls below
            // that pass no font.
            Instellingen.Lettertype.Standaard = cFontStandaard;
            // Zero document margins, so the printed margins come only from the chapter settings
            // set on the next element.
            doc.PaginaInstelling = new PaginaInstellingen(0F, 0F, 0F, 0F);

            var hsttContent = new HoofdstukElement();
            hsttContent.PaginaInstelling = cPaginaInstellingen;
            //Maak voorpgina
            var voorpagina = new TabelElement(20, 4);
            voorpagina.Randen.Alle = cTabelRandLijn;
            voorpagina.Kolommen[0].Breedte = new Eenheid(44, EenheidTypeEnum.Millimeters);
            voorpagina.Kolommen[1].Breedte = new Eenheid(23, EenheidTypeEnum.Millimeters);
            voorpagina.Kolommen[2].Breedte = new Eenheid(50, EenheidTypeEnum.Millimeters);
            voorpagina.Kolommen[0].Randen.Rechts = cTabelRandLijn;
            voorpagina.Kolommen[1].Randen.Rechts = cTabelRandLijn;
            voorpagina.Kolommen[2].Randen.Rechts = cTabelRandLijn;
            voorpagina.Kolommen[3].Randen.Rechts = cTabelRandLijn;

            // The title row is 20 mm high and has no top border set in the loop, which starts at
            // row 1.
            voorpagina.Rijen[0].Hoogte = new Eenheid(20, EenheidTypeEnum.Millimeters);
            voorpagina.Rijen[0].Randen.Rechts = cTabelRandLijn;
            voorpagina.Rijen[0].AchtergrondKleur = cAchtergrondKleurRij;

            // Gives rows 1-19 a 9 mm default height and a top line; the next lines then override
            // the heights of rows 2, 12 and 19.
            for (int Index = 1; Index < 20; Index++)
            {
                voorpagina.Rijen[Index].Hoogte = new Eenheid(9, EenheidTypeEnum.Millimeters);
                voorpagina.Rijen[Index].Randen.Boven = cTabelRandLijn;
                voorpagina.Rijen[Index].Randen.Rechts = cTabelRandLijn;
            }

            voorpagina.Rijen[2].Hoogte = new Eenheid(11, EenheidTypeEnum.Millimeters);
            // Row 12 is the empty shaded spacer between the registration data and the advisor
            // block, so it is only 5 mm high.
            voorpagina.Rijen[12].Hoogte = new Eenheid(5, EenheidTypeEnum.Millimeters);
            voorpagina.Rijen[12].AchtergrondKleur = cAchtergrondKleurRij;
            // Row 19 holds the signature label and is 20 mm high to leave room for the signature
            // image.
            voorpagina.Rijen[19].Hoogte = new Eenheid(20, EenheidTypeEnum.Millimeters);

            int rijIndex = 0;
            int colIndex = 0;

            //Voorpagina

            rijIndex = 0;
            // Row 0: the title spans all four columns, so cells 1-3 of this row are removed.
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("Energie-index rapport", cFontKop2);
            voorpagina.Cellen[rijIndex, colIndex].ColSpan = 4;
            voorpagina.Cellen.RemoveAt(rijIndex, 1);
            voorpagina.Cellen.RemoveAt(rijIndex, 2);
            voorpagina.Cellen.RemoveAt(rijIndex, 3);

            rijIndex += 1;
            // Row 1, column 0: the house picture spans rows 1-4; if no picture is returned for
            // Woningtype, the cell stays empty but still keeps its row span.
            Bitmap Afbeelding = RapportResources.GeefWoningAfbeelding(this.Woningtype);
            if (Afbeelding != null)
            {
                voorpagina.Cellen[rijIndex, colIndex].Inhoud = new AfbeeldingElement(Afbeelding)
                {
                    Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle),
                    Breedte = new Eenheid(33, EenheidTypeEnum.Millimeters),
                    Hoogte = new Eenheid(33, EenheidTypeEnum.Millimeters)
                };
            }
            voorpagina.Cellen[rijIndex, colIndex].RowSpan = 4;
            voorpagina.Cellen.RemoveAt(rijIndex + 1, colIndex);
            voorpagina.Cellen.RemoveAt(rijIndex + 2, colIndex);
            voorpagina.Cellen.RemoveAt(rijIndex + 3, colIndex);

            // Columns 1 and 2 of rows 1-4 carry the address labels and values beside the picture.
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement("Straat:");
            voorpagina.Cellen[rijIndex, colIndex + 2].Inhoud = new TekstElement(this.Straatnaam);

            // Nested 5-by-3 table for column 3. Row 0 holds "EI" and its small label; row 1 holds
            // the index value; row 2 holds the range text; row 3 holds "Energieklasse:"; row 4
            // holds the letter. Column 0 is left empty in rows 1, 2 and 4, so its 6 mm width
            // indents the values.
            var tabelEI = new TabelElement(5, 3);
            tabelEI.Kolommen[0].Breedte = new Eenheid(6, EenheidTypeEnum.Millimeters);
            tabelEI.Kolommen[1].Breedte = new Eenheid(13, EenheidTypeEnum.Millimeters);

            tabelEI.Rijen[0].Hoogte = new Eenheid(8, EenheidTypeEnum.Millimeters);
            tabelEI.Rijen[2].Hoogte = new Eenheid(8, EenheidTypeEnum.Millimeters);

            tabelEI.Cellen[0, 0].Inhoud = new TekstElement("EI", cFontKop2);
            // Zero padding with bottom alignment for "EI" and top alignment for the label beside
            // it makes the pair read as a symbol with a subscript.
            tabelEI.Cellen[0, 0].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEI.Cellen[0, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onder;
            tabelEI.Cellen[0, 1].Inhoud = new TekstElement("NV2014*", cFontSubscript);
            tabelEI.Cellen[0, 1].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEI.Cellen[0, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Boven;
            tabelEI.Cellen[0, 2].Inhoud = new TekstElement(":", cFontKop2);
            tabelEI.Cellen[0, 2].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEI.Cellen[0, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onder;

            // The value spans columns 1-2 of the nested table, so cell (1,2) is removed.
            tabelEI.Cellen[1, 1].Inhoud = new TekstElement(this.EnergieIndex, cFontKop1);
            tabelEI.Cellen[1, 1].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEI.Cellen[1, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            tabelEI.Cellen[1, 1].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
            tabelEI.Cellen[1, 1].ColSpan = 2;
            tabelEI.Cellen.RemoveAt(1, 2);

            // Worked example: with EnergieIndex "1,3" in a comma-decimal culture and no class
            // given, the value becomes "1,2 < EI <= 1,4" and stays stored in the property.
            if (string.IsNullOrEmpty(EnergieIndexKlasse))
                EnergieIndexKlasse = GeefEnergieIndexKlasse(this.EnergieIndex);
            tabelEI.Cellen[2, 1].Inhoud = new TekstElement(EnergieIndexKlasse, cFontStandaard);
            tabelEI.Cellen[2, 1].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEI.Cellen[2, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            tabelEI.Cellen[2, 1].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Links;
            tabelEI.Cellen[2, 1].ColSpan = 2;
            tabelEI.Cellen.RemoveAt(2, 2);

            
            // The letter is derived on every run; for an index of 1.3 it is "B".
            string Energielabel = GeefEnergieLabel(this.EnergieIndex);

            // "Energieklasse:" spans all three nested columns, so cells (3,1) and (3,2) are
            // removed.
            tabelEI.Cellen[3, 0].Inhoud = new TekstElement("Energieklasse:", cFontKop2);
            tabelEI.Cellen[3, 0].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEI.Cellen[3, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            tabelEI.Cellen[3, 0].ColSpan = 3;
            tabelEI.Cellen.RemoveAt(3, 1);
            tabelEI.Cellen.RemoveAt(3, 2);

            tabelEI.Cellen[4, 1].Inhoud = new TekstElement(Energielabel, cFontKop1);
            tabelEI.Cellen[4, 1].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEI.Cellen[4, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            tabelEI.Cellen[4, 1].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
            tabelEI.Cellen[4, 1].ColSpan = 2;
            tabelEI.Cellen.RemoveAt(4, 2);

            // The nested table spans front-page rows 1-6 in column 3, so column 3 of rows 2-6 is
            // removed; those rows therefore fill only columns 0-2.
            voorpagina.Cellen[rijIndex, colIndex + 3].Inhoud = tabelEI;
            voorpagina.Cellen[rijIndex, colIndex + 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Boven;
            voorpagina.Cellen[rijIndex, colIndex + 3].RowSpan = 6;
            voorpagina.Cellen.RemoveAt(rijIndex + 1, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 2, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 3, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 4, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 5, colIndex + 3);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement("Nummer/Toevoeging:");
            // When Toevoeging is null or empty, this leaves a trailing space after the house
            // number.
            voorpagina.Cellen[rijIndex, colIndex + 2].Inhoud = new TekstElement(this.Huisnummer + " " + this.Toevoeging);
            voorpagina.Cellen[rijIndex, colIndex + 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement("Postcode:");
            voorpagina.Cellen[rijIndex, colIndex + 2].Inhoud = new TekstElement(this.Postcode);
            voorpagina.Cellen[rijIndex, colIndex + 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement("Plaats:");
            voorpagina.Cellen[rijIndex, colIndex + 2].Inhoud = new TekstElement(this.Plaatsnaam);
            voorpagina.Cellen[rijIndex, colIndex + 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;

            rijIndex += 1;
            // From row 5 on, column 0 holds the label and the value spans columns 1-2, because the
            // picture span above ended at row 4.
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("Woningtype:");
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(GeefWoningTypeAanduiding(this.Woningtype));
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("Gebruiksoppervlakte:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(this.Gebruiksoppervlakte);
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("Opnamedatum:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            // The same short-date formatting is used for GeldigTot in row 9.
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(this.Opnamedatum.ToString("d", DhCultureInfo.Standaard));
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            // Second nested table for column 3 of rows 7-10, built like the first one but without
            // class and letter rows; its column 1 is wider (37 mm) for the longer label.
            var tabelEIEMG = new TabelElement(3, 3);
            tabelEIEMG.Kolommen[0].Breedte = new Eenheid(6, EenheidTypeEnum.Millimeters);
            tabelEIEMG.Kolommen[1].Breedte = new Eenheid(37, EenheidTypeEnum.Millimeters);

            tabelEIEMG.Rijen[0].Hoogte = new Eenheid(8, EenheidTypeEnum.Millimeters);
            tabelEIEMG.Rijen[2].Hoogte = new Eenheid(8, EenheidTypeEnum.Millimeters);

            tabelEIEMG.Cellen[0, 0].Inhoud = new TekstElement("EI", cFontKop2);
            tabelEIEMG.Cellen[0, 0].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEIEMG.Cellen[0, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onder;
            tabelEIEMG.Cellen[0, 1].Inhoud = new TekstElement("NV2014 met EMG verklaring", cFontSubscript);
            tabelEIEMG.Cellen[0, 1].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEIEMG.Cellen[0, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Boven;
            tabelEIEMG.Cellen[0, 1].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Links;
            tabelEIEMG.Cellen[0, 2].Inhoud = new TekstElement(":", cFontKop2);
            tabelEIEMG.Cellen[0, 2].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEIEMG.Cellen[0, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Onder;

            tabelEIEMG.Cellen[1, 1].Inhoud = new TekstElement(this.EnergieIndexEmg, cFontKop1);
            tabelEIEMG.Cellen[1, 1].Stijl.Padding = new Padding(new Eenheid(0, EenheidTypeEnum.Millimeters));
            tabelEIEMG.Cellen[1, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            tabelEIEMG.Cellen[1, 1].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
            tabelEIEMG.Cellen[1, 1].ColSpan = 2;
            tabelEIEMG.Cellen.RemoveAt(1, 2);

            // Row 2 of this nested table gets only a single space; its 8 mm height is set above.
            tabelEIEMG.Cellen[2, 0].Inhoud = new TekstElement(" ");
            
            // Spans rows 7-10, so column 3 of rows 8-10 is removed.
            voorpagina.Cellen[rijIndex, colIndex + 3].Inhoud = tabelEIEMG;
            voorpagina.Cellen[rijIndex, colIndex + 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Boven;
            voorpagina.Cellen[rijIndex, colIndex + 3].RowSpan = 4;
            voorpagina.Cellen.RemoveAt(rijIndex + 1, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 2, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 3, colIndex + 3);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("Afmeldnummer:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(this.Afmeldnummer);
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("EI-rapport geldig tot:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(this.GeldigTot.ToString("d", DhCultureInfo.Standaard));
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            rijIndex += 1;
            // In rows 10 and 11 the label spans columns 0-1 instead, so cell 1 is removed and the
            // value moves to column 2.
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("EI op basis van andere woning?");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 1);
            voorpagina.Cellen[rijIndex, colIndex + 2].Inhoud = new TekstElement(this.OpBasisVanAndereWoning ? "Ja" : "Nee");
            voorpagina.Cellen[rijIndex, colIndex + 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("   Adres representatieve woning");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 1);
            voorpagina.Cellen[rijIndex, colIndex + 2].Inhoud = new TekstElement(this.AdresAndereWoning);
            voorpagina.Cellen[rijIndex, colIndex + 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            // Column 3 of row 11 is free again after the nested table ended at row 10, so the
            // address can span columns 2-3.
            voorpagina.Cellen[rijIndex, colIndex + 2].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 3);

            rijIndex += 1;
            // Row 12 gets no content; this spacer spans all four columns.
            voorpagina.Cellen[rijIndex, colIndex].ColSpan = 4;
            voorpagina.Cellen.RemoveAt(rijIndex, 1);
            voorpagina.Cellen.RemoveAt(rijIndex, 2);
            voorpagina.Cellen.RemoveAt(rijIndex, 3);

            rijIndex += 1;
            // A header row spanning all four columns, opening the advisor block in rows 14-19.
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("EI-rapport opgesteld door:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex].ColSpan = 4;
            voorpagina.Cellen.RemoveAt(rijIndex, 1);
            voorpagina.Cellen.RemoveAt(rijIndex, 2);
            voorpagina.Cellen.RemoveAt(rijIndex, 3);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("- Adviesbedrijf:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(Adviesbedrijf);
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            // The logo comes from PadLogoAdviesbureau when that file exists, otherwise from the
            // embedded resource; the cell keeps its span even if both give null.
            var AfbeeldingAdviesbureau = (Bitmap)null;
            if (File.Exists(PadLogoAdviesbureau))
            {
                AfbeeldingAdviesbureau = new Bitmap(PadLogoAdviesbureau);
            }

            if (AfbeeldingAdviesbureau == null)
            {
                AfbeeldingAdviesbureau = Regelgeving.Rapportage.Properties.Resources.RALMEDEX_logo;
            }

            if (AfbeeldingAdviesbureau != null)
            {
                voorpagina.Cellen[rijIndex, colIndex + 3].Inhoud = new AfbeeldingElement(AfbeeldingAdviesbureau)
                {
                    Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle),
                    Breedte = new Eenheid(22.5, EenheidTypeEnum.Millimeters),
                    Hoogte = new Eenheid(22.5, EenheidTypeEnum.Millimeters)
                };
            }
            voorpagina.Cellen[rijIndex, colIndex + 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            // The logo spans rows 14-16 in column 3; the EPBD picture below takes rows 17-19, so
            // column 3 is fully covered down to the last row.
            voorpagina.Cellen[rijIndex, colIndex + 3].RowSpan = 3;
            voorpagina.Cellen.RemoveAt(rijIndex + 1, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 2, colIndex + 3);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("- Certificaatnummer:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(Certifictaatnummer);
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("- KvK nummer:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(KvKNummer);
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("- Naam opnemer/adviseur:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(Adviseurnaam);
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            // Embedded picture for column 3 of rows 17-19, sized like the firm logo at 22.5 mm
            // square.
            var AfbeeldingEPBD = Regelgeving.Rapportage.Properties.Resources.LogoEPBD;

            if (AfbeeldingEPBD != null)
            {
                voorpagina.Cellen[rijIndex, colIndex + 3].Inhoud = new AfbeeldingElement(AfbeeldingEPBD)
                {
                    Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle),
                    Breedte = new Eenheid(22.5, EenheidTypeEnum.Millimeters),
                    Hoogte = new Eenheid(22.5, EenheidTypeEnum.Millimeters)
                };
            }
            voorpagina.Cellen[rijIndex, colIndex + 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 3].RowSpan = 3;
            voorpagina.Cellen.RemoveAt(rijIndex + 1, colIndex + 3);
            voorpagina.Cellen.RemoveAt(rijIndex + 2, colIndex + 3);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("- Examennummer:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].Inhoud = new TekstElement(Examennummer);
            voorpagina.Cellen[rijIndex, colIndex + 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            rijIndex += 1;
            voorpagina.Cellen[rijIndex, colIndex].Inhoud = new TekstElement("- Handtekening:");
            voorpagina.Cellen[rijIndex, colIndex].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Midden;

            // The signature is looked up from the PadHandtekening file first, then by Examennummer
            // when that is not blank; it is not put in this row's table cell.
            Bitmap afbeeldingHandtekening = null;
            if(File.Exists(this.PadHandtekening))
            {
                afbeeldingHandtekening = new Bitmap(this.PadHandtekening);
            }
            
            if(afbeeldingHandtekening == null && !String.IsNullOrWhiteSpace(this.Examennummer))
            {
                afbeeldingHandtekening = RapportResources.GeefHandtekeningAfbeelding(this.Examennummer);
            }

            // The value cell in row 19 spans columns 1-2 but gets no content; column 3 is already
            // covered by the EPBD span.
            voorpagina.Cellen[rijIndex, colIndex + 1].ColSpan = 2;
            voorpagina.Cellen.RemoveAt(rijIndex, 2);

            // The table is added to the chapter before the footnote, so the footnote list follows
            // it in the flow.
            hsttContent.Elementen.Add(voorpagina);

            // A bullet list with "*" as its marker, matching the asterisk in the "NV2014*" label
            // of the first nested table.
            var notitieppunt = new OpsommingElement("*");
            notitieppunt.Elementen.Add(new OpsommingItem("Berekening van de Energie-index is gebaseerd op het Nader Voorschrift NEN 7120 vastgesteld 10 februari 2014 inclusief erratalijst van 3 november 2014."));
            notitieppunt.Inspringing = new Eenheid(3, EenheidTypeEnum.Millimeters);

            hsttContent.Elementen.Add(notitieppunt);

            // Only added when an image was found. Its place comes from the fixed 55 mm and 182 mm
            // offsets passed to Float, not from the table, so changing row heights above row 19
            // can move the row away from the image.
            if(afbeeldingHandtekening != null)
            {
                var ankerHandtekening = new AnkerElement();
                ankerHandtekening.Float(new Eenheid(55, EenheidTypeEnum.Millimeters), new Eenheid(182, EenheidTypeEnum.Millimeters), 10);

                var afbeeldingHandtekeningElement = new AfbeeldingElement(afbeeldingHandtekening);
                afbeeldingHandtekeningElement.Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle);
                afbeeldingHandtekeningElement.Breedte = new Eenheid(30, EenheidTypeEnum.Millimeters);
                afbeeldingHandtekeningElement.Hoogte = new Eenheid(30, EenheidTypeEnum.Millimeters);
                ankerHandtekening.Elementen.Add(afbeeldingHandtekeningElement);
                hsttContent.Elementen.Add(ankerHandtekening);
            }

            // Render is called before Save, after all elements have been added to the document.
            doc.Elementen.Add(hsttContent);
            doc.Render();
            doc.Save(Pad);
        }

        private string GeefEnergieLabel(string energieIndex)
        {
            string Label = "";

            var iEnergieIndex = Convert.ToDouble(this.EnergieIndex);

            if (iEnergieIndex > 2.7)
            {
                Label = "G";
            }
            else if (iEnergieIndex > 2.4)
            {
                Label = "F";
            }
            else if (iEnergieIndex > 2.1)
            {
                Label = "E";
            }
            else if (iEnergieIndex > 1.8)
            {
                Label = "D";
            }
            else if (iEnergieIndex > 1.4)
            {
                Label = "C";
            }
            else if (iEnergieIndex > 1.2)
            {
                Label = "B";
            }
            else
            {
                Label = "A";
            }

            return Label;
        }

        /// <summary>
        /// Gives the range text for the index, using the same thresholds as GeefEnergieLabel down
        /// to 1.2 and then splitting the lowest band further at 0.8 and 0.6. Example: 0.7 falls
        /// through every test above 0.6 and returns "0,6 &lt; EI &lt;= 0,8"; 0.6 itself returns "EI
        /// &lt;= 0,6".
        /// </summary>
        private string GeefEnergieIndexKlasse(string EnergieIndex)
        {
            string Klasse = "";

            // Parses the parameter; a null string gives 0 and so "EI <= 0,6", while non-numeric
            // text throws FormatException.
            var iEnergieIndex = Convert.ToDouble(EnergieIndex);

            if (iEnergieIndex > 2.7)
            {
                Klasse = "EI > 2,7";
            }
            else if (iEnergieIndex > 2.4)
            {
                Klasse = "2,4 < EI <= 2,7";
            }
            else if (iEnergieIndex > 2.1)
            {
                Klasse = "2,1 < EI <= 2,4";
            }
            else if (iEnergieIndex > 1.8)
            {
                Klasse = "1,8 < EI <= 2,1";
            }
            else if (iEnergieIndex > 1.4)
            {
                Klasse = "1,4 < EI <= 1,8";
            }
            else if (iEnergieIndex > 1.2)
            {
                Klasse = "1,2 < EI <= 1,4";
            }
            else if (iEnergieIndex > 0.8)
            {
                Klasse = "0,8 < EI <= 1,2";
            }
            else if (iEnergieIndex > 0.6)
            {
                Klasse = "0,6 < EI <= 0,8";
            }
            else
            {
                Klasse = "EI <= 0,6";
            }

            return Klasse;
        }

        /// <summary>
        /// Turns a house-type code into its printed description; any code not listed, including
        /// null, the empty string, or a main type without a suffix such as "4", prints as
        /// "onbekend".
        /// </summary>
        private string GeefWoningTypeAanduiding(string WoningType)
        {
            string Aanduiding = "onbekend";

            switch (WoningType)
            {
                // Main types 1, 2, 3 and 8 have no suffix. Types 4-6 take suffixes a-f; type 7
                // takes a-i, where "7i" stands for a whole building rather than one position.
                case "1":
                    Aanduiding = "vrijstaande woning";
                    break;
                case "2":
                    Aanduiding = "twee-onder-één-kap woning";
                    break;
                case "3":
                    Aanduiding = "rijwoning, tussen";
                    break;
                case "4a":
                    Aanduiding = "galerijwoning, hoek-dak";
                    break;
                case "4b":
                    Aanduiding = "galerijwoning, hoek-tussen";
                    break;
                case "4c":
                    Aanduiding = "galerijwoning, hoek-vloer";
                    break;
                case "4d":
                    Aanduiding = "galerijwoning, tussen-dak";
                    break;
                case "4e":
                    Aanduiding = "galerijwoning, tussen-tussen";
                    break;
                case "4f":
                    Aanduiding = "galerijwoning, tussen-vloer";
                    break;
                case "5a":
                    Aanduiding = "portiekwoning, hoek-dak";
                    break;
                case "5b":
                    Aanduiding = "portiekwoning, hoek-tussen";
                    break;
                case "5c":
                    Aanduiding = "portiekwoning, hoek-vloer";
                    break;
                case "5d":
                    Aanduiding = "portiekwoning, tussen-dak";
                    break;
                case "5e":
                    Aanduiding = "portiekwoning, tussen-tussen";
                    break;
                case "5f":
                    Aanduiding = "portiekwoning, tussen-vloer";
                    break;
                case "6a":
                    Aanduiding = "maisonette, hoek-dak";
                    break;
                case "6b":
                    Aanduiding = "maisonette, hoek-tussen";
                    break;
                case "6c":
                    Aanduiding = "maisonette, hoek-vloer";
                    break;
                case "6d":
                    Aanduiding = "maisonette, tussen-dak";
                    break;
                case "6e":
                    Aanduiding = "maisonette, tussen-tussen";
                    break;
                case "6f":
                    Aanduiding = "maisonette, tussen-vloer";
                    break;
                case "7a":
                    Aanduiding = "overige flatwoning, hoek-dak";
                    break;
                case "7b":
                    Aanduiding = "overige flatwoning, hoek-tussen";
                    break;
                case "7c":
                    Aanduiding = "overige flatwoning, hoek-vloer";
                    break;
                case "7d":
                    Aanduiding = "overige flatwoning, tussen-dak";
                    break;
                case "7e":
                    Aanduiding = "overige flatwoning, tussen-tussen";
                    break;
                case "7f":
                    Aanduiding = "overige flatwoning, tussen-vloer";
                    break;
                case "7g":
                    Aanduiding = "overige flatwoning, tussen-vloer-dak";
                    break;
                case "7h":
                    Aanduiding = "overige flatwoning, hoek-vloer-dak";
                    break;
                case "7i":
                    Aanduiding = "overige flatwoning totaal";
                    break;
                case "8":
                    Aanduiding = "rijwoning, hoek";
                    break;
            }

            return Aanduiding;
        }

        /// <summary>
        /// Builds the code read by GeefWoningTypeAanduiding from two integers. A main type outside
        /// 1-8 gives "". Main type 2 with subtype 9 becomes "8", and main type 8 becomes "7i".
        /// Types 4-7 map subtypes 1-6 to a-f; subtype 7 gives "g" for type 7 and "d" otherwise, and
        /// subtype 8 gives "h" for type 7 and "a" otherwise. Examples: (5,7) gives "5d", (7,8)
        /// gives "7h", (4,0) gives "4".
        /// </summary>
        public static string GeefWoningType(int Hoofdtype, int Subtype)
        {
            var type = "";
            if (Hoofdtype > 0 && Hoofdtype < 9)
            {
                var hoofd = Hoofdtype.ToString();
                var sub = "";
                // Checked before the 4-7 branch, so subtype 9 only changes the result for main
                // type 2; for types 4-7 it adds no suffix.
                if (Hoofdtype == 2 && Subtype == 9)
                {
                    hoofd = "8";
                }
                else
                {
                    // Main types 1 and 3, and type 2 with any subtype other than 9, skip both
                    // branches and keep just their digit.
                    if (Hoofdtype >= 4 && Hoofdtype <= 7)
                    {
                        switch (Subtype)
                        {
                            case 1:
                                sub = "a";
                                break;
                            case 2:
                                sub = "b";
                                break;
                            case 3:
                                sub = "c";
                                break;
                            case 4:
                                sub = "d";
                                break;
                            case 5:
                                sub = "e";
                                break;
                            case 6:
                                sub = "f";
                                break;
                            case 7:
                                // For types 4-6, subtype 7 is folded onto "d" and subtype 8 onto
                                // "a"; only type 7 has its own g and h codes.
                                if (Hoofdtype == 7) { sub = "g"; } else { sub = "d"; }
                                break;
                            case 8:
                                if (Hoofdtype == 7) { sub = "h"; } else { sub = "a"; }
                                break;
                        }
                    }
                    else
                    {
                        if (Hoofdtype == 8)
                        {
                            hoofd = "7";
                            sub = "i";
                        }
                    }
                }

                // An unmatched subtype leaves sub empty, so types 4-7 can yield a bare digit that
                // GeefWoningTypeAanduiding shows as "onbekend".
                type = hoofd + sub;
            }

            return type;
        }
    }
}
