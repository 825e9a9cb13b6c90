/*
 * Builds a paginated A4 report by forwarding calls to an AlbeNia Rapport object. Cover pages,
 * headings, text, whitespace and tables are rendered into it in the order the methods are called,
 * and ToonDialoog or OpslaanAlsPdf then shows or saves the result. Tables are assembled in memory
 * first: a NieuweTabel overload opens one in mHuidigeTabel, the row methods and MaakCelBold add to
 * or change it, and SluitTabel renders it and clears the field. Version strings and a list of
 * certificate file names are kept alongside the report for the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Printing;

using AlbeNia;


namespace Regelgeving.Rapportage
{
    public class RegelgevingRapport
    {
        /// <summary>
        /// Every rendered element goes into this single report, so output order equals call order.
        /// </summary>
        private Rapport mRapport;
        /// <summary>
        /// The table being built, or null when none is open; row methods do nothing while it is
        /// null.
        /// </summary>
        private Tabel mHuidigeTabel;
        private string mVersieSoftware;
        private string mVersieData;
        private List<string> mCertificaten;

        /// <summary>
        /// Whitespace heights of 10 mm and 6 mm, used by LegeRegel and LegeRegelLaag respectively.
        /// </summary>
        private Eenheid cHoogteWitruimte = new Eenheid(10, EenheidTypeEnum.Milimeter);
        private Eenheid cHoogteWitruimteKlein = new Eenheid(6, EenheidTypeEnum.Milimeter);

        private Font cFontHoofdstukTitel = Opmaak.FontKop1;
        private Font cFontTabelTitel = Opmaak.FontKop2;
        private Font cFontTabelKop = Opmaak.FontKop3;
        /// <summary>
        /// 7-point Arial used for table cells, plain text lines and the version line; the bold
        /// variant is used for headers and MaakCelBold.
        /// </summary>
        private Font cFontTabelStandaard = new Font("Arial", 7, FontStyle.Regular);
        private Font cFontTabelStandaardVet = new Font("Arial", 7, FontStyle.Bold);
        private Font cFontStandaard = Opmaak.FontStandaard;
        private TabelCelStijl cUitlijningCelLinks = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links);


        #region Constructor

        public RegelgevingRapport()
        {
            mRapport = new Rapport();
            // Sets no table of contents, then sets margins of 15 left, 15 right, 10 top and 10
            // bottom on A4.
            mRapport.ToonInhoudsopgave = false;
            ZetMarges(15, 15, 10, 10);
            mVersieSoftware = string.Empty;
            mVersieData = string.Empty;
            mCertificaten = new List<string>();            
        }

        #endregion


        #region Properties

        public Rapport Rapport
        {
            get { return mRapport; }
        }

        public string VersieSoftware
        {
            get { return mVersieSoftware; }
            set { mVersieSoftware = value; }
        }

        public string VersieData
        {
            get { return mVersieData; }
            set { mVersieData = value; }
        }

        /// <summary>
        /// Returns the live list, so callers can add to or clear it directly as well as through the
        /// VoegCertifica methods.
        /// </summary>
        public List<string> Certificaten
        {
            get { return mCertificaten; }
        }

        #endregion


        #region Publieke Methods

        public void ToonDialoog(IWin32Window Eigenaar = null)
        {
            // The version line is appended only when the software version is not the empty string;
            // the data version is added after a semicolon only if it is non-null and non-empty.
            if (mVersieSoftware != string.Empty)
            {
                // Toon ook software en data versie onderin het rapport.
                string versieData = "Deze berekening is gemaakt met ";
                versieData += "BCB versie " + mVersieSoftware;

                if (!string.IsNullOrEmpty(mVersieData))
                {
                    versieData += "; dataversie " + mVersieData;
                }

                // The line is rendered into the report itself, so each call to this method appends
                // it again before showing the dialog.
                LegeRegel();
                mRapport.RenderTekst(versieData, cFontTabelStandaard);
            }

            // With an owner the dialog is shown against that window; otherwise it is shown without
            // one.
            if (Eigenaar != null)
            {
                mRapport.ShowDialog(Eigenaar);
            }
            else
            {
                mRapport.ShowDialog();
            }

        }

        public void OpslaanAlsPdf(string VolledigPad)
        {
            mRapport.Save(VolledigPad);
        }

        public void ZetKopteksten(string KoptekstLinks, string KoptekstRechts)
        {
            mRapport.KoptekstKop1 = KoptekstLinks;
            mRapport.KoptekstKop2 = KoptekstRechts;
        }

        public void ZetVoettekst(string Voettekst)
        {
            mRapport.Voettekst = Voettekst;
        }

        public void ZetMarges(double Links, double Rechts, double Boven, double Onder)
        {
            mRapport.PaginaIndeling(Links, Rechts, Boven, Onder, false, PaperKind.A4);
        }

        public void ZetLogos(string PadLogoKlein, string PadLogoGroot)
        {
            // Each logo is loaded only when its path is non-empty and the file exists; File.Exists
            // returns false for null, so a null path is also skipped and any logo already set
            // stays in place.
            if (PadLogoKlein != string.Empty && File.Exists(PadLogoKlein))
            {
                Bitmap logoKlein = new Bitmap(PadLogoKlein);
                mRapport.AfbeeldingKoptekst = logoKlein;
            }

            if (PadLogoGroot != string.Empty && File.Exists(PadLogoGroot))
            {
                Bitmap logoGroot = new Bitmap(PadLogoGroot);
                mRapport.AfbeeldingVoorblad = logoGroot;
            }
        }

        public void ZetVersieInfo(string SoftwareVersie, string DataVersie)
        {
            mVersieSoftware = SoftwareVersie;
            mVersieData = DataVersie;
        }

        public void MaakKladblad(string Project, string Model, string Tekeningen, string Datum)
        {
            // Maak het informatieblad.
            List<InfoRegel> opdrachtgeverInfo = new List<InfoRegel>();
            // The four label and value pairs are rendered in this order as one information page.
            opdrachtgeverInfo.Add(new InfoRegel("Projectnaam", Project));
            opdrachtgeverInfo.Add(new InfoRegel("Rekenmodelnaam", Model));
            opdrachtgeverInfo.Add(new InfoRegel("Tekeningen", Tekeningen));
            opdrachtgeverInfo.Add(new InfoRegel("Datum rapportage", Datum));
            mRapport.RenderKladblad(opdrachtgeverInfo);
        }

        public void MaakVoorblad(string Project, string Werknummer, string Opdrachtgever, string RapportNaam, string Rapporteur, string RapportDatum, string RapportVersie)
        {
            // Maak het informatieblad.
            List<InfoRegel> opdrachtgeverInfo = new List<InfoRegel>();
            // Client details and report details are passed as two separate groups, three and four
            // lines respectively.
            opdrachtgeverInfo.Add(new InfoRegel("Projectnaam", Project));
            opdrachtgeverInfo.Add(new InfoRegel("Werknummer", Werknummer));
            opdrachtgeverInfo.Add(new InfoRegel("Opdrachtgever", Opdrachtgever));

            List<InfoRegel> rapportInfo = new List<InfoRegel>();
            rapportInfo.Add(new InfoRegel("Naam rapport", RapportNaam));
            rapportInfo.Add(new InfoRegel("Naam rapporteur", Rapporteur));
            rapportInfo.Add(new InfoRegel("Datum rapportage", RapportDatum));
            rapportInfo.Add(new InfoRegel("Rapportversie", RapportVersie));
            mRapport.RenderVoorblad(opdrachtgeverInfo, rapportInfo);
        }

        public void NieuwePagina()
        {
            mRapport.RenderPagebreak();
        }

        public void NieuwHoofdstuk(string Titel)
        {
            // The heading font is used and the title starts on a new page.
            mRapport.RenderTekst(Titel, cFontHoofdstukTitel, 1, PaginaEindeEnum.NieuwePagina);
        }

        public void LegeRegel()
        {
            mRapport.RenderWitruimte(cHoogteWitruimte);
        }

        public void LegeRegelLaag()
        {
            mRapport.RenderWitruimte(cHoogteWitruimteKlein);
        }

        public void TekstRegel(string Tekst)
        {
            mRapport.RenderTekst(Tekst, cFontTabelStandaard);
        }

        public void NieuweTabel(string Titel, List<string> Koppen)
        {
            // Replaces any table still open without rendering it, so a NieuweTabel call before
            // SluitTabel discards the earlier table and its rows.
            mHuidigeTabel = new Tabel();
            mHuidigeTabel.TabelKanSplitsen = true;
            mHuidigeTabel.Titel = new TabelTitel(Titel, cFontTabelTitel);
            List<TabelHeader> Headers = new List<TabelHeader>();
            // One bold header is created per heading text; the header count fixes the column count
            // that the merged-row overloads index into.
            for (int i = 0; i < Koppen.Count; i++)
            {
                Headers.Add(new TabelHeader(Koppen[i], cFontTabelStandaardVet));
            }
            mHuidigeTabel.Headers = Headers;
        }

        public void NieuweTabel(string Titel, List<string> Koppen, List<int> KoppenUitlijning)
        {
            mHuidigeTabel = new Tabel();
            mHuidigeTabel.TabelKanSplitsen = true;
            mHuidigeTabel.Titel = new TabelTitel(Titel, cFontTabelTitel);
            List<TabelHeader> Headers = new List<TabelHeader>();
            for (int i = 0; i < Koppen.Count; i++)
            {
                // Each integer is cast to the alignment enum, so KoppenUitlijning needs at least
                // as many entries as Koppen, otherwise indexing throws.
                TabelCelStijl Uitlijning = new TabelCelStijl((CelStijlUitlijningHorizontaalEnum)KoppenUitlijning[i]);
                Headers.Add(new TabelHeader(Koppen[i], cFontTabelStandaardVet, Uitlijning));
            }
            mHuidigeTabel.Headers = Headers;
        }

        /// <summary>
        /// Tabel met 1 vette header.
        /// </summary>
        /// <param name="Titel">Titel van de tabel.</param>
        /// <param name="Header">Tekst in de bovenste rij.</param>
        /// <param name="AantalKolommen">Het aantal kolommen bepaalt ook het aantal elementen per rij.</param>
        public void NieuweTabel(string Titel, string Header, int AantalKolommen)
        {
            // The headers are single-space placeholders and stay hidden; they only fix the column
            // count. The visible heading is added as the first row and bolded, which works because
            // MaakCelBold acts on the last row and that row was just added.
            mHuidigeTabel = new Tabel();
            mHuidigeTabel.TabelKanSplitsen = true;
            mHuidigeTabel.Titel = new TabelTitel(Titel, cFontTabelTitel);            
            
            List<TabelHeader> headers = new List<TabelHeader>();
            for (int i = 0; i < AantalKolommen; i++)
            {
                headers.Add(new TabelHeader(" ", cFontTabelStandaardVet));
            }
            mHuidigeTabel.Headers = headers;
            mHuidigeTabel.ToonHeaders = false;

            // Geef de header tekst als vette tekst in de eerste rij.
            NieuweTabelRij(Header);
            MaakCelBold(0);
        }

        public void NieuweTabelRijLinks(List<string> Cellen)
        {
            if (mHuidigeTabel != null)
            {
                TabelRij rij = new TabelRij();
                int i;
                // Every cell is left-aligned; after the loop i equals Cellen.Count, and that value
                // becomes UitvulCel.
                for (i = 0; i < Cellen.Count; i++)
                {
                    TabelCelStijl uitlijning = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links);
                    rij.Cellen.Add(new TabelCel(Cellen[i], cFontTabelStandaard, uitlijning));
                }
                rij.UitvulCel = i;
                rij.PaginaEindeGedrag = PaginaEindeGedragEnum.Afbreken_naar_nieuwe_pagina;
                mHuidigeTabel.Rijen.Add(rij);
            }
        }

        public void NieuweTabelRij(List<string> Cellen, int Uitvulcel = 0)
        {
            if (mHuidigeTabel != null)
            {
                TabelRij rij = new TabelRij();

                for (int i = 0; i < Cellen.Count; i++)
                {
                    // Cells are centred except the first, which is left-aligned so row labels line
                    // up.
                    TabelCelStijl uitlijning = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Midden);
                    // Eerste kolom links uitlijnen.
                    if (i == 0)
                    {
                        uitlijning.UitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Links;
                    }

                    rij.Cellen.Add(new TabelCel(Cellen[i], cFontTabelStandaard, uitlijning));
                }

                // Pagina-einde gedrag.
                rij.UitvulCel = Uitvulcel;
                rij.PaginaEindeGedrag = PaginaEindeGedragEnum.Afbreken_naar_nieuwe_pagina;
                mHuidigeTabel.Rijen.Add(rij);
            }
        }

        /// <summary>
        /// Samengevoegde cel rechts in de rij
        /// </summary>
        public void NieuweTabelRij(List<string> Cellen, int UitvulCel, int AantalExtra, bool LaatsteRechtsUitlijnen = false)
        {
            // Builds Cellen.Count + AantalExtra columns. The AantalExtra columns after UitvulCel
            // are left empty, and UitvulCel spans them. For example, with 6 headers, cells a, b,
            // c, UitvulCel 1 and AantalExtra 2, the row becomes a, b, empty, empty, c. Cell b
            // spans 3 columns, one remaining cell is appended, and c spans 6 - 4 = 2 columns.
            // Alignment comes from the header in the same column, so there must be at least as
            // many headers as built columns.
            if (mHuidigeTabel != null)
            {
                TabelRij rij = new TabelRij();
                int celIndex = 0;
                int i;
                for (i = 0; i < Cellen.Count + AantalExtra; i++)
                {
                    TabelCelStijl uitlijning = new TabelCelStijl(mHuidigeTabel.Headers[i].CelStijl.UitlijningHorizontaal);
                    // Laatste uitlijnen.
                    if (LaatsteRechtsUitlijnen && celIndex == Cellen.Count - 1)
                    {
                        uitlijning = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Rechts);
                    }

                    // Lege cellen.
                    if (AantalExtra > 0 && i > UitvulCel && i <= UitvulCel + AantalExtra)
                    {
                        rij.Cellen.Add(TabelCel.Empty);
                    }
                    else
                    {
                        rij.Cellen.Add(new TabelCel(Cellen[celIndex], cFontTabelStandaard, uitlijning));
                        celIndex++;
                    }
                }
                rij.Cellen[UitvulCel].KolomSpan = AantalExtra + 1;

                // Rest van de tabel is ook leeg.
                if (i < mHuidigeTabel.Headers.Count)
                {
                    TabelCel resterendeCel = TabelCel.Empty;
                    if (LaatsteRechtsUitlijnen)
                    {
                        resterendeCel = new TabelCel(" ");
                    }
                    int ResterendeIndex = i - 1;
                    for (; i < mHuidigeTabel.Headers.Count; i++)
                    {
                        rij.Cellen.Add(resterendeCel);
                    }
                    rij.Cellen[ResterendeIndex].KolomSpan = mHuidigeTabel.Headers.Count - ResterendeIndex;
                }

                // Pagina-einde gedrag.
                rij.PaginaEindeGedrag = PaginaEindeGedragEnum.Afbreken_naar_nieuwe_pagina;
                mHuidigeTabel.Rijen.Add(rij);
            }
        }

        /// <summary>
        /// Samengevoegde cellen rechts in de rij.
        /// </summary>
        public void NieuweTabelRij(List<string> Cellen, List<int> UitvulCellen, int AantalExtra, bool LaatsteRechtsUitlijnen = false)
        {
            if (mHuidigeTabel != null)
            {
                TabelRij rij = new TabelRij();
                int celIndex = 0;
                int i;
                int uitvulIndex = 0;
                // Like the single-merge overload, but each index in UitvulCellen opens its own run
                // of AantalExtra empty columns. Only the current index is checked, so the indices
                // must be ascending. For example, with cells a, b, c, UitvulCellen 0 and 3 and
                // AantalExtra 1, the row is a, empty, b, c, empty, and cells 0 and 3 each span 2
                // columns.
                for (i = 0; i < Cellen.Count + AantalExtra * UitvulCellen.Count; i++)
                {
                    TabelCelStijl uitlijning = new TabelCelStijl(mHuidigeTabel.Headers[i].CelStijl.UitlijningHorizontaal);
                    // Laatste uitlijnen.
                    if (LaatsteRechtsUitlijnen && celIndex == Cellen.Count - 1)
                    {
                        uitlijning = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Rechts);
                    }

                    // Lege cellen.
                    if (AantalExtra > 0 && uitvulIndex < UitvulCellen.Count && i > UitvulCellen[uitvulIndex] && i <= UitvulCellen[uitvulIndex] + AantalExtra)
                    {
                        rij.Cellen.Add(TabelCel.Empty);
                        // Moves to the next merge index once the last empty column of the current
                        // run is placed.
                        if (i == UitvulCellen[uitvulIndex] + AantalExtra)
                        {
                            uitvulIndex++;
                        }
                    }
                    else
                    {
                        rij.Cellen.Add(new TabelCel(Cellen[celIndex], cFontTabelStandaard, uitlijning));
                        celIndex++;
                    }
                }

                // Samenvoegen.
                uitvulIndex = 0;
                // Spans are set after all cells exist, because each index refers to a position in
                // the finished row.
                for (; uitvulIndex < UitvulCellen.Count; uitvulIndex++)
                {
                    rij.Cellen[UitvulCellen[uitvulIndex]].KolomSpan = AantalExtra + 1;
                }

                // Rest van de tabel is ook leeg.
                if (i < mHuidigeTabel.Headers.Count)
                {
                    TabelCel resterendeCel = TabelCel.Empty;
                    if (LaatsteRechtsUitlijnen)
                    {
                        resterendeCel = new TabelCel(" ");
                    }
                    int resterendeIndex = i - 1;
                    for (; i < mHuidigeTabel.Headers.Count; i++)
                    {
                        rij.Cellen.Add(resterendeCel);
                    }
                    rij.Cellen[resterendeIndex].KolomSpan = mHuidigeTabel.Headers.Count - resterendeIndex;
                }

                // Pagina-einde gedrag.
                rij.PaginaEindeGedrag = PaginaEindeGedragEnum.Afbreken_naar_nieuwe_pagina;
                mHuidigeTabel.Rijen.Add(rij);
            }
        }

        public void NieuweTabelRij(string Cel)
        {
            if (mHuidigeTabel != null)
            {
                // Adds one left-aligned cell. Unlike the other row methods, it leaves
                // PaginaEindeGedrag at the TabelRij default.
                TabelRij rij = new TabelRij();

                TabelCelStijl uitlijning = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links);
                rij.Cellen.Add(new TabelCel(Cel, cFontTabelStandaard, uitlijning));
                rij.UitvulCel = 0;
                mHuidigeTabel.Rijen.Add(rij);
            }
        }

        public void MaakCelBold(int CelNr)
        {
            if (mHuidigeTabel != null)
            {
                // Only the most recently added row is changed; nothing happens when no table is
                // open, the table has no rows, or CelNr is beyond that row's cells.
                int index = mHuidigeTabel.Rijen.Count - 1;
                if (index >= 0 && mHuidigeTabel.Rijen[index].Cellen.Count > CelNr)
                {
                    mHuidigeTabel.Rijen[index].Cellen[CelNr].Lettertype = cFontTabelStandaardVet;
                }
            }
        }

        public void LegeTabelRij()
        {
            if (mHuidigeTabel != null)
            {
                TabelRij rij = new TabelRij();
                // Adds one empty-string cell per header, so the row has the full table width.
                for (int i = 0; i < mHuidigeTabel.Headers.Count; i++)
                {
                    rij.Cellen.Add(new TabelCel(""));
                }
                mHuidigeTabel.Rijen.Add(rij);
            }
        }

        public void SluitTabel()
        {
            if (mHuidigeTabel != null)
            {
                // Renders the table at the current position, then clears the field, so later row
                // calls are ignored until a new table is opened; calling this with no open table
                // does nothing.
                mRapport.RenderTabel(mHuidigeTabel);
                mHuidigeTabel = null;
            }
        }

        public void VoegCertificaatToe(string Bestandsnaam)
        {
            // Duplicates are kept; the list is only stored here and exposed through Certificaten.
            mCertificaten.Add(Bestandsnaam);
        }

        public void VoegCertificatenToe(List<string> Bestandsnamen)
        {
            // List.AddRange throws ArgumentNullException when Bestandsnamen is null.
            mCertificaten.AddRange(Bestandsnamen);
        }

        #endregion




    }
}
