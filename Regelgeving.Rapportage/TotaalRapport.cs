/*
 * Builds a regulation-check report as a PDF from data that the caller sets first: project
 * properties, file lists, version strings, partial conclusions through ZetDeelconclusie and
 * starting points through ZetUitgangspunt. GenereerPdf is the single entry point. It assembles an
 * AlbeNia.Document in a fixed order: two cover pages, a table of contents, numbered chapters,
 * numbered appendices and a version page. Then it renders the document and saves it. Which
 * chapters appear, how they are numbered and which conclusion sentences they carry all depend on
 * which keys exist in the partial-conclusion dictionary. Every chapter, appendix and cover page
 * uses the shared fonts, indent and page settings, and the header and footer builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Rapportage
{
    /// <summary>
    /// Holds the report input in fields and properties until GenereerPdf is called. Each call
    /// builds a new AlbeNia.Document from the current state, so the setters and
    /// ZetDeelconclusie/ZetUitgangspunt calls must all happen before it.
    /// </summary>
    public class TotaalRapport
    {
        #region properties

        #region algemeen

        /// <summary>
        /// One page-settings instance is assigned to the document, the table of contents, every
        /// appendix made by MaakBijlage, the version page and both cover pages, so a change here
        /// affects all of them together.
        /// </summary>
        private AlbeNia.PaginaInstellingen cPaginaInstellingen = new AlbeNia.PaginaInstellingen(20, 10, 10, 10);
        /// <summary>
        /// Font for header and footer text: project number, date, subject and the footer caption.
        /// </summary>
        private System.Drawing.Font cFontKopVoet = new System.Drawing.Font("calibri", 9);
        /// <summary>
        /// Default body font. GenereerPdf also uses it for table cells and lists, and the
        /// cover-page label column and the version text use it.
        /// </summary>
        private System.Drawing.Font cFontStandaard = new System.Drawing.Font("calibri", 11);
        /// <summary>
        /// Bold chapter font. GenereerPdf uses it for level-1 headings, and MaakKoptekst also uses
        /// it for the title cell in each page header.
        /// </summary>
        private System.Drawing.Font cFontHoofdstuk = new System.Drawing.Font("calibri", 12, System.Drawing.FontStyle.Bold);
        private System.Drawing.Font cFontParagraaf = new System.Drawing.Font("calibri", 11, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Larger font used only for the value column of the cover-page tables built by
        /// VoegVoorbladTekstRijToe.
        /// </summary>
        private System.Drawing.Font cFontVoorblad = new System.Drawing.Font("calibri", 16);
        /// <summary>
        /// Left indent of 10 mm that every paragraph in every chapter receives.
        /// </summary>
        private AlbeNia.Eenheid cInspringingParagraaf = new AlbeNia.Eenheid(10, AlbeNia.EenheidTypeEnum.Milimeter);

        /// <summary>
        /// Maps a subject key to whether the plan complies. Having a key decides whether a chapter
        /// or list item is produced at all. The bool value only changes the wording from "wordt
        /// voldaan" to "wordt niet voldaan". For cKeyWoonfunctieParticulier only the presence of
        /// the key is read. For cKeyKrijtstreep the value must also be true.
        /// </summary>
        private Dictionary<string, bool> mDeelconclusies;
        /// <summary>
        /// Maps a free-form key to a line of text. Only entries whose key contains "epg" are read,
        /// in MaakHoofdstukEnergiezuinigheid. There the rest of the key selects the group, such as
        /// "versie", "epc" or "bouwkundig".
        /// </summary>
        private Dictionary<string, string> mUitgangspunten;
        /// <summary>
        /// These three lists of file paths become the contents of appendices I, II and III. The
        /// constructor starts them empty, and the properties below can replace them.
        /// </summary>
        private List<string> mTekeningen;
        private List<string> mBerekeningen;
        private List<string> mCertificaten;
        /// <summary>
        /// Appendix titles. GenereerPdf overwrites them on every call, and only the constructor
        /// resets them to empty.
        /// </summary>
        private string mBijlageTekeningen;
        private string mBijlageBerekeningen;
        private string mBijlageCertificaten;
        /// <summary>
        /// Version strings printed on the version page. MaakVersieblad prints nothing when the
        /// software version is empty.
        /// </summary>
        private string mVersieSoftware;
        private string mVersieData;

        /// <summary>
        /// Keys looked up in mDeelconclusies. Callers of ZetDeelconclusie must pass these exact
        /// lowercase strings, because the dictionary uses the default case-sensitive comparer.
        /// </summary>
        private const string cKeyGebieden = "gebieden en ruimten";
        private const string cKeyDaglicht = "daglichttoetreding";
        private const string cKeyLuchtverversing = "luchtverversing";
        private const string cKeyVentilatie = "ventilatie";
        private const string cKeyVentilatieDerden = "ventilatie door derden";
        private const string cKeyDoorspuibaarheid = "doorspuibaarheid";
        private const string cKeyBrandveiligheid = "brandveiligheid";
        private const string cKeyEnergieprestatie = "energiezuinigheid";
        /// <summary>
        /// These two keys never create a chapter of their own. cKeyKrijtstreep adds a condition to
        /// the daylight conclusion, and cKeyWoonfunctieParticulier switches several texts to the
        /// existing-building variant.
        /// </summary>
        private const string cKeyKrijtstreep = "krijtstreepmethode";
        private const string cKeyWoonfunctieParticulier = "woonfunctie particulier eigendom";

        /// <summary>
        /// Paths for appendix I. The list object itself is handed to the appendix, so assigning
        /// null here makes that appendix receive null.
        /// </summary>
        public List<string> Tekeningen
        {
            get { return mTekeningen; }
            set { mTekeningen = value; }
        }

        public List<string> Berekeningen
        {
            get { return mBerekeningen; }
            set { mBerekeningen = value; }
        }

        /// <summary>
        /// Paths for appendix III. That appendix is only produced when the list is non-empty. A
        /// null list makes the Count check in GenereerPdf throw NullReferenceException.
        /// </summary>
        public List<string> Certificaten
        {
            get { return mCertificaten; }
            set { mCertificaten = value; }
        }

        /// <summary>
        /// When set to an empty string, the version page shows no text. When set to null, it is not
        /// equal to string.Empty, so the sentence is built and the null concatenates as empty text.
        /// </summary>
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

        #endregion

        #region project

        /// <summary>
        /// The logo and photo paths are checked with File.Exists, which returns false for null or
        /// missing files. In that case the image is left out and an empty line fills its place.
        /// </summary>
        public string PadLogoKlein { get; set; }
        public string PadLogoGroot { get; set; }
        public string PadProjectFoto { get; set; }
        public string BouwwerkNaam { get; set; }
        public string ProjectOmschrijving { get; set; }
        public string ProjectNummer { get; set; }
        public string ProjectFase { get; set; }
        public string OpdrachtgeverNaam { get; set; }
        public string OpdrachtgeverAdres { get; set; }
        public string OpdrachtgeverPlaats { get; set; }
        public string Contactpersoon { get; set; }
        public string BedrijfNaam { get; set; }
        public string BedrijfAdres { get; set; }
        public string BedrijfPlaats { get; set; }
        public string BedrijfContactpersoon { get; set; }
        /// <summary>
        /// The date fields are free text and are printed exactly as given. The header uppercases
        /// Datum together with the project number and subject.
        /// </summary>
        public string Datum { get; set; }
        public string DatumWijziging1 { get; set; }
        public string DatumWijziging2 { get; set; }
        public string Betreft { get; set; }

        #endregion

        #endregion

        #region constructors

        /// <summary>
        /// Every collection starts empty and every string starts empty. Without ZetDeelconclusie
        /// calls, the report therefore contains only the introduction and conclusion chapters, plus
        /// the two appendices that are always present.
        /// </summary>
        public TotaalRapport()
        {
            mDeelconclusies = new Dictionary<string, bool>();
            mUitgangspunten = new Dictionary<string, string>();
            mTekeningen = new List<string>();
            mBerekeningen = new List<string>();
            mCertificaten = new List<string>();
            mBijlageTekeningen = string.Empty;
            mBijlageBerekeningen = string.Empty;
            mBijlageCertificaten = string.Empty;
            mVersieSoftware = string.Empty;
            mVersieData = string.Empty;
        }

        #endregion

        #region methods

        /// <summary>
        /// Builds the whole report and writes it to Pad. The order matters. Font settings come
        /// first, then cover pages, table of contents, chapters, numbered appendices and the
        /// version page. Render must run before Save. The chapter numbers assigned here must match
        /// the ones that MaakHoofdstukConclusie recomputes independently.
        /// </summary>
        public void GenereerPdf(string Pad)
        {
            AlbeNia.Document TotaalRapport = new AlbeNia.Document();
            // The fonts are assigned through AlbeNia.Instellingen rather than on
            // TotaalRapport, and are set before any chapter element is built.
            AlbeNia.Instellingen.Lettertype.Standaard = cFontStandaard;
            AlbeNia.Instellingen.Lettertype.Kop1 = cFontHoofdstuk;
            AlbeNia.Instellingen.Lettertype.Kop2 = cFontParagraaf;
            AlbeNia.Instellingen.Lettertype.Tabelcel = cFontStandaard;
            AlbeNia.Instellingen.Lettertype.Opsomming = cFontStandaard;
            TotaalRapport.PaginaInstelling = cPaginaInstellingen;
            TotaalRapport.Dubbelzijdig = true;

            // Voorbladen
            TotaalRapport.Voorbladen.Add(MaakKladblad());
            // The scratch page is added before the cover page, so it comes first among the front
            // pages.
            TotaalRapport.Voorbladen.Add(MaakVoorblad());

            // Inhoudsopgave
            TotaalRapport.InhoudsopgaveTonen = true;
            // The table of contents gets the same page settings, header and footer as a chapter,
            // with "INHOUDSOPGAVE" as header title and dots as leader characters.
            TotaalRapport.Inhoudsopgave.PaginaInstelling = cPaginaInstellingen;
            TotaalRapport.InhoudsopgaveOpvulKarakter = ".";
            TotaalRapport.Inhoudsopgave.Koptekst = MaakKoptekst("INHOUDSOPGAVE");
            TotaalRapport.Inhoudsopgave.Voettekst = MaakVoettekst();
            // Three empty lines push the table of contents entries down from the header.
            TotaalRapport.Inhoudsopgave.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            TotaalRapport.Inhoudsopgave.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            TotaalRapport.Inhoudsopgave.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            // Spacing per level index of the table of contents: 4 pt for index 1, 2 pt for index 2
            // and 0 pt for index 0.
            TotaalRapport.Inhoudsopgave.NiveauHoogten[1] = new AlbeNia.Eenheid(4, AlbeNia.EenheidTypeEnum.Punt);
            TotaalRapport.Inhoudsopgave.NiveauHoogten[2] = new AlbeNia.Eenheid(2, AlbeNia.EenheidTypeEnum.Punt);
            TotaalRapport.Inhoudsopgave.NiveauHoogten[0] = new AlbeNia.Eenheid(0, AlbeNia.EenheidTypeEnum.Punt);
            // Font per level index: index 1 is 11 pt bold, index 2 is 11 pt regular and index 0 is
            // 10 pt italic.
            TotaalRapport.Inhoudsopgave.Lettertypen[1] = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
            TotaalRapport.Inhoudsopgave.Lettertypen[2] = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Regular);
            TotaalRapport.Inhoudsopgave.Lettertypen[0] = new System.Drawing.Font("Calibri", 10, System.Drawing.FontStyle.Italic);

            // The introduction is always chapter 1. Each optional chapter then takes the next
            // number only when its key exists. For example, with only the gebieden and
            // brandveiligheid keys set, the chapters are 1 Inleiding, 2 Gebieden, 3
            // Brandveiligheid and 4 Conclusie.
            int HoofdstukNummer = 1;
            MaakHoofdstukInleiding(TotaalRapport, HoofdstukNummer.ToString());
            if (mDeelconclusies.ContainsKey(cKeyGebieden))
            {
                HoofdstukNummer++;
                MaakHoofdstukGebieden(TotaalRapport, HoofdstukNummer.ToString());
            }
            if (mDeelconclusies.ContainsKey(cKeyDaglicht))
            {
                HoofdstukNummer++;
                MaakHoofdstukDaglicht(TotaalRapport, HoofdstukNummer.ToString());
            }
            // A single air-change chapter covers three keys. Any one of ventilatie, ventilatie
            // door derden or doorspuibaarheid is enough to produce it.
            if (mDeelconclusies.ContainsKey(cKeyVentilatie) || mDeelconclusies.ContainsKey(cKeyVentilatieDerden) || mDeelconclusies.ContainsKey(cKeyDoorspuibaarheid))
            {
                HoofdstukNummer++;
                MaakHoofdstukLuchtverversing(TotaalRapport, HoofdstukNummer.ToString());
            }
            if (mDeelconclusies.ContainsKey(cKeyBrandveiligheid))
            {
                HoofdstukNummer++;
                MaakHoofdstukBrandveiligheid(TotaalRapport, HoofdstukNummer.ToString());
            }
            if (mDeelconclusies.ContainsKey(cKeyEnergieprestatie))
            {
                HoofdstukNummer++;
                MaakHoofdstukEnergiezuinigheid(TotaalRapport, HoofdstukNummer.ToString());
            }
            // The conclusion chapter is always added and always takes the last number.
            HoofdstukNummer++;
            MaakHoofdstukConclusie(TotaalRapport, HoofdstukNummer.ToString());

            // Bijlagen
            string Formattering = string.Empty;
            // Roman numerals are built by appending one "I" per appendix, which gives I, II and,
            // for certificates, III. The chapter texts hard-code "bijlage I" and "bijlage II",
            // which match the first two because both are always added, even when their lists are
            // empty.
            Formattering = Formattering + "I";
            mBijlageTekeningen = string.Format("Bijlage {0}, PLATTEGRONDEN EN GEBIEDEN", Formattering);
            AlbeNia.Bijlage BijlageTekeningen = MaakBijlage(mBijlageTekeningen);
            // The list object is assigned directly, so any later change to Tekeningen before
            // Render would also affect the appendix.
            BijlageTekeningen.Documenten = mTekeningen;
            TotaalRapport.Bijlagen.Add(BijlageTekeningen);
            Formattering = Formattering + "I";
            mBijlageBerekeningen = string.Format("Bijlage {0}, BEREKENINGEN", Formattering);
            AlbeNia.Bijlage BijlageBerekeningen = MaakBijlage(mBijlageBerekeningen);
            BijlageBerekeningen.Documenten = mBerekeningen;
            TotaalRapport.Bijlagen.Add(BijlageBerekeningen);
            // The quality-certificate appendix is only produced when at least one path exists.
            // Otherwise no numeral III is used.
            if (mCertificaten.Count > 0)
            {
                Formattering = Formattering + "I";
                mBijlageCertificaten = string.Format("Bijlage {0}, KWALITEITSVERKLARINGEN", Formattering);
                AlbeNia.Bijlage BijlageCertificaten = MaakBijlage(mBijlageCertificaten);
                // Distinct removes repeated paths before they are assigned. For example, [a, b, a]
                // becomes [a, b]. The drawing and calculation lists are passed as they are.
                BijlageCertificaten.Documenten = mCertificaten.Distinct().ToList();
                TotaalRapport.Bijlagen.Add(BijlageCertificaten);
            }

            // The version page is added after the numbered appendices, so it is the last appendix
            // of the document.
            MaakVersieblad(TotaalRapport);

            // Render lays out the assembled elements. Save then writes the result to Pad.
            TotaalRapport.Render();
            TotaalRapport.Save(Pad);
        }

        /// <summary>
        /// Adds or overwrites the partial conclusion for a key, so calling it twice for the same
        /// key keeps only the last value. A null key makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public void ZetDeelconclusie(string Omschrijving, bool Vodoet)
        {
            if (mDeelconclusies.ContainsKey(Omschrijving))
            {
                mDeelconclusies[Omschrijving] = Vodoet;
            }
            else
            {
                mDeelconclusies.Add(Omschrijving, Vodoet);
            }
        }

        /// <summary>
        /// Adds or overwrites one starting-point line. Only keys containing "epg" ever reach the
        /// report.
        /// </summary>
        public void ZetUitgangspunt(string Volgnummer, string Omschrijving)
        {
            if (mUitgangspunten.ContainsKey(Volgnummer))
            {
                mUitgangspunten[Volgnummer] = Omschrijving;
            }
            else
            {
                mUitgangspunten.Add(Volgnummer, Omschrijving);
            }
        }

        /// <summary>
        /// Chapter 1 is an unnumbered paragraph. It names the client, the plan and the building,
        /// lists the subjects that were checked, optionally adds the private-ownership exemption
        /// text, and names the project phase.
        /// </summary>
        private void MaakHoofdstukInleiding(AlbeNia.Document TotaalRapport, string HoofdstukNummer)
        {
            AlbeNia.HoofdstukElement Hoofdstuk = new AlbeNia.HoofdstukElement(HoofdstukNummer, "INLEIDING");
            Hoofdstuk.Koptekst = MaakKoptekst(HoofdstukNummer + " INLEIDING");
            Hoofdstuk.Voettekst = MaakVoettekst();
            TotaalRapport.Elementen.Add(Hoofdstuk);

            // Empty number and title, so the chapter body is a single paragraph without its own
            // heading.
            AlbeNia.ParagraafElement Paragraaf = new AlbeNia.ParagraafElement("", "");
            Paragraaf.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf);
            // Null project properties concatenate as empty text, so the sentence is still produced
            // with gaps.
            Paragraaf.Elementen.Add(new AlbeNia.TekstElement("In opdracht van " + OpdrachtgeverNaam + " is het plan " + ProjectOmschrijving + " getoetst aan het Bouwbesluit 2012."));
            Paragraaf.Elementen.Add(new AlbeNia.TekstElement("Dit rapport bevat de resultaten van de toetsing van " + BouwwerkNaam + "."));
            Paragraaf.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            Paragraaf.Elementen.Add(new AlbeNia.TekstElement("Het plan is getoetst aan de eisen die worden gesteld in het Bouwbesluit ten aanzien van:"));
            // One list item is added per subject key present. If no subject keys are set, the list
            // element is still added, only without items.
            AlbeNia.OpsommingElement Opsomming = new AlbeNia.OpsommingElement("-");
            if (mDeelconclusies.ContainsKey(cKeyGebieden))
            {
                Opsomming.Elementen.Add(new AlbeNia.OpsommingItem("Oppervlakten van gebieden en ruimten;"));
            }
            if (mDeelconclusies.ContainsKey(cKeyDaglicht))
            {
                Opsomming.Elementen.Add(new AlbeNia.OpsommingItem("Daglichttoetreding;"));
            }
            // Only the ventilatie and doorspuibaarheid keys are checked for this list item.
            if (mDeelconclusies.ContainsKey(cKeyVentilatie) || mDeelconclusies.ContainsKey(cKeyDoorspuibaarheid))
            {
                Opsomming.Elementen.Add(new AlbeNia.OpsommingItem("Luchtverversing;"));
            }
            if (mDeelconclusies.ContainsKey(cKeyBrandveiligheid))
            {
                Opsomming.Elementen.Add(new AlbeNia.OpsommingItem("Brandveiligheid;"));
            }
            if (mDeelconclusies.ContainsKey(cKeyEnergieprestatie))
            {
                Opsomming.Elementen.Add(new AlbeNia.OpsommingItem("Energiezuinigheid."));
            }
            Paragraaf.Elementen.Add(Opsomming);
            Paragraaf.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            // This block appears only when the private-ownership key exists. Its value is not
            // read.
            if (mDeelconclusies.ContainsKey(cKeyWoonfunctieParticulier))
            {
                Paragraaf.Elementen.Add(new AlbeNia.TekstElement("In artikel 1.121 van het Bouwbesluit worden uitzonderingen voor een woonfunctie voor particulier eigendom bepaald:"));
                AlbeNia.OpsommingElement OpsommingSubparagraaf = new AlbeNia.OpsommingElement("-");
                OpsommingSubparagraaf.Elementen.Add(new AlbeNia.OpsommingItem("Afdelingen 4.3 Badruimte, 4.4 Bereikbaarheid en toegankelijkheid, 4.5 Buitenberging en 4.6 Buitenruimte zijn niet van toepassing;"));
                OpsommingSubparagraaf.Elementen.Add(new AlbeNia.OpsommingItem("Wat betreft de afdelingen 2.3 Afscheiding van vloer, trap en hellingbaar, 2.4 Overbrugging hoogteverschillen, 2.5 Trap, 2.6 Hellingbaan, 3.11 Daglicht, 4.1 Verblijfsgebied en verblijfsruimte, 4.2 Toiletruimte en 4.7 Opstelplaatsen zijn de voorschriften voor een bestaand bouwwerk van toepassing."));
                Paragraaf.Elementen.Add(OpsommingSubparagraaf);
                Paragraaf.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            }
            Paragraaf.Elementen.Add(new AlbeNia.TekstElement("Dit rapport is onderdeel van de aanvraag omgevingsvergunning voor de fase " + ProjectFase + "."));
        }

        /// <summary>
        /// Builds five fixed paragraphs, numbered n.1 to n.5. When the private-ownership key is
        /// present, 4.1 and 4.2 show the existing-building requirements, and 4.5 and 4.6 become
        /// one-line not-applicable notes without a conclusion.
        /// </summary>
        private void MaakHoofdstukGebieden(AlbeNia.Document TotaalRapport, string HoofdstukNummer)
        {
            AlbeNia.HoofdstukElement Hoofdstuk = new AlbeNia.HoofdstukElement(HoofdstukNummer, "OPPERVLAKTEN VAN GEBIEDEN EN RUIMTEN");
            Hoofdstuk.Koptekst = MaakKoptekst(HoofdstukNummer + " OPPERVLAKTEN VAN GEBIEDEN EN RUIMTEN");
            Hoofdstuk.Voettekst = MaakVoettekst();
            TotaalRapport.Elementen.Add(Hoofdstuk);

            // Only the presence of the private-ownership key selects the existing-building texts
            // in this chapter. Its bool value is ignored.
            bool Bestaandebouw = mDeelconclusies.ContainsKey(cKeyWoonfunctieParticulier);
            string Bestaand = Bestaandebouw ? "Bestaande Bouw" : "Nieuwbouw";

            AlbeNia.ParagraafElement Paragraaf1 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".1", "VERBLIJFSGEBIED EN VERBLIJFSRUIMTE");
            Paragraaf1.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf1);
            Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("In afdeling 4.1, " + Bestaand + ", van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf1Eisen = new AlbeNia.OpsommingElement("-");
            // The existing-building variant lists three requirements, and the new-build variant
            // lists five.
            if (Bestaandebouw)
            {
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een woonfunctie tenminste 10 m² aan niet-gemeenschappelijk verblijfsgebied heeft;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een verblijfsgebied en een verblijfsruimte boven de vloer een minimale hoogte hebben van ten minste 2,1 m¹;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("In tenminste één verblijfsgebied een verblijfsruimte ligt met een voeroppervlakte van tenminste 7,5 m² en een breedte van ten minste 2,4 m¹."));
            }
            else
            {
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("55% van het gebruiksoppervlak dient kleiner te zijn dan het totale oppervlak aan verblijfsgebieden in een woning;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een verblijfsgebied een minimale oppervlakte heeft van 5 m²;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een verblijfsgebied en een verblijfsruimte een minimale breedte hebben van 1,8 m¹;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vrije hoogte boven een verblijfsgebied en een verblijfsruimte minimaal 2,6 m¹ bedraagt;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Tenminste één verblijfsruimte een oppervlak van minimaal 11 m² bij een breedte van 3 m¹ heeft."));
            }
            Paragraaf1.Elementen.Add(Paragraaf1Eisen);
            // The conclusion sentence that follows passes a string as first argument, so it
            // resolves to the key overload. That looks up "afdeling 4.1" in mDeelconclusies, which
            // yields an empty text unless a partial conclusion was set under exactly that key.
            Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie("afdeling 4.1", true, true)));
            Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf2 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".2", "TOILETRUIMTE");
            Paragraaf2.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf2);
            Paragraaf2.Elementen.Add(new AlbeNia.TekstElement("In afdeling 4.2, " + Bestaand + ", van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf2Eisen = new AlbeNia.OpsommingElement("-");
            Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Per woning minimaal één toiletruimte aanwezig moet zijn;"));
            if (Bestaandebouw)
            {
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De afmeting van die toiletruimte minmaal 0,64 m² dient te zijn;"));
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vrije hoogte minimaal 2,0 m¹ dient te zijn."));
            }
            else
            {
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De afmeting van die toiletruimte minmaal 0,9 x 1,2 m¹ dient te zijn;"));
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vrije hoogte minimaal 2,3 m¹ dient te zijn."));
            }
            Paragraaf2.Elementen.Add(Paragraaf2Eisen);
            Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            Paragraaf2.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie("afdeling 4.2", true, true)));
            Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf3 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".3", "BADRUIMTE");
            Paragraaf3.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf3);
            // This paragraph has no existing-building branch. It always prints the same
            // requirements and the same "afdeling 4.3" conclusion lookup.
            Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("In afdeling 4.3, Niewbouw, van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf3Eisen = new AlbeNia.OpsommingElement("-");
            Paragraaf3Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Per woning minimaal één badruimte aanwezig moet zijn;"));
            Paragraaf3Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vloeroppervlakte van die badruimte minimaal 1,6 m² dient te zijn met een breedte van minimaal 0,8 m¹;"));
            Paragraaf3Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vloeroppervlakte minimaal 2,2 m² dient te zijn met een breedte van minimaal 0,9 m¹ indien de badruimte is samengevoegd met een toiletruimte;"));
            Paragraaf3Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vrije hoogte minmaal 2,3 m¹ dient te zijn."));
            Paragraaf3.Elementen.Add(Paragraaf3Eisen);
            Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            Paragraaf3.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie("afdeling 4.3", true, true)));
            Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf4 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".4", "BUITENBERGING");
            Paragraaf4.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf4);
            // With private ownership, the only content is the not-applicable note. The empty line
            // that follows is added in both cases.
            if (Bestaandebouw)
            {
                Paragraaf4.Elementen.Add(new AlbeNia.TekstElement("Volgens artikel 1.121 van het Bouwbesluit is afdeling 4.5 niet van toepassing bij een woonfunctie voor particulier eigendom."));
            }
            else
            {
                Paragraaf4.Elementen.Add(new AlbeNia.TekstElement("In afdeling 4.5 van het Bouwbesluit wordt gesteld dat:"));
                AlbeNia.OpsommingElement Paragraaf4Eisen = new AlbeNia.OpsommingElement("-");
                Paragraaf4Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een woning een afsluitbare bergruimte dient te hebben;"));
                Paragraaf4Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vloeroppervlakte van die bergruimte minimaal 5 m² dient te zijn met een breedte van minimaal 1,8 m¹;"));
                Paragraaf4Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vrije hoogte minmaal 2,3 m¹ dient te zijn;"));
                Paragraaf4Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De bergruimte dient vanaf de openbare weg bereikbaar te zijn via het aansluitende terrein of via een gemeenschappelijke verkeersruimte."));
                Paragraaf4.Elementen.Add(Paragraaf4Eisen);
                Paragraaf4.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

                // conclusie paragraaf
                Paragraaf4.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie("afdeling 4.5", true, true)));
            }
            Paragraaf4.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf5 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".5", "BUITENRUIMTE");
            Paragraaf5.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf5);
            // Same pattern as the outdoor storage paragraph. Unlike the others, no trailing empty
            // line follows, because this is the chapter's last paragraph.
            if (Bestaandebouw)
            {
                Paragraaf5.Elementen.Add(new AlbeNia.TekstElement("Volgens artikel 1.121 van het Bouwbesluit is afdeling 4.6 niet van toepassing bij een woonfunctie voor particulier eigendom."));
            }
            else
            {
                Paragraaf5.Elementen.Add(new AlbeNia.TekstElement("In afdeling 4.6 van het Bouwbesluit wordt gesteld dat:"));
                AlbeNia.OpsommingElement Paragraaf5Eisen = new AlbeNia.OpsommingElement("-");
                Paragraaf5Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een woning een buitenruimte dient te hebben;"));
                Paragraaf5Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De vloeroppervlakte van die buitenruimte minimaal 4 m² dient te zijn met een breedte van minimaal 1,5 m¹;"));
                Paragraaf5Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De buitenruimte dient rechtstreeks bereikbaar te zijn vanuit een verblijfsgebied."));
                Paragraaf5.Elementen.Add(Paragraaf5Eisen);
                Paragraaf5.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

                // conclusie paragraaf
                Paragraaf5.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie("afdeling 4.6", true, true)));
            }
        }

        /// <summary>
        /// Produces one unnumbered paragraph with the daylight requirements, the calculation
        /// standard and a conclusion that refers only to appendix II.
        /// </summary>
        private void MaakHoofdstukDaglicht(AlbeNia.Document TotaalRapport, string HoofdstukNummer)
        {
            bool Bestaandebouw = mDeelconclusies.ContainsKey(cKeyWoonfunctieParticulier);
            // The commas are part of the inserted text. With private ownership the heading reads
            // "In afdeling 3.11, Bestaande Bouw, van...", and otherwise it reads "In afdeling 3.11
            // van...".
            string Bestaand = Bestaandebouw ? ", Bestaande Bouw," : string.Empty;

            AlbeNia.HoofdstukElement Hoofdstuk = new AlbeNia.HoofdstukElement(HoofdstukNummer, "DAGLICHT");
            Hoofdstuk.Koptekst = MaakKoptekst(HoofdstukNummer + " DAGLICHT");
            Hoofdstuk.Voettekst = MaakVoettekst();
            TotaalRapport.Elementen.Add(Hoofdstuk);

            AlbeNia.ParagraafElement Paragraaf = new AlbeNia.ParagraafElement(string.Empty, string.Empty);
            Paragraaf.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf);
            Paragraaf.Elementen.Add(new AlbeNia.TekstElement("In afdeling 3.11" + Bestaand + " van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement ParagraafEisen = new AlbeNia.OpsommingElement("-");
            // The 10% requirement is listed only for new build. The 0.5 m² requirement is listed
            // in both cases.
            if (!Bestaandebouw)
            {
                ParagraafEisen.Elementen.Add(new AlbeNia.OpsommingItem("In een uitwendige scheidingsconstructie van een verblijfsgebied een equivalent daglichtoppervlak aanwezig moet zijn van tenminste 10% van het vloeroppervlak van het verblijfsgebied;"));
            }
            ParagraafEisen.Elementen.Add(new AlbeNia.OpsommingItem("Per verblijfsruimte een equivalent daglichtoppervlak aanwezig moet zijn van tenminste 0,5 m²."));
            Paragraaf.Elementen.Add(ParagraafEisen);
            Paragraaf.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            Paragraaf.Elementen.Add(new AlbeNia.TekstElement("Berekeningen conform NEN 2057:2011/C1."));
            Paragraaf.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            string Voorwaarde = string.Empty;
            // ContainsKey is checked first because the indexer throws KeyNotFoundException for a
            // missing key. The condition is added only when the key exists and its value is true.
            if (mDeelconclusies.ContainsKey(cKeyKrijtstreep) && mDeelconclusies[cKeyKrijtstreep])
            {
                Voorwaarde = " na toepassen van de krijtstreep-methode";
            }
            // Example with compliance and the condition set: "Aan bovenstaande eisen wordt voldaan
            // na toepassen van de krijtstreep-methode. Zie voor berekeningen bijlage II."
            Paragraaf.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyDaglicht, false, true, string.Empty, Voorwaarde)));
        }

        /// <summary>
        /// Up to two paragraphs are built, ventilation and purge ventilation, each numbered only if
        /// it appears. With only the doorspuibaarheid key, the purge paragraph becomes n.1 instead
        /// of n.2.
        /// </summary>
        private void MaakHoofdstukLuchtverversing(AlbeNia.Document TotaalRapport, string HoofdstukNummer)
        {
            AlbeNia.HoofdstukElement Hoofdstuk = new AlbeNia.HoofdstukElement(HoofdstukNummer, "LUCHTVERVERSING");
            Hoofdstuk.Koptekst = MaakKoptekst(HoofdstukNummer + " LUCHTVERVERSING");
            Hoofdstuk.Voettekst = MaakVoettekst();
            TotaalRapport.Elementen.Add(Hoofdstuk);

            // Starts at 1 and is raised only after the ventilation paragraph, so the next
            // paragraph number depends on whether that paragraph was written.
            int ParagraafNummer = 1;
            if (mDeelconclusies.ContainsKey(cKeyVentilatie) || mDeelconclusies.ContainsKey(cKeyVentilatieDerden))
            {
                // ventilatie
                AlbeNia.ParagraafElement Paragraaf1 = new AlbeNia.ParagraafElement(HoofdstukNummer + "." + ParagraafNummer.ToString(), "VENTILATIE");
                Paragraaf1.Inspringing = cInspringingParagraaf;
                Hoofdstuk.Elementen.Add(Paragraaf1);
                Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("In afdeling 3.6, Luchtverversing, van het Bouwbesluit wordt gesteld dat:"));
                AlbeNia.OpsommingElement Paragraaf1Eisen = new AlbeNia.OpsommingElement("-");
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Verblijfsgebieden een ventilatiecapaciteit dienen te hebben van 0,9 l/s per m² vloeroppvlakte, met een minimum van 7 l/s;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Verblijfsruimten een ventilatiecapaciteit dienen te hebben van 0,7 l/s per m² vloeroppvlakte, met een minimum van 7 l/s;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Verblijfsgebieden of verblijfsruimten met een kooktoestel een ventilatiecapaciteit dienen te hebben van minimaal 21 l/s;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Toiletruimten een ventilatiecapaciteit van minimaal 7 l/s dienen te hebben;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Badruimten een ventilatiecapaciteit van minimaal 14 l/s dienen te hebben."));
                Paragraaf1.Elementen.Add(Paragraaf1Eisen);
                Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

                // The third-party key replaces the calculation reference and conclusion with the
                // specialist-calculation sentence, even when the ventilatie key is also set.
                if (mDeelconclusies.ContainsKey(cKeyVentilatieDerden))
                {
                    Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("Conformiteit aan bovenstaande eisen dient aangetoond te worden middels een specialistische berekening die niet in deze rapportage is opgenomen."));
                }
                else
                {
                    Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("Berekeningen ventilatie conform NEN 1087."));
                    Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

                    // conclusie paragraaf
                    Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyVentilatie, false, true)));
                }
                Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

                // Raising the number here is what makes the purge paragraph n.2 when both
                // paragraphs appear.
                ParagraafNummer = ParagraafNummer + 1;
            }
            // The purge paragraph concludes on the doorspuibaarheid key with a reference to
            // appendix II.
            if (mDeelconclusies.ContainsKey(cKeyDoorspuibaarheid))
            {
                // doorspuibaarheid
                AlbeNia.ParagraafElement Paragraaf2 = new AlbeNia.ParagraafElement(HoofdstukNummer + "." + ParagraafNummer.ToString(), "SPUIVOORZIENING");
                Paragraaf2.Inspringing = cInspringingParagraaf;
                Hoofdstuk.Elementen.Add(Paragraaf2);
                Paragraaf2.Elementen.Add(new AlbeNia.TekstElement("In afdeling 3.7, Spuivoorziening, van het Bouwbesluit wordt gesteld dat:"));
                AlbeNia.OpsommingElement Paragraaf2Eisen = new AlbeNia.OpsommingElement("-");
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een verblijfsgebied een minimale doorspuibaarheid dient te hebben van 6 l/s per m² vloeroppvlak;"));
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een verblijfsruimte een minimale doorspuibaarheid dient te hebben van 3 l/s per m² vloeroppvlak;"));
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Iedere verblijfsruimte dient minimaal één beweegbaar raam te hebben."));
                Paragraaf2.Elementen.Add(Paragraaf2Eisen);
                Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
                Paragraaf2.Elementen.Add(new AlbeNia.TekstElement("Berekeningen doorspuibaarheid conform NEN 1087."));
                Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

                // conclusie paragraaf
                Paragraaf2.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyDoorspuibaarheid, false, true)));
            }
        }

        /// <summary>
        /// Builds three fixed paragraphs for compartments, escape routes and installations. Each
        /// ends with the same brandveiligheid conclusion without appendix references.
        /// </summary>
        private void MaakHoofdstukBrandveiligheid(AlbeNia.Document TotaalRapport, string HoofdstukNummer)
        {
            AlbeNia.HoofdstukElement Hoofdstuk = new AlbeNia.HoofdstukElement(HoofdstukNummer, "BRANDVEILIGHEID");
            Hoofdstuk.Koptekst = MaakKoptekst(HoofdstukNummer + " BRANDVEILIGHEID");
            Hoofdstuk.Voettekst = MaakVoettekst();
            TotaalRapport.Elementen.Add(Hoofdstuk);

            AlbeNia.ParagraafElement Paragraaf1 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".1", "COMPARTIMENTERING");
            Paragraaf1.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf1);
            Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("In afdeling 2.10 van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf1Eisen = new AlbeNia.OpsommingElement("-");
            // The list is added to the paragraph before its items are filled. The paragraph holds
            // the same object, so the items added afterwards become part of it.
            Paragraaf1.Elementen.Add(Paragraaf1Eisen);
            Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een brandcompartiment zich niet over meer dan een perceel uitstrekt;"));
            Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een brandcompartiment een gebruiksoppervlakte heeft van maximaal 1000 m²;"));
            Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De weerstand tegen brandoverslag en branddoorslag (=WBDBO) tussen de brandcompartimenten minimaal 60 minuten moet zijn;"));
            Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Indien volgens NEN 6090 bepaalde permanente vuurbelasting van het brandcompartiment niet groter is dan 500 MJ/m² kan met een WBDBO van 30 minuten worden volstaan;"));
            // This item carries its own dash list, which nests two conditions under it as
            // sub-bullets.
            AlbeNia.OpsommingItem Paragraaf1Eisen30 = new AlbeNia.OpsommingItem("Er kan volstaan worden met 30 minuten indien:");
            Paragraaf1Eisen.Elementen.Add(Paragraaf1Eisen30);
            AlbeNia.OpsommingElement Paragraaf1Eisen30Eisen = new AlbeNia.OpsommingElement("-");
            Paragraaf1Eisen30Eisen.Elementen.Add(new AlbeNia.OpsommingItem("de volgens NEN 6090 bepaalde permanente vuurbelasting van het brandcompartiment niet groter is dan 500 MJ/m², en"));
            Paragraaf1Eisen30Eisen.Elementen.Add(new AlbeNia.OpsommingItem("in het gebouw geen vloer van een verblijfsgebied hoger ligt dan 7 m¹ boven het meetniveau."));
            Paragraaf1Eisen30.Elementen.Add(Paragraaf1Eisen30Eisen);
            Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Bij het bepalen van de weerstand tegen branddoorslag en brandoverslag van een brandcompartiment naar een ruimte van een op een aangrenzend perceel gelegen gebouw wordt voor het op het andere perceel gelegen gebouw uitgegaan van een identiek maar spiegelsymmetrisch, ten opzichte van de perceelsgrens, gelegen gebouw. Indien het perceel grenst aan een openbare weg, openbaar water, openbaar groen, of een perceel dat niet is bestemd voor bebouwing of voor een speeltuin, een kampeerterrein of opslag van brandgevaarlijke stoffen of van brandbare niet milieugevaarlijke stoffen vindt deze spiegeling plaats ten opzichte van het hart van die weg, dat water, dat groen of dat perceel."));
            Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("In afdeling 2.1 van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf1Eisen2 = new AlbeNia.OpsommingElement("-");
            Paragraaf1.Elementen.Add(Paragraaf1Eisen2);
            Paragraaf1Eisen2.Elementen.Add(new AlbeNia.OpsommingItem("Een brandcompartiment ingedeeld is in een of meer subbrandcompartimenten;"));
            Paragraaf1Eisen2.Elementen.Add(new AlbeNia.OpsommingItem("Een verblijfsgebied in een beschermd subbrandcompartiment ligt;"));
            Paragraaf1Eisen2.Elementen.Add(new AlbeNia.OpsommingItem("Een beschermd subbrandcompartiment heeft een gebruiksoppervlakte van maximaal 500 m²;"));
            Paragraaf1Eisen2.Elementen.Add(new AlbeNia.OpsommingItem("De volgens NEN 6068 bepaalde weerstand tegen branddoorslag van een subbrandcompartiment naar een andere ruimte in het brandcompartiment is ten minste 20 minuten, waarbij voor de bepaling van de brandwerendheid met betrekking tot de scheidende functie van een scheidingsconstructie uitsluitend rekening wordt gehouden met het beoordelingscriterium vlamdichtheid met betrekking op de afdichting;"));
            Paragraaf1Eisen2.Elementen.Add(new AlbeNia.OpsommingItem("De volgens NEN 6068 bepaalde weerstand tegen branddoorslag en brandoverslag van een beschermd subbrandcompartiment naar een andere ruimte in het brandcompartiment is ten minste 30 minuten;"));
            Paragraaf1Eisen2.Elementen.Add(new AlbeNia.OpsommingItem("Bij ministeriële regeling kunnen voorschriften worden gegeven over de rookdoorgang van een subbrandcompartiment en van een beschermd subbrandcompartiment naar een andere ruimte."));
            // The conclusion below has no appendix references. With compliance it reads "Aan
            // bovenstaande eisen wordt voldaan.", and the same sentence is repeated in paragraphs
            // 2 and 3.
            Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyBrandveiligheid, false, false)));
            Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf2 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".2", "VLUCHTEN");
            Paragraaf2.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf2);
            Paragraaf2.Elementen.Add(new AlbeNia.TekstElement("In afdeling 2.12 van het Bouwbesluit worden eisen gesteld aan vluchten binnen een woning:"));
            AlbeNia.OpsommingElement Paragraaf2Eisen = new AlbeNia.OpsommingElement("-");
            Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De  gecorrigeerde loopafstand tussen een punt in van een gebruiksgebied (verblijfsgebied) en de uitgang van het subbrandcompartiment (uitgang woning) maximaal 30 m¹."));
            Paragraaf2.Elementen.Add(Paragraaf2Eisen);
            Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            Paragraaf2.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyBrandveiligheid, false, false)));
            Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf3 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".3", "INSTALLATIES");
            Paragraaf3.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf3);
            Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("In afdeling 6.5 van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf3Eisen = new AlbeNia.OpsommingElement("-");
            Paragraaf3Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De besloten ruimte waardoor een vluchtroute voert tussen de uitgang van een verblijfruimte en de uitgang van de woonfunctie moet zijn voorzien van rookmelders;"));
            Paragraaf3Eisen.Elementen.Add(new AlbeNia.OpsommingItem("De rookmelders moeten voldoen aan de primaire inrichtingseisen als bedoeld in NEN 2555."));
            Paragraaf3.Elementen.Add(Paragraaf3Eisen);
            Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            Paragraaf3.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyBrandveiligheid, false, false)));
            Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
        }

        /// <summary>
        /// Reads the "epg" starting points to build three paragraphs: insulation requirements, the
        /// EPC requirement with the calculated EPC, and grouped starting points. The keys
        /// containing "versie" and "epc" are required.
        /// </summary>
        private void MaakHoofdstukEnergiezuinigheid(AlbeNia.Document TotaalRapport, string HoofdstukNummer)
        {
            // The query is lazy, so it re-reads mUitgangspunten each time it is enumerated below.
            // Contains is an ordinal, case-sensitive match, so a key must contain "epg" in
            // lowercase.
            IEnumerable<KeyValuePair<string, string>> RijenSleutel = from x in mUitgangspunten where x.Key.Contains("epg") select x;
            // First throws InvalidOperationException when no "epg" key also contains "versie". In
            // that case GenereerPdf stops before anything is rendered.
            KeyValuePair<string, string> RijVersieToetsingsmethodiek = RijenSleutel.First(x => x.Key.Contains("versie"));
            // Convert.ToInt32 throws FormatException for non-numeric text. A null value converts
            // to 0, which selects the older requirement texts.
            int VersieToetsingsmethodiek = Convert.ToInt32(RijVersieToetsingsmethodiek.Value);

            AlbeNia.HoofdstukElement Hoofdstuk = new AlbeNia.HoofdstukElement(HoofdstukNummer, "ENERGIEZUINIGHEID");
            Hoofdstuk.Koptekst = MaakKoptekst(HoofdstukNummer + " ENERGIEZUINIGHEID");
            Hoofdstuk.Voettekst = MaakVoettekst();
            TotaalRapport.Elementen.Add(Hoofdstuk);

            AlbeNia.ParagraafElement Paragraaf1 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".1", "THERMISCHE ISOLATIE");
            Paragraaf1.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf1);
            Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("In afdeling 5.1, Energiezuinigheid Nieuwbouw, van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf1Eisen = new AlbeNia.OpsommingElement("-");
            // A version of 2 or higher selects the stricter Rc and U values. Any lower value,
            // including 0, selects the older ones.
            if (VersieToetsingsmethodiek >= 2)
            {
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een uitwendige scheidingsconstructie van een verblijfsgebied, toiletruimte of een badruimte dient een Rc-waarde te hebben van ten minste 4,5 m²K/W voor gevels, 6,0 m²K/W voor daken en 3,5 m²K/W voor vloeren;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Dit is niet van toepassing op ramen, deuren en kozijnen. De U-waarde van deze constructieonderdelen dient ten hoogste 2,2 W/m²K te bedragen met een gemiddelde waarde van maximaal 1,65 W/m²K;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Met ramen, deuren, kozijnen gelijk te stellen constructie-onderdelen hebben een U-waarde van maximaal 1,65 W/m²K."));
            }
            else
            {
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een uitwendige scheidingsconstructie van een verblijfsgebied, toiletruimte of een badruimte dient een minimale Rc-waarde van ten minste 3,5 m²K/W te hebben;"));
                Paragraaf1Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Dit is niet van toepassing op een deur, raam, kozijn en/of daarmee gelijk te stellen constructie-onderdelen. De U-waarde van deze constructieonderdelen dient ten hoogste 1,65 W/m²K te bedragen."));
            }
            Paragraaf1.Elementen.Add(Paragraaf1Eisen);
            Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            // This reference is fixed text and points to appendix II regardless of what that
            // appendix holds.
            Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("Zie voor berekeningen bijlage II."));
            Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf2 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".2", "EPG-BEREKENING");
            Paragraaf2.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf2);
            Paragraaf2.Elementen.Add(new AlbeNia.TekstElement("In afdeling 5.1 van het Bouwbesluit wordt gesteld dat:"));
            AlbeNia.OpsommingElement Paragraaf2Eisen = new AlbeNia.OpsommingElement("-");
            if (VersieToetsingsmethodiek >= 2)
            {
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een woonfunctie een volgens NEN 7120 bepaalde EPC van maximaal 0,4 heeft."));
            }
            else
            {
                Paragraaf2Eisen.Elementen.Add(new AlbeNia.OpsommingItem("Een woonfunctie een volgens NEN 7120 bepaalde EPC van maximaal 0,6 heeft."));
            }
            Paragraaf2.Elementen.Add(Paragraaf2Eisen);
            // The conclusion uses the singular "bovenstaande eis", for example "Aan bovenstaande
            // eis wordt voldaan. Zie voor berekeningen bijlage II."
            Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            // conclusie paragraaf
            Paragraaf2.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyEnergieprestatie, false, true, "bovenstaande eis")));

            // The key must contain both "epg" and "epc". Otherwise First throws
            // InvalidOperationException. The value is printed exactly as stored.
            KeyValuePair<string, string> RijEpc = RijenSleutel.First(x => x.Key.Contains("epc"));
            string Epc = RijEpc.Value;
            Paragraaf2.Elementen.Add(new AlbeNia.TekstElement("Uit de EPG-berekening volgt een EPC van " + Epc + "."));
            Paragraaf2.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            AlbeNia.ParagraafElement Paragraaf3 = new AlbeNia.ParagraafElement(HoofdstukNummer + ".3", "UITGANGSPUNTEN EPG");
            Paragraaf3.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf3);
            Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("Bouwkundige uitgangspunten:"));
            AlbeNia.OpsommingElement Paragraaf3BouwkundigeUitgangspunten = new AlbeNia.OpsommingElement("-");
            // Lines are sorted by their full key with the default string comparison. That puts
            // "epg bouwkundig 10" before "epg bouwkundig 2", so numbered keys need equal-width
            // numbers to keep their intended order.
            foreach (string Regel in from AnUitgangspunt in RijenSleutel where AnUitgangspunt.Key.Contains("bouwkundig") orderby AnUitgangspunt.Key select AnUitgangspunt.Value)
            {
                Paragraaf3BouwkundigeUitgangspunten.Elementen.Add(new AlbeNia.OpsommingItem(Regel));
            }
            Paragraaf3.Elementen.Add(Paragraaf3BouwkundigeUitgangspunten);
            Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);

            Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("Installatie uitgangspunten:"));
            // Each installation group is written only when at least one key matches its word. An
            // empty group leaves out both its caption and its list. A key containing two group
            // words appears in both groups.
            IEnumerable<string> UitgangspuntenVerwarming = from AnUitgangspunt in RijenSleutel where AnUitgangspunt.Key.Contains("verwarming") orderby AnUitgangspunt.Key select AnUitgangspunt.Value;
            if (UitgangspuntenVerwarming.Count() > 0)
            {
                Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("Verwarming:"));
                AlbeNia.OpsommingElement Paragraaf3InstallatieVerwarming = new AlbeNia.OpsommingElement("-");
                foreach (string Regel in UitgangspuntenVerwarming)
                {
                    Paragraaf3InstallatieVerwarming.Elementen.Add(new AlbeNia.OpsommingItem(Regel));
                }
                Paragraaf3.Elementen.Add(Paragraaf3InstallatieVerwarming);
                Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            }

            IEnumerable<string> UitgangspuntenWarmtapwater = from AnUitgangspunt in RijenSleutel where AnUitgangspunt.Key.Contains("tapwater") orderby AnUitgangspunt.Key select AnUitgangspunt.Value;
            if (UitgangspuntenWarmtapwater.Count() > 0)
            {
                Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("Warmtapwater:"));
                AlbeNia.OpsommingElement Paragraaf3InstallatieTapwater = new AlbeNia.OpsommingElement("-");
                foreach (string Regel in UitgangspuntenWarmtapwater)
                {
                    Paragraaf3InstallatieTapwater.Elementen.Add(new AlbeNia.OpsommingItem(Regel));
                }
                Paragraaf3.Elementen.Add(Paragraaf3InstallatieTapwater);
                Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            }

            // This group matches keys containing the value of cKeyVentilatie, "ventilatie".
            IEnumerable<string> UitgangspuntenVentilatie = from AnUitgangspunt in RijenSleutel where AnUitgangspunt.Key.Contains(cKeyVentilatie) orderby AnUitgangspunt.Key select AnUitgangspunt.Value;
            if (UitgangspuntenVentilatie.Count() > 0)
            {
                Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("Ventilatie:"));
                AlbeNia.OpsommingElement Paragraaf3InstallatieVentilatie = new AlbeNia.OpsommingElement("-");
                foreach (string Regel in UitgangspuntenVentilatie)
                {
                    Paragraaf3InstallatieVentilatie.Elementen.Add(new AlbeNia.OpsommingItem(Regel));
                }
                Paragraaf3.Elementen.Add(Paragraaf3InstallatieVentilatie);
                Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            }

            IEnumerable<string> UitgangspuntenKoeling = from AnUitgangspunt in RijenSleutel where AnUitgangspunt.Key.Contains("koeling") orderby AnUitgangspunt.Key select AnUitgangspunt.Value;
            if (UitgangspuntenKoeling.Count() > 0)
            {
                Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("Koeling:"));
                AlbeNia.OpsommingElement Paragraaf3InstallatieKoeling = new AlbeNia.OpsommingElement("-");
                foreach (string Regel in UitgangspuntenKoeling)
                {
                    Paragraaf3InstallatieKoeling.Elementen.Add(new AlbeNia.OpsommingItem(Regel));
                }
                Paragraaf3.Elementen.Add(Paragraaf3InstallatieKoeling);
                Paragraaf3.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            }

            // The solar group is the last one, so no empty line follows it.
            IEnumerable<string> UitgangspuntenZonneEnergie = from AnUitgangspunt in RijenSleutel where AnUitgangspunt.Key.Contains("zonne-energie") orderby AnUitgangspunt.Key select AnUitgangspunt.Value;
            if (UitgangspuntenZonneEnergie.Count() > 0)
            {
                Paragraaf3.Elementen.Add(new AlbeNia.TekstElement("Zonne-energie:"));
                AlbeNia.OpsommingElement Paragraaf3InstallatieZonneEnergie = new AlbeNia.OpsommingElement("-");
                foreach (string Regel in UitgangspuntenZonneEnergie)
                {
                    Paragraaf3InstallatieZonneEnergie.Elementen.Add(new AlbeNia.OpsommingItem(Regel));
                }
                Paragraaf3.Elementen.Add(Paragraaf3InstallatieZonneEnergie);
            }
        }

        /// <summary>
        /// Writes one conclusion sentence per optional chapter. It refers to each chapter by a
        /// number recomputed here, so its conditions and order must stay identical to the chapter
        /// sequence in GenereerPdf.
        /// </summary>
        private void MaakHoofdstukConclusie(AlbeNia.Document TotaalRapport, string HoofdstukNummer)
        {
            AlbeNia.HoofdstukElement Hoofdstuk = new AlbeNia.HoofdstukElement(HoofdstukNummer, "CONCLUSIE");
            Hoofdstuk.Koptekst = MaakKoptekst(HoofdstukNummer + " CONCLUSIE");
            Hoofdstuk.Voettekst = MaakVoettekst();
            TotaalRapport.Elementen.Add(Hoofdstuk);

            AlbeNia.ParagraafElement Paragraaf1 = new AlbeNia.ParagraafElement("", "");
            Paragraaf1.Inspringing = cInspringingParagraaf;
            Hoofdstuk.Elementen.Add(Paragraaf1);
            // Starts at 2 because the introduction is always chapter 1. The number is raised only
            // where GenereerPdf would also have created a chapter.
            int HoofdstukNummer2 = 2;
            if (mDeelconclusies.ContainsKey(cKeyGebieden))
            {
                Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyGebieden, HoofdstukNummer2.ToString())));
                Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
                HoofdstukNummer2++;
            }
            if (mDeelconclusies.ContainsKey(cKeyDaglicht))
            {
                Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyDaglicht, HoofdstukNummer2.ToString())));
                Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
                HoofdstukNummer2++;
            }
            if (mDeelconclusies.ContainsKey(cKeyVentilatie) || mDeelconclusies.ContainsKey(cKeyDoorspuibaarheid))
            {
                // The sentence is looked up under the "luchtverversing" key. It is empty unless
                // ZetDeelconclusie was called with that key, because the chapter itself is built
                // from the ventilatie and doorspuibaarheid keys.
                Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyLuchtverversing, HoofdstukNummer2.ToString())));
            }
            // This sentence is fixed and independent of the key's bool value.
            if (mDeelconclusies.ContainsKey(cKeyVentilatieDerden))
            {
                Paragraaf1.Elementen.Add(new AlbeNia.TekstElement("Conformiteit aan de eisen voor de ventilatiecapaciteit dient aangetoond te worden middels een specialistische berekening die niet in deze rapportage is opgenomen."));
            }
            // The air-change chapter number is used up once when any of its three keys exists,
            // matching the single chapter in GenereerPdf.
            if (mDeelconclusies.ContainsKey(cKeyVentilatie) || mDeelconclusies.ContainsKey(cKeyDoorspuibaarheid) || mDeelconclusies.ContainsKey(cKeyVentilatieDerden))
            {
                Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
                HoofdstukNummer2++;
            }
            if (mDeelconclusies.ContainsKey(cKeyBrandveiligheid))
            {
                Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyBrandveiligheid, HoofdstukNummer2.ToString())));
                Paragraaf1.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
                HoofdstukNummer2++;
            }
            // Energy is the last optional chapter, so the counter is not raised afterwards.
            if (mDeelconclusies.ContainsKey(cKeyEnergieprestatie))
            {
                Paragraaf1.Elementen.Add(new AlbeNia.TekstElement(MaakTekstConclusie(cKeyEnergieprestatie, HoofdstukNummer2.ToString())));
            }
        }

        /// <summary>
        /// Maakt de kop voor een bladzijde
        /// </summary>
        /// <returns>Kopregels van de bladzijde</returns>
        private AlbeNia.KopVoetTekstElement MaakKoptekst(string Titel = "")
        {
            // Each call creates a new header: a one-row table with the title, a small logo and
            // project data, with a bottom border. The cover pages call it without a title, and
            // then the first cell holds an empty line.
            AlbeNia.KopVoetTekstElement Koptekst = new AlbeNia.KopVoetTekstElement();
            // string.Format turns null arguments into empty text, and ToUpper applies to the whole
            // block. For example, "p12", "3 mei" and "woningbouw" become "P12\nDATUM 3
            // MEI\nWONINGBOUW".
            string RechtsBoven = string.Format("{0}\nDatum {1}\n{2}", ProjectNummer, Datum, Betreft).ToUpper();

            AlbeNia.TabelElement KoptekstTabel = new AlbeNia.TabelElement();
            if (Titel != string.Empty)
            {
                KoptekstTabel.Cellen[0, 0].Stijl.UitlijningVerticaal = AlbeNia.CelStijlUitlijningVerticaalEnum.Boven;
                KoptekstTabel.Cellen[0, 0].Inhoud = new AlbeNia.TekstElement(Titel, cFontHoofdstuk);
            }
            else
            {
                KoptekstTabel.Cellen[0, 0].Inhoud = AlbeNia.LeegElement.LegeRegel;
            }
            // The logo is 2 cm high and keeps its proportions. When the file is missing, the cell
            // gets an empty line instead, so the table keeps three cells.
            if (System.IO.File.Exists(PadLogoKlein))
            {
                AlbeNia.AfbeeldingElement Logo = new AlbeNia.AfbeeldingElement(PadLogoKlein);
                Logo.Uitlijning.BehoudVerhouding = true;
                Logo.Uitlijning = AlbeNia.AfbeeldingUitlijning.LinksBoven;
                Logo.Hoogte = new AlbeNia.Eenheid(2, AlbeNia.EenheidTypeEnum.Centimeter);
                KoptekstTabel.Cellen[0, 1].Inhoud = Logo;
            }
            else
            {
                KoptekstTabel.Cellen[0, 1].Inhoud = AlbeNia.LeegElement.LegeRegel;
            }
            // A left border on this cell separates the project data from the logo.
            KoptekstTabel.Cellen[0, 2].Inhoud = new AlbeNia.TekstElement(RechtsBoven, cFontKopVoet, AlbeNia.HorizontaleUitlijningEnum.Links);
            KoptekstTabel.Cellen[0, 2].Stijl.Randen.Links = AlbeNia.Instellingen.Omranding.Tabellen.Cel;
            // Only the logo and data columns get fixed widths of 20 mm and 30 mm. The title column
            // has no explicit width.
            KoptekstTabel.Kolommen[1].Breedte = new AlbeNia.Eenheid(20, AlbeNia.EenheidTypeEnum.Milimeter);
            KoptekstTabel.Kolommen[2].Breedte = new AlbeNia.Eenheid(30, AlbeNia.EenheidTypeEnum.Milimeter);
            KoptekstTabel.Randen.Onder = AlbeNia.Instellingen.Omranding.Tabellen.Cel;
            Koptekst.Elementen.Add(KoptekstTabel);
            Koptekst.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            return Koptekst;
        }

        /// <summary>
        /// Maakt de voet voor een bladzijde
        /// </summary>
        /// <returns>Voetregels van de bladzijde</returns>
        private AlbeNia.KopVoetTekstElement MaakVoettekst()
        {
            // Each call creates a new footer: an empty text line, then a table holding the caption
            // and a right-aligned page number, with a top border.
            System.Drawing.Font Kleinlettertype = cFontKopVoet;
            AlbeNia.KopVoetTekstElement Voettekst = new AlbeNia.KopVoetTekstElement();
            Voettekst.Elementen.Add(new AlbeNia.TekstElement(string.Empty));
            string Midden = "Toetsing Bouwbesluit";

            AlbeNia.TabelElement VoettekstTabel = new AlbeNia.TabelElement();
            VoettekstTabel.Cellen[0, 0].Inhoud = AlbeNia.LeegElement.LegeRegel;
            VoettekstTabel.Cellen[0, 1].Inhoud = new AlbeNia.TekstElement(Midden, Kleinlettertype, AlbeNia.HorizontaleUitlijningEnum.Links);
            // The page-number element comes from AlbeNia. It is given empty strings and a single
            // space as its arguments.
            AlbeNia.TekstElement PaginaNummer = AlbeNia.TekstElement.PaginaNummer(string.Empty, string.Empty, " ");
            PaginaNummer.HorizontaleUitlijning = AlbeNia.HorizontaleUitlijningEnum.Rechts;
            VoettekstTabel.Cellen[0, 2].Inhoud = PaginaNummer;
            // The first column is set to zero width, so its empty line takes no space.
            VoettekstTabel.Kolommen[0].Breedte = new AlbeNia.Eenheid(0, AlbeNia.EenheidTypeEnum.Milimeter);
            VoettekstTabel.Randen.Boven = AlbeNia.Instellingen.Omranding.Tabellen.Cel;
            Voettekst.Elementen.Add(VoettekstTabel);
            return Voettekst;
        }

        /// <summary>
        /// Maakt bijlagen.
        /// </summary>
        /// <param name="BijlageNaam">De naam van de bijlage.</param>
        private AlbeNia.Bijlage MaakBijlage(string BijlageNaam)
        {
            // Gives an appendix the shared page settings plus a header titled with its name, for
            // example "Bijlage II, BEREKENINGEN", and the standard footer. The first constructor
            // argument is left empty.
            AlbeNia.Bijlage TotaalRapportBijlage = new AlbeNia.Bijlage(string.Empty, BijlageNaam);
            TotaalRapportBijlage.PaginaInstelling = cPaginaInstellingen;
            TotaalRapportBijlage.Koptekst = MaakKoptekst(BijlageNaam);
            TotaalRapportBijlage.Voettekst = MaakVoettekst();
            return TotaalRapportBijlage;
        }

        /// <summary>
        /// Maakt het kladblad van het rapport
        /// </summary>
        private AlbeNia.VoorbladElement MaakKladblad()
        {
            // Builds the first front page: the untitled header, then a two-column table of labels
            // and values. Rows are appended in call order, because each helper takes the next row
            // index from Rijen.Count.
            AlbeNia.VoorbladElement Kladblad = new AlbeNia.VoorbladElement();
            Kladblad.PaginaInstelling = cPaginaInstellingen;

            Kladblad.Elementen.Add(MaakKoptekst());
            Kladblad.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            AlbeNia.TabelElement KladbladTabel = new AlbeNia.TabelElement();
            // The row heights are 25 mm for the project, 60 mm for the 120 mm wide photo, 5 mm for
            // each divider line and 40 mm for the subject. Project number and date get no explicit
            // height.
            int VoorbladTabelProjectOmschrijving = VoegVoorbladTekstRijToe(KladbladTabel, "project", ProjectOmschrijving, 25);
            int VoorbladTabelFoto = VoegVoorbladFotoRijToe(KladbladTabel, string.Empty, PadProjectFoto, 120, 60);
            int VoorbladTabelOnderscheidinglijn01 = VoegVoorbladStreepRijToe(KladbladTabel, 5);
            int VoorbladTabelBetreft = VoegVoorbladTekstRijToe(KladbladTabel, "betreft", string.Format("Toetsing Bouwbesluit t.b.v. {0}\n{1}", Betreft, BouwwerkNaam), 40);
            int VoorbladTabelOnderscheidinglijn02 = VoegVoorbladStreepRijToe(KladbladTabel, 5);
            int VoorbladTabelProjectNummer = VoegVoorbladTekstRijToe(KladbladTabel, "projectnummer", string.Format("{0}", ProjectNummer).ToUpper());
            int VoorbladTabelDatum = VoegVoorbladTekstRijToe(KladbladTabel, "datum", Datum);
            // The second revision date is shown only when the first is non-blank. A second date
            // with an empty first date is therefore not printed.
            if (!string.IsNullOrWhiteSpace(DatumWijziging1))
            {
                int VoorbladTabelDatumWijziging1 = VoegVoorbladTekstRijToe(KladbladTabel, "datum wijziging 1", DatumWijziging1);
                if (!string.IsNullOrWhiteSpace(DatumWijziging2))
                {
                    int VoorbladTabelDatumWijziging2 = VoegVoorbladTekstRijToe(KladbladTabel, "datum wijziging 2", DatumWijziging2);
                }
            }
            // A 35 mm label column. The value column has no explicit width.
            KladbladTabel.Kolommen[0].Breedte = new AlbeNia.Eenheid(35, AlbeNia.EenheidTypeEnum.Milimeter);
            Kladblad.Elementen.Add(KladbladTabel);

            return Kladblad;
        }

        /// <summary>
        /// Builds the second front page: an untitled header, four 40 mm rows for project, client,
        /// checker and criteria, and, if the file exists, the large logo at 90 × 60 mm aligned
        /// bottom right.
        /// </summary>
        private AlbeNia.VoorbladElement MaakVoorblad()
        {
            AlbeNia.VoorbladElement Voorblad = new AlbeNia.VoorbladElement();
            Voorblad.PaginaInstelling = cPaginaInstellingen;

            Voorblad.Elementen.Add(MaakKoptekst());
            Voorblad.Elementen.Add(AlbeNia.LeegElement.LegeRegel);
            AlbeNia.TabelElement VoorbladTabel = new AlbeNia.TabelElement();
            int VoorbladTabelProjectOmschrijving = VoegVoorbladTekstRijToe(VoorbladTabel, "projectgegevens", ProjectOmschrijving + "\n" + BouwwerkNaam, 40);
            int VoorbladTabelOpdrachtgever = VoegVoorbladTekstRijToe(VoorbladTabel, "opdrachtgever", OpdrachtgeverNaam + "\n" + OpdrachtgeverAdres + "\n" + OpdrachtgeverPlaats, 40);
            int VoorbladTabelBedrijf = VoegVoorbladTekstRijToe(VoorbladTabel, "toetser", BedrijfNaam + "\n" + BedrijfContactpersoon + "\n" + BedrijfAdres + "\n" + BedrijfPlaats, 40);
            int VoorbladTabelToepassingscriteria = VoegVoorbladTekstRijToe(VoorbladTabel, "toetsingscriteria", "Bouwbesluit 2012", 40);
            VoorbladTabel.Kolommen[0].Breedte = new AlbeNia.Eenheid(35, AlbeNia.EenheidTypeEnum.Milimeter);

            Voorblad.Elementen.Add(VoorbladTabel);
            if (System.IO.File.Exists(PadLogoGroot))
            {
                AlbeNia.AfbeeldingElement Logo = new AlbeNia.AfbeeldingElement(PadLogoGroot);
                Logo.Uitlijning.BehoudVerhouding = true;
                Logo.Uitlijning.UitlijningHorizontaal = AlbeNia.AfbeeldingUitlijningHorizontaalEnum.Rechts;
                Logo.Uitlijning.UitlijningVerticaal = AlbeNia.AfbeeldingUitlijningVerticaalEnum.Onder;
                Logo.Breedte = new AlbeNia.Eenheid(90, AlbeNia.EenheidTypeEnum.Milimeter);
                Logo.Hoogte = new AlbeNia.Eenheid(60, AlbeNia.EenheidTypeEnum.Milimeter);
                Voorblad.Elementen.Add(Logo);
            }

            return Voorblad;
        }

        /// <summary>
        /// Writes a label cell (right-aligned, 7 pt padding) and a value cell (large font,
        /// left-aligned, 3 pt padding) into the next free row, both vertically centred. It returns
        /// the index of that row.
        /// </summary>
        private int VoegVoorbladTekstRijToe(AlbeNia.TabelElement VoorbladTabel, string Titel, string Omschrijving, int RijHoogte = 0)
        {
            // Rijen.Count gives the index just past the last row. For example, on an empty table
            // the first call writes row 0 and the next writes row 1.
            int RijNummer = VoorbladTabel.Rijen.Count;
            VoorbladTabel.Cellen[RijNummer, 0].Inhoud = new AlbeNia.TekstElement(Titel, cFontStandaard, AlbeNia.HorizontaleUitlijningEnum.Rechts);
            VoorbladTabel.Cellen[RijNummer, 1].Inhoud = new AlbeNia.TekstElement(Omschrijving, cFontVoorblad, AlbeNia.HorizontaleUitlijningEnum.Links);
            VoorbladTabel.Cellen[RijNummer, 0].Stijl.Padding.Alle = new AlbeNia.Eenheid(7, AlbeNia.EenheidTypeEnum.Punt);
            VoorbladTabel.Cellen[RijNummer, 1].Stijl.Padding.Alle = new AlbeNia.Eenheid(3, AlbeNia.EenheidTypeEnum.Punt);
            VoorbladTabel.Cellen[RijNummer, 0].Stijl.UitlijningVerticaal = AlbeNia.CelStijlUitlijningVerticaalEnum.OpHetMidden;
            VoorbladTabel.Cellen[RijNummer, 1].Stijl.UitlijningVerticaal = AlbeNia.CelStijlUitlijningVerticaalEnum.OpHetMidden;
            // With the default of 0, no height is set, and the row keeps whatever height the table
            // gives it.
            if (RijHoogte > 0)
            {
                VoorbladTabel.Rijen[RijNummer].Hoogte = new AlbeNia.Eenheid(RijHoogte, AlbeNia.EenheidTypeEnum.Milimeter);
            }
            return RijNummer;
        }

        /// <summary>
        /// Same row pattern as the text helper, but the value cell holds a photo at FotoBreedte mm,
        /// or an empty line when the file is missing.
        /// </summary>
        private int VoegVoorbladFotoRijToe(AlbeNia.TabelElement VoorbladTabel, string Titel, string PadFoto, int FotoBreedte, int RijHoogte = 0)
        {
            int RijNummer = VoorbladTabel.Rijen.Count;
            VoorbladTabel.Cellen[RijNummer, 0].Inhoud = new AlbeNia.TekstElement(Titel, cFontStandaard, AlbeNia.HorizontaleUitlijningEnum.Rechts);
            if (System.IO.File.Exists(PadFoto))
            {
                AlbeNia.AfbeeldingElement Foto = new AlbeNia.AfbeeldingElement(PadFoto);
                Foto.Uitlijning.BehoudVerhouding = true;
                Foto.Uitlijning.UitlijningHorizontaal = AlbeNia.AfbeeldingUitlijningHorizontaalEnum.Links;
                Foto.Uitlijning.UitlijningVerticaal = AlbeNia.AfbeeldingUitlijningVerticaalEnum.Onder;
                Foto.Breedte = new AlbeNia.Eenheid(FotoBreedte, AlbeNia.EenheidTypeEnum.Milimeter);
                // The photo height equals the row height, so with the default of 0 the photo
                // height is set to 0 mm.
                Foto.Hoogte = new AlbeNia.Eenheid(RijHoogte, AlbeNia.EenheidTypeEnum.Milimeter);
                VoorbladTabel.Cellen[RijNummer, 1].Inhoud = Foto;
            }
            else
            {
                VoorbladTabel.Cellen[RijNummer, 1].Inhoud = AlbeNia.LeegElement.LegeRegel;
            }
            if (RijHoogte > 0)
            {
                VoorbladTabel.Rijen[RijNummer].Hoogte = new AlbeNia.Eenheid(RijHoogte, AlbeNia.EenheidTypeEnum.Milimeter);
            }
            return RijNummer;
        }

        /// <summary>
        /// Writes an empty row whose two cells have a bottom border, which draws a horizontal line
        /// across the table.
        /// </summary>
        private int VoegVoorbladStreepRijToe(AlbeNia.TabelElement VoorbladTabel, int RijHoogte = 0)
        {
            int RijNummer = VoorbladTabel.Rijen.Count;
            VoorbladTabel.Cellen[RijNummer, 0].Inhoud = AlbeNia.LeegElement.LegeRegel;
            VoorbladTabel.Cellen[RijNummer, 1].Inhoud = AlbeNia.LeegElement.LegeRegel;
            VoorbladTabel.Cellen[RijNummer, 0].Stijl.Randen.Onder = AlbeNia.Instellingen.Omranding.Tabellen.Cel;
            VoorbladTabel.Cellen[RijNummer, 1].Stijl.Randen.Onder = AlbeNia.Instellingen.Omranding.Tabellen.Cel;
            if (RijHoogte > 0)
            {
                VoorbladTabel.Rijen[RijNummer].Hoogte = new AlbeNia.Eenheid(RijHoogte, AlbeNia.EenheidTypeEnum.Milimeter);
            }
            return RijNummer;
        }

        /// <summary>
        /// Adds a final appendix with a two-row, one-column table. A 250 mm empty first row pushes
        /// the centred version sentence toward the bottom of the page.
        /// </summary>
        private void MaakVersieblad(AlbeNia.Document TotaalRapport)
        {
            AlbeNia.TabelElement VersieTabel = new AlbeNia.TabelElement();
            VersieTabel.Cellen[0, 0].Inhoud = AlbeNia.LeegElement.LegeRegel;
            VersieTabel.Cellen[0, 0].Stijl.UitlijningHorizontaal = AlbeNia.CelStijlUitlijningHorizontaalEnum.Midden;
            VersieTabel.Cellen[0, 0].Stijl.UitlijningVerticaal = AlbeNia.CelStijlUitlijningVerticaalEnum.Boven;
            VersieTabel.Rijen[0].Hoogte = new AlbeNia.Eenheid(250, AlbeNia.EenheidTypeEnum.Milimeter);
            // Example: software "4.2" and data "2019a" give "De berekeningen in dit rapport zijn
            // gemaakt met BCB versie 4.2; dataversie 2019a". The data version is only added when a
            // software version exists.
            if (mVersieSoftware != string.Empty)
            {
                string Versie = "De berekeningen in dit rapport zijn gemaakt met ";
                Versie += "BCB versie " + mVersieSoftware;
                if (mVersieData != string.Empty)
                {
                    Versie += "; dataversie " + mVersieData;
                }
                VersieTabel.Cellen[1, 0].Inhoud = new AlbeNia.TekstElement(Versie, cFontStandaard, AlbeNia.HorizontaleUitlijningEnum.Midden);
            }
            else
            {
                VersieTabel.Cellen[1, 0].Inhoud = AlbeNia.LeegElement.LegeRegel;
            }
            VersieTabel.Cellen[1, 0].Stijl.UitlijningHorizontaal = AlbeNia.CelStijlUitlijningHorizontaalEnum.Midden;

            // The one-argument constructor gives this appendix no name, and no header or footer is
            // assigned to it.
            AlbeNia.Bijlage VersieBijlage = new AlbeNia.Bijlage(string.Empty);
            VersieBijlage.PaginaInstelling = cPaginaInstellingen;
            VersieBijlage.Elementen.Add(VersieTabel);
            TotaalRapport.Bijlagen.Add(VersieBijlage);
        }

        /// <summary>
        /// Builds a back page as an appendix: the large logo at 60 mm wide in a 190 mm high first
        /// row, followed by the client's name, address and place, all centred.
        /// </summary>
        private void MaakAchterblad(AlbeNia.Document TotaalRapport)
        {
            AlbeNia.TabelElement AchterbladTabel = new AlbeNia.TabelElement();
            if (System.IO.File.Exists(PadLogoGroot))
            {
                AlbeNia.AfbeeldingElement Logo = new AlbeNia.AfbeeldingElement(PadLogoGroot);
                Logo.Uitlijning.BehoudVerhouding = true;
                Logo.Breedte = new AlbeNia.Eenheid(60, AlbeNia.EenheidTypeEnum.Milimeter);
                AchterbladTabel.Cellen[0, 0].Inhoud = Logo;
            }
            else
            {
                AchterbladTabel.Cellen[0, 0].Inhoud = AlbeNia.LeegElement.LegeRegel;
            }
            AchterbladTabel.Cellen[0, 0].Stijl.UitlijningHorizontaal = AlbeNia.CelStijlUitlijningHorizontaalEnum.Midden;
            AchterbladTabel.Cellen[0, 0].Stijl.UitlijningVerticaal = AlbeNia.CelStijlUitlijningVerticaalEnum.Boven;
            AchterbladTabel.Cellen[1, 0].Inhoud = new AlbeNia.TekstElement(OpdrachtgeverNaam, cFontStandaard, AlbeNia.HorizontaleUitlijningEnum.Midden);
            AchterbladTabel.Cellen[1, 0].Stijl.UitlijningHorizontaal = AlbeNia.CelStijlUitlijningHorizontaalEnum.Midden;
            AchterbladTabel.Cellen[2, 0].Inhoud = new AlbeNia.TekstElement(OpdrachtgeverAdres, cFontStandaard, AlbeNia.HorizontaleUitlijningEnum.Midden);
            AchterbladTabel.Cellen[2, 0].Stijl.UitlijningHorizontaal = AlbeNia.CelStijlUitlijningHorizontaalEnum.Midden;
            AchterbladTabel.Cellen[3, 0].Inhoud = new AlbeNia.TekstElement(OpdrachtgeverPlaats, cFontStandaard, AlbeNia.HorizontaleUitlijningEnum.Midden);
            AchterbladTabel.Cellen[3, 0].Stijl.UitlijningHorizontaal = AlbeNia.CelStijlUitlijningHorizontaalEnum.Midden;
            AchterbladTabel.Rijen[0].Hoogte = new AlbeNia.Eenheid(190, AlbeNia.EenheidTypeEnum.Milimeter);

            // Unlike the version page, no page settings are assigned to this appendix.
            AlbeNia.Bijlage AchterbladBijlage = new AlbeNia.Bijlage(string.Empty);
            AchterbladBijlage.Elementen.Add(AchterbladTabel);
            TotaalRapport.Bijlagen.Add(AchterbladBijlage);
        }

        /// <summary>
        /// Maakt een standaard-conclusie paragraaf
        /// </summary>
        /// <param name="Voldoet">True als er voldaan is aan de regelgeving</param>
        /// <param name="Bijlage1">True als er naar de eerste bijlage verwezen moet worden</param>
        /// <param name="Bijlage2">True als er naar de tweede bijlage verwezen moet worden</param>
        /// <param name="BeschrijvingEisen">De tekst van de eisen waaraan voldaan moet worden. Default = Bovenstaande eisen.</param>
        /// <param name="ExtraVoorwaarde">Eventuele opmerkingen over het bereiken van de eisen</param>
        /// <returns>Tekst met de conclusie</returns>
        private string MaakTekstConclusie(bool Voldoet, bool Bijlage1, bool Bijlage2, string BeschrijvingEisen = "", string ExtraVoorwaarde = "")
        {
            string TekstConclusie = "Aan ";
            // A blank or whitespace-only description falls back to "bovenstaande eisen". Other
            // descriptions are trimmed before use.
            if (string.IsNullOrWhiteSpace(BeschrijvingEisen))
            {
                TekstConclusie = TekstConclusie + "bovenstaande eisen";
            }
            else
            {
                TekstConclusie = TekstConclusie + BeschrijvingEisen.Trim();
            }
            TekstConclusie = TekstConclusie + " wordt ";
            if (!Voldoet)
            {
                TekstConclusie = TekstConclusie + "niet ";
            }
            // ExtraVoorwaarde is inserted unchanged before the full stop, so it must start with
            // its own space, as " na toepassen van de krijtstreep-methode" does.
            TekstConclusie = TekstConclusie + "voldaan" + ExtraVoorwaarde + ".";
            // These are the non-short-circuit bool operators, which give the same result as || and
            // && here. With only Bijlage2 set, the tail is " Zie voor berekeningen bijlage II.".
            if (Bijlage1 | Bijlage2)
            {
                TekstConclusie = TekstConclusie + " Zie voor ";
                if (Bijlage1)
                {
                    TekstConclusie = TekstConclusie + "tekeningen bijlage I";
                }
                if (Bijlage1 & Bijlage2)
                {
                    TekstConclusie = TekstConclusie + " en ";
                }
                if (Bijlage2)
                {
                    TekstConclusie = TekstConclusie + "berekeningen bijlage II";
                }
                TekstConclusie = TekstConclusie + ".";
            }
            return TekstConclusie;
        }

        /// <summary>
        /// Looks up the compliance value for ConclusieKey and formats it. A missing key yields an
        /// empty string rather than an exception, and the callers still add that empty string as a
        /// text element.
        /// </summary>
        private string MaakTekstConclusie(string ConclusieKey, bool Bijlage1, bool Bijlage2, string BeschrijvingEisen = "", string ExtraVoorwaarde = "")
        {
            string Conclusie = string.Empty;
            if (mDeelconclusies.ContainsKey(ConclusieKey))
            {
                Conclusie = MaakTekstConclusie(mDeelconclusies[ConclusieKey], Bijlage1, Bijlage2, BeschrijvingEisen, ExtraVoorwaarde);
            }
            return Conclusie;
        }

        /// <summary>
        /// Produces a conclusion-chapter sentence that names the chapter number and the key text,
        /// without appendix references. A blank chapter number yields an empty string.
        /// </summary>
        private string MaakTekstConclusie(string ConclusieKey, string Hoofdstuk)
        {
            string Conclusie = string.Empty;
            if (!string.IsNullOrWhiteSpace(Hoofdstuk))
            {
                // Example: key "daglichttoetreding" and chapter "3" give "Aan de in hoofdstuk 3
                // gestelde eisen ten aanzien van daglichttoetreding wordt voldaan." when the key's
                // value is true.
                string BeschrijvingEisen = "de in hoofdstuk " + Hoofdstuk + " gestelde eisen ten aanzien van " + ConclusieKey;
                Conclusie = MaakTekstConclusie(ConclusieKey, false, false, BeschrijvingEisen);
            }
            return Conclusie;
        }

        #endregion
    }
}
