/*
 * Builds three table elements for an inspection form from a calculation zone: a glazing table, a
 * fixed thatched-roof table and a crawlspace table. The glazing table gives each daylight opening
 * with positive area its own row. Each row holds room-type choices, frame and glass codes, a slope
 * class, shading, the boundary and orientation, and shows U, g and a document number when a
 * matching equivalence declaration is found in ProjectGegevens. The crawlspace table repeats a
 * block of rows per crawlspace floor through MaakKruipruimteRijen. Every table is sized in
 * advance, styled, then filled row by row with a running row index, and minimum row counts leave
 * blank rows and blocks to be filled in by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlbeNia;

using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088Data;


namespace Regelgeving.NEN7120
{
    public partial class Opnameformulier
    {

        #region Inlezen projectgegevens

        /// <summary>
        /// Keeps the declarations whose VerklaringType equals TypeVerklaring exactly and
        /// case-sensitively, then returns the first one in list order whose ObjectNaam, with
        /// surrounding asterisks and spaces trimmed and lowercased, occurs inside the lowercased
        /// NaamObject; e.g. ObjectNaam "*raam*" matches an opening named "Raam woonkamer". Returns
        /// null when none matches.
        /// </summary>
        private Gelijkwaardigheidsverklaring ZoekGelijkwaardigheidsverklaring(string TypeVerklaring, string NaamObject)
        {
            List<Gelijkwaardigheidsverklaring> mVerklaringen = ProjectGegevens.Gelijkwaardigheidsverklaringen.FindAll(x => x.VerklaringType == TypeVerklaring);
            if (mVerklaringen != null)
            {
                return mVerklaringen.Find(x => NaamObject.ToLower().Contains(x.ObjectNaam.Trim('*', ' ').ToLower()));
            }
            return null;
        }

        #endregion

        #region Maken tabellen 

        /// <summary>
        /// Rows and columns are addressed by fixed indexes: row 0 is the heading, rows 1–2 the
        /// two-level header, data starts at row 3, and the 15 columns keep the order of the header
        /// cells set below.
        /// </summary>
        private TabelElement MaakTabelBeglazing(EPGRekenzone Rekenzone)
        {
            // Deferred query that is enumerated twice, once by Count for sizing and once by the
            // fill loop.
            var mDaglichtopeningen = Rekenzone.Daglichtopeningen.Where(x => x.A_w > 0);
            // Rows needed are one heading row, two header rows, one per opening and four footnote
            // rows, i.e. n + 7, with a floor of 15; e.g. 3 openings give 15 rows and 10 openings
            // give 17.
            TabelElement mTabel = new TabelElement((Math.Max(15, mDaglichtopeningen.Count() + 7)), 15);
            mTabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            mTabel.Randen.Alle = cTabelRandLijn;
            mTabel.Kolommen[1].Breedte = new Eenheid(6, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[2].Breedte = new Eenheid(6, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[3].Breedte = new Eenheid(6, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[4].Breedte = new Eenheid(12, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[5].Breedte = new Eenheid(10, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[6].Breedte = new Eenheid(10, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[7].Breedte = new Eenheid(14, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[8].Breedte = new Eenheid(12, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[9].Breedte = new Eenheid(10, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[10].Breedte = new Eenheid(13, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[11].Breedte = new Eenheid(11, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[12].Breedte = new Eenheid(8, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[13].Breedte = new Eenheid(8, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[14].Breedte = new Eenheid(17, EenheidTypeEnum.Millimeter);
            // Each column gets a right border and each row a bottom border, producing the grid
            // lines on top of the outer border set above.
            foreach (TabelRijKolomElement mCel in mTabel.Kolommen)
            {
                mCel.Randen.Rechts = cTabelRandLijn;
            }
            foreach (TabelRijElement mRij in mTabel.Rijen)
            {
                mRij.Hoogte = cEnkeleRijHoogte;
                mRij.Randen.Onder = cTabelRandLijn;
            }
            // Row 1 holds the top level of the header, whose texts such as "Opper- vlakte [m²]"
            // are written to wrap, so it is made double height.
            mTabel.Rijen[1].Hoogte = cDubbeleRijHoogte;
            int mHuidigeRij = 0;
            TekstElement mKop = new TekstElement("Beglazing", cFontKop3);
            MaakTabelRij(mTabel, mHuidigeRij, mKop);
            mHuidigeRij++;
            // Single-level headers span rows 1–2 via RowSpan; the grouped headers for room type
            // (columns 1–3) and the quality declaration (columns 12–14) span three columns in row
            // 1, with their sub-headers in row 2.
            mTabel.Cellen[mHuidigeRij, 0].Inhoud = new TekstElement("Naam bouwdeel", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 0].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 0].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 1].Inhoud = new TekstElement("Ruimte (leef, slaap, overig)", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 1].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 1].ColSpan = 3;
            mTabel.Cellen[mHuidigeRij + 1, 1].Inhoud = new TekstElement("Lf", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij + 1, 1].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij + 1, 2].Inhoud = new TekstElement("Sl", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij + 1, 2].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij + 1, 3].Inhoud = new TekstElement("O", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij + 1, 3].Stijl = cCelStijlHeader;

            mTabel.Cellen[mHuidigeRij, 4].Inhoud = new TekstElement("Opper- vlakte [m²]", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 4].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 4].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 5].Inhoud = new TekstElement("Type kozijn (1)", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 5].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 5].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 6].Inhoud = new TekstElement("Type glas (2)", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 6].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 6].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 7].Inhoud = new TekstElement("Hellings- hoek (3)", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 7].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 7].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 8].Inhoud = new TekstElement("Zon- wering", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 8].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 8].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 9].Inhoud = new TekstElement("Over- stek", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 9].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 9].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 10].Inhoud = new TekstElement("Begren- zing (4)", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 10].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 10].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 11].Inhoud = new TekstElement("Oriën- tatie", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 11].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 11].RowSpan = 2;
            mTabel.Cellen[mHuidigeRij, 12].Inhoud = new TekstElement("Kwaliteitsverklaring", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij, 12].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij, 12].ColSpan = 3;
            mTabel.Cellen[mHuidigeRij + 1, 12].Inhoud = new TekstElement("U", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij + 1, 12].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij + 1, 13].Inhoud = new TekstElement("g", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij + 1, 13].Stijl = cCelStijlHeader;
            mTabel.Cellen[mHuidigeRij + 1, 14].Inhoud = new TekstElement("Nr", cFontStandaardKlein);
            mTabel.Cellen[mHuidigeRij + 1, 14].Stijl = cCelStijlHeader;
            mHuidigeRij = mHuidigeRij + 2;

            foreach (EPGDaglichtopening mOpening in mDaglichtopeningen)
            {
                // Height is set to single first because a matching declaration below raises it to
                // double for this row only.
                mTabel.Rijen[mHuidigeRij].Hoogte = cEnkeleRijHoogte;

                string mU = string.Empty;
                string mG = string.Empty;
                string mID = string.Empty;
                // U, g and the document number are shown only when both values are positive, the
                // opening has a name and a "beglazing" declaration matches that name; in every
                // other case the three cells stay empty.
                if (mOpening.U_gl > 0 && mOpening.g_gl > 0 && !string.IsNullOrWhiteSpace(mOpening.Naam))
                {
                    Gelijkwaardigheidsverklaring mVerklaring = ZoekGelijkwaardigheidsverklaring("beglazing", mOpening.Naam);
                    if (mVerklaring != null)
                    {
                        mTabel.Rijen[mHuidigeRij].Hoogte = cDubbeleRijHoogte;
                        mU = mOpening.U_gl.ToString();
                        mG = mOpening.g_gl.ToString();
                        mID = mVerklaring.Documentnummer;
                    }
                }

                bool mRuimteLeefvertrek = false;
                bool mRuimteSlaapvertrek = false;
                // Room type is derived from Dutch substrings in the lowercased room name; the
                // living-room test comes first, so "Woonkeuken" counts as living and "Slaapkamer"
                // as sleeping, and a name matching neither marks the third "O" column.
                if (mOpening.Ruimtenaam.ToLower().Contains("woon")
                    || mOpening.Ruimtenaam.ToLower().Contains("wonen")
                    || mOpening.Ruimtenaam.ToLower().Contains("keuken")
                    || mOpening.Ruimtenaam.ToLower().Contains("koken")
                    || mOpening.Ruimtenaam.ToLower().Contains("leef")
                    || mOpening.Ruimtenaam.ToLower().Contains("leven"))
                {
                    mRuimteLeefvertrek = true;
                }
                else if (mOpening.Ruimtenaam.ToLower().Contains("slaap") || mOpening.Ruimtenaam.ToLower().Contains("slapen"))
                {
                    mRuimteSlaapvertrek = true;
                }

                mTabel.Cellen[mHuidigeRij, 0].Inhoud = new TekstElement(mOpening.Naam, cFontStandaardKlein);
                // The three room-type cells are centred both in their text and in the cell style
                // so the choice marks line up under the Lf, Sl and O headers.
                mTabel.Cellen[mHuidigeRij, 1].Inhoud = new TekstElement(MaakKeuzeTekst(mRuimteLeefvertrek), cFontStandaard, HorizontaleUitlijningEnum.Midden);
                mTabel.Cellen[mHuidigeRij, 2].Inhoud = new TekstElement(MaakKeuzeTekst(mRuimteSlaapvertrek), cFontStandaard, HorizontaleUitlijningEnum.Midden);
                mTabel.Cellen[mHuidigeRij, 3].Inhoud = new TekstElement(MaakKeuzeTekst(!mRuimteLeefvertrek && !mRuimteSlaapvertrek), cFontStandaard, HorizontaleUitlijningEnum.Midden);
                mTabel.Cellen[mHuidigeRij, 1].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
                mTabel.Cellen[mHuidigeRij, 2].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
                mTabel.Cellen[mHuidigeRij, 3].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
                mTabel.Cellen[mHuidigeRij, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
                mTabel.Cellen[mHuidigeRij, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
                mTabel.Cellen[mHuidigeRij, 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
                // Area is written with two decimals via the ToString(2) extension.
                mTabel.Cellen[mHuidigeRij, 4].Inhoud = new TekstElement(mOpening.A_w.ToString(2), cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 5].Inhoud = new TekstElement(GeefKozijnTypeAanduiding(mOpening.KozijnType), cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 6].Inhoud = new TekstElement(GeefGlasTypeAanduiding(mOpening.U), cFontStandaardKlein);
                // Slope is bucketed into the three classes of footnote 3: below 15 gives "0", 15
                // up to and including 75 gives "45", above 75 gives "90"; e.g. 30 gives "45" and
                // 80 gives "90".
                mTabel.Cellen[mHuidigeRij, 7].Inhoud = new TekstElement(mOpening.Helling < 15 ? "0" : (mOpening.Helling <= 75 ? "45" : "90"), cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 8].Inhoud = new TekstElement(mOpening.Zonwering.ToStringNL().ToLower(), cFontStandaardKlein);
                // The overhang column is a yes/no text derived only from whether the shading
                // situation equals Overstek.
                mTabel.Cellen[mHuidigeRij, 9].Inhoud = new TekstElement((mOpening.SituatieBeschaduwing == BeschaduwingSituatieEnum.Overstek).ToStringNL().ToLower(), cFontStandaardKlein);
                // The boundary is abbreviated with the transparent construction type, giving the
                // codes explained in footnote 4.
                mTabel.Cellen[mHuidigeRij, 10].Inhoud = new TekstElement(GeefAfkortingBegrenzing(mOpening.Begrenzing, ConstructieTypeEnum.Transparant), cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 11].Inhoud = new TekstElement(mOpening.Orientatie.ToShortString(), cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 12].Inhoud = new TekstElement(mU, cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 13].Inhoud = new TekstElement(mG, cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 14].Inhoud = new TekstElement(mID, cFontStandaardExtraKlein);

                mHuidigeRij++;
            }

            // Pads up to row 11 so at least eight data rows (3 to 10) appear; with 3 openings,
            // rows 6–10 get blank cells and unmarked choices. With eight or more openings the loop
            // does not run.
            for (; mHuidigeRij < 11; mHuidigeRij++)
            {
                mTabel.Rijen[mHuidigeRij].Hoogte = cEnkeleRijHoogte;
                mTabel.Cellen[mHuidigeRij, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 1].Inhoud = new TekstElement(MaakKeuzeTekst(false), cFontStandaard, HorizontaleUitlijningEnum.Midden);
                mTabel.Cellen[mHuidigeRij, 2].Inhoud = new TekstElement(MaakKeuzeTekst(false), cFontStandaard, HorizontaleUitlijningEnum.Midden);
                mTabel.Cellen[mHuidigeRij, 3].Inhoud = new TekstElement(MaakKeuzeTekst(false), cFontStandaard, HorizontaleUitlijningEnum.Midden);
                mTabel.Cellen[mHuidigeRij, 1].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
                mTabel.Cellen[mHuidigeRij, 2].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
                mTabel.Cellen[mHuidigeRij, 3].Stijl.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Midden;
                mTabel.Cellen[mHuidigeRij, 1].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
                mTabel.Cellen[mHuidigeRij, 2].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
                mTabel.Cellen[mHuidigeRij, 3].Stijl.UitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Middle;
                mTabel.Cellen[mHuidigeRij, 4].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 5].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 6].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 7].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 8].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 9].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 10].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 11].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 12].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 13].Inhoud = new TekstElement("", cFontStandaardKlein);
                mTabel.Cellen[mHuidigeRij, 14].Inhoud = new TekstElement("", cFontStandaardKlein);
            }

            // Footnotes start at the row after the last data or padding row: with padding they use
            // rows 11–14 of the 15 allocated, otherwise rows n + 3 to n + 6 of the n + 7
            // allocated. Each later call advances the row inside its argument before the call
            // runs.
            VoegVoetnootToe(mTabel, mHuidigeRij, 1, 
                "Type kozijn, keuze uit: A: hout/kunstof, B: metaal thermisch onderbroken, C: metaal niet thermisch onderbroken.", 4);
            VoegVoetnootToe(mTabel, mHuidigeRij = mHuidigeRij + 1, 2, 
                "Type glas of deur, keuze uit: A: 3-voudig HR-glas, B: HR++, C: HR+, D: HR-glas, E: standaard dubbelglas/voorzetraam, F: enkel glas (glas in lood).", 7);
            VoegVoetnootToe(mTabel, mHuidigeRij = mHuidigeRij + 1, 3, 
                "Hellingshoek: 0 in plat dak, 45 in hellend dak, 90 in gevel.", 4);
            VoegVoetnootToe(mTabel, mHuidigeRij = mHuidigeRij + 1, 4, 
                "Begrenzing: buitenlucht of water (BW), naastliggende onverwarmde ruimte (NO), serre of atrium (SA), balkonafdichting (BA).", 4);
            return mTabel;
        }

        /// <summary>
        /// Blank fixed layout of 9 rows by 4 columns that does not read project data: a heading row
        /// and two identical four-row blocks, one per roof, with all choices unmarked.
        /// </summary>
        private TabelElement MaakTabelRietenDak()
        {
            TabelElement mTabel = new TabelElement(9, 4);
            mTabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            mTabel.Randen.Alle = cTabelRandLijn;
            mTabel.Kolommen[0].Breedte = new Eenheid(40, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[1].Breedte = new Eenheid(40, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[3].Breedte = new Eenheid(50, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[0].Randen.Rechts = cTabelRandLijn;
            mTabel.Kolommen[1].Randen.Rechts = cTabelRandLijn;
            mTabel.Kolommen[2].Randen.Rechts = cTabelRandLijn;
            foreach (TabelRijElement mRij in mTabel.Rijen)
            {
                mRij.Hoogte = cEnkeleRijHoogte;
            }
            int mHuidigeRij = 0;
            TekstElement mKop = new TekstElement("Indien rieten dak", cFontKop3);
            MaakTabelRij(mTabel, mHuidigeRij, mKop);
            // The assignment inside the argument moves to the next row before MaakTabelRij writes
            // it, so each call fills the row after the previous one.
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, "Rieten dak 1", MaakKeuzeTekst(false, "Niet geïsoleerd"));
            // The roof label spans the four rows of its block, so the " " first cells of the three
            // following rows lie under that span.
            mTabel.Cellen[mHuidigeRij, 0].RowSpan = 4;
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, " ", MaakKeuzeTekst(false, "Geïsoleerd"));
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, " ", "Dikte rietpakket", " ", "mm");
            // Label and unit cells get the header style and the value cell the standard style,
            // leaving the thickness cell as the entry field.
            ZetOpmaakTabelRij(mTabel, mHuidigeRij, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, " ", "Dikte isolatiepakket", " ", "mm");
            ZetOpmaakTabelRij(mTabel, mHuidigeRij, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, "Rieten dak 2", MaakKeuzeTekst(false, "Niet geïsoleerd"));
            mTabel.Cellen[mHuidigeRij, 0].RowSpan = 4;
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, " ", MaakKeuzeTekst(false, "Geïsoleerd"));
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, " ", "Dikte rietpakket", " ", "mm");
            ZetOpmaakTabelRij(mTabel, mHuidigeRij, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
            MaakTabelRij(mTabel, mHuidigeRij = mHuidigeRij + 1, " ", "Dikte isolatiepakket", " ", "mm");
            ZetOpmaakTabelRij(mTabel, mHuidigeRij, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
            return mTabel;
        }

        /// <summary>
        /// Lists only floors whose boundary is a crawlspace and writes one block per floor after
        /// the heading row.
        /// </summary>
        private TabelElement MaakTabelKruipruimte(EPGRekenzone Rekenzone)
        {
            List<EPGVloer> mKruipruimtevloeren = Rekenzone.Vloeren.Where(x => x.Begrenzing == BegrenzingTypeEnum.Kruipruimte).ToList();
            // Sizing reserves a heading row plus ten rows per floor, with a floor of 21 rows, i.e.
            // room for at least two blocks.
            TabelElement mTabel = new TabelElement(Math.Max(21, 1 + mKruipruimtevloeren.Count() * 10), 5);
            mTabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            mTabel.Randen.Alle = cTabelRandLijn;
            mTabel.Kolommen[0].Breedte = new Eenheid(40, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[1].Breedte = new Eenheid(40, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[2].Breedte = new Eenheid(40, EenheidTypeEnum.Millimeter);
            mTabel.Kolommen[4].Breedte = new Eenheid(30, EenheidTypeEnum.Millimeter);
            foreach (TabelRijKolomElement mCel in mTabel.Kolommen)
            {
                mCel.Randen.Rechts = cTabelRandLijn;
            }
            foreach (TabelRijElement mRij in mTabel.Rijen)
            {
                mRij.Hoogte = cEnkeleRijHoogte;
                mRij.Randen.Onder = cTabelRandLijn;
            }
            int mHuidigeRij = 0;
            TekstElement mKop = new TekstElement("Indien vloer grenst aan kruipruimte", cFontKop3);
            MaakTabelRij(mTabel, mHuidigeRij, mKop);
            foreach (EPGVloer mVloer in mKruipruimtevloeren)
            {
                // MaakKruipruimteRijen advances the row index by reference, so each block starts
                // right after the previous one.
                MaakKruipruimteRijen(mTabel, ref mHuidigeRij, mVloer);
            }
            // While no block has been written the index is still 0, so a zone without crawlspace
            // floors gets one blank block here.
            if (mHuidigeRij <= 1)
            {
                MaakKruipruimteRijen(mTabel, ref mHuidigeRij, null);
            }
            // After one block the index sits on that block's last row (row 10 when a block takes
            // the ten rows the sizing reserves), so a zone with zero or one crawlspace floor gets
            // a second blank block, filling the 21 rows allocated.
            if (mHuidigeRij <= 11)
            {
                MaakKruipruimteRijen(mTabel, ref mHuidigeRij, null);
            }
            return mTabel;
        }

        /// <summary>
        /// Rij enters as the last row already written; every row is written at ++Rij, so on return
        /// Rij points at the last row of this block. A null Vloer produces a blank block with every
        /// choice unmarked.
        /// </summary>
        private void MaakKruipruimteRijen(TabelElement TabelKruip, ref int Rij, EPGVloer Vloer)
        {
            // Per-column styles for the five columns: in the standard rows the label and the unit
            // are headers, while in the ventilation rows columns 0, 1 and 3 are headers and
            // columns 2 and 4 are left as entry cells.
            List<TabelCelStijl> mStandaardStijl = new List<TabelCelStijl> { cCelStijlHeader, cCelStijlStandaard, cCelStijlStandaard, cCelStijlStandaard, cCelStijlHeader };
            List<TabelCelStijl> mTextuurStijl = new List<TabelCelStijl> { cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader, cCelStijlStandaard };

            string mNummer = string.Empty;
            bool mGeisoleerdVloer = false;
            bool mGeisoleerdWand = false;
            if (Vloer != null)
            {
                // Only the first character of the current row index is kept as the crawlspace
                // number; e.g. an entry row of 10 gives "1".
                mNummer = Rij.ToString().Substring(0, 1);
                // The floor counts as insulated for any Rc above 0, the walls only for an Rc
                // strictly above 0.6; a wall value of exactly 0.6 counts as not insulated.
                mGeisoleerdVloer = Vloer.Kruipruimte_Rc_Vloer > 0;
                mGeisoleerdWand = Vloer.Kruipruimte_Rc_WandGrond > 0.6;
            }

            MaakTabelRij(TabelKruip, ++Rij, "Kruipruimte nummer", mNummer);
            // Each choice is marked only when a floor is given, so in a blank block both "Niet
            // geïsoleerd" and "Geïsoleerd" stay unmarked.
            MaakTabelKeuzeRij(TabelKruip, ref Rij, "Bodem kruipruimte", MaakKeuzeTekst(Vloer != null && !mGeisoleerdVloer, "Niet geïsoleerd"), MaakKeuzeTekst(Vloer != null && mGeisoleerdVloer, "Geïsoleerd"));
            MaakTabelKeuzeRij(TabelKruip, ref Rij, "Wanden kruipruimte", MaakKeuzeTekst(Vloer != null && !mGeisoleerdWand, "Niet geïsoleerd"), MaakKeuzeTekst(Vloer != null && mGeisoleerdWand, "Geïsoleerd"));
            // The "Gecontroleerde verklaring" label spans the five remaining rows of the block,
            // and the description spans columns 1–2, leaving column 3 for the value and column 4
            // for the unit.
            MaakTabelRij(TabelKruip, ++Rij, new List<string> { "Gecontroleerde verklaring", MaakKeuzeTekst(false, "Rbf-waarde vloer kruipruimte"), " ", " ", "m².K/W" }, mStandaardStijl);
            TabelKruip.Cellen[Rij, 0].RowSpan = 5;
            TabelKruip.Cellen[Rij, 1].ColSpan = 2;
            MaakTabelRij(TabelKruip, ++Rij, new List<string> { " ", MaakKeuzeTekst(false, "Rbw-waarde wanden kruipruimte"), " ", " ", "m².K/W" }, mStandaardStijl);
            TabelKruip.Cellen[Rij, 1].ColSpan = 2;
            // The label, the "Nr" cell and its entry cell span three rows, so the three
            // ventilation choices each take their own row in column 2 beside them.
            MaakTabelRij(TabelKruip, ++Rij, new List<string> { " ", "Ventilatie kruipruimte", MaakKeuzeTekst(false, "Geventileerd"), "Nr", " " }, mTextuurStijl);
            TabelKruip.Cellen[Rij, 1].RowSpan = 3;
            TabelKruip.Cellen[Rij, 3].RowSpan = 3;
            TabelKruip.Cellen[Rij, 4].RowSpan = 3;
            MaakTabelRij(TabelKruip, ++Rij, new List<string> { " ", " ", MaakKeuzeTekst(false, "Matig geventileerd"), " ", " " }, mTextuurStijl);
            MaakTabelRij(TabelKruip, ++Rij, new List<string> { " ", " ", MaakKeuzeTekst(false, "Niet geventileerd"), " ", " " }, mTextuurStijl);
        }

        #endregion
    }
}
