/*
 * Builds a single-table report of a building model's energy results and either saves it to a path
 * or shows it in a dialog. GenereerPdf and ToonRapport both call GenereerDocument, which first
 * runs the obstruction and overhang calculation on the model and then the energy calculation, and
 * reads the collected results. It then fills a four-column table row by row through the
 * MaakTabelRij overloads, with a running row index. The project model must be set before either
 * public method is called, because GenereerDocument dereferences it straight away.
 */
using DhObject;
using AlbeNia;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Callers set the building model, title and project information through the properties, then
    /// call GenereerPdf or ToonRapport; each call recalculates and rebuilds the whole document.
    /// </summary>
    public class NulOpDeMeterRapport
    {
        private const double cInspringing = 4.0;        
        private DhGebouwModel.DhGebouwModelInfo mGebouwModelProject;
        private double mVastePostWaarde;
        private bool mVastePostIsMeterstand;
        private string mTitel;
        private string mOmschrijving;
        private Dictionary<string, string> mProjectInformatie;

        // Opmaakstijlen
        private PaginaInstellingen cPaginaInstellingen = new PaginaInstellingen(20, 20, 20, 20);
        private LijnDef cTabelRandLijn = new LijnDef(new Eenheid(0.5, EenheidTypeEnum.Punt), Color.Black);
        private Color cAchtergrondkleurHeader = Color.FromArgb(208, 208, 208);
        private Font cFontStandaard = new Font("arial", 8);
        private Font cFontStandaardBold = new Font("arial", 8, FontStyle.Bold);
        private Font cFontStandaardWit = new Font("arial", 8);
        /// <summary>
        /// These units are static because the cell-style field initializers below use cNulMM, and a
        /// C# field initializer may not read another instance field.
        /// </summary>
        private static Eenheid cNulMM = new Eenheid(0, EenheidTypeEnum.Mm);
        private static Eenheid cVijfMM = new Eenheid(5, EenheidTypeEnum.Mm);
        private static Eenheid cTienMM = new Eenheid(10, EenheidTypeEnum.Mm);
        /// <summary>
        /// Header and left styles share alignment and padding; the header style only differs once
        /// GenereerDocument gives it a background colour.
        /// </summary>
        private TabelCelStijl cCelStijlHeader = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links, CelStijlUitlijningVerticaalEnum.Midden, cNulMM);
        private TabelCelStijl cCelStijlLinks = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links, CelStijlUitlijningVerticaalEnum.Midden, cNulMM);
        private TabelCelStijl cCelStijlRechts = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Rechts, CelStijlUitlijningVerticaalEnum.Midden, cNulMM);

        /// <summary>
        /// Leaves the building model null, so GebouwProject must be assigned before a report is
        /// generated.
        /// </summary>
        public NulOpDeMeterRapport()
        {
            mGebouwModelProject = null;
            this.mTitel = "Berekening Nul-Op-De-Meter volgens de EPG";
            this.mOmschrijving = string.Empty;
            this.mProjectInformatie = new Dictionary<string, string>();
        }

        public NulOpDeMeterRapport(DhGebouwModel.DhGebouwModelInfo GebouwModelProject)
        {
            this.mGebouwModelProject = GebouwModelProject;
            this.mTitel = "Berekening Nul-Op-De-Meter volgens de EPG";
            this.mOmschrijving = string.Empty;
            this.mProjectInformatie = new Dictionary<string, string>();
        }

        public DhGebouwModel.DhGebouwModelInfo GebouwProject
        {
            get => mGebouwModelProject;
            set => mGebouwModelProject = value;
        }

        public double VastePostWaarde
        {
            get => mVastePostWaarde;
            set => mVastePostWaarde = value;
        }

        public bool VastePostIsMeterstand
        {
            get => mVastePostIsMeterstand;
            set => mVastePostIsMeterstand = value;
        }

        public string Titel
        {
            get { return mTitel; }
            set { mTitel = value; }
        }

        public string Omschrijving
        {
            get { return mOmschrijving; }
            set { mOmschrijving = value; }
        }

        /// <summary>
        /// Each entry becomes one nested key/value row near the top of the table, in the
        /// dictionary's enumeration order. A null dictionary makes GenereerDocument throw when it
        /// reads Count.
        /// </summary>
        public Dictionary<string, string> ProjectInformatie
        {
            get { return mProjectInformatie; }
            set { mProjectInformatie = value; }
        }

        /// <summary>
        /// Builds a fresh document, which includes rerunning the calculations, and saves it to Pad.
        /// </summary>
        public void GenereerPdf(string Pad)
        {
            Document Rapport = GenereerDocument();
            Rapport.Save(Pad);
        }
        
        /// <summary>
        /// Same build as GenereerPdf, but the rendered document is shown in a dialog instead of
        /// saved.
        /// </summary>
        public void ToonRapport()
        {
            Document Rapport = GenereerDocument();
            Rapport.ShowDialog();
        }
        
        /// <summary>
        /// The obstruction and overhang calculation runs on the same model before the energy index
        /// is computed, so the later calculation works on a model that has already been through it.
        /// </summary>
        private Document GenereerDocument()
        {
            new RegelgevingBerekeningen { Gebouwmodel = mGebouwModelProject.GebouwModel }.BerekenAlleBelemmeringenEnOverstekken();

            bool MetUitgebreideBerekening = mGebouwModelProject.EpgUitgebreid;
            bool MetBuitenmaten = mGebouwModelProject.Buitenmaten;

            RegelgevingRapport Rapport = null;
            RegelgevingValidatie Validatie = null;

            Berekening bEpg = new Berekening();
            bEpg.Gebouwmodel = mGebouwModelProject.GebouwModel;
            bEpg.NEN1068_2012 = true;
            bEpg.Versie7120 = 1;
            bEpg.Versie8088 = 1;

            // No report object is passed in, so only the numeric results are gathered; the
            // validation output is received but not used further here.
            bEpg.BerekenEnergieIndex(MetUitgebreideBerekening, MetBuitenmaten, false, Rapport, out Validatie);
            
            // res gives the zone structure and epRes the energy totals that fill the value column.
            EPGResultaatGebouw res = bEpg.VerzamelGegevensRapport();
            EPGResultaat epRes = bEpg.Resultaten;

            if (res.Klimatiseringszones.Count > 0 && res.Klimatiseringszones[0].RekenzoneIds.Count > 0)
            {
                _ = bEpg.Rekenzones[res.Klimatiseringszones[0].RekenzoneIds[0]];
            }

            // Opbouwen van het document
            Document document = new Document();
            // The default font is set before any table element is created, because the string-only
            // row overloads build TekstElement objects without an explicit font.
            Instellingen.Lettertype.Standaard = cFontStandaard;
            // With zero document margins, the 20-unit margins come only from the section's own
            // page settings on projectGroup.
            document.PaginaInstelling = new PaginaInstellingen(0, 0, 0, 0); // Op 0 hebben we de volle breedte van de pagina, marges bepalen we voor elke sectie apart
            // Assigned on every build; the style object is shared by all header cells, so every
            // title row gets this background.
            cCelStijlHeader.AchtergrondKleur = cAchtergrondkleurHeader;

            #region Project tabel

            HoofdstukElement projectGroup = new HoofdstukElement();
            
            projectGroup.PaginaInstelling = cPaginaInstellingen;
            
            // The table has at least 60 rows and 4 columns. There are three title rows, one row per
            // ProjectInformatie entry, and 51 fixed rows after that, so the last index is 53 + n.
            // The row count grows with the project information entries so that every row fits.
            TabelElement projectTabel = new TabelElement(Math.Max(60, 54 + mProjectInformatie.Count), 4);
            // Columns 1 to 3 get fixed widths of 25, 15 and 15 mm for the symbol, value and unit;
            // column 0 has no width set here and holds the label.
            projectTabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
            projectTabel.Kolommen[1].Breedte = new Eenheid(25.0, EenheidTypeEnum.Mm);
            projectTabel.Kolommen[2].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            projectTabel.Kolommen[3].Breedte = new Eenheid(15.0, EenheidTypeEnum.Mm);
            // Every row, including unused trailing rows when there are few project entries, gets a
            // fixed height of 5 mm.
            foreach(TabelRijElement re in projectTabel.Rijen)
            {
                re.Hoogte = cVijfMM;
            }
            
            // Both style lists have five entries for a four-column table, so rows of up to five
            // strings pass the count check in MaakTabelRij.
            List<TabelCelStijl> cStyleRow1 = new List<TabelCelStijl> { cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader, cCelStijlHeader };
            // Per column: label right-aligned, symbol left, value left, unit right; the fifth
            // style is never reached with four-value rows.
            List<TabelCelStijl> cStyleRow = new List<TabelCelStijl> { cCelStijlRechts, cCelStijlLinks, cCelStijlLinks, cCelStijlRechts, cCelStijlLinks };

            int r = 0;
            // A one-item list writes cell 0 with the right-aligned style in bold and gives it
            // ColSpan 4 - 0 = 4, so the title spans the full width.
            MaakTabelRij(projectTabel, r, new List<string> { mTitel }, cStyleRow, this.cFontStandaardBold);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, "");
            
            foreach(string key in mProjectInformatie.Keys)
            {
                // Each project entry is a nested 1x2 table placed in the first cell of its row:
                // key right-aligned in the normal font, value left-aligned in bold, with a 20 mm
                // key column.
                TabelElement ProjectDataRow = new TabelElement(1, 2);
                ProjectDataRow.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
                ProjectDataRow.Kolommen[0].Breedte = new Eenheid(20.0, EenheidTypeEnum.Mm);

                ProjectDataRow.Cellen[0,0].Inhoud = new TekstElement(key, cFontStandaard, HorizontaleUitlijningEnum.Rechts);
                ProjectDataRow.Cellen[0,0].Stijl = cCelStijlRechts;
                ProjectDataRow.Cellen[0,1].Inhoud = new TekstElement(mProjectInformatie[key], cFontStandaardBold, HorizontaleUitlijningEnum.Links);
                ProjectDataRow.Cellen[0,1].Stijl = cCelStijlLinks;

                // The pre-increment keeps r pointing at the last written row, so the fixed rows
                // that follow continue directly after the last project entry.
                projectTabel.Cellen[++r, 0].Inhoud = ProjectDataRow;
            }

            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, "");
            // Section titles pass one string with the header styles, so the title cell gets the
            // grey background and spans all four columns.
            MaakTabelRij(projectTabel, ++r, new List<string> { "Jaarlijkse hoeveelheid primaire energie voor de energiefuncties" }, cStyleRow1);
            // Four-value rows fill every column; since the column count equals the list length, no
            // span is applied.
            MaakTabelRij(projectTabel, ++r, new List<string> { "verwarming (excl. hulpenergie)", "", epRes.Verwarming.E_P_H.ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "   hulpenergie", "h", epRes.Verwarming.W_H_aux.ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "warmtapwater (excl. hulpenergie)", "", epRes.Tapwater.E_P_W.ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "   hulpenergie", "h", "", "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "koeling (excl. hulpenergie)", "", epRes.Koeling.E_P_C.ToString(0), "MJ" }, cStyleRow);
            // Auxiliary cooling energy is held as a sequence and summed here into one figure.
            MaakTabelRij(projectTabel, ++r, new List<string> { "   hulpenergie", "h", (from mw in epRes.Koeling.W_C_aux select mw).Sum().ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "zomercomfort", "z", epRes.Koeling.E_P_SC.ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "ventilatoren", "v", epRes.Ventilatie.E_P_V.ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "verlichting", "l", epRes.Verlichting.E_P_L.ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "geëxporteerde elektriciteit", "", epRes.Productie.EP_exp_el.ToString(0), "MJ" }, cStyleRow);
            // Both production terms are added so the row shows one combined figure for electricity
            // generated and used on the plot.
            MaakTabelRij(projectTabel, ++r, new List<string> { "op eigen perceel opgewekte en verbruikte elektriciteit", "", (epRes.Productie.EP_pr_EP_el + epRes.Productie.EP_pr_nEP_el).ToString(0), "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            // These bold rows show only label, formula letter and unit; their value cells are
            // written as empty strings.
            MaakTabelRij(projectTabel, ++r, new List<string> { "electra", "a = h + v + l", "", "kWh" }, cStyleRow, cFontStandaardBold);
            MaakTabelRij(projectTabel, ++r, new List<string> { "op de E-meter", "b", "", "kWh" }, cStyleRow, cFontStandaardBold);
            MaakTabelRij(projectTabel, ++r, new List<string> { "bewonersgebruik", "c = b - a", "", "kWh" }, cStyleRow, cFontStandaardBold);
            MaakTabelRij(projectTabel, ++r, new List<string> { "bewonersgebruik", "g", "", "MJ (prim)" }, cStyleRow, cFontStandaardBold);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "Oppervlakten" }, cStyleRow1);
            MaakTabelRij(projectTabel, ++r, new List<string> { "totale gebruiksoppervlakte", "", epRes.Gebruiksoppervlakte.ToStringOpp(), "m²" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "totale verliesoppervlakte", "", epRes.Verliesoppervlakte.ToString(2), "m²" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "Aardgasgebruik (exclusief koken)" }, cStyleRow1);
            // The gas total is divided by 35.17 to show it in m³aeq; for example 35170 MJ gives
            // 35170 / 35.17 = 1000.
            MaakTabelRij(projectTabel, ++r, new List<string> { "gebouwgebonden installaties", "", (epRes.EP_tot_ci[EnergiedragerEnum.Gas.Index()] / 35.17).ToString(0), "m³aeq" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "Elektriciteitsgebruik" }, cStyleRow1);
            // The electricity total is divided by 3.6, the MJ-per-kWh conversion, and then by the
            // value from Tabel5_4.f_P_del for electricity; if that returned 2.0, 7200 MJ would
            // show as 7200 / 3.6 / 2.0 = 1000 kWh.
            MaakTabelRij(projectTabel, ++r, new List<string> { "gebouwgebonden installaties", "", (epRes.EP_tot_ci[EnergiedragerEnum.Elektriciteit.Index()] / 3.6 / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit)).ToString(0), "kWh" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "niet-gebouwgebonden apparatuur", "", "", "kWh" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "op eigen perceel opgewekte en verbruikte elektriciteit", "", "", "kWh" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "geëxporteerde elektriciteit", "", "", "kWh" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "Totaal", "", "", "kWh" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "CO2-emissie" }, cStyleRow1);
            MaakTabelRij(projectTabel, ++r, new List<string> { "CO2-emissie", "", "", "kg" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "Energieprestatie" }, cStyleRow1);
            MaakTabelRij(projectTabel, ++r, new List<string> { "specifieke energieprestatie", "", "", "MJ/m²" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "karakteristiek energiegebruik", "e", "", "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "toelaatbaar karakteristiek energiegebruik", "", "", "MJ" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "ergieprestatiecoëfficiënt", "", "", "-" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "ergieprestatiecoëfficiënt", "", "", "-" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "energiegebruik EPG - zomercomfort", "f = e - d", "", "MJ (prim)" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "energiegebruik totaal", "h = g + f", "", "MJ (prim)" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, new List<string> { "", "", "", "kWh (sec)" }, cStyleRow);
            MaakTabelRij(projectTabel, ++r, "");
            MaakTabelRij(projectTabel, ++r, new List<string> { "zonnepanelen extra", "", "", "" }, cStyleRow);

            // The table is the only element in the section, and the section is the only element in
            // the document.
            projectGroup.Elementen.Add(projectTabel);

            #endregion

            document.Elementen.Add(projectGroup);

            // Het document updaten
            document.Render();

            return document;
        }

        /// <summary>
        /// Wraps the text in a TekstElement without a font and delegates to the element overload,
        /// which merges the whole row.
        /// </summary>
        private void MaakTabelRij(TabelElement TabelInhoud, int Rij, string Header)
        {
            MaakTabelRij(TabelInhoud, Rij, new TekstElement(Header));
        }

        /// <summary>
        /// Puts the content in cell 0 with the left style, spans it across every column and removes
        /// cells 1 and up in that row. With 4 columns it sets ColSpan 4 and removes cells 1, 2 and
        /// 3.
        /// </summary>
        private void MaakTabelRij(TabelElement TabelInhoud, int Rij, DocumentElement CelInhoud)
        {
            TabelInhoud.Cellen[Rij, 0].Inhoud = CelInhoud;
            TabelInhoud.Cellen[Rij, 0].Stijl = this.cCelStijlLinks;

            //Samenvoegen van cellen
            int cntKolommen = TabelInhoud.Kolommen.Count;
            // A one-column table needs no merge, so cell 0 is left as it is.
            if(cntKolommen > 1)
            {
                TabelInhoud.Cellen[Rij, 0].ColSpan = cntKolommen;
                for (int i = 1; i < cntKolommen; i++)
                {
                    TabelInhoud.Cellen.RemoveAt(Rij, i);
                }
            }
        }

        /// <summary>
        /// Writes one text cell per string with the matching style. If there are more strings than
        /// styles, nothing is written and the row stays as it was.
        /// </summary>
        private void MaakTabelRij(TabelElement Tabel, int Rij, List<string> Kolommen, List<TabelCelStijl> Stijlen)
        {
            if (Kolommen.Count <= Stijlen.Count)
            {
                for (int i = 0; i < Kolommen.Count; i++)
                {
                    Tabel.Cellen[Rij, i].Inhoud = new TekstElement(Kolommen[i]);
                    Tabel.Cellen[Rij, i].Stijl = Stijlen[i];
                }

                int cntKolommen = Tabel.Kolommen.Count;
                // When fewer strings than columns are given, the last written cell spans the rest.
                // One string in 4 columns gives cell 0 ColSpan 4; two strings would give cell 1
                // ColSpan 3. The other cells are not removed.
                if (cntKolommen > Kolommen.Count)
                {
                    Tabel.Cellen[Rij, Kolommen.Count - 1].ColSpan = cntKolommen - (Kolommen.Count - 1);
                }
            }
        }

        /// <summary>
        /// Same as the overload above, except every TekstElement gets the given font; the report
        /// uses it for the bold title and the electricity rows.
        /// </summary>
        private void MaakTabelRij(TabelElement Tabel, int Rij, List<string> Kolommen, List<TabelCelStijl> Stijlen, Font Lettertype)
        {
            if (Kolommen.Count <= Stijlen.Count)
            {
                for (int i = 0; i < Kolommen.Count; i++)
                {
                    Tabel.Cellen[Rij, i].Inhoud = new TekstElement(Kolommen[i], Lettertype);
                    Tabel.Cellen[Rij, i].Stijl = Stijlen[i];
                }

                int cntKolommen = Tabel.Kolommen.Count;
                if (cntKolommen > Kolommen.Count)
                {
                    Tabel.Cellen[Rij, Kolommen.Count - 1].ColSpan = cntKolommen - (Kolommen.Count - 1);
                }
            }
        }
    }
}
