/*
 * Builds three tables of a survey form for one calculation zone: flat roofs, pitched roofs and
 * panels that are part of a window frame. Each builder filters the zone's constructions, sizes the
 * table to at least four data rows plus fixed rows, and applies borders and row heights. It then
 * writes a title row, a header row, one row per construction, blank filler rows and numbered
 * footnotes, and returns the new table. The builders share only the class's style constants and
 * helpers (MaakTabelRij, MaakSubTabelRc, GeefAfkortingBegrenzing, VoegVoetnootToe). The panel
 * table gets its insulation columns from BepaalPaneelIsolatie rather than from the construction
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNia;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public partial class Opnameformulier
    {
        /// <summary>
        /// Returns a seven-column table of roof constructions with a slope under 15 degrees. Rows
        /// run as title, header, data, filler up to row 5, then two footnotes.
        /// </summary>
        private TabelElement MaakTabelPlatDak(EPGRekenzone Rekenzone)
        {
            // Math.Abs makes a slope of -10 count as flat. Roofs with zero or negative area are
            // left out. A roof with A > 0 lands here or in the pitched-roof table, because the two
            // slope tests are complements.
            var constructies = Rekenzone.Constructies.Where(x => x.IsDak && x.A > 0 && Math.Abs(x.Helling) < 15.0);
            // The 4 fixed rows are the title, the header and two footnotes. With 2 flat roofs,
            // Max(4, 2) + 4 = 8 rows; with 6 roofs, 6 + 4 = 10 rows, so every construction gets
            // its own row.
            var aantalRijen = Math.Max( 4, constructies.Count()) + 4; // 4 header, minimale aantal constructies
            // Columns 0 to 6 are name, area, insulation present, thickness or building year, air
            // cavity, boundary and quality statement.
            var tabel = new TabelElement(aantalRijen, 7);
            tabel.CelSpacing = new Eenheid(0.0, EenheidTypeEnum.Mm);
            tabel.Randen.Alle = cTabelRandLijn;
            // Column 0 keeps the table's default width. Columns 1 to 5 are 15 mm and column 6 is
            // 30 mm, to hold the Rc subtable.
            tabel.Kolommen[1].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[2].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[3].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[4].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[5].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[6].Breedte = new Eenheid(30.0, EenheidTypeEnum.Mm);

            // Randen
            foreach (TabelKolomElement kolom in tabel.Kolommen)
                kolom.Randen.Rechts = cTabelRandLijn;
            // Every row starts at single height with a bottom border. The title, header and data
            // rows then override the height where needed.
            foreach (TabelRijElement rij in tabel.Rijen)
            {
                rij.Hoogte = cEnkeleRijHoogte;
                rij.Randen.Onder = cTabelRandLijn;
            }

            // Titel
            tabel.Rijen[1].Hoogte = cDubbeleRijHoogte;
            // Row 0 is the title; RijIndex then walks down the rows, and the later footnote
            // positions depend on where it ends.
            int RijIndex = 0;
            MaakTabelRij(tabel, RijIndex, new TekstElement("Plat dak", cFontKop3));

            // Header
            var cellStijlen = new List<TabelCelStijl>() { cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader,
                cCelStijlHeader, cCelStijlHeader, cCelStijlHeader };
            // The header texts and the style list have seven entries each, one per column. The
            // pre-increment puts the header on row 1.
            MaakTabelRij(tabel, ++RijIndex, new List<string>() { "Naam bouwdeel", "Opper- vlakte [m²]", "Isolatie aanwezig",
                    "Dikte isolatie [mm] of bouwjaar", "Lucht- spouw (1)", "Begren- zing (2)", "Kwaliteitsverklaring" },
                    cellStijlen, cFontStandaardKlein);

            // The filter is a deferred query, so it runs again here after Count(). Each matching
            // roof gets one double-height row, starting at row 2.
            foreach (EPGConstructie constructie in constructies)
            {
                RijIndex++;
                tabel.Rijen[RijIndex].Hoogte = cDubbeleRijHoogte;
                tabel.Cellen[RijIndex, 0].Inhoud = new TekstElement(constructie.Naam, cFontStandaardKlein);
                tabel.Cellen[RijIndex, 1].Inhoud = new TekstElement(constructie.A.ToString(2), cFontStandaardKlein);
                // bool.ToString() gives "True" or "False", so the cell shows "true" or "false".
                tabel.Cellen[RijIndex, 2].Inhoud = new TekstElement(constructie.IsolatieAanwezig.ToString().ToLower(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 3].Inhoud = new TekstElement(constructie.IsolatieDikte.ToString(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 4].Inhoud = new TekstElement(constructie.Luchtspouw.ToStringNL().ToLower(), cFontStandaardKlein);
                // The boundary is shortened with the roof kind of construction, matching the codes
                // in footnote 2.
                tabel.Cellen[RijIndex, 5].Inhoud = new TekstElement(GeefAfkortingBegrenzing(constructie.Begrenzing, 
                    ConstructieTypeEnum.Dak), cFontStandaardKlein);
                // The quality column holds a nested table built from the Rc text and the
                // construction name. Zero padding on the cell lets that subtable fill it.
                tabel.Cellen[RijIndex, 6].Inhoud = MaakSubTabelRc(constructie.Rc.ToString(), constructie.Naam);
                tabel.Cellen[RijIndex, 6].Stijl.Padding.Alle = new Eenheid(0.0, EenheidTypeEnum.Pixel);
            }
            // After the loop RijIndex points at the last data row, or at the header if nothing
            // matched; adding 1 moves it to the first free row.
            RijIndex += 1;
            // With 1 roof, RijIndex is 3 here, so rows 3 to 5 become blank double-height rows.
            // With 4 or more roofs the loop does not run, keeping the four-row minimum.
            for (; RijIndex < 6; RijIndex++) // vullen als er minder dan 4 constructies zijn
            {
                tabel.Rijen[RijIndex].Hoogte = cDubbeleRijHoogte;
                tabel.Cellen[RijIndex, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 1].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 2].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 3].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 4].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 5].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 6].Inhoud = MaakSubTabelRc("", "");
                tabel.Cellen[RijIndex, 6].Stijl.Padding.Alle = new Eenheid(0.0, EenheidTypeEnum.Pixel);
            }

            // Voetnoot
            VoegVoetnootToe(tabel, RijIndex, 1, "Luchtspouw aanwezig: alleen invullen als er geen isolatie aanwezig is," +
                " isolatiedikte niet te bepalen is of als de isolatiedikte < 4 cm is!", 7);
            // Footnote 1 went on the first free row; footnote 2 goes directly below it, on the
            // table's last row. For 1 roof that is rows 6 and 7 of 8.
            VoegVoetnootToe(tabel, ++RijIndex, 2, "Begrenzing: buitenlucht of water (BW), bovenliggende onverwarmde ruimte (BO), grond (G)," +
                " serre of atrium (SA), balkonafdichting (BA).", 7);

            // The caller receives a fully filled table; no state is kept between calls.
            return tabel;
        }

        /// <summary>
        /// Returns a nine-column table of roof constructions with a slope of 15 degrees or more. It
        /// follows the flat-roof layout, plus orientation and thatched-roof columns and a third
        /// footnote.
        /// </summary>
        private TabelElement MaakTabelHellendDak(EPGRekenzone Rekenzone)
        {
            // Uses >= 15.0 so a roof at exactly 15 degrees appears here and not in the flat-roof
            // table.
            var constructies = Rekenzone.Constructies.Where(x => x.IsDak && x.A > 0 && Math.Abs(x.Helling) >= 15.0);
            // The 5 fixed rows are the title, the header and three footnotes. With no pitched
            // roofs, Max(4, 0) + 5 = 9 rows.
            var aantalRijen = Math.Max(4, constructies.Count()) + 5; // 5 header, minimale aantal constructies
            // Columns 0 to 8 are name, area, orientation, insulation, thickness or year, air
            // cavity, boundary, thatched roof and quality statement.
            var tabel = new TabelElement(aantalRijen, 9);
            tabel.CelSpacing = new Eenheid(0.0, EenheidTypeEnum.Mm);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[1].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[2].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[3].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[4].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[5].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[6].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[7].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            // Only the last column, which holds the Rc subtable, is wider at 30 mm.
            tabel.Kolommen[8].Breedte = new Eenheid(30.0, EenheidTypeEnum.Mm);

            // Randen
            foreach (TabelKolomElement kolom in tabel.Kolommen)
                kolom.Randen.Rechts = cTabelRandLijn;
            foreach (TabelRijElement rij in tabel.Rijen)
            {
                rij.Hoogte = cEnkeleRijHoogte;
                rij.Randen.Onder = cTabelRandLijn;
            }

            // Titel
            tabel.Rijen[1].Hoogte = cDubbeleRijHoogte;
            int RijIndex = 0;
            // Row 0 holds the title; row 1 was already set to double height above.
            MaakTabelRij(tabel, RijIndex, new TekstElement("Hellend dak", cFontKop3));

            // Header
            var cellStijlen = new List<TabelCelStijl>() { cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader,
            cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader };
            // Nine header texts match the nine styles and columns. Changing a column means
            // changing both lists and the cell indexes below.
            MaakTabelRij(tabel, ++RijIndex, new List<string>() { "Naam bouwdeel", "Opper- vlakte [m²]", "Oriëntatie", "Isolatie aanwezig",
                    "Dikte isolatie [mm] of bouwjaar", "Lucht- spouw (1)", "Begren- zing (2)", "Rieten dak (3)", "Kwaliteitsverklaring" },
                    cellStijlen, cFontStandaardKlein);

            // Each pitched roof fills row 2 onward. The query is enumerated again here, after the
            // Count() used for sizing.
            foreach (EPGConstructie constructie in constructies)
            {
                RijIndex++;
                tabel.Rijen[RijIndex].Hoogte = cDubbeleRijHoogte;
                tabel.Cellen[RijIndex, 0].Inhoud = new TekstElement(constructie.Naam, cFontStandaardKlein);
                tabel.Cellen[RijIndex, 1].Inhoud = new TekstElement(constructie.A.ToString(2), cFontStandaardKlein);
                // The orientation appears in its short form, in column 2, which the flat-roof
                // table does not have.
                tabel.Cellen[RijIndex, 2].Inhoud = new TekstElement(constructie.Orientatie.ToShortString(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 3].Inhoud = new TekstElement(constructie.IsolatieAanwezig.ToString().ToLower(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 4].Inhoud = new TekstElement(constructie.IsolatieDikte.ToString(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 5].Inhoud = new TekstElement(constructie.Luchtspouw.ToStringNL().ToLower(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 6].Inhoud = new TekstElement(GeefAfkortingBegrenzing(constructie.Begrenzing, 
                    ConstructieTypeEnum.Dak), cFontStandaardKlein);
                // The thatched-roof flag is rendered with ToStringNL and lowercased, like the
                // air-cavity column.
                tabel.Cellen[RijIndex, 7].Inhoud = new TekstElement(constructie.IsRietenDak.ToStringNL().ToLower(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 8].Inhoud = MaakSubTabelRc(constructie.Rc.ToString(), constructie.Naam);
                tabel.Cellen[RijIndex, 8].Stijl.Padding.Alle = new Eenheid(0.0, EenheidTypeEnum.Pixel);
            }
            // Moves from the last written row to the first free one. With 3 roofs, RijIndex goes
            // from 4 to 5.
            RijIndex += 1;
            // Pads only up to row 5, so data and filler rows together always cover rows 2 to 5.
            for (; RijIndex < 6; RijIndex++) // vullen als er minder dan 4 constructies zijn
            {
                tabel.Rijen[RijIndex].Hoogte = cDubbeleRijHoogte;
                tabel.Cellen[RijIndex, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 1].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 2].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 3].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 4].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 5].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 6].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 7].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 8].Inhoud = MaakSubTabelRc("", "");
                tabel.Cellen[RijIndex, 8].Stijl.Padding.Alle = new Eenheid(0.0, EenheidTypeEnum.Pixel);
            }

            // Voetnoot
            VoegVoetnootToe(tabel, RijIndex, 1, "Luchtspouw aanwezig: alleen invullen als er geen isolatie aanwezig is," +
                " isolatiedikte niet te bepalen is of als de isolatiedikte < 4 cm is!", 7);
            // Footnote 2 sits on the row after footnote 1.
            VoegVoetnootToe(tabel, ++RijIndex, 2, "Begrenzing: buitenlucht of water (BW), bovenliggende onverwarmde ruimte (BO), grond (G)," +
                " serre of atrium (SA), balkonafdichting (BA).", 7);
            // Footnote 3 takes the last row. With 0 roofs the footnotes land on rows 6, 7 and 8 of
            // the 9-row table.
            VoegVoetnootToe(tabel, ++RijIndex, 3, "Rieten dak aanwezig: zie volgende tabel.", 4);

            return tabel;
        }

        /// <summary>
        /// Returns a nine-column table of panels in a window frame. Frame type and insulation
        /// values are derived from the panel's feature and Rc, not read as stored fields.
        /// </summary>
        private TabelElement MaakTabelPaneel(EPGRekenzone Rekenzone)
        {
            // Panels are chosen by the "Paneel" type text. Parts with zero area are left out.
            var constructies = Rekenzone.Constructies.Where(x => x.ConstructieType == "Paneel" && x.A > 0);
            // With 3 panels, Max(4, 3) + 5 = 9 rows: title, header, four data or filler rows and
            // three footnotes.
            var aantalRijen = Math.Max(4, constructies.Count()) + 5; // 5 header + minimale aantal constructies
            var tabel = new TabelElement(aantalRijen, 9);
            tabel.CelSpacing = new Eenheid(0.0, EenheidTypeEnum.Mm);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[1].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[2].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[3].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[4].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[5].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[6].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[7].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            tabel.Kolommen[8].Breedte = new Eenheid(30.0, EenheidTypeEnum.Mm);

            // Randen
            foreach (TabelKolomElement kolom in tabel.Kolommen)
                kolom.Randen.Rechts = cTabelRandLijn;
            foreach (TabelRijElement rij in tabel.Rijen)
            {
                rij.Hoogte = cEnkeleRijHoogte;
                rij.Randen.Onder = cTabelRandLijn;
            }

            // Titel
            tabel.Rijen[1].Hoogte = cDubbeleRijHoogte;
            int RijIndex = 0;
            // The title row is written the same way as in the roof tables; only the text differs.
            MaakTabelRij(tabel, RijIndex, new TekstElement("Paneel (onderdeel van het kozijn)", cFontKop3));

            // Header
            RijIndex++;
            // The header is filled cell by cell, each cell getting its text and the header style.
            // The column order here must match the data cells below.
            tabel.Cellen[RijIndex, 0].Inhoud = new TekstElement("Naam bouwdeel", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 0].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 1].Inhoud = new TekstElement("Opper- vlakte [m²]", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 1].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 2].Inhoud = new TekstElement("Type kozijn (2)", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 2].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 3].Inhoud = new TekstElement("Oriëntatie", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 3].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 4].Inhoud = new TekstElement("Isolatie", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 4].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 5].Inhoud = new TekstElement("Dikte isolatie [mm]", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 5].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 6].Inhoud = new TekstElement("Lucht- spouw (1)", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 6].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 7].Inhoud = new TekstElement("Begren- zing (3)", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 7].Stijl = cCelStijlHeader;
            tabel.Cellen[RijIndex, 8].Inhoud = new TekstElement("Kwaliteitsverklaring", cFontStandaardKlein);
            tabel.Cellen[RijIndex, 8].Stijl = cCelStijlHeader;
            // Moves to row 2. Unlike the roof tables, this loop increments after writing each row,
            // so RijIndex already points at the first free row when the loop ends.
            RijIndex++;

            foreach (EPGConstructie constructie in constructies)
            {
                bool Iso;
                double IsoDikte;
                bool Spouw;
                // Thickness, cavity and insulation presence come from a lookup on frame type and
                // Rc. The construction's own insulation fields are not used here.
                BepaalPaneelIsolatie(constructie, out Iso, out IsoDikte, out Spouw);

                tabel.Rijen[RijIndex].Hoogte = cDubbeleRijHoogte;
                tabel.Cellen[RijIndex, 0].Inhoud = new TekstElement(constructie.Naam, cFontStandaardKlein);
                tabel.Cellen[RijIndex, 1].Inhoud = new TekstElement(constructie.A.ToString(2), cFontStandaardKlein);
                // The frame-type code comes from the panel's Kenmerk; footnote 2 explains the
                // codes.
                tabel.Cellen[RijIndex, 2].Inhoud = new TekstElement(GeefKozijnTypeAanduiding(constructie.Kenmerk), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 3].Inhoud = new TekstElement(constructie.Orientatie.ToShortString(), cFontStandaardKlein);
                // This table does not lowercase the ToStringNL results, unlike the roof tables.
                tabel.Cellen[RijIndex, 4].Inhoud = new TekstElement(Iso.ToStringNL(), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 5].Inhoud = new TekstElement(IsoDikte.ToString(0), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 6].Inhoud = new TekstElement(Spouw.ToStringNL(), cFontStandaardKlein);
                // The boundary is shortened using the wall/floor/roof construction kind. That is
                // why footnote 3 lists a neighbouring unheated space (NO) instead of the roof
                // tables' BO.
                tabel.Cellen[RijIndex, 7].Inhoud = new TekstElement(GeefAfkortingBegrenzing(constructie.Begrenzing, cEnums.ConstructieTypeEnum.WandVloerDak), cFontStandaardKlein);
                tabel.Cellen[RijIndex, 8].Inhoud = MaakSubTabelRc(constructie.Rc.ToString(), constructie.Naam);
                tabel.Cellen[RijIndex, 8].Stijl.Padding.Alle = new Eenheid(0.0, EenheidTypeEnum.Pixel);
                RijIndex++;
            }
            // Starts directly at the first free row. With 2 panels, rows 4 and 5 are padded.
            for (; RijIndex < 6; RijIndex++) // vullen als er minder dan 4 constructies zijn
            {
                tabel.Rijen[RijIndex].Hoogte = cDubbeleRijHoogte;
                tabel.Cellen[RijIndex, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 1].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 2].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 3].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 4].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 5].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 6].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 7].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                tabel.Cellen[RijIndex, 8].Inhoud = MaakSubTabelRc("", "");
                tabel.Cellen[RijIndex, 8].Stijl.Padding.Alle = new Eenheid(0.0, EenheidTypeEnum.Pixel);
            }

            // Voetnoot
            VoegVoetnootToe(tabel, RijIndex, 1, "Luchtspouw aanwezig: alleen invullen als er geen isolatie aanwezig is," +
                " isolatiedikte niet te bepalen is of als de isolatiedikte < 4 cm is!", 7);
            // Footnote 2 describes the frame types shown in column 2.
            VoegVoetnootToe(tabel, ++RijIndex, 2, "Type kozijn, keuze uit: A: hout/kunstof, B: metaal thermisch onderbroken, C: metaal niet thermisch onderbroken.", 4);
            // Footnote 3 goes on the last row. With 4 or fewer panels the footnotes are rows 6, 7
            // and 8.
            VoegVoetnootToe(tabel, ++RijIndex, 3, "Begrenzing: buitenlucht of water (BW), naastliggende onverwarmde ruimte (NO), grond (G)," +
                " serre of atrium (SA), balkonafdichting (BA).", 7);

            return tabel;
        }

        /// <summary>
        /// Derives a panel's insulation data from its frame type and Rc, returned through three out
        /// parameters.
        /// </summary>
        private void BepaalPaneelIsolatie(EPGConstructie Paneel, out bool Iso, out double IsoDikte, out bool Spouw)
        {
            string lKozijnType = GeefKozijnTypeAanduiding(Paneel.Kenmerk);
            // Both lookups take the same frame-type code and Rc value, so the thickness and cavity
            // answers are consistent.
            IsoDikte = TabelP1.IsolatieDikte(lKozijnType, Paneel.Rc);
            Spouw = TabelP1.Luchtspouw(lKozijnType, Paneel.Rc);
            // Insulation counts as present only for a thickness above zero. A lookup result of 0
            // gives false.
            Iso = IsoDikte > 0;
        }
    }
}
