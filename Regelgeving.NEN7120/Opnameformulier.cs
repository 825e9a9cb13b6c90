/*
 * Builds and renders a form document about one dwelling from the project's building model and
 * project data. GenereerDocument first runs the obstacle and overhang calculation and then the
 * energy-index calculation on the model. It takes the result objects and the first calculation
 * zone, sets the shared cell styles, and appends the chapters in a fixed order before rendering.
 * GenereerPdf saves that document to a path and ToonFormulier shows it in a dialog. The helper
 * methods turn boundary types, frame descriptions and glazing data into short codes and add
 * footnote rows.
 */
using System;
using System.Drawing;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using AlbeNia;
using Regelgeving.Ventilatie;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.Rapportage;

namespace Regelgeving.NEN7120
{
    public partial class Opnameformulier
    {
        /// <summary>
        /// Building model and project data that every chapter reads; both must be set before a
        /// document is generated, because GenereerDocument dereferences the model right away.
        /// </summary>
        private DhGebouwModelInfo mGebouwModelProject;
        private RegelgevingProjectGegevens mProjectGegevens; 
        /// <summary>
        /// Margins given to each chapter; the document itself gets zero margins in
        /// GenereerDocument, so these are the margins that take effect.
        /// </summary>
        private PaginaInstellingen cPaginaInstellingen = new PaginaInstellingen (20, 20, 20, 20);
        private LijnDef cTabelRandLijn = new LijnDef(new Eenheid(0.5, EenheidTypeEnum.Tweemm), Color.Black);
        /// <summary>
        /// Zero-width border, used by VoegVoetnootToe to hide the line between footnote rows.
        /// </summary>
        private LijnDef cTabelRandGeen = new LijnDef(new Eenheid(0, EenheidTypeEnum.Tweemm), Color.Black);
        private Color cAchtergrondkleurKop = Color.FromArgb(176, 200, 224);
        private Color cAchtergrondkleurHeader = Color.FromArgb(208, 208, 208);
        private Eenheid cInspringing = new Eenheid(5.0, EenheidTypeEnum.Mm);
        /// <summary>
        /// Row heights are multiples of one 5.5 mm line: 11 mm for two lines, 16.5 mm for three.
        /// </summary>
        private Eenheid cEnkeleRijHoogte = new Eenheid(5.5, EenheidTypeEnum.Mm);
        private Eenheid cDubbeleRijHoogte = new Eenheid(11, EenheidTypeEnum.Mm);
        private Eenheid cTrippelRijHoogte = new Eenheid(16.5, EenheidTypeEnum.Mm);
        /// <summary>
        /// Shared cell styles; GenereerDocument overwrites their padding and header background on
        /// every run, so repeated generation gives the same look.
        /// </summary>
        private TabelCelStijl cCelStijlKop = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links, CelStijlUitlijningVerticaalEnum.Onder, new Eenheid(0.0)); 
        private TabelCelStijl cCelStijlHeader = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links, CelStijlUitlijningVerticaalEnum.Boven, new Eenheid(0.0));
        private TabelCelStijl cCelStijlStandaard = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Links, CelStijlUitlijningVerticaalEnum.Boven, new Eenheid(0.0));
        private Font cFontKop1 = new Font("arial", 20);
        private Font cFontKop2 = new Font("arial", 11, FontStyle.Bold);
        private Font cFontKop3 = new Font("arial", 9, FontStyle.Bold);
        private Font cFontStandaard = new Font("arial", 9);
        private Font cFontStandaardKlein = new Font("arial", 8);
        private Font cFontStandaardExtraKlein = new Font("arial", 7);
        private Font cFontCursief = new Font("arial", 9, FontStyle.Italic);
        private Font cFontSubscript = new Font("arial", 8);
        private Font cFontVoetnoot = new Font("arial", 8, FontStyle.Italic);
		
		/// <summary>
		/// Leaves both data fields null, so GebouwProject and ProjectGegevens must be assigned
		/// before GenereerPdf or ToonFormulier is called.
		/// </summary>
		public Opnameformulier()
        {
            this.mGebouwModelProject = null;
            this.mProjectGegevens = null;
        }

        public Opnameformulier(DhGebouwModelInfo GebouwModelProject, RegelgevingProjectGegevens ProjectGegevens)
        {
            this.mGebouwModelProject = GebouwModelProject;
            this.mProjectGegevens = ProjectGegevens;
        }

        public DhGebouwModelInfo GebouwProject
        {
            get { return mGebouwModelProject; }
            set { mGebouwModelProject = value; }
        }

        public RegelgevingProjectGegevens ProjectGegevens
        {
            get { return mProjectGegevens; }
            set { mProjectGegevens = value; }
        }

        /// <summary>
        /// Builds and renders a new document on each call, then writes it to Pad.
        /// </summary>
        public void GenereerPdf(string Pad)
        {
            Document formulier = GenereerDocument();
            formulier.Save(Pad);
        }

        public void ToonFormulier()
        {
            Document formulier = GenereerDocument();
            formulier.ShowDialog();
        }

        private Document GenereerDocument()
        {
            // Runs on the same building model before the energy calculation below, which reads
            // that model too.
            new RegelgevingBerekeningen { Gebouwmodel = mGebouwModelProject.GebouwModel }.BerekenAlleBelemmeringenEnOverstekken();
            
            bool uitgebreid = mGebouwModelProject.EpgUitgebreid;
            bool buitenMaten = mGebouwModelProject.Buitenmaten;
            // The report is passed as null, and validation results come back through the out
            // parameter.
            RegelgevingRapport rapportage = null;
            RegelgevingValidatie validatie = null;

            // The flags and versions must be set before BerekenEnergieIndex, which is called with
            // them on this object.
            Berekening en = new Berekening();  
            en.Gebouwmodel = mGebouwModelProject.GebouwModel;
            en.NEN1068_2012 = true;
            en.Versie7120 = 1;
            en.Versie8088 = 1;
            en.BerekenEnergieIndex(uitgebreid, buitenMaten, false, rapportage, out validatie);
            // Both result objects are read from the calculator after BerekenEnergieIndex has run.
            EPGResultaatGebouw epc = en.VerzamelGegevensRapport();
            EPGResultaat epcr = en.Resultaten;

            // rz stays null when there are no climate zones or the first zone lists no calculation
            // zones, so the chapter methods can receive null.
            EPGRekenzone rz = null;
            if (epc.Klimatiseringszones.Count > 0 && (epc.Klimatiseringszones[0].RekenzoneIds.Count>0))
            {
                rz = en.Rekenzones[epc.Klimatiseringszones[0].RekenzoneIds[0]];
            }

            Document formulier = new Document();
            // Assigns the shared default font setting, not one scoped to this document.
            Instellingen.Lettertype.Standaard = cFontStandaard;
            formulier.PaginaInstelling = new PaginaInstellingen(0, 0, 0, 0);

            cCelStijlKop.Padding.Boven= new Eenheid(0.0);
            cCelStijlKop.Padding.Links= new Eenheid(6.0);

            cCelStijlHeader.Padding.Boven = new Eenheid(1);
            cCelStijlHeader.Padding.Onder = new Eenheid(0);
            cCelStijlHeader.Padding.Links = new Eenheid(3);
            cCelStijlHeader.Padding.Rechts= new Eenheid(3);
            cCelStijlHeader.AchtergrondKleur = cAchtergrondkleurHeader;

            cCelStijlStandaard.Padding.Boven = new Eenheid(1);
            cCelStijlStandaard.Padding.Onder = new Eenheid(0);
            cCelStijlStandaard.Padding.Links = new Eenheid(3);
            cCelStijlStandaard.Padding.Rechts = new Eenheid(1);

            // The order of these calls is the order of the chapters in the document.
            this.MaakHoofdstukProject(formulier);
            this.MaakHoofdstukWoning(formulier, epc, rz);
            this.MaakHoofdstukBouwkundig(formulier, rz, epcr);
            this.MaakHoofdstukInstallaties(formulier, epcr);

            formulier.Render();
            return formulier;
        }

        /// <summary>
        /// Puts "(NootNr)" with its text as a list in column 0, gives the cell the grey header
        /// style and spans it across all columns. The bottom border is removed on every row except
        /// the table's last. In a 24-row table, row 22 loses its border and row 23 keeps it, so
        /// consecutive footnotes read as one block.
        /// </summary>
        private void VoegVoetnootToe(TabelElement TabelInhoud, int Rij, int NootNr, string NootTekst, int Regelhoogte = 7)
        {
            OpsommingElement voetnoot = new OpsommingElement(string.Format("({0})", NootNr), cFontStandaard, HorizontaleUitlijningEnum.Links);
            voetnoot.Elementen.Add(new OpsommingItem(NootTekst, 105));
            voetnoot.Inspringing = cInspringing;
            TabelInhoud.Cellen[Rij, 0].Inhoud = voetnoot;
            TabelInhoud.Cellen[Rij, 0].Stijl = cCelStijlHeader;
            TabelInhoud.Cellen[Rij, 0].ColSpan = TabelInhoud.Kolommen.Count;
            TabelInhoud.Rijen[Rij].Hoogte = new Eenheid(Regelhoogte, EenheidTypeEnum.Mm);
            if (Rij < TabelInhoud.Rijen.Count - 1)
            {
                TabelInhoud.Rijen[Rij].Randen.Onder = cTabelRandGeen;
            }
        }

        /// <summary>
        /// Unconditioned boundaries split by construction type, and any other construction type
        /// falls back to "AOR". Neighbouring dwelling and adjacent building share "BW", and an
        /// unlisted boundary type returns an empty string.
        /// </summary>
        private string GeefAfkortingBegrenzing(BegrenzingTypeEnum Begrenzing, ConstructieTypeEnum ConstructieType)
        {
            switch (Begrenzing)
            {
                case BegrenzingTypeEnum.Ongeconditioneerd:
                    switch (ConstructieType)
                    { 
                        case ConstructieTypeEnum.Oppervlak:
                            return "OO";
                        case ConstructieTypeEnum.Lijnverlies:
                            return "BO";
                        case ConstructieTypeEnum.NietOpTekening:
                            return "NO";
                        default:
                            return "AOR";
                    }
                case BegrenzingTypeEnum.Sokkel:
                    return "SA";
                case BegrenzingTypeEnum.BuitenGrond:
                    return "G";
                case BegrenzingTypeEnum.NaastLiggendeWoning:        
                case BegrenzingTypeEnum.Buurpand:        
                    return "BW";
                case BegrenzingTypeEnum.Onverwarmd:
                    return "K";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Case-insensitive substring checks in order: wood or plastic gives A, "metaal met" gives
        /// B, "metaal zonder" gives C, and anything else gives an empty string. Kenmerk must not be
        /// null.
        /// </summary>
        private string GeefKozijnTypeAanduiding(string Kenmerk)
        {
            string kwaliteit = string.Empty;
            if (Kenmerk.ToLower().Contains("hout") || Kenmerk.ToLower().Contains("kunststof"))
            {
                kwaliteit = "A";
            }
            else if(Kenmerk.ToLower().Contains("metaal met"))
            {
                kwaliteit = "B";
            }
            else if(Kenmerk.ToLower().Contains("metaal zonder"))
            {
                kwaliteit = "C"; ;
            }
            return kwaliteit;
        }

        /// <summary>
        /// The text is tested first and the order matters. "driedubbel glas" also contains "dubbel
        /// glas", and "hr++" contains "hr+" and "hr", so testing them the other way round would
        /// give E or D. Only when no text matches does U_w decide, with strict bounds: for example
        /// 2.0 is not below 1.6 but is below 2.35, which gives D.
        /// </summary>
        private string GeefGlasTypeAanduiding(string Kenmerk, double U_w)
        {
						string kwaliteit = string.Empty;
            if (Kenmerk.ToLower().Contains("driedubbel"))
            {
                kwaliteit = "A";
            }
            else if(Kenmerk.ToLower().Contains("hr++"))
            {
                kwaliteit = "B";
            }
            else if(Kenmerk.ToLower().Contains("hr+"))
            {
                kwaliteit = "C";
            }
            else if (Kenmerk.ToLower().Contains("hr"))
            {
                kwaliteit = "D";
            }
            else if(Kenmerk.ToLower().Contains("dubbel glas"))
            {
                kwaliteit = "E";
            }
            else if(Kenmerk.ToLower().Contains("enkel glas"))
            {
                kwaliteit = "F"; ;
            }
            else if (U_w < 1.6)
            {
                kwaliteit = "A";
            }
            else if (U_w < 2.35)
            {
                kwaliteit = "D"; ;
            }
            else if (U_w < 4.0)
            {
                kwaliteit = "E";
            }
            else
            {
                kwaliteit = "F";
            }
            return kwaliteit;
        }

        /// <summary>
        /// Same letters from U_w alone, with other thresholds. For example, 2.1 is not below 2.0
        /// but is below 2.3, which gives C. Because the comparisons are strict, exactly 5.1 gives
        /// F.
        /// </summary>
        private string GeefGlasTypeAanduiding(double U_w)
        {
						string kwaliteit = string.Empty;
            
            if (U_w < 1.8)
            {
                kwaliteit = "A";
            }
            else if (U_w < 2.0)
            {
                kwaliteit = "B";
            }
            else if (U_w < 2.3)
            {
                kwaliteit = "C";
            }
            else if (U_w < 2.9)
            {
                kwaliteit = "D";
            }
            else if (U_w < 5.1)
            {
                kwaliteit = "E"; 
            }
            else
            {
                kwaliteit = "F";
            }
            return kwaliteit;
        }

        /// <summary>
        /// Builds a chapter with a heading, two blank lines and a three-column table of 24 rows.
        /// rijNr is incremented before each MaakTabelRij call, and MaakTabelKeuzeRij receives it by
        /// ref and advances it itself. All rows written, footnotes included, must fit within the 24
        /// created here.
        /// </summary>
        private void MaakHoofdstukProject(Document Formulier)
        {
            HoofdstukElement hoofdstuk = new HoofdstukElement();
            hoofdstuk.PaginaInstelling = cPaginaInstellingen;
            hoofdstuk.Elementen.Add(this.MaakTabelKop("1. Algemene projectgegevens"));
            hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
            hoofdstuk.Elementen.Add(LeegElement.LegeRegel);

            TabelElement tabel = new TabelElement(24, 3);
            tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[0].Breedte = new Eenheid(55, EenheidTypeEnum.Mm);
            tabel.Kolommen[2].Breedte = new Eenheid(45, EenheidTypeEnum.Mm);
            tabel.Kolommen[0].Randen.Rechts = cTabelRandLijn;
            tabel.Kolommen[1].Randen.Rechts = cTabelRandLijn;

            // Every row starts at 6 mm; VoegVoetnootToe later overrides the height of the footnote
            // rows.
            foreach (TabelRijElement rij in tabel.Rijen)
            {
                rij.Hoogte = new Eenheid(6, EenheidTypeEnum.Mm);
            }

            int rijNr = 0;

			// A hyphen is inserted only when the addition parses as an integer: number 12 with
			// addition "3" becomes "12-3", while addition "A" becomes "12A".
			string hpe = int.TryParse(ProjectGegevens.GebouwGegevens.Toevoeging, out int hlp) ? "-": string.Empty;
            string inh = string.Format("{0} {1}{2}{3}", ProjectGegevens.GebouwGegevens.Straatnaam, ProjectGegevens.GebouwGegevens.Huisnummer, hpe, ProjectGegevens.GebouwGegevens.Toevoeging);
            // Spaces are removed from the postcode and it is uppercased, so "1234 ab" becomes
            // "1234AB", followed by two spaces and the place.
            string postcodeplaats = string.Format("{0}  {1}", this.ProjectGegevens.GebouwGegevens.Postcode.Replace(" ", "").ToUpper(), this.ProjectGegevens.Plaats);

            MaakTabelRij(tabel, rijNr, "Projectnaam", ProjectGegevens.Omschrijving);
            MaakTabelRij(tabel, ++rijNr, "Kenmerk", ProjectGegevens.Werknummer);
            MaakTabelRij(tabel, ++rijNr, "Adres", inh);
            MaakTabelRij(tabel, ++rijNr, "Postcode + plaats", postcodeplaats);
            MaakTabelRij(tabel, ++rijNr, "Klantnaam", ProjectGegevens.Opdrachtgever);
            MaakTabelRij(tabel, ++rijNr, "Contactpersoon", ProjectGegevens.Contactpersoon);

			// A date is printed only if it lies at most 9000 days before now. An older value, such
			// as DateTime.MinValue, gives an empty cell, and future dates give negative Days and
			// are printed.
			string wbdatum = (System.DateTime.Now - this.ProjectGegevens.Bezoekdatum).Days <= 9000 ? this.ProjectGegevens.Bezoekdatum.ToShortDateString() : string.Empty;					
			string opndatum = (System.DateTime.Now - this.ProjectGegevens.Opnamedatum).Days <= 9000 ? this.ProjectGegevens.Opnamedatum.ToShortDateString() : string.Empty;					
            MaakTabelRij(tabel, ++rijNr, "Datum woningbezoek", wbdatum);
            MaakTabelRij(tabel, ++rijNr, "Opnamedatum (1)", opndatum);
            MaakTabelRij(tabel, ++rijNr, "Naam EPA-organisatie", ProjectGegevens.Certificaathouder);
            MaakTabelRij(tabel, ++rijNr, "Naam EPA-adviseur", ProjectGegevens.Adviseur);
            MaakTabelRij(tabel, ++rijNr, "Registratienummer EPA-adviseur", ProjectGegevens.AdviseurNummer);
            MaakTabelRij(tabel, ++rijNr, "Naam EPA-opnemer", ProjectGegevens.Opnemer);
            MaakTabelRij(tabel, ++rijNr, "Registratienummer EPA-opnemer", ProjectGegevens.OpnemerNummer);

            // Only the "Nee" option is passed true here, whatever the project data holds.
            MaakTabelKeuzeRij(tabel, ref rijNr, "Afmelding Energie-Index als gevolg van maatwerkadvies", MaakKeuzeTekst(false, "Ja"), MaakKeuzeTekst(true, "Nee"));

            // isKoop is true when the text contains "koop", and isNietVerhuur is true unless it
            // contains "private huur". "Private huur" marks both the professional landlord and
            // private rental options. Any other non-koop text marks the professional landlord and
            // social rental options.
            bool isKoop = ProjectGegevens.GebouwGegevens.Eigendomssituatie.ToLower().Contains("koop");
            bool isNietVerhuur = !ProjectGegevens.GebouwGegevens.Eigendomssituatie.ToLower().Contains("private huur");
            MaakTabelRij(tabel, ++rijNr, "Eigendomssituatie", MaakKeuzeTekst(isKoop , "Particuliere woningeigenaar bewoner"));
            // The label cell spans this row and the next two, whose first cells are given "".
            tabel.Cellen[rijNr, 0].RowSpan = 3;

            MaakTabelRij(tabel, ++rijNr, "", MaakKeuzeTekst(!isKoop, "Professionele woningbeheerder verhuurder"), MaakKeuzeTekst(!isKoop && !isNietVerhuur , "Particuliere verhuur"));
            // The professional-landlord cell spans two rows next to the private and social rental
            // options in column 2.
            tabel.Cellen[rijNr, 1].RowSpan = 2;
            MaakTabelRij(tabel, ++rijNr, "", "", MaakKeuzeTekst(!isKoop && isNietVerhuur, "Sociale verhuur"));

            // Counts as observation plus written information only when observation is set together
            // with owner information or drawings; otherwise the observation-only option is marked.
            bool isObv = ProjectGegevens.OpnameObvObservatie && (ProjectGegevens.OpnameObvInfoEigenaar || ProjectGegevens.OpnameObvBouwtekening);
            MaakTabelKeuzeRij(tabel, ref rijNr, "Bron van de gebouwgegevens", MaakKeuzeTekst(!isObv, "Alleen door waarneming in het gebouw"), MaakKeuzeTekst(isObv, "Waarneming in het gebouw i.c.m. schriftelijke informatie van opdrachtgever"));

            // Any equivalence declaration at all marks "Ja".
            bool isMake = ProjectGegevens.Gelijkwaardigheidsverklaringen.Count > 0;
            MaakTabelKeuzeRij(tabel, ref rijNr, "Is er gebruik gemaakt van gecon- troleerde gelijkwaardigheids- en/of kwaliteitsverklaringen? (2)", MaakKeuzeTekst(isMake, "Ja"), MaakKeuzeTekst(!isMake, "Nee"));

            // Footnote numbers 1 and 2 match the "(1)" in the recording-date label and the "(2)"
            // in the equivalence question above.
            VoegVoetnootToe(tabel, ++rijNr, 1, "Datum dat alle gegevens van de woning benodigd voor het maken van het Energielabel zijn verzameld. Op basis van deze gegevens wordt het Energielabel vastgesteld en afgemeld.");
            VoegVoetnootToe(tabel, ++rijNr, 2, "Indien er gebruik gemaakt wordt van gecontroleerde kwaliteitsverklaring(en) dan moet, bij de betreffende onderdelen, het nummer uit de databank 'gecontroleerde kwaliteitsverklaringen' worden ingevuld.");

            // The table is added after the heading and blank lines, then the chapter is appended
            // to the document.
            hoofdstuk.Elementen.Add(tabel);
            Formulier.Elementen.Add(hoofdstuk);
        }
    }
}
