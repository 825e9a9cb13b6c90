/*
 * Turns a calculation zone's constructions and floors into fixed-layout recording tables, and
 * assembles the installations chapter of the form. Each table builder follows the same steps. It
 * filters its source items, sizes a TabelElement so a minimum number of data rows always exists,
 * and sets column widths, borders and row heights. It then writes a title row and a column-label
 * row, fills one row per item and pads with blank rows up to the minimum before appending footnote
 * rows. The quality-declaration column of every table holds a nested 2x2 table from
 * MaakSubTabelRc. That table shows an Rc value and document number only when
 * ZoekGelijkwaardigheidsverklaring finds a declaration for the item's name.
 * MaakHoofdstukInstallaties appends chapters to the Document in a fixed order, so the call order
 * there is the printed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBBCommon;
using ZentaRen;
using AlbeNia;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.Particulier;
using DorviNo;

namespace Regelgeving.NEN7120
{
    public partial class Opnameformulier
    {
        /// <summary>
        /// Builds the facade table. Row 0 is the title, row 1 the column labels, data starts at row
        /// 2, and the last two rows hold the footnotes. The filter keeps only "Gevel" constructions
        /// with positive area. Because the name is lowercased before the "deur" check, "Voordeur"
        /// and "DEUR" are both excluded.
        /// </summary>
        private TabelElement MaakTabelWandLucht(EPGRekenzone Rekenzone)
        {
            // Filter de gevels met een oppervlakte, zonder deuren en zonder gevels aan grond, kruipruimte, kelder of aanliggend gebouw
            var lijstMetGevels = Rekenzone.Constructies.Where(x => x.ConstructieType == "Gevel" &&
                                                                   x.A > 0 &&
                                                                   !x.Naam.ToLower().Contains("deur") &&
                                                                   x.Begrenzing != cEnums.BegrenzingTypeEnum.KelderDakVloer &&
                                                                   x.Begrenzing != cEnums.BegrenzingTypeEnum.KruipruimteVloer &&
                                                                   x.Begrenzing != cEnums.BegrenzingTypeEnum.BuitenGrond &&
                                                                   x.Begrenzing != cEnums.BegrenzingTypeEnum.AanliggendGebouw);

            // The row count is two header rows, at least six data rows and two footnote rows. With
            // 3 facades: Max(6,3)+4 = 10 rows, data in 2..4, blanks in 5..7, footnotes in 8..9.
            // With 9 facades: 13 rows, data in 2..10, no blanks, footnotes in 11..12. Count() runs
            // the lazy filter here and again in the foreach below.
            TabelElement Tabel = new TabelElement(Math.Max(6, lijstMetGevels.Count()) + 4, 8);
            Tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.NPP);

            // The table-wide border is drawn together with each column's right border and each
            // row's bottom border set below, so every cell gets a grid line. Column 0 gets no
            // explicit width.
            Tabel.Randen.Alle = cTabelRandLijn;
            Tabel.Kolommen[1].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[2].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[3].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[4].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[5].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[6].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            // The last column is twice as wide because it holds the nested Rc/Nr subtable.
            Tabel.Kolommen[7].Breedte = new Eenheid(30, EenheidTypeEnum.NPP);
            foreach (TabelKolomElement Kolom in Tabel.Kolommen)
                Kolom.Randen.Rechts = cTabelRandLijn;

            // Every row first gets single height. Row 1 is then raised because its labels are
            // long, and data and blank rows are raised individually as they are filled.
            foreach (TabelRijElement RIj in Tabel.Rijen)
            {
                RIj.Hoogte = cEnkeleRijHoogte;
                RIj.Randen.Onder = cTabelRandLijn;
            }
            Tabel.Rijen[1].Hoogte = cDubbeleRijHoogte;

            //Header
            int i = 0;
            TekstElement Header = new TekstElement("Gevel", cFontKop3);
            MaakTabelRij(Tabel, i, Header);

            //Kolom header
            List<TabelCelStijl> CelStijlen = new List<TabelCelStijl> { cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader };
            // Eight labels and eight styles, one per column of the 8-column table. Adding a column
            // means changing the constructor, the widths, this list and every Cellen[i, n] write
            // together.
            MaakTabelRij(Tabel, ++i, new List<string> { "Naam bouwdeel", "Opper- vlakte [m²]", "Oriëntatie", "Isolatie aanwezig", "Dikte isolatie [mm] of bouwjaar", "Lucht- spouw (1)", "Begren- zing (2)", "Kwaliteitsverklaring" }, CelStijlen, cFontStandaardKlein);

            //Inhoud
            foreach (EPGConstructie Constructie in lijstMetGevels)
            {
                // i is incremented before writing, so the first data row is 2, directly below the
                // label row.
                i++;
                Tabel.Rijen[i].Hoogte = cDubbeleRijHoogte;
                Tabel.Cellen[i, 0].Inhoud = new TekstElement(Constructie.Naam, cFontStandaardKlein);
                Tabel.Cellen[i, 1].Inhoud = new TekstElement(Constructie.A.ToString(2), cFontStandaardKlein);
                Tabel.Cellen[i, 2].Inhoud = new TekstElement(Constructie.Orientatie.ToShortString(), cFontStandaardKlein);
                Tabel.Cellen[i, 3].Inhoud = new TekstElement(Constructie.IsolatieAanwezig.ToString().ToLower(), cFontStandaardKlein);
                Tabel.Cellen[i, 4].Inhoud = new TekstElement(Constructie.IsolatieDikte.ToString(), cFontStandaardKlein);
                Tabel.Cellen[i, 5].Inhoud = new TekstElement(Constructie.Luchtspouw.ToStringNL().ToLower(), cFontStandaardKlein);
                // Passing WandVloerDak selects the abbreviation set that footnote (2) of this
                // table explains (BW, NO, G, SA, BA).
                Tabel.Cellen[i, 6].Inhoud = new TekstElement(GeefAfkortingBegrenzing(Constructie.Begrenzing, cEnums.ConstructieTypeEnum.WandVloerDak), cFontStandaardKlein);
                // The Rc cell holds a subtable, not text. Its padding is set to zero right after
                // so the subtable fills the cell edge to edge.
                Tabel.Cellen[i, 7].Inhoud = MaakSubTabelRc(Constructie.Rc.ToString(), Constructie.Naam);
                Tabel.Cellen[i, 7].Stijl.Padding.Alle = new Eenheid(0, EenheidTypeEnum.NPP);
            }

            //empty rows
            i++;
            // The limit 8 equals two header rows plus the six-row minimum from the constructor.
            // Changing one without the other leaves rows unfilled or indexes past the table.
            for (; i < 8; i++)
            {
                Tabel.Rijen[i].Hoogte = cDubbeleRijHoogte;
                Tabel.Cellen[i, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 1].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 2].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 3].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 4].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 5].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 6].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                // Called without arguments, so the subtable skips the declaration lookup and shows
                // empty Rc and Nr cells.
                Tabel.Cellen[i, 7].Inhoud = MaakSubTabelRc();
                Tabel.Cellen[i, 7].Stijl.Padding.Alle = new Eenheid(0, EenheidTypeEnum.NPP);
            }

            //voetnoot
            VoegVoetnootToe(Tabel, i, 1, "Luchtspouw aanwezig: alleen invullen als er geen isolatie aanwezig is, isolatiedikte niet te bepalen is of als de isolatiedikte < 4 cm is!", 7);
            VoegVoetnootToe(Tabel, ++i, 2, "Begrenzing: buitenlucht of water (BW), naastliggende onverwarmde ruimte (NO), grond (G), serre of atrium (SA), balkonafdichting (BA).", 7);

            return Tabel;
        }

        /// <summary>
        /// Builds the table for non-roof constructions bordering ground. Unlike the facade table,
        /// it does not limit ConstructieType or exclude doors. It has nine columns and Max(4,n)+3
        /// rows: two headers, at least four data rows and one footnote row. With no walls: 7 rows,
        /// blanks in 2..5, footnote in 6.
        /// </summary>
        private TabelElement MaakTabelWandGrond(EPGRekenzone Rekenzone)
        {
            // Filter de wanden (geen daken) met een oppervlakte die aan de grond grenzen
            var lijstMetWanden = Rekenzone.Constructies.Where(x => !(x.IsDak) &&
                                                                    x.A > 0 &&
                                                                    x.Begrenzing == cEnums.BegrenzingTypeEnum.BuitenGrond);

            TabelElement Tabel = new TabelElement(Math.Max(4, lijstMetWanden.Count()) + 3, 9);
            Tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.NPP);

            Tabel.Randen.Alle = cTabelRandLijn;
            Tabel.Kolommen[1].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[2].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[3].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[4].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[5].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[6].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[7].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[8].Breedte = new Eenheid(30, EenheidTypeEnum.NPP);
            foreach (TabelKolomElement Kolom in Tabel.Kolommen)
                Kolom.Randen.Rechts = cTabelRandLijn;

            foreach (TabelRijElement RIj in Tabel.Rijen)
            {
                RIj.Hoogte = cEnkeleRijHoogte;
                RIj.Randen.Onder = cTabelRandLijn;
            }
            Tabel.Rijen[1].Hoogte = cDubbeleRijHoogte;

            //Header
            int i = 0;
            // The title text mentions floors, but the rows below come from Rekenzone.Constructies
            // only; floors are in MaakTabelVloer.
            TekstElement Header = new TekstElement("Indien vloer en buitenwand (of deel van de buitenwand) grenzen aan grond", cFontKop3);
            MaakTabelRij(Tabel, i, Header);

            //Kolom header
            List<TabelCelStijl> CelStijlen = new List<TabelCelStijl> { cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader };
            MaakTabelRij(Tabel, ++i, new List<string> { "Naam bouwdeel", "Wand hoort bij vloer nr/naam", "Opper- vlakte [m²]", "Hoogte bovenkant tot maaiveld", "Isolatie aanwezig", "Dikte isolatie [mm] of bouwjaar", "Lucht- spouw (1)", "Begren- zing (2)", "Kwaliteitsverklaring" }, CelStijlen, cFontStandaardKlein);

            //Inhoud
            foreach (EPGConstructie Constructie in lijstMetWanden)
            {
                i++;
                Tabel.Rijen[i].Hoogte = cDubbeleRijHoogte;
                Tabel.Cellen[i, 0].Inhoud = new TekstElement(Constructie.Naam, cFontStandaardKlein);
                // The floor link and the height-to-ground-level columns (1 and 3) are written as
                // empty text in data rows. They are not filled from the construction.
                Tabel.Cellen[i, 1].Inhoud = new TekstElement("", cFontStandaardKlein);
                Tabel.Cellen[i, 2].Inhoud = new TekstElement(Constructie.A.ToString(2), cFontStandaardKlein);
                Tabel.Cellen[i, 3].Inhoud = new TekstElement("", cFontStandaardKlein);
                Tabel.Cellen[i, 4].Inhoud = new TekstElement(Constructie.IsolatieAanwezig.ToString().ToLower(), cFontStandaardKlein);
                Tabel.Cellen[i, 5].Inhoud = new TekstElement(Constructie.IsolatieDikte.ToString(), cFontStandaardKlein);
                Tabel.Cellen[i, 6].Inhoud = new TekstElement(Constructie.Luchtspouw.ToStringNL().ToLower(), cFontStandaardKlein);
                // Written as a fixed "Grond" because the filter admits only BuitenGrond. Blank
                // rows below also get "Grond", so that column is always pre-filled.
                Tabel.Cellen[i, 7].Inhoud = new TekstElement("Grond", cFontStandaardKlein);
                Tabel.Cellen[i, 8].Inhoud = MaakSubTabelRc(Constructie.Rc.ToString(), Constructie.Naam);
                Tabel.Cellen[i, 8].Stijl.Padding.Alle = new Eenheid(0, EenheidTypeEnum.NPP);
            }

            //empty rows
            i++;
            // The limit 6 matches two header rows plus the four-row minimum in the constructor.
            for (; i < 6; i++)
            {
                Tabel.Rijen[i].Hoogte = cDubbeleRijHoogte;
                Tabel.Cellen[i, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 1].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 2].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 3].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 4].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 5].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 6].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 7].Inhoud = new TekstElement("Grond", cFontStandaardKlein);
                Tabel.Cellen[i, 8].Inhoud = MaakSubTabelRc();
                Tabel.Cellen[i, 8].Stijl.Padding.Alle = new Eenheid(0, EenheidTypeEnum.NPP);
            }

            //voetnoot
            VoegVoetnootToe(Tabel, i, 1, "Luchtspouw aanwezig: alleen invullen als er geen isolatie aanwezig is, isolatiedikte niet te bepalen is of als de isolatiedikte < 4 cm is!", 7);

            return Tabel;
        }

        /// <summary>
        /// Builds the floor table from Rekenzone.Vloeren rather than Constructies, keeping floors
        /// whose Amidden is positive. It has nine columns and Max(7,n)+4 rows: two headers, at
        /// least seven data rows and two footnotes.
        /// </summary>
        private TabelElement MaakTabelVloer(EPGRekenzone Rekenzone)
        {
            // Filter de vloeren met een oppervlakte
            var lijstMetVloeren = Rekenzone.Vloeren.Where(x => x.Amidden > 0);

            TabelElement Tabel = new TabelElement(Math.Max(7, lijstMetVloeren.Count()) + 4, 9);
            Tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.NPP);

            Tabel.Randen.Alle = cTabelRandLijn;
            Tabel.Kolommen[1].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[2].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[3].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[4].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[5].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[6].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[7].Breedte = new Eenheid(15, EenheidTypeEnum.NPP);
            Tabel.Kolommen[8].Breedte = new Eenheid(30, EenheidTypeEnum.NPP);
            foreach (TabelKolomElement Kolom in Tabel.Kolommen)
                Kolom.Randen.Rechts = cTabelRandLijn;

            foreach (TabelRijElement RIj in Tabel.Rijen)
            {
                RIj.Hoogte = cEnkeleRijHoogte;
                RIj.Randen.Onder = cTabelRandLijn;
            }
            Tabel.Rijen[1].Hoogte = cDubbeleRijHoogte;

            //Header
            List<TabelCelStijl> CelStijlen = new List<TabelCelStijl> { cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader };
            int i = 0;
            TekstElement Header = new TekstElement("Vloeren grenzend aan onverwarmde ruimtes, serre, buiten, kruipruimte of grond", cFontKop3);
            MaakTabelRij(Tabel, i, Header);

            //Kolom header
            MaakTabelRij(Tabel, ++i, new List<string> { "Naam bouwdeel", "Opper- vlakte [m²]", "Peri- meter\n[m]", "Vloer- isolatie", "Dikte isolatie [mm]", "Lucht- spouw (1)", "Begren- zing (2)", "Thermo- kussen", "Kwaliteitsverklaring" }, CelStijlen, cFontStandaardKlein);

            //Inhoud
            foreach (EPGVloer Vloer in lijstMetVloeren)
            {
                i++;

                // The perimeter column is the sum of all perimeter segment lengths of the floor.
                // For segments of 4.5 and 6.25 it is 10.75. A floor without segments shows 0.
                double Vloerperimeter = 0;
                foreach (EPGPerimeter Perimeter in Vloer.Perimeters)
                {
                    Vloerperimeter += Perimeter.Lengte;
                }

                Tabel.Rijen[i].Hoogte = cDubbeleRijHoogte;
                Tabel.Cellen[i, 0].Inhoud = new TekstElement(Vloer.Naam, cFontStandaardKlein);
                Tabel.Cellen[i, 1].Inhoud = new TekstElement(Vloer.Amidden.ToString(2), cFontStandaardKlein);
                Tabel.Cellen[i, 2].Inhoud = new TekstElement(Vloerperimeter.ToString(2), cFontStandaardKlein);
                Tabel.Cellen[i, 3].Inhoud = new TekstElement(Vloer.IsolatieAanwezig.ToString().ToLower(), cFontStandaardKlein);
                Tabel.Cellen[i, 4].Inhoud = new TekstElement(Vloer.IsolatieDikte.ToString(), cFontStandaardKlein);
                Tabel.Cellen[i, 5].Inhoud = new TekstElement(Vloer.Luchtspouw.ToStringNL().ToLower(), cFontStandaardKlein);
                // Passing the Vloer construction type selects the floor abbreviations listed in
                // footnote (2) below (BW, OO, K, G, SA, BA), which differ from the wall set.
                Tabel.Cellen[i, 6].Inhoud = new TekstElement(GeefAfkortingBegrenzing(Vloer.Begrenzing, cEnums.ConstructieTypeEnum.Vloer), cFontStandaardKlein);
                Tabel.Cellen[i, 7].Inhoud = new TekstElement(Vloer.Thermokussen.ToStringNL().ToLower(), cFontStandaardKlein);
                Tabel.Cellen[i, 8].Inhoud = MaakSubTabelRc(Vloer.Rc.ToString(), Vloer.Naam);
                Tabel.Cellen[i, 8].Stijl.Padding.Alle = new Eenheid(0, EenheidTypeEnum.NPP);
            }

            //empty rows
            i++;
            // The limit 9 equals two header rows plus the seven-row minimum in the constructor.
            for (; i < 9; i++)
            {
                Tabel.Rijen[i].Hoogte = cDubbeleRijHoogte;
                Tabel.Cellen[i, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 1].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 2].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 3].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 4].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 5].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 6].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 7].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                Tabel.Cellen[i, 8].Inhoud = MaakSubTabelRc();
                Tabel.Cellen[i, 8].Stijl.Padding.Alle = new Eenheid(0, EenheidTypeEnum.NPP);
            }

            //voetnoot
            VoegVoetnootToe(Tabel, i, 1, "Luchtspouw aanwezig: alleen invullen als er geen isolatie aanwezig is, isolatiedikte niet te bepalen is of als de isolatiedikte < 4 cm is!", 7);
            // ++i places this footnote on the last of the two rows reserved by the "+4".
            VoegVoetnootToe(Tabel, ++i, 2, "Begrenzing: buitenlucht of water (BW), onderliggende onverwarmde ruimte (OO), kruipruimte (K), grond (G), serre of atrium (SA), balkonafdichting (BA).", 7);

            return Tabel;
        }

        /// <summary>
        /// Both arguments default to empty, which is how blank rows get an empty subtable. The
        /// lookup only runs when both the value and the name are non-blank.
        /// </summary>
        private TabelElement MaakSubTabelRc(string Waarde = "", string Naam = "")
        {
            string waarde = String.Empty;
            string nr = String.Empty;

            if (!String.IsNullOrWhiteSpace(Waarde) && !String.IsNullOrWhiteSpace(Naam))
            {
                // The declaration is searched by the key "rc-waarde" and the construction or floor
                // name. Two items with the same name therefore resolve to the same declaration.
                Regelgeving.NEN7120Data.Gelijkwaardigheidsverklaring verklaring = ZoekGelijkwaardigheidsverklaring("rc-waarde", Naam);

                // Without a matching declaration both cells stay empty, even if an Rc value was
                // given. The value is only printed together with a document number.
                if (verklaring != null)
                {
                    waarde = Waarde;
                    nr = verklaring.Documentnummer;
                }
            }

            // Two rows by two columns: the left column holds the labels "Rc" and "Nr", the right
            // column the values. The borders set next draw the horizontal and vertical divider
            // inside the cell.
            TabelElement table = new TabelElement(2, 2);
            table.Rijen[0].Randen.Onder = cTabelRandLijn;
            table.Kolommen[0].Randen.Rechts = cTabelRandLijn;
            table.Kolommen[0].Breedte = new Eenheid(6, EenheidTypeEnum.NPP);

            table.Cellen[0, 0].Stijl = cCelStijlHeader;
            table.Cellen[0, 1].Stijl = cCelStijlStandaard;
            table.Cellen[1, 0].Stijl = cCelStijlHeader;
            table.Cellen[1, 1].Stijl = cCelStijlStandaard;

            table.Cellen[0, 0].Inhoud = new TekstElement("Rc", cFontStandaardKlein);
            table.Cellen[0, 1].Inhoud = new TekstElement(waarde, cFontStandaardKlein);
            table.Cellen[1, 0].Inhoud = new TekstElement("Nr", cFontStandaardKlein);
            // The document number uses the extra-small font, unlike the Rc value.
            table.Cellen[1, 1].Inhoud = new TekstElement(nr, cFontStandaardExtraKlein);
            return table;
        }

        /// <summary>
        /// Adds the installations part of the form. Each HoofdstukElement gets cPaginaInstellingen
        /// and is added to Formulier before the next one is created. The order of the Add calls and
        /// of MaakTabellenTapwater is the order in the output. Two LegeRegel elements separate
        /// consecutive tables.
        /// </summary>
        private void MaakHoofdstukInstallaties(Document Formulier, EPGResultaat ResultaatEpg)
        {
            #region Paragraaf Verwarming
            HoofdstukElement Hoofdstuk = new HoofdstukElement();
            Hoofdstuk.PaginaInstelling = cPaginaInstellingen;

            // The "4. Installaties" heading is added only to this first chapter. The following
            // chapters continue without their own heading.
            Hoofdstuk.Elementen.Add(MaakTabelKop("4. Installaties"));
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(MaakTabelRuimteverwarming(ResultaatEpg));
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(MaakTabelVerwarmingToestelPlaats(ResultaatEpg));
            #endregion

            Formulier.Elementen.Add(Hoofdstuk);

            // A fresh HoofdstukElement is created because the previous instance is already in
            // Formulier.Elementen. Reusing it would add more content to that chapter instead.
            Hoofdstuk = new HoofdstukElement();
            Hoofdstuk.PaginaInstelling = cPaginaInstellingen;

            Hoofdstuk.Elementen.Add(MaakTabelVerwarmingToestel(ResultaatEpg));

            Formulier.Elementen.Add(Hoofdstuk);

            Hoofdstuk = new HoofdstukElement();
            Hoofdstuk.PaginaInstelling = cPaginaInstellingen;

            Hoofdstuk.Elementen.Add(MaakTabelVerwarmingDistributie(ResultaatEpg));
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(MaakTabelVerwarmingAfgifte(ResultaatEpg));
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            // The cooling table is built without the calculation result, unlike the heating tables
            // around it.
            Hoofdstuk.Elementen.Add(MaakTabelKoeling());

            Formulier.Elementen.Add(Hoofdstuk);

            #region Paragraaf_Tapwater

            // The tap-water method receives the whole Document and adds its own elements. That
            // places them after the heating/cooling chapter and before ventilation.
            MaakTabellenTapwater(Formulier, ResultaatEpg);

            #endregion
            #region Paragraaf_Ventilatie
            Hoofdstuk = new HoofdstukElement();
            Hoofdstuk.PaginaInstelling = cPaginaInstellingen;

            Hoofdstuk.Elementen.Add(MaakTabelVentilatie(ResultaatEpg));
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            Hoofdstuk.Elementen.Add(MaakTabelPV(ResultaatEpg));

            Formulier.Elementen.Add(Hoofdstuk);
            #endregion

            #region Paragraaf_Aandachtspunten
            Hoofdstuk = new HoofdstukElement();
            Hoofdstuk.PaginaInstelling = cPaginaInstellingen;

            Hoofdstuk.Elementen.Add(MaakTabelAandachtspunten());

            Formulier.Elementen.Add(Hoofdstuk);
            #endregion
        }

        /// <summary>
        /// A one-column table: row 0 holds the title with single height, and row 1 is given a fixed
        /// height of 50 with no content, leaving an empty area below the title.
        /// </summary>
        private TabelElement MaakTabelAandachtspunten()
        {
            TabelElement Tabel = new TabelElement(2, 1);
            Tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.NPP);
            Tabel.Randen.Alle = cTabelRandLijn;

            Tabel.Rijen[0].Hoogte = cEnkeleRijHoogte;
            Tabel.Rijen[1].Hoogte = new Eenheid(50, EenheidTypeEnum.NPP);

            TekstElement Header = new TekstElement("Aandachtspunten", cFontKop3);
            MaakTabelRij(Tabel, 0, Header);
            return Tabel;
        }
    }
}
