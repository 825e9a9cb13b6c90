/*
 * Builds a printable energy-label report for a dwelling and shows it in a dialog or saves it as
 * PDF. Callers fill the nested RapportGegevens data through Gegevens, then call ToonDialoog or
 * OpslaanAlsPdf. Both go through Render, which creates the AlbeNia Document once and lets
 * RenderLabel, RenderAdvies and RenderIndex each append one chapter in that order. The static
 * helpers GeefLabel and GeefLabelKleur turn an energy index into a class letter and a colour, and
 * GeefWoningAfbeelding picks a house picture. The data setters replace null with a fresh object,
 * so the render code reads Opname, Resultaten and Adviseur without null checks.
 */
using System;
using AlbeNia;
using System.Collections.Generic;
using System.Drawing;
using Regelgeving.Rapportage;
namespace Regelgeving.EPA
{
    public partial class EnergieLabel
    {
        /// <summary>
        /// Created by Render on its first call and kept afterwards. It stays null until the first
        /// ToonDialoog or OpslaanAlsPdf call, and RenderLabel also uses it to measure text.
        /// </summary>
        private Document mDoc;
        /// <summary>
        /// Klasse met alle gegevens die nodig zijn om de rapporten aan te maken.
        /// </summary>
        private RapportGegevens mGegevens = new RapportGegevens();
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public EnergieLabel()
        {
        }
        #endregion
        #region Methodes
        /// <summary>
        /// Shows the rendered report modally. Render builds mDoc only on the first call, so data
        /// changed in Gegevens after a first show or save does not appear in later dialogs of the
        /// same instance; a new EnergieLabel is needed for new data.
        /// </summary>
        public void ToonDialoog(System.Windows.Forms.IWin32Window Eigenaar = null)
        {
            Render();
            if (Eigenaar != null)
                mDoc.ShowDialog(Eigenaar);
            else
                mDoc.ShowDialog();
        }

        /// <summary>
        /// Writes the report to the given path through Document.Save. Like ToonDialoog, it reuses
        /// the document built by the first Render, so showing first and saving afterwards gives the
        /// same content.
        /// </summary>
        public void OpslaanAlsPdf(string VolledigPad)
        {
            Render();
            mDoc.Save(VolledigPad);
        }

        /// <summary>
        /// Maps an energy index to its class by testing thresholds from the highest down, with each
        /// bound inclusive. Traced: 2.90 gives G, 2.89 gives F, 0.8 gives A (below 1.06 and at
        /// least 0.71), and 0.5 gives A++. Negative values also fall through to A++, and so does
        /// NaN, because every comparison with NaN is false. RenderLabel prints the letter and
        /// RenderIndex uses it to choose the highlighted column, so moving a bound changes both.
        /// </summary>
        public static string GeefLabel(double index)
        {
            if (index >= 2.90)
                return "G";
            else if (index >= 2.41)
                return "F";
            else if (index >= 2.01)
                return "E";
            else if (index >= 1.61)
                return "D";
            else if (index >= 1.31)
                return "C";
            else if (index >= 1.06)
                return "B";
            else if (index >= 0.71)
                return "A";
            else if (index >= 0.51)
                return "A+";
            else
                return "A++";
        }

        /// <summary>
        /// Returns the fill colour for an index; RenderIndex uses it to paint the highlighted
        /// letter cell. The bounds for G down to B equal those in GeefLabel, but every index below
        /// 1.06 gets the same last colour. For example, 0.8 and 0.4 both return the RGB triple 0,
        /// 144, 88.
        /// </summary>
        public static Color GeefLabelKleur(double index)
        {
            if (index >= 2.90)
                return Color.FromArgb(226, 0, 26);

            if (index >= 2.41)
                return Color.FromArgb(235, 105, 9);

            if (index >= 2.01)
                return Color.FromArgb(250, 186, 0);

            if (index >= 1.61)
                return Color.FromArgb(255, 236, 0);

            if (index >= 1.31)
                return Color.FromArgb(200, 209, 0);

            if (index >= 1.06)
                return Color.FromArgb(85, 171, 38);
            else
                return Color.FromArgb(0, 144, 88);
        }

        /// <summary>
        /// Picks a picture resource from a dwelling type and a position variant; RenderLabel floats
        /// it onto the first page through Opname.WonginAfbeelding. Both detached types and
        /// TweeOnderEenKap ignore the variant. For the other listed types, each case returns a
        /// fixed resource and an unlisted variant takes the default branch. A type that matches no
        /// branch yields null.
        /// </summary>
        public static Bitmap GeefWoningAfbeelding(DataWoningType woningType, DataWoningVariantType variant)
        {
            if (woningType == DataWoningType.VrijstaandGroot || woningType == DataWoningType.VrijstaandKlein)
                return Regelgeving.Rapportage.Properties.Resources._1_Vrijstaand;
            else if (woningType == DataWoningType.TweeOnderEenKap)
                return Regelgeving.Rapportage.Properties.Resources._2_TweeOnderEenKap;
            else if (woningType == DataWoningType.RijtjesWoning)
            {
                // Terraced dwellings get one of two pictures: end and corner variants share one,
                // and all between variants plus any other value get the other.
                switch (variant)
                {
                    case DataWoningVariantType.Eind:
                    case DataWoningVariantType.Hoek_vloer:
                    case DataWoningVariantType.Hoek_midden:
                    case DataWoningVariantType.Hoek_dak:
                    case DataWoningVariantType.Hoek_vloer_dak:
                        return Regelgeving.Rapportage.Properties.Resources._8_RijWoning;
                    case DataWoningVariantType.Tussen:
                    case DataWoningVariantType.Tussen_vloer:
                    case DataWoningVariantType.Tussen_midden:
                    case DataWoningVariantType.Tussen_dak:
                    case DataWoningVariantType.Tussen_vloer_dak:
                        return Regelgeving.Rapportage.Properties.Resources._3_RijWoning;
                    default:
                        return Regelgeving.Rapportage.Properties.Resources._3_RijWoning;
                }
            }
            else if (woningType == DataWoningType.Galerijwoning)
            {
                // The six corner and between variants, by floor, middle and roof, each get their
                // own picture. The default reuses the Tussen_midden picture, so Eind, Tussen,
                // Hoek_vloer_dak, Tussen_vloer_dak and Onbekend all show that one.
                switch (variant)
                {
                    case DataWoningVariantType.Hoek_dak:
                        return Regelgeving.Rapportage.Properties.Resources._4a_Galerijwoning;
                    case DataWoningVariantType.Hoek_midden:
                        return Regelgeving.Rapportage.Properties.Resources._4b_Galerijwoning;
                    case DataWoningVariantType.Hoek_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._4c_Galerijwoning;
                    case DataWoningVariantType.Tussen_dak:
                        return Regelgeving.Rapportage.Properties.Resources._4d_Galerijwoning;
                    case DataWoningVariantType.Tussen_midden:
                        return Regelgeving.Rapportage.Properties.Resources._4e_Galerijwoning;
                    case DataWoningVariantType.Tussen_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._4f_Galerijwoning;
                    default:
                        return Regelgeving.Rapportage.Properties.Resources._4e_Galerijwoning;
                }
            }
            else if (woningType == DataWoningType.Portiekwoning)
            {
                // Same six-way mapping as for gallery dwellings, with the Tussen_midden picture
                // again as the fallback.
                switch (variant)
                {
                    case DataWoningVariantType.Hoek_dak:
                        return Regelgeving.Rapportage.Properties.Resources._5a_Portiekwoning;
                    case DataWoningVariantType.Hoek_midden:
                        return Regelgeving.Rapportage.Properties.Resources._5b_Portiekwoning;
                    case DataWoningVariantType.Hoek_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._5c_Portiekwoning;
                    case DataWoningVariantType.Tussen_dak:
                        return Regelgeving.Rapportage.Properties.Resources._5d_Portiekwoning;
                    case DataWoningVariantType.Tussen_midden:
                        return Regelgeving.Rapportage.Properties.Resources._5e_Portiekwoning;
                    case DataWoningVariantType.Tussen_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._5f_Portiekwoning;
                    default:
                        return Regelgeving.Rapportage.Properties.Resources._5e_Portiekwoning;
                }
            }
            else if (woningType == DataWoningType.Maisonette)
            {
                // Maisonettes follow the same six-way mapping and Tussen_midden fallback.
                switch (variant)
                {
                    case DataWoningVariantType.Hoek_dak:
                        return Regelgeving.Rapportage.Properties.Resources._6a_Maisonette;
                    case DataWoningVariantType.Hoek_midden:
                        return Regelgeving.Rapportage.Properties.Resources._6b_Maisonette;
                    case DataWoningVariantType.Hoek_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._6c_Maisonette;
                    case DataWoningVariantType.Tussen_dak:
                        return Regelgeving.Rapportage.Properties.Resources._6d_Maisonette;
                    case DataWoningVariantType.Tussen_midden:
                        return Regelgeving.Rapportage.Properties.Resources._6e_Maisonette;
                    case DataWoningVariantType.Tussen_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._6f_Maisonette;
                    default:
                        return Regelgeving.Rapportage.Properties.Resources._6e_Maisonette;
                }
            }
            else if (woningType == DataWoningType.OverigeFlat)
            {
                // Other flats add pictures for both floor-and-roof variants and a separate one for
                // Onbekend. Eind, Tussen and any other value fall back to the Tussen_midden
                // picture.
                switch (variant)
                {
                    case DataWoningVariantType.Hoek_dak:
                        return Regelgeving.Rapportage.Properties.Resources._7a__Overig_Flatwoning;
                    case DataWoningVariantType.Hoek_midden:
                        return Regelgeving.Rapportage.Properties.Resources._7b__Overig_Flatwoning;
                    case DataWoningVariantType.Hoek_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._7c__Overig_Flatwoning;
                    case DataWoningVariantType.Tussen_dak:
                        return Regelgeving.Rapportage.Properties.Resources._7d__Overig_Flatwoning;
                    case DataWoningVariantType.Tussen_midden:
                        return Regelgeving.Rapportage.Properties.Resources._7e__Overig_Flatwoning;
                    case DataWoningVariantType.Tussen_vloer:
                        return Regelgeving.Rapportage.Properties.Resources._7f__Overig_Flatwoning;
                    case DataWoningVariantType.Tussen_vloer_dak:
                        return Regelgeving.Rapportage.Properties.Resources._7g__Overig_Flatwoning;
                    case DataWoningVariantType.Hoek_vloer_dak:
                        return Regelgeving.Rapportage.Properties.Resources._7h__Overig_Flatwoning;
                    case DataWoningVariantType.Onbekend:
                        return Regelgeving.Rapportage.Properties.Resources._7i_FlatwoningTotaal;
                    default:
                        return Regelgeving.Rapportage.Properties.Resources._7e__Overig_Flatwoning;
                }
            }

            else
                return null;
        }
        #endregion

        #region Subs
        /// <summary>
        /// Fills every field the render methods read with sample values and opens the dialog. Two
        /// of the four measures added, HR107CombiKetel and Warmtepomp, have Opmerking1 set.
        /// RenderAdvies shows its extra note only when more than one such measure is listed, so
        /// this sample shows it.
        /// </summary>
        internal static void Test()
        {
            EnergieLabel energieLabel = new EnergieLabel();
            // gebruiksoppervlak, opnamedatum, geldigheid, afmeldnummer, straat, nummer, postcode, plaats, ander gebouw, energie-index, standaard energiegebruik, elektriciteit, gas, warmte, horizontaal-type, adviesbeorichtgever, inschrijfnummer, maatregelen
            energieLabel.Gegevens.Opname.Gebruiksoppervlak = "120 m²";
            energieLabel.Gegevens.Opname.OpnameDatum = DateTime.Now;
            energieLabel.Gegevens.Opname.GeldigTot = new DateTime(2015, 6, 30);
            energieLabel.Gegevens.Opname.Afmeldnummer = "9876543";
            energieLabel.Gegevens.Adviseur = RapportGegevens.AdviseurGegevens.SelreTo;
            // A long street value. RenderLabel measures it and removes trailing characters one at
            // a time while it measures wider than 40.
            energieLabel.Gegevens.Opname.Straat = "Dorpsstraat en nog iets langs erachter";
            energieLabel.Gegevens.Opname.Nummer = "1";
            energieLabel.Gegevens.Opname.Postcode = "1234 AB";
            energieLabel.Gegevens.Opname.Woonplaats = "Voorbeelddorp";
            energieLabel.Gegevens.Opname.AnderRepresentatiefGebouw = false;
            // 0.8 lies in the 0.71–1.05 range, so the label reads A and RenderIndex highlights
            // column 2.
            energieLabel.Gegevens.Resultaten.EnergieIndex = 0.8;
            energieLabel.Gegevens.Resultaten.Megajoules = 101317;
            energieLabel.Gegevens.Resultaten.Elektriciteit = 711;
            energieLabel.Gegevens.Resultaten.Gas = 2694;
            energieLabel.Gegevens.Resultaten.Warmte = 0;
            energieLabel.Gegevens.Verbeteringen.Add(Maatregelen.VloerIsolatie);
            energieLabel.Gegevens.Verbeteringen.Add(Maatregelen.HRplusplusGlas);
            energieLabel.Gegevens.Verbeteringen.Add(Maatregelen.HR107CombiKetel);
            energieLabel.Gegevens.Verbeteringen.Add(Maatregelen.Warmtepomp);
            // A gallery dwelling with variant Hoek_dak resolves to the first gallery picture
            // resource.
            energieLabel.Gegevens.Opname.WonginAfbeelding = EnergieLabel.GeefWoningAfbeelding(DataWoningType.Galerijwoning, DataWoningVariantType.Hoek_dak);

            energieLabel.ToonDialoog();
        }
        /// <summary>
        /// Builds the whole document only once; later calls return at once. The document therefore
        /// keeps the data that Gegevens held at the first call.
        /// </summary>
        private void Render()
        {
            if (mDoc == null)
            {
                // Sets the Tabelcel padding in Instellingen to zero before the Document and its
                // tables are created below.
                Instellingen.Eenheden.Padding.Tabelcel = new Eenheid(0, EenheidTypeEnum.Graden);
                // mDoc must exist before RenderLabel runs, because RenderLabel calls mDoc.Opmeten
                // to fit the street name.
                mDoc = new Document(false);
                mDoc.InhoudsopgaveTonen = false;
                // The document-level page settings are all zero; each chapter sets its own
                // PaginaInstellingen(8, 8, 14, 0).
                mDoc.PaginaInstelling = new PaginaInstellingen(0, 0, 0, 0);
                // Each call appends one HoofdstukElement to mDoc.Elementen, so this order is the
                // page order: label, then advice, then the index appendix.
                RenderLabel();
                RenderAdvies();
                RenderIndex();
                // Lays out the document only after all three chapters are in place.
                mDoc.Render();
            }
        }
        #endregion
        #region Functies
        /// <summary>
        /// Never returns null: assigning null replaces it with a fresh RapportGegevens whose parts
        /// hold defaults.
        /// </summary>
        public RapportGegevens Gegevens
        {
            get { return mGegevens; }
            set { mGegevens = value; if (mGegevens == null) mGegevens = new RapportGegevens(); }
        }
        #endregion
        #region Types, Enums, Constants
        /// <summary>
        /// Klasse met alle gegevens die nodig zijn om de rapporten aan te maken.
        /// </summary>
        public class RapportGegevens
        {
            /// <summary>
            /// The constructor makes these backing fields non-null, and the setters keep them that
            /// way, so the render methods can dereference them directly.
            /// </summary>
            private ResultaatGegevens mResultaten;
            private OpnameGegevens mOpname;
            private AdviseurGegevens mAdviseur;
            private List<Maatregel> mVerbeteringen;

            public ResultaatGegevens Resultaten
            {
                get { return mResultaten; }
                set { mResultaten = value; if (mResultaten == null) mResultaten = new ResultaatGegevens(); }
            }

            public OpnameGegevens Opname
            {
                get { return mOpname; }
                set { mOpname = value; if (mOpname == null) mOpname = new OpnameGegevens(); }
            }

            /// <summary>
            /// A null assignment is replaced by an empty AdviseurGegevens, not by the SelreTo
            /// values the constructor uses. Logo and signature are then null, and RenderLabel
            /// leaves both out.
            /// </summary>
            public AdviseurGegevens Adviseur
            {
                get { return mAdviseur; }
                set { mAdviseur = value; if (mAdviseur == null) mAdviseur = new AdviseurGegevens(); }
            }

            /// <summary>Constructor.</summary>
            public RapportGegevens()
            {
                // A new RapportGegevens starts with empty results and survey data, the SelreTo
                // adviser and no measures.
                mResultaten = new ResultaatGegevens();
                mOpname = new OpnameGegevens();
                mAdviseur = AdviseurGegevens.SelreTo;
                mVerbeteringen = new List<Maatregel>();
            }

            /// <summary>
            /// RenderAdvies reads this list in order and turns each entry into one row, starting at
            /// row 5 of the advice table. Assigning null gives an empty list.
            /// </summary>
            public List<Maatregel> Verbeteringen
            {
                get
                {
                    return mVerbeteringen;
                }
                set
                {
                    mVerbeteringen = value;
                    if (mVerbeteringen == null) mVerbeteringen = new List<Maatregel>();
                }
            }

            /// <summary>
            /// Numbers shown on the report. EnergieIndex decides the class letter, colour and label
            /// picture. The other four are printed with N0 formatting, so their decimals are
            /// rounded away.
            /// </summary>
            public class ResultaatGegevens
            {
                /// <summary>energie-index.</summary>
                public double EnergieIndex { get; set; }
                /// <summary>standaard energiegebruik.</summary>
                public double Megajoules { get; set; }
                /// <summary>elektriciteit.</summary>
                public double Elektriciteit { get; set; }
                /// <summary>gas.</summary>
                public double Gas { get; set; }
                /// <summary>warmte.</summary>
                public double Warmte { get; set; }

            }

            /// <summary>
            /// Survey and address data printed on the first page. Both dates are formatted as d
            /// MMMM yyyy in the current culture, so month names follow the system language.
            /// </summary>
            public class OpnameGegevens
            {
                /// <summary>Gebruiksoppervlak in het formaat: "145 m2".</summary>
                public string Gebruiksoppervlak { get; set; }
                /// <summary>De datum waarop het object is opgenomen.</summary>
                public DateTime OpnameDatum { get; set; }
                /// <summary>De datum waarop de geldigheid van het energielabel verloopt.</summary>
                public DateTime GeldigTot { get; set; }
                /// <summary>Het afmeldkenmerk van het energielabel.</summary>
                public string Afmeldnummer { get; set; }
                /// <summary>True wanneer het energielabel niet voor dit object is opgesteld.</summary>
                public bool AnderRepresentatiefGebouw { get; set; }
                /// <summary>Straat en nummer van het gebouw waarvoor het energielabel wel geldig is.</summary>
                public string AdresRepresentatiefGebouw1 { get; set; }
                /// <summary>Postcode en plaats van het gebouw waarvoor het energielabel wel geldig is.</summary>
                public string AdresRepresentatiefGebouw2 { get; set; }
                /// <summary>{rijtjeswoning, tweeonderéénkap, vrijstaand}.</summary>
                public string Woningtype { get; set; }

                /// <summary>Woningafbeelding procentueel indeling.</summary>
                public Bitmap WonginAfbeelding { get; set; }

                /// <summary>
                /// Straat may be shortened on the page to fit its column; Nummer, Postcode and
                /// Woonplaats are printed as given.
                /// </summary>
                public string Straat { get; set; }
                public string Nummer { get; set; }
                public string Postcode { get; set; }
                public string Woonplaats { get; set; }

            }

            /// <summary>
            /// Adviser details. The two strings fill cells of the first page, and a null Logo or
            /// Handtekening makes RenderLabel leave that picture out.
            /// </summary>
            public class AdviseurGegevens
            {
                /// <summary>Naam van het onderneming meet welke de opname is uitgevoerd.</summary>
                public string Adviesbedrijf { get; set; }
                /// <summary>Het inschrijfnummer bij de RVO.</summary>
                public string Inschrijfnummer { get; set; }

                /// <summary>Het logo van de adviseur.</summary>
                public Bitmap Logo { get; set; }
                /// <summary>De handtekening van de adviseur.</summary>
                public Bitmap Handtekening { get; set; }

                /// <summary>
                /// Creates a new instance on every read, so changing a returned object never alters
                /// what the next read returns.
                /// </summary>
                public static AdviseurGegevens SelreTo
                {
                    get { return new AdviseurGegevens() { 
                        Adviesbedrijf = "De SelreTo", 
                        Inschrijfnummer = "K00000", 
                        Logo = Regelgeving.Rapportage.Properties.Resources.RALMEDEX_logo, 
                        Handtekening = Regelgeving.Rapportage.Properties.Resources.Handtekening }; }
                }

            }
        }
        #endregion
    }
}
