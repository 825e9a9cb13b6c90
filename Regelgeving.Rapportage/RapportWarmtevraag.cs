/*
 * Builds a one-page PDF report of a dwelling's net heat demand with the AlbeNia document classes
 * and writes it to a given path. The caller fills the public properties (address, dwelling type
 * code, floor area, registration data, advisor details, image paths) and then calls GenereerPdf.
 * That method lays everything out in a single 19-row, 4-column table, merging cells by setting a
 * span and removing the covered cells. It then adds an asterisk footnote and, when a signature
 * image is found, a floating signature. Two helpers translate dwelling type codes: GeefWoningType
 * builds a code such as "4d" from two integers, and GeefWoningTypeAanduiding turns such a code
 * into a Dutch description.
 */
using AlbeNia;
using System;
using System.Drawing;
using System.IO;

namespace Regelgeving.Rapportage
{
    /// <summary>
    /// Holds the report data in settable properties and the shared layout (page margins, fonts,
    /// background colour, border line) in fields. GenereerPdf reads all of it in one pass, so every
    /// property should be set before it is called; an unset string property simply ends up as an
    /// empty or null text in its cell.
    /// </summary>
    public class RapportWarmtevraag
    {
        #region Private properties

        /// <summary>
        /// Pagina instelling voor alle pagina's
        /// </summary>
        private PaginaInstellingen cPaginaInstellingen = new PaginaInstellingen(20, 20, 25, 10);

        /// <summary>
        /// Lettertype gebruikt voor kop 1.
        /// </summary>
        private Font cFontKop1 = new Font("arial", 24F);

        /// <summary>
        /// Lettertype gebruikt voor kop 2.
        /// </summary>
        private Font cFontKop2 = new Font("arial", 18F);

        /// <summary>
        /// Lettertype gebruikt voor kop 3.
        /// </summary>
        private Font cFontKop3 = new Font("arial", 16F);

        /// <summary>
        /// Lettertype gebruikt voor standaard tekst.
        /// </summary>
        private Font cFontStandaard = new Font("arial", 10f, FontStyle.Regular);

        /// <summary>
        /// Lettertype voor cursief tekst.
        /// </summary>
        private Font cFontCursief = new Font("arial", 9F, FontStyle.Italic);

        /// <summary>
        /// Lettertype voor voetnoten.
        /// </summary>
        private Font cFontVoetnoot = new Font("arial", 8F);

        /// <summary>
        /// Lettertype voor subscript.
        /// </summary>
        private Font cFontSubscript = new Font("arial", 8F, FontStyle.Regular);

        /// <summary>
        /// Achtergrondkleur 1.
        /// </summary>
        private Color cAchtergrondKleurRij = Color.FromArgb(248, 250, 249);

        /// <summary>
        /// Definitie tabelrand.
        /// </summary>
        private LijnDef cTabelRandLijn = new LijnDef(new Eenheid(0.5, EenheidTypeEnum.PuntTypografisch), Color.Black);

        #endregion Private properties

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RapportWarmtevraag()
        {
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Pad naar het logo van het adviesbureau.
        /// </summary>
        public string PadLogoAdviesbureau { get; set; }

        /// <summary>
        /// Straatnaam.
        /// </summary>
        public string Straatnaam { get; set; }

        /// <summary>
        /// Huisnummer.
        /// </summary>
        public string Huisnummer { get; set; }

        /// <summary>
        /// Toevoeging.
        /// </summary>
        public string Toevoeging { get; set; }

        /// <summary>
        /// Postcode.
        /// </summary>
        public string Postcode { get; set; }

        /// <summary>
        /// Woonplaats.
        /// </summary>
        public string Plaatsnaam { get; set; }

        /// <summary>
        /// Het woningtype.
        /// </summary>
        public string Woningtype { get; set; }

        /// <summary>
        /// Gebruiksoppervlakte.
        /// </summary>
        public string Gebruiksoppervlakte { get; set; }

        /// <summary>
        /// Afmelddatum label.
        /// </summary>
        public DateTime Afmelddatum { get; set; }

        /// <summary>
        /// Afmeldnummer label.
        /// </summary>
        public string Afmeldnummer { get; set; }

        /// <summary>
        /// Netto warmtevraag.
        /// </summary>
        public double NettoWarmtevraag { get; set; }

        /// <summary>
        /// Adviesbedrijf.
        /// </summary>
        public string Adviesbedrijf { get; set; }

        /// <summary>
        /// Certifictaatnummer.
        /// </summary>
        public string Certifictaatnummer { get; set; }

        /// <summary>
        /// KvK nummer.
        /// </summary>
        public string KvKNummer { get; set; }

        /// <summary>
        /// Naam van de adviseur.
        /// </summary>
        public string Adviseurnaam { get; set; }

        /// <summary>
        /// Examennummer van de adviseur.
        /// </summary>
        public string Examennummer { get; set; }

        /// <summary>
        /// Pad naar de handtekening.
        /// </summary>
        public string PadHandtekening { get; set; }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Genereert het rapport netto warmtevraag in PDF.
        /// </summary>
        /// <param name="Pad">Het pad waar het pdf document opgeslagen moet worden.</param>
        public void GenereerPdf(string Pad)
        {
            // Document object
            Document EenvoudigRapport = new Document();

            // Sets the default font on the shared Instellingen object before any element is built;
            // the assignment is not undone after the report is saved, so it stays in effect for
            // whatever uses Instellingen afterwards.
            Instellingen.Lettertype.Standaard = this.cFontStandaard;
            // The document itself gets zero margins, while the chapter below carries the real
            // margins from cPaginaInstellingen (20, 20, 25, 10).
            EenvoudigRapport.PaginaInstelling = new PaginaInstellingen(0, 0, 0, 0);

            HoofdstukElement Pagina1 = new HoofdstukElement();
            Pagina1.PaginaInstelling = this.cPaginaInstellingen;

            // 19 rows by 4 columns; every row index used below (0 to 18) and every merge relies on
            // this exact grid, so adding a row means changing this count, the height loop bound
            // and the signature anchor offset.
            TabelElement Tabel1 = new TabelElement(19, 4);
            Tabel1.Randen.Alle = cTabelRandLijn;

            // Only the first three column widths are fixed (50 + 23 + 44 = 117 mm); the fourth
            // column, which holds the logos, is left without an explicit width.
            Tabel1.Kolommen[0].Breedte = new Eenheid(50, EenheidTypeEnum.Millimeter);
            Tabel1.Kolommen[1].Breedte = new Eenheid(23, EenheidTypeEnum.Millimeter);
            Tabel1.Kolommen[2].Breedte = new Eenheid(44, EenheidTypeEnum.Millimeter);

            // The same border line instance is used for the whole table, for each column's right
            // edge and for each row's top and right edges.
            Tabel1.Kolommen[0].Randen.Rechts = cTabelRandLijn;
            Tabel1.Kolommen[1].Randen.Rechts = cTabelRandLijn;
            Tabel1.Kolommen[2].Randen.Rechts = cTabelRandLijn;
            Tabel1.Kolommen[3].Randen.Rechts = cTabelRandLijn;

            // Row 0 is the title row: taller (20 mm) and shaded with the same background colour as
            // the two spacer rows 9 and 11.
            Tabel1.Rijen[0].Hoogte = new Eenheid(20, EenheidTypeEnum.Millimeter);
            Tabel1.Rijen[0].Randen.Rechts = cTabelRandLijn;
            Tabel1.Rijen[0].AchtergrondKleur = this.cAchtergrondKleurRij;

            // Gives rows 1 to 18 a default height of 9 mm and a top border; the lines after the
            // loop then override the height of rows 2, 9, 11 and 18, so they must stay after it.
            for (int i = 1; i < 19; i++)
            {
                Tabel1.Rijen[i].Hoogte = new Eenheid(9, EenheidTypeEnum.Millimeter);
                Tabel1.Rijen[i].Randen.Boven = cTabelRandLijn;
                Tabel1.Rijen[i].Randen.Rechts = cTabelRandLijn;
            }

            // Rows 9 and 11 are 5 mm shaded spacer rows around the heat demand row; row 18
            // (signature) is 20 mm so the floating signature has room.
            Tabel1.Rijen[2].Hoogte = new Eenheid(11, EenheidTypeEnum.Millimeter);
            Tabel1.Rijen[9].Hoogte = new Eenheid(5, EenheidTypeEnum.Millimeter);
            Tabel1.Rijen[9].AchtergrondKleur = this.cAchtergrondKleurRij;

            Tabel1.Rijen[11].Hoogte = new Eenheid(5, EenheidTypeEnum.Millimeter);
            Tabel1.Rijen[11].AchtergrondKleur = this.cAchtergrondKleurRij;
            Tabel1.Rijen[18].Hoogte = new Eenheid(20, EenheidTypeEnum.Millimeter);

            // Current row index, advanced by one after each row is filled; the comments on the
            // merges below refer to the resulting row numbers 0 to 18.
            int rijeen = 0;

            // Row 1.
            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("Rapport Netto warmtevraag", this.cFontKop2);
            // Merges work by giving the first cell a span and then removing the cells it covers.
            // Removal does not renumber the remaining cells: here columns 1, 2 and 3 are removed
            // one after another by their original indices, and row 10 later still addresses column
            // 3 after column 2 is gone.
            Tabel1.Cellen[rijeen, 0].ColSpan = 4;
            Tabel1.Cellen.RemoveAt(rijeen, 1);
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            // Row 2...5
            Bitmap OnderwijsgebouwBitmap = RapportResources.GeefWoningAfbeelding(Woningtype);
            // GeefWoningAfbeelding may return null for an unknown type; the image cell is then
            // left empty but still spans rows 1 to 4.
            if (OnderwijsgebouwBitmap != null)
                Tabel1.Cellen[rijeen, 0].Inhoud = new AfbeeldingElement(OnderwijsgebouwBitmap)
                {
                    Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle),
                    Breedte = new Eenheid(33, EenheidTypeEnum.Millimeter),
                    Hoogte = new Eenheid(33, EenheidTypeEnum.Millimeter)
                };
            // The image cell in column 0 spans rows 1 to 4, so column 0 is removed from rows 2, 3
            // and 4; those rows therefore only fill columns 1 and 2 and remove column 3.
            Tabel1.Cellen[rijeen, 0].RowSpan = 4;
            Tabel1.Cellen.RemoveAt(rijeen + 1, 0);
            Tabel1.Cellen.RemoveAt(rijeen + 2, 0);
            Tabel1.Cellen.RemoveAt(rijeen + 3, 0);
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement("Straat:");
            Tabel1.Cellen[rijeen, 2].Inhoud = new TekstElement(this.Straatnaam);
            Tabel1.Cellen[rijeen, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 2].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement("Nummer/Toevoeging:");
            // String concatenation treats a null part as empty, so Huisnummer "12" with no
            // Toevoeging gives "12 " with a trailing space.
            Tabel1.Cellen[rijeen, 2].Inhoud = new TekstElement(this.Huisnummer + " " + this.Toevoeging);
            Tabel1.Cellen[rijeen, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 2].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement("Postcode:");
            Tabel1.Cellen[rijeen, 2].Inhoud = new TekstElement(this.Postcode);
            Tabel1.Cellen[rijeen, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 2].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement("Plaats:");
            Tabel1.Cellen[rijeen, 2].Inhoud = new TekstElement(this.Plaatsnaam);
            Tabel1.Cellen[rijeen, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 2].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("Woningtype:");
            // The stored Woningtype code is shown as its description; a code the switch does not
            // know, including null or an empty string, appears as "onbekend".
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.GeefWoningTypeAanduiding(this.Woningtype));
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 3;
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("Gebruiksoppervlakte:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(Gebruiksoppervlakte);
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 3;
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("Registratiedatum:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            // Formats the date with the "d" (short date) pattern of the culture object
            // LorsaLin.DhCultureInfo.Standaard, not of the thread culture.
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.Afmelddatum.ToString("d", LorsaLin.DhCultureInfo.Standaard));
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 3;
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("Afmeldnummer:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.Afmeldnummer);
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 3;
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            // Row 9 is an empty spacer: a single cell spanning all four columns.
            Tabel1.Cellen[rijeen, 0].ColSpan = 4;
            Tabel1.Cellen.RemoveAt(rijeen, 1);
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("Netto warmtevraag woning*:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            // "F1" rounds to one decimal, e.g. 123.456 becomes "123.5"; no culture is passed, so
            // the decimal separator follows the current culture.
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.NettoWarmtevraag.ToString("F1"));
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            // Value spans columns 1 and 2 and the unit goes into column 3, which is still
            // addressed by its original index after column 2 is removed.
            Tabel1.Cellen[rijeen, 1].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen[rijeen, 3].Inhoud = new TekstElement("kWh/m² per jaar");
            Tabel1.Cellen[rijeen, 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;

            rijeen += 1;

            // Row 11 is the second empty spacer, merged the same way as row 9.
            Tabel1.Cellen[rijeen, 0].ColSpan = 4;
            Tabel1.Cellen.RemoveAt(rijeen, 1);
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("Rapport opgesteld door:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 0].ColSpan = 4;
            Tabel1.Cellen.RemoveAt(rijeen, 1);
            Tabel1.Cellen.RemoveAt(rijeen, 2);
            Tabel1.Cellen.RemoveAt(rijeen, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("- Adviesbedrijf:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.Adviesbedrijf);
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 2);

            Bitmap bmpLogoRalmedexBureau = null;
            // File.Exists returns false for a null or empty path, so an unset PadLogoAdviesbureau
            // falls through to the built-in logo; a path to a file that is not a valid image makes
            // the Bitmap constructor throw and no PDF is written.
            if (File.Exists(PadLogoAdviesbureau))
            {
                bmpLogoRalmedexBureau = new Bitmap(this.PadLogoAdviesbureau);
            }

            // haal het standaard logo op
            if (bmpLogoRalmedexBureau == null)
            {
                // Fallback logo from the project's embedded resources, used whenever no readable
                // file was found at PadLogoAdviesbureau.
                bmpLogoRalmedexBureau = Regelgeving.Rapportage.Properties.Resources.RALMEDEX_logo;
            }

            // The null check covers the case where the resource itself yields null; the cell then
            // stays empty but is still merged below.
            if (bmpLogoRalmedexBureau != null)
                Tabel1.Cellen[rijeen, 3].Inhoud = new AfbeeldingElement(bmpLogoRalmedexBureau)
                {
                    Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle),
                    Breedte = new Eenheid(22.5, EenheidTypeEnum.Millimeter),
                    Hoogte = new Eenheid(22.5, EenheidTypeEnum.Millimeter)
                };
            Tabel1.Cellen[rijeen, 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            // The logo in column 3 spans rows 13 to 15 (Adviesbedrijf, Certificaatnummer, KvK
            // nummer), which is why those rows span only columns 1 and 2 for their values.
            Tabel1.Cellen[rijeen, 3].RowSpan = 3;
            Tabel1.Cellen.RemoveAt(rijeen + 1, 3);
            Tabel1.Cellen.RemoveAt(rijeen + 2, 3);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("- Certificaatnummer:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.Certifictaatnummer);
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 2);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("- KvK nummer:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.KvKNummer);
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 2);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("- Naam opnemer/adviseur:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.Adviseurnaam);
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 2);

            // The second logo always comes from the resources, with no file path option, and sits
            // beside rows 16 to 18.
            Bitmap bmpLogoEpbd = Regelgeving.Rapportage.Properties.Resources.LogoEPBD;
            if (bmpLogoEpbd != null)
                Tabel1.Cellen[rijeen, 3].Inhoud = new AfbeeldingElement(bmpLogoEpbd)
                {
                    Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle),
                    Breedte = new Eenheid(22.5, EenheidTypeEnum.Millimeter),
                    Hoogte = new Eenheid(22.5, EenheidTypeEnum.Millimeter)
                };
            
            Tabel1.Cellen[rijeen, 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            // Spans rows 16 to 18 (adviser name, exam number, signature); row 18 is the last table
            // row, so rijeen + 2 is the highest index this removal may reach without going past
            // the 19-row grid.
            Tabel1.Cellen[rijeen, 3].RowSpan = 3;
            Tabel1.Cellen.RemoveAt(rijeen + 1, 3);
            Tabel1.Cellen.RemoveAt(rijeen + 2, 3);
            
            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("- Examennummer:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].Inhoud = new TekstElement(this.Examennummer);
            Tabel1.Cellen[rijeen, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Tabel1.Cellen[rijeen, 1].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 2);

            rijeen += 1;

            Tabel1.Cellen[rijeen, 0].Inhoud = new TekstElement("- Handtekening:");
            Tabel1.Cellen[rijeen, 0].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
            Bitmap bmpHandtekening = null;

            // The signature is looked up in two steps: first the file at PadHandtekening, then,
            // only if that gave nothing and Examennummer is not blank, an image keyed by the exam
            // number. With neither, no signature is drawn at all.
            if (File.Exists(PadHandtekening))
            {
                bmpHandtekening = new Bitmap(this.PadHandtekening);
            }

            if (bmpHandtekening == null && !string.IsNullOrWhiteSpace(this.Examennummer))
            {
                bmpHandtekening = RapportResources.GeefHandtekeningAfbeelding(Examennummer);
            }

            // The signature cell itself stays empty; the image is placed over it by the floating
            // anchor added after the table.
            Tabel1.Cellen[rijeen, 1].ColSpan = 2;
            Tabel1.Cellen.RemoveAt(rijeen, 2);

            Pagina1.Elementen.Add(Tabel1);

            // The bullet marker "*" matches the asterisk in the label "Netto warmtevraag woning*",
            // turning this list item into the footnote for that row.
            OpsommingElement Opsomming = new OpsommingElement("*");
            OpsommingItem OpsommingItem1 = new OpsommingItem("Berekening van de netto warmtevraag is gebaseerd op de vigerende NEN7120 inclusief de door wet- en regelgeving aangewezen" +
                "\ncorrectie-/aanvullingsbladen, rekening houdend met de standaard binnencondities zoals gedefinieerd in NEN7120");
            Opsomming.Elementen.Add(OpsommingItem1);

            Opsomming.Inspringing = new Eenheid(3, EenheidTypeEnum.Millimeter);
            Pagina1.Elementen.Add(Opsomming);

            if (bmpHandtekening != null)
            {
                // Handtekening
                AnkerElement HandtekeningAnker = new AnkerElement();
                // 167 mm is the sum of the heights of rows 0 to 17 (20 + 11 + 5 + 5 + 14 × 9), and
                // 60 mm lies within the merged columns 1–2, which start at 50 mm. These offsets
                // are fixed numbers, so changing a row height or column width above does not move
                // the signature with it.
                HandtekeningAnker.Float(new Eenheid(60, EenheidTypeEnum.Millimeter), new Eenheid(167, EenheidTypeEnum.Millimeter), 10);

                AfbeeldingElement HandtekeningImage = new AfbeeldingElement(bmpHandtekening);
                HandtekeningImage.Uitlijning = new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Middle, AfbeeldingUitlijningVerticaalEnum.Middle);
                HandtekeningImage.Breedte = new Eenheid(30, EenheidTypeEnum.Millimeter);
                HandtekeningImage.Hoogte = new Eenheid(30, EenheidTypeEnum.Millimeter);
                HandtekeningAnker.Elementen.Add(HandtekeningImage);

                Pagina1.Elementen.Add(HandtekeningAnker);
            }

            EenvoudigRapport.Elementen.Add(Pagina1);

            // Render document.
            EenvoudigRapport.Render();

            // Save document.
            EenvoudigRapport.Save(Pad);
        }

        #endregion Public methods

        #region Private methods


        /// <summary>
        /// Translates a dwelling type code, as built by GeefWoningType, into a Dutch description.
        /// Any value with no matching case, including null, an empty string or a bare digit such as
        /// "4", returns "onbekend".
        /// </summary>
        private string GeefWoningTypeAanduiding(string WoningType)
        {
            string omschrijving = "onbekend";

            // Codes "1" to "3" and "8" have no letter; "4" to "7" need a letter a–f, and only "7"
            // also accepts g, h and i.
            switch (WoningType)
            {
                case "1":
                    omschrijving = "vrijstaande woning";
                    break;
                case "2":
                    omschrijving = "twee-onder-één-kap woning";
                    break;
                case "3":
                    omschrijving = "rijwoning, tussen";
                    break;
                case "4a":
                    omschrijving = "galerijwoning, hoek-dak";
                    break;
                case "4b":
                    omschrijving = "galerijwoning, hoek-tussen";
                    break;
                case "4c":
                    omschrijving = "galerijwoning, hoek-vloer";
                    break;
                case "4d":
                    omschrijving = "galerijwoning, tussen-dak";
                    break;
                case "4e":
                    omschrijving = "galerijwoning, tussen-tussen";
                    break;
                case "4f":
                    omschrijving = "galerijwoning, tussen-vloer";
                    break;
                case "5a":
                    omschrijving = "portiekwoning, hoek-dak";
                    break;
                case "5b":
                    omschrijving = "portiekwoning, hoek-tussen";
                    break;
                case "5c":
                    omschrijving = "portiekwoning, hoek-vloer";
                    break;
                case "5d":
                    omschrijving = "portiekwoning, tussen-dak";
                    break;
                case "5e":
                    omschrijving = "portiekwoning, tussen-tussen";
                    break;
                case "5f":
                    omschrijving = "portiekwoning, tussen-vloer";
                    break;
                case "6a":
                    omschrijving = "maisonette, hoek-dak";
                    break;
                case "6b":
                    omschrijving = "maisonette, hoek-tussen";
                    break;
                case "6c":
                    omschrijving = "maisonette, hoek-vloer";
                    break;
                case "6d":
                    omschrijving = "maisonette, tussen-dak";
                    break;
                case "6e":
                    omschrijving = "maisonette, tussen-tussen";
                    break;
                case "6f":
                    omschrijving = "maisonette, tussen-vloer";
                    break;
                case "7a":
                    omschrijving = "overige flatwoning, hoek-dak";
                    break;
                case "7b":
                    omschrijving = "overige flatwoning, hoek-tussen";
                    break;
                case "7c":
                    omschrijving = "overige flatwoning, hoek-vloer";
                    break;
                case "7d":
                    omschrijving = "overige flatwoning, tussen-dak";
                    break;
                case "7e":
                    omschrijving = "overige flatwoning, tussen-tussen";
                    break;
                case "7f":
                    omschrijving = "overige flatwoning, tussen-vloer";
                    break;
                case "7g":
                    omschrijving = "overige flatwoning, tussen-vloer-dak";
                    break;
                case "7h":
                    omschrijving = "overige flatwoning, hoek-vloer-dak";
                    break;
                case "7i":
                    omschrijving = "overige flatwoning totaal";
                    break;
                case "8":
                    omschrijving = "rijwoning, hoek";
                    break;
            }

            return omschrijving;
        }

        #endregion Private methods

        /// <summary>
        /// Builds a dwelling type code from a main type and a subtype; a main type outside 1 to 8
        /// returns an empty string. Examples: (2, 10) gives "8", (4, 7) gives "4d", (7, 8) gives
        /// "7h", (8, any) gives "7i", and (3, 5) gives "3" because the subtype is ignored for types
        /// 1 to 3.
        /// </summary>
        public static string GeefWoningType(int Hoofdtype, int Subtype)
        {
            string Woningtype = "";
            if (Hoofdtype > 0 && Hoofdtype < 9)
            {
                string Type = Hoofdtype.ToString();
                string SubType = "";

                // Uitzondering hoek-rijwoning
                if (Hoofdtype == 2 && Subtype == 10)
                {
                    Type = "8";
                }
                else if (Hoofdtype >= 4 && Hoofdtype <= 7)
                {
                    // De subtypen 'X-dak', 'X-tussen', 'X-vloer' zijn alleen van toepassing bij type 4 tot 7
                    switch (Subtype)
                    {
                        case 1:
                            SubType = "a";
                            break;
                        case 2:
                            SubType = "b";
                            break;
                        case 3:
                            SubType = "c";
                            break;
                        case 4:
                            SubType = "d";
                            break;
                        case 5:
                            SubType = "e";
                            break;
                        case 6:
                            SubType = "f";
                            break;
                        // For types 4 to 6, subtype 7 is treated like subtype 4 ("d"); only type 7
                        // has its own letter "g". For example, (6, 7) gives "6d" and (7, 7) gives
                        // "7g".
                        case 7:
                            // Uitzondering overige flatwoning tussen-vloer-dak
                            if (Hoofdtype == 7)
                            {
                                SubType = "g";
                            }
                            else
                            {
                                SubType = "d";
                            }
                            break;
                        // Likewise, subtype 8 becomes "a" for types 4 to 6 and "h" only for type
                        // 7, e.g. (5, 8) gives "5a".
                        case 8:
                            // Uitzondering overige flatwoning hoek-vloer-dak
                            if (Hoofdtype == 7)
                            {
                                SubType = "h";
                            }
                            else
                            {
                                SubType = "a";
                            }
                            break;
                    }
                }
                else if (Hoofdtype == 8)
                {
                    Type = "7";
                    SubType = "i";
                }
                // Joins the digit with the letter, which may be empty, e.g. "4" + "d" = "4d" or
                // "2" + "" = "2".
                Woningtype = Type + SubType;
            }
            return Woningtype;
        }
    }
}
