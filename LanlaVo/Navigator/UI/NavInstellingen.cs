/*
 * Implements a modal settings dialog for the navigator, backed by public properties that the
 * caller fills in before showing it. The caller should also set ApplicationDoc, which fills the
 * arrowhead lists and is needed by the template path and the filename previews. On Load,
 * ZetJuisteSchakelaars copies the properties into the controls while the Activating guard is set,
 * so the change handlers do not treat those values as user choices. Load then fills the font
 * lists, hides one tab and sets the template path. While the dialog is open, handlers keep the
 * PDF/DWG filename previews, the scale-display preview and the trackbar and factor box in step.
 * btnOk_MouseUp copies every control back into the properties and into static settings of
 * converteer and SOLRADEXProjectUtils; Cancel only clears the font results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using ZenneZo;
using LorsaLin;
using RevitDBBImport;

using Form = System.Windows.Forms.Form;
using Color = System.Drawing.Color;
using UIApplication = Autodesk.Revit.UI.UIApplication;
using UIView = Autodesk.Revit.UI.UIView;


namespace LanlaVo.Navigator.UI
{
    public partial class NavInstellingen : Form
    {
        /// <summary>
        /// Index of the tab to open on load. It is compared against the tab count after the
        /// PDF-formats page has been removed. A value of 0 or an out-of-range value leaves the
        /// first tab selected.
        /// </summary>
        public int TabbladActief { get; set; }
        /// <summary>
        /// Holds one of the four case-style strings that btnOk_MouseUp writes and
        /// ZetJuisteSchakelaars matches exactly. Any other value, including the empty string,
        /// selects radioButton5 when the dialog loads.
        /// </summary>
        private string m_hoofdlettergebruik = "Eerste Letter Van Elk Woord";
        public string ResultHoofdlettergebruik
        {
            get { return m_hoofdlettergebruik; }
            set { m_hoofdlettergebruik = value; }
        }
        /// <summary>
        /// These defaults replace the designer texts of the prefix boxes (for example "Det"),
        /// because ZetJuisteSchakelaars copies the fields into the boxes on load.
        /// </summary>
        private string m_voorvoegseldetailsafdrukblad = "Detail";
        public string ResultVoorvoegselDetailsAfdrukblad
        {
            get { return m_voorvoegseldetailsafdrukblad; }
            set { m_voorvoegseldetailsafdrukblad = value; }
        }
        private string m_voorvoegselsnedenafdrukblad = "Snede";
        public string ResultVoorvoegselSnedenAfdrukblad
        {
            get { return m_voorvoegselsnedenafdrukblad; }
            set { m_voorvoegselsnedenafdrukblad = value; }
        }
        private string m_voorvoegselaanzichtenafdrukblad = String.Empty;
        public string ResultVoorvoegselAanzichtenAfdrukblad
        {
            get { return m_voorvoegselaanzichtenafdrukblad; }
            set { m_voorvoegselaanzichtenafdrukblad = value; }
        }
        private string m_voorvoegselplattegrondenafdrukblad = String.Empty;
        public string ResultVoorvoegselPlattegrondenAfdrukblad
        {
            get { return m_voorvoegselplattegrondenafdrukblad; }
            set { m_voorvoegselplattegrondenafdrukblad = value; }
        }


        private string m_AfdrukbladSchaalAsIndicated = String.Empty;
        /// <summary>
        /// Holds either a one-character separator, optionally padded with spaces, which means the
        /// scales are listed, or a fixed text to show when a sheet uses several scales. The setter
        /// drives the scale controls, so it needs InitializeComponent to have run, and it needs a
        /// non-null value because it calls Trim.
        /// </summary>
        public string ResultAfdrukbladSchaalAsIndicated
        {
            get { return m_AfdrukbladSchaalAsIndicated; }
            set {
                // Mode choice traced: " | " trims to "|" (length 1), so the enumeration option is
                // checked and the separator box gets " | ". "Als aangegeven" (length 14) and an
                // empty string (length 0) both select the fixed-text option instead. Changing the
                // radio buttons can raise their CheckedChanged handlers, which refresh the preview
                // unless Activating is set.
                m_AfdrukbladSchaalAsIndicated = value;
                // bepaal opties
                if( m_AfdrukbladSchaalAsIndicated.Trim().Length == 1 )
                {
                    rbOpsomming.Checked = true;
                    rbVasteTekst.Checked = false;
                    tbScheidingsTekenSchaal.Text = m_AfdrukbladSchaalAsIndicated;
                }
                else
                {
                    rbOpsomming.Checked = false;
                    rbVasteTekst.Checked = true;
                    tbVasteTekstSchaal.Text = m_AfdrukbladSchaalAsIndicated;
                }
                // Enables or disables the scale-display group from the stored sync flag. Only when
                // sync is on is just the box for the chosen mode made editable.
                SetSyncSchaalSchakelaar(SynchroniseerSchaalNLRSParameter);
                if (SynchroniseerSchaalNLRSParameter)
                {
                    tbScheidingsTekenSchaal.Enabled = rbOpsomming.Checked;
                    tbVasteTekstSchaal.Enabled = !rbOpsomming.Checked;
                }
                // Refreshes the preview. This also rewrites the hidden
                // tbTekstVoorGebruikVerschillendeSchalen from the visible boxes, and that hidden
                // box is where btnOk_MouseUp reads this property back.
                ToonVoorbeeldResultaatSchaalweergave();
            }
        }

        /// <summary>
        /// The five update flags map one to one onto cbBestaandeViewsAanpassen,
        /// cbBestaandeLevelsAanpassen, cbBestaandeSheetsAanpassen, cbRoomsAanpassen and
        /// cbLosseTekstenAanpassen. They are shown on load and read back on OK.
        /// </summary>
        private bool m_ResultBestaandeViewsBijwerken = false;
        public bool ResultBestaandeViewsBijwerken
        {
            get { return m_ResultBestaandeViewsBijwerken; }
            set { m_ResultBestaandeViewsBijwerken = value; }
        }
        private bool m_ResultBestaandeLevelsBijwerken = true;
        public bool ResultBestaandeLevelsBijwerken
        {
            get { return m_ResultBestaandeLevelsBijwerken; }
            set { m_ResultBestaandeLevelsBijwerken = value; }
        }
        private bool m_ResultBestaandeSheetsBijwerken = true;
        public bool ResultBestaandeSheetsBijwerken
        {
            get { return m_ResultBestaandeSheetsBijwerken; }
            set { m_ResultBestaandeSheetsBijwerken = value; }
        }
        private bool m_ResultBestaandeRoomsBijwerken = true;
        public bool ResultBestaandeRoomsBijwerken
        {
            get { return m_ResultBestaandeRoomsBijwerken; }
            set { m_ResultBestaandeRoomsBijwerken = value; }
        }
        private bool m_ResultBestaandeLosseTekstenBijwerken = false;
        public bool ResultBestaandeLosseTekstenBijwerken
        {
            get { return m_ResultBestaandeLosseTekstenBijwerken; }
            set { m_ResultBestaandeLosseTekstenBijwerken = value; }
        }

        /// <summary>
        /// The arrowhead type names chosen for labels, texts and dimensions stay empty unless the
        /// user changes the matching combo box. The "&lt;Geen&gt;" entry is stored as "None".
        /// </summary>
        private string m_ResultWijzigLabelKopjes = string.Empty;
        public string ResultWijzigLabelKopjes
        {
            get
            {
                return m_ResultWijzigLabelKopjes;
            }
            set
            {
                m_ResultWijzigLabelKopjes = value;
            }
        }
        private string m_ResultWijzigTekstKopjes = string.Empty;
        public string ResultWijzigTekstKopjes
        {
            get
            {
                return m_ResultWijzigTekstKopjes;
            }
            set
            {
                m_ResultWijzigTekstKopjes = value;
            }
        }
        private string m_ResultWijzigMaatlijnKopjes = string.Empty;
        public string ResultWijzigMaatlijnKopjes
        {
            get
            {
                return m_ResultWijzigMaatlijnKopjes;
            }
            set
            {
                m_ResultWijzigMaatlijnKopjes = value;
            }
        }
        /// <summary>
        /// OK sets this to true only when the import box is checked and at least one element type
        /// in checkedListBox1 is ticked.
        /// </summary>
        private bool m_ImportSOLRADEXSjabloon = false;
        public bool ImportSOLRADEXSjabloon
        {
            get
            {
                return m_ImportSOLRADEXSjabloon;
            }
            set
            {
                m_ImportSOLRADEXSjabloon = value;
            }
        }
        private bool m_ToonDialoogAanmakenView = true;
        public bool ToonDialoogAanmakenView
        {
            get { return m_ToonDialoogAanmakenView; }
            set { m_ToonDialoogAanmakenView = value; }
        }
        /// <summary>
        /// Mirrors cbSynchroniseerSchaalInNLRSParameter. On load it also enables or disables the
        /// whole scale-display group through SetSyncSchaalSchakelaar.
        /// </summary>
        private bool m_SynchroniseerSchaalNLRSParameter = true;
        public bool SynchroniseerSchaalNLRSParameter
        {
            get
            {
                return m_SynchroniseerSchaalNLRSParameter;
            }
            set
            {
                m_SynchroniseerSchaalNLRSParameter = value;
            }
        }
        private bool m_SynchroniseerSchaalNLRSParameterInclLegends = false;
        public bool SynchroniseerSchaalNLRSParameterInclLegends
        {
            get
            {
                return m_SynchroniseerSchaalNLRSParameterInclLegends;
            }
            set
            {
                m_SynchroniseerSchaalNLRSParameterInclLegends = value;
            }
        }

        /// <summary>
        /// Index into the seven entries of comboBoxHeaderViewitemsAfdrukbladen. On load it is
        /// assigned straight to SelectedIndex, so it has to lie between -1 and 6 or that assignment
        /// throws.
        /// </summary>
        private int m_HeaderViewItemsInAfdrukbladen = 0;
        public int HeaderViewitemsInAfdrukbladen
        {
            get
            {
                return m_HeaderViewItemsInAfdrukbladen;
            }
            set
            {
                m_HeaderViewItemsInAfdrukbladen = value;
            }
        }

        private bool m_GebruikAutodeskRfaBCBObjecten = true;
        public bool GebruikAutodeskRfaBCBObjecten
        {
            get { return m_GebruikAutodeskRfaBCBObjecten; }
            set { m_GebruikAutodeskRfaBCBObjecten = value; }
        }

        /// <summary>
        /// Symbol factor in steps of 0.5 from 1 to 8; twice this value is the trackbar position
        /// (range 2 to 16). The default 4 maps to position 8.
        /// </summary>
        private Double m_SymboolSchaalFactor = 4;
        public Double SymboolSchaalFactor
        {
            get { return m_SymboolSchaalFactor; }
            set { m_SymboolSchaalFactor = value; }
        }

        private bool m_ResultOpenLocatieNaAfdrukken = true;
        public bool ResultOpenLocatieNaAfdrukken
        {
            get { return m_ResultOpenLocatieNaAfdrukken; }
            set { m_ResultOpenLocatieNaAfdrukken = value; }
        }

        /// <summary>
        /// Location and file-name configuration strings for PDF and DWG output. They are passed
        /// unchanged to BestandsnaamSamenstelling to build the preview paths.
        /// </summary>
        private string m_ResultLocatieAfdrukkenPDF = String.Empty;
        public string ResultLocatieAfdrukkenPDF
        {
            get { return m_ResultLocatieAfdrukkenPDF; }
            set { m_ResultLocatieAfdrukkenPDF = value; }
        }

        private string m_ResultBestandsnaamAfdrukkenPDF = String.Empty;
        public string ResultBestandsnaamAfdrukkenPDF
        {
            get { return m_ResultBestandsnaamAfdrukkenPDF; }
            set { m_ResultBestandsnaamAfdrukkenPDF = value; }
        }
        private string m_ResultFilterTekensUitBestandsnaam = String.Empty;
        public string ResultFilterTekensUitBestandsnaam
        {
            get { return m_ResultFilterTekensUitBestandsnaam; }
            set { m_ResultFilterTekensUitBestandsnaam = value; }
        }

        private string m_ResultLocatieAfdrukkenDWG = String.Empty;
        public string ResultLocatieAfdrukkenDWG
        {
            get { return m_ResultLocatieAfdrukkenDWG; }
            set { m_ResultLocatieAfdrukkenDWG = value; }
        }

        private string m_ResultBestandsnaamAfdrukkenDWG = String.Empty;
        public string ResultBestandsnaamAfdrukkenDWG
        {
            get { return m_ResultBestandsnaamAfdrukkenDWG; }
            set { m_ResultBestandsnaamAfdrukkenDWG = value; }
        }

        /// <summary>
        /// Set by ResultaatFullFilename from BestandsnaamSamenstelling.StationBestaat. While it is
        /// false, the preview methods colour the location label red.
        /// </summary>
        private bool m_LocatieAfdrukkenStationBestaat = true;
        private bool LocatieAfdrukkenStationBestaat
        {
            get { return m_LocatieAfdrukkenStationBestaat; }
            set { m_LocatieAfdrukkenStationBestaat = value; }
        }
        private bool m_LocatieExportStationBestaat = true;
        private bool LocatieExportStationBestaat
        {
            get { return m_LocatieExportStationBestaat; }
            set { m_LocatieExportStationBestaat = value; }
        }


        /// <summary>
        /// m_projectfasesuitgebreid and m_projectfasesselectie mirror the "all phases" and
        /// "selection" radio buttons. When both are false, the standard phase option applies.
        /// </summary>
        private bool m_projectfasesuitgebreid;
        /// <summary>
        /// Phase names supplied by the caller to fill the checked list. m_filterprojectfases holds
        /// the phases to hide, which are the ones left unchecked.
        /// </summary>
        private List<string> m_projectfases;
        private List<string> m_filterprojectfases;
        private bool m_projectfasesselectie;
        private bool m_SOLRADEXProjectFasesBeschikbaar = true;
        public bool SOLRADEXProjectFasesBeschikbaar
        {
            get
            {
                return m_SOLRADEXProjectFasesBeschikbaar;
            }
            set
            {
                m_SOLRADEXProjectFasesBeschikbaar = value;

                // The standard option is then unavailable, so if neither "selection" nor "all" was
                // chosen the dialog falls back to "all phases". A choice already made is kept.
                if( !value && !this.m_projectfasesselectie && !this.m_projectfasesuitgebreid )
                {
                    this.m_projectfasesuitgebreid = true;
                }
            }
        }
        public List<String> ProjectFases
        {
            get { return m_projectfases; }
            set { m_projectfases = value; }
        }
        public List<String> FilterProjectFases
        {
            get { return m_filterprojectfases; }
            set { m_filterprojectfases = value; }
        }
        public bool ResultProjectFasesSelectie
        {
            get { return m_projectfasesselectie; }
            set { m_projectfasesselectie = value; }
        }
        public bool ResultProjectFasesUitgebreid
        {
            get { return m_projectfasesuitgebreid; }
            set { m_projectfasesuitgebreid = value; }
        }


        public NavInstellingen()
        {
            InitializeComponent();
            // Keeps the designer colour of the preview labels so the previews can switch back to
            // it after showing a missing drive in red. This replaces the Black field initializer.
            orgtextcolor = labelVoorbeeldLocatiePDF.ForeColor;

            // The five visible font lists draw each item in its own font through
            // comboBox1_DrawItem. The hidden cbFontOnderhoeken keeps normal drawing.
            this.cbFontTeksten.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbFontTeksten.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox1_DrawItem);
            this.cbFontAsLijnen.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbFontAsLijnen.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox1_DrawItem);
            this.cbFontLabels.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbFontLabels.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox1_DrawItem);
            this.cbFontMaten.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbFontMaten.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox1_DrawItem);
            this.cbFontViewTitels.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbFontViewTitels.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox1_DrawItem);

            // At this point the field default is used. ZetJuisteSchakelaars applies the flag again
            // after the caller has set the property.
            rbStandaardFases.Enabled = SOLRADEXProjectFasesBeschikbaar;
            // ApplicationDoc is still null here, so this returns at once. The lists are filled
            // when the ApplicationDoc setter receives a document.
            getArrowheads();
        }

        private string m_lettertypetekst = string.Empty;
        public string ResultLetterTypeTekst
        {
            get { return m_lettertypetekst; }
            set { m_lettertypetekst = value; }
        }
        private string m_lettertypemaat = string.Empty;
        public string ResultLetterTypeMaat
        {
            get { return m_lettertypemaat; }
            set { m_lettertypemaat = value; }
        }
        private string m_lettertypelabel = string.Empty;
        public string ResultLetterTypeLabel
        {
            get { return m_lettertypelabel; }
            set { m_lettertypelabel = value; }
        }
        private string m_lettertypegrid = string.Empty;
        public string ResultLetterTypeGrid
        {
            get { return m_lettertypegrid; }
            set { m_lettertypegrid = value; }
        }

        private string m_lettertypeviewtitel = string.Empty;
        public string ResultLetterTypeViewTitel
        {
            get { return m_lettertypeviewtitel; }
            set { m_lettertypeviewtitel = value; }
        }
        private string m_lettertypeonderhoek = string.Empty;
        public string ResultLetterTypeOnderhoek
        {
            get { return m_lettertypeonderhoek; }
            set { m_lettertypeonderhoek = value; }
        }

        private string m_ResultProjectSjabloon = String.Empty;
        public string ResultProjectSjabloon
        {
            get
            {
                // Prefers the text box whenever it holds a non-empty path that differs from the
                // stored one, so a path typed by the user wins over the stored value.
                if (textBox1.Text != m_ResultProjectSjabloon && !String.IsNullOrEmpty(textBox1.Text))
                {
                    m_ResultProjectSjabloon = textBox1.Text;
                }
                return m_ResultProjectSjabloon;
            }
            set
            {
                m_ResultProjectSjabloon = value;
                // Writes the box only when it differs, so TextChanged is not raised for an
                // identical value.
                if (textBox1.Text != m_ResultProjectSjabloon) { textBox1.Text = m_ResultProjectSjabloon; }
            }
        }
        private string m_ResultBureauLocatie = String.Empty;
        public string ResultBureauLocatie
        {
            get
            {
                // textBoxBureauLocatie has no TextChanged handler, so this getter is what picks up
                // typed text. A box that has been emptied keeps the last stored path.
                if (textBoxBureauLocatie.Text != m_ResultBureauLocatie && !String.IsNullOrEmpty(textBoxBureauLocatie.Text))
                {
                    m_ResultBureauLocatie = textBoxBureauLocatie.Text;
                }
                return m_ResultBureauLocatie;
            }
            set
            {
                m_ResultBureauLocatie = value;
                if (textBoxBureauLocatie.Text != m_ResultBureauLocatie) { textBoxBureauLocatie.Text = m_ResultBureauLocatie; }
            }
        }


        private Boolean m_ResultConvertNLRS = false;
        /// <summary>
        /// Read-only for callers. It is set by checkBox1 (on click and again on OK) and by
        /// btnConvertNaarNLRS_Click.
        /// </summary>
        public Boolean ResultConvertNLRS
        {
            get
            {
                return m_ResultConvertNLRS;
            }
        }
        private UIApplication m_uiApp = null;
        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set { m_uiApp = value; }
        }
        private Document m_ApplicationDoc = null;
        public Document ApplicationDoc
        {
            get { return m_ApplicationDoc; }
            set 
            { 
                m_ApplicationDoc = value;
                // Assigning a valid document refills the three arrowhead lists. Assigning null
                // leaves them as they are.
                if( m_ApplicationDoc != null )
                {
                    getArrowheads();
                }
            }
        }

        private RequestHandler m_Handler = null;
        /// <summary>
        /// Supplies the active print sheet that ResultaatFullFilename falls back to when no sheet
        /// view is active or open.
        /// </summary>
        public RequestHandler Handler
        {
            get { return m_Handler; }
            set { m_Handler = value; }
        }

        public void getArrowheads()
        {
            Document doc = ApplicationDoc;
            // A missing or no longer valid document leaves the lists untouched.
            if( doc == null || !doc.IsValidObject )
            {
                return;
            }
            // Saves and sets Activating so the SelectedIndexChanged handlers ignore the clearing
            // and refilling below. The old value is restored at the end, so a caller that is
            // already inside a guarded section stays guarded.
            bool activated = Activating;
            Activating = true;

            // Builds a rule that keeps element types whose family-name parameter equals
            // "Arrowhead", so the collector returns the document's arrowhead types.
            Autodesk.Revit.DB.ParameterValueProvider pvp = new Autodesk.Revit.DB.ParameterValueProvider(
                new Autodesk.Revit.DB.ElementId((int)Autodesk.Revit.DB.BuiltInParameter.ALL_MODEL_FAMILY_NAME));
            Autodesk.Revit.DB.FilterStringRuleEvaluator fre = new Autodesk.Revit.DB.FilterStringEquals();
            Autodesk.Revit.DB.ElementParameterFilter fArrowheads = new Autodesk.Revit.DB.ElementParameterFilter(
                new Autodesk.Revit.DB.FilterStringRule(pvp, fre, "Arrowhead"));
            FilteredElementCollector elementCollectorArrowheads = new FilteredElementCollector(doc)
                .OfClass(typeof(Autodesk.Revit.DB.ElementType)).WherePasses(fArrowheads);

            List<string> arrowhead_names = new List<string>();

            foreach (Autodesk.Revit.DB.ElementType elType in elementCollectorArrowheads )
            {
                string arrName = elType.Name;
                // Type names that start with "Arrowhead" are left out and duplicates are dropped,
                // so each remaining name appears once before the alphabetical sort.
                if( !arrName.StartsWith("Arrowhead") )
                {
                    if( !arrowhead_names.Contains(arrName))
                    {
                        arrowhead_names.Add(arrName);
                    }
                }
            }
            arrowhead_names.Sort();

            // Each list starts with "<Geen>" at index 0, which the selection handlers translate to
            // "None". The sorted names follow, one per entry.
            cbLabelArrowHeads.Items.Clear();
            cbLabelArrowHeads.Items.Add("<Geen>");
            foreach (string arrName in arrowhead_names )
            {
                if (!cbLabelArrowHeads.Items.Contains(arrName))
                {
                    cbLabelArrowHeads.Items.Add(arrName);
                }
            }

            cbTextArrowHeads.Items.Clear();
            cbTextArrowHeads.Items.Add("<Geen>");
            foreach (string arrName in arrowhead_names)
            {
                if (!cbTextArrowHeads.Items.Contains(arrName))
                {
                    cbTextArrowHeads.Items.Add(arrName);
                }
            }

            cbDimArrowHeads.Items.Clear();
            cbDimArrowHeads.Items.Add("<Geen>");
            foreach (string arrName in arrowhead_names)
            {
                if (!cbDimArrowHeads.Items.Contains(arrName))
                {
                    cbDimArrowHeads.Items.Add(arrName);
                }
            }
            // Restores the guard to whatever it was on entry.
            Activating = activated;
        }

        public void getPapierFormaten()
        {
        }

        private string GetPathSOLRADEXSjabloon()
        {
            // Builds <DigiHuis path>\Revit\V\Templates\SOLRADEX_V.rte for VersionNumber V. Needs
            // m_ApplicationDoc set.
            string version = m_ApplicationDoc.Application.VersionNumber;
            return System.IO.Path.Combine(DhConfiguratie.GeefDigiHuisPad() + @"\Revit\" + version + @"\Templates\", @"SOLRADEX_" + version + ".rte");

        }

        private void btnOk_MouseUp(object sender, MouseEventArgs e)
        {
            // Copies the controls back into the public properties and into static settings of
            // converteer and SOLRADEXProjectUtils. Font choices, arrowhead choices and the symbol
            // factor are also stored earlier by their own handlers.
            ToonDialoogAanmakenView = cbAanMakenView.Checked;
            SynchroniseerSchaalNLRSParameter = cbSynchroniseerSchaalInNLRSParameter.Checked;
            SynchroniseerSchaalNLRSParameterInclLegends = cbSynchroniseerSchaalInNLRSParameterInclLegends.Checked;

            HeaderViewitemsInAfdrukbladen = comboBoxHeaderViewitemsAfdrukbladen.SelectedIndex;
            GebruikAutodeskRfaBCBObjecten = cbGebruikAutodeskRfa.Checked;

            // The trackbar position is halved to get the factor: position 7 gives 3.5 and position
            // 16 gives 8.
            Double trackbarval = trackBarSymboolGrootte.Value;
            trackbarval /= 2;
            SymboolSchaalFactor = trackbarval;


            // If none of the three hidden radio buttons is checked, DefaultStructuur keeps its
            // current value.
            if( rbNLRS.Checked )
            {
                converteer.DefaultStructuur = converteer.StructuurStandaard.NLRS;
            }
            else if (rbNlSfb.Checked)
            {
                converteer.DefaultStructuur = converteer.StructuurStandaard.NL_SFB_7_Dig;
            }
            else if (rbGeenStandaard.Checked)
            {
                converteer.DefaultStructuur = converteer.StructuurStandaard.GeenStandaard;
            }
            // The family-name layout is set to this fixed value on every OK.
            converteer.FamilynameOpbouw = converteer.FamilyNameOpbouw.BouwnaamCategorieCodeEnType;

            ResultOpenLocatieNaAfdrukken = cbOpenLocatieNaAfdrukken.Checked;
            ResultLocatieAfdrukkenPDF = txtBoxLocatieAfdrukken.Text;
            ResultBestandsnaamAfdrukkenPDF = txtBoxBestandnaamAfdrukken.Text;
            ResultFilterTekensUitBestandsnaam = txtFilterTekensUitBestandsnaam.Text;

            ResultLocatieAfdrukkenDWG = txtBoxLocatieExport.Text;
            ResultBestandsnaamAfdrukkenDWG = txtBoxBestandnaamExport.Text;

            // The SOLRADEXProjectUtils flags are only rewritten when import is checked; otherwise they
            // keep their earlier values. Stairs and railings are never imported from this dialog.
            if (cbImportSOLRADEXSjabloon.Checked)
            {
                SOLRADEXProjectUtils.loadstairandrailings = false;
                ImportSOLRADEXSjabloon = true;
                bool hasselectedtype = false;
                // Item texts are matched by prefix; for example, "Maten en teksten" sets
                // loaddimensions and "2D elementen (Detailed Items)" sets loaddetaileditems. Every
                // listed item writes its flag, whether checked or not.
                for (int i = 0; i < checkedListBox1.Items.Count; i++)
                {
                    string itemNaam = checkedListBox1.Items[i].ToString();
                    Boolean itemValue = checkedListBox1.GetItemChecked(i);
                    if (itemValue == true) { hasselectedtype = true; }
                    if (itemNaam.StartsWith("Labels"))
                    {
                        SOLRADEXProjectUtils.loadtags = itemValue;
                    }
                    else if (itemNaam.StartsWith("Bouwlagen"))
                    {
                        SOLRADEXProjectUtils.loadlevels = itemValue;
                    }
                    else if (itemNaam.StartsWith("Markeringen"))
                    {
                        SOLRADEXProjectUtils.loadmarks = itemValue;
                    }
                    else if (itemNaam.StartsWith("Stramienen"))
                    {
                        SOLRADEXProjectUtils.loadgrids = itemValue;
                    }
                    else if (itemNaam.StartsWith("Maten"))
                    {
                        SOLRADEXProjectUtils.loaddimensions = itemValue;
                    }
                    else if (itemNaam.StartsWith("2D"))
                    {
                        SOLRADEXProjectUtils.loaddetaileditems = itemValue;
                    }
                    else if (itemNaam.StartsWith("Viewtitels"))
                    {
                        SOLRADEXProjectUtils.loadviewports = itemValue;
                    }
                    else if (itemNaam.StartsWith("Onderhoeken"))
                    {
                        SOLRADEXProjectUtils.loadtitleblocks = itemValue;
                    }
                    else if (itemNaam.StartsWith("Invalshoeken"))
                    {
                        SOLRADEXProjectUtils.loadviewtemplates = itemValue;
                    }
                }
                // An import with no element type ticked is treated as no import.
                if (!hasselectedtype) { ImportSOLRADEXSjabloon = false; }
            }

            m_ResultConvertNLRS = checkBox1.Checked;

            // Inverse of ZetJuisteSchakelaars: the four case options become their exact label
            // strings. radioButton5, or no selection at all, becomes an empty string.
            if (radioButton1.Checked)
            {
                ResultHoofdlettergebruik = "ALLES IN HOOFDLETTERS";
            }
            else if (radioButton2.Checked)
            {
                ResultHoofdlettergebruik = "Eerste Letter Van Elk Woord";
            }
            else if (radioButton3.Checked)
            {
                ResultHoofdlettergebruik = "Eerste letter van de regel";
            }
            else if (radioButton4.Checked)
            {
                ResultHoofdlettergebruik = "alles in kleine letters";
            }
            else if (radioButton5.Checked)
            {
                ResultHoofdlettergebruik = String.Empty;
            }
            else
            {
                ResultHoofdlettergebruik = String.Empty;
            }

            ResultBestaandeViewsBijwerken = cbBestaandeViewsAanpassen.Checked;
            ResultBestaandeLevelsBijwerken = cbBestaandeLevelsAanpassen.Checked;
            ResultBestaandeSheetsBijwerken = cbBestaandeSheetsAanpassen.Checked;
            ResultBestaandeRoomsBijwerken = cbRoomsAanpassen.Checked;
            ResultBestaandeLosseTekstenBijwerken = cbLosseTekstenAanpassen.Checked;

            // If both flags come back false, the standard phase option applies.
            ResultProjectFasesUitgebreid = rbAlleFases.Checked;
            ResultProjectFasesSelectie = rbSelectieFases.Checked;
            // FilterProjectFases is rebuilt from scratch and lists the unchecked phases, the ones
            // to hide. For example, with only "Bestaand" unchecked it holds just "Bestaand",
            // spelled as it appears in the list.
            FilterProjectFases = new List<string>();
            int j = 0;
            foreach (string item in checkedListBoxProjectFasen.Items)
            {
                string chkfsnaam = item as string;
                if( !checkedListBoxProjectFasen.GetItemChecked(j) )
                {
                    FilterProjectFases.Add(chkfsnaam);
                }

                j++;
            }

            ResultVoorvoegselPlattegrondenAfdrukblad = tbVoorvoegselPlattegronden.Text;
            ResultVoorvoegselAanzichtenAfdrukblad = tbVoorvoegselAanzichten.Text;
            ResultVoorvoegselDetailsAfdrukblad = tbVoorvoegselDetails.Text;
            ResultVoorvoegselSnedenAfdrukblad = tbVoorvoegselSneden.Text;
            // The hidden box carries the preview-derived scale text. Assigning it runs the
            // property setter, which also resets the scale controls.
            ResultAfdrukbladSchaalAsIndicated = tbTekstVoorGebruikVerschillendeSchalen.Text;
        }

        private void ZetJuisteSchakelaars()
        {
            // Runs from NavInstellingen_Load with Activating set, so the change handlers triggered
            // here return early. That is why dependent states such as the sync group are set by
            // hand further down.
            if (ResultHoofdlettergebruik == "ALLES IN HOOFDLETTERS")
            {
                radioButton1.Checked = true;
            }
            else if (ResultHoofdlettergebruik == "Eerste Letter Van Elk Woord")
            {
                radioButton2.Checked = true;
            }
            else if (ResultHoofdlettergebruik == "Eerste letter van de regel")
            {
                radioButton3.Checked = true;
            }
            else if (ResultHoofdlettergebruik == "alles in kleine letters")
            {
                radioButton4.Checked = true;
            }
            else
            {
                radioButton5.Checked = true;
            }

            // Applies the caller's availability flag now that it has been set; the constructor
            // only saw the default.
            rbStandaardFases.Enabled = SOLRADEXProjectFasesBeschikbaar;

            // If both flags are true, the selection option ends up checked, because it is set last
            // and the two buttons share a group.
            if (ResultProjectFasesUitgebreid == true)
            {
                rbAlleFases.Checked = true;
            }
            if (ResultProjectFasesSelectie == true)
            {
                rbSelectieFases.Checked = true;
            }

            // Discards the designer's sample phase names. If ProjectFases is null or empty, the
            // list stays empty.
            checkedListBoxProjectFasen.Items.Clear();

            List<string> projectfasen = ProjectFases;
            if (projectfasen != null && projectfasen.Count > 0)
            {
                int y = 0;
                foreach (string projfase in projectfasen)
                {
                    bool filtercheckedbefore = true;
                    checkedListBoxProjectFasen.Items.Add(projfase);

                    // An item stays checked unless FilterProjectFases holds its upper-case name:
                    // "Nieuw" is unchecked only if the list contains "NIEUW". With no filter list,
                    // every phase is checked.
                    if (FilterProjectFases != null && FilterProjectFases.Count > 0)
                    {
                        filtercheckedbefore = !FilterProjectFases.Contains(projfase.ToUpper());
                    }
                    checkedListBoxProjectFasen.SetItemChecked(y, filtercheckedbefore);
                    y++;
                }
            }

            tbVoorvoegselPlattegronden.Text = ResultVoorvoegselPlattegrondenAfdrukblad;
            tbVoorvoegselAanzichten.Text = ResultVoorvoegselAanzichtenAfdrukblad;
            tbVoorvoegselDetails.Text = ResultVoorvoegselDetailsAfdrukblad;
            tbVoorvoegselSneden.Text = ResultVoorvoegselSnedenAfdrukblad;
            // Puts the stored scale text into the hidden carrier box so that OK returns it
            // unchanged if the scale controls are never touched.
            tbTekstVoorGebruikVerschillendeSchalen.Text = ResultAfdrukbladSchaalAsIndicated;

            cbBestaandeViewsAanpassen.Checked = ResultBestaandeViewsBijwerken;
            cbBestaandeLevelsAanpassen.Checked = ResultBestaandeLevelsBijwerken;
            cbBestaandeSheetsAanpassen.Checked = ResultBestaandeSheetsBijwerken;
            cbRoomsAanpassen.Checked = ResultBestaandeRoomsBijwerken;
            cbLosseTekstenAanpassen.Checked = ResultBestaandeLosseTekstenBijwerken;

            cbAanMakenView.Checked = ToonDialoogAanmakenView;
            cbSynchroniseerSchaalInNLRSParameter.Checked = SynchroniseerSchaalNLRSParameter;
            cbSynchroniseerSchaalInNLRSParameterInclLegends.Checked = SynchroniseerSchaalNLRSParameterInclLegends;
            // Called explicitly because setting the check box above does not run its handler while
            // Activating is set.
            SetSyncSchaalSchakelaar(SynchroniseerSchaalNLRSParameter);

            comboBoxHeaderViewitemsAfdrukbladen.SelectedIndex = HeaderViewitemsInAfdrukbladen;

            cbGebruikAutodeskRfa.Checked = GebruikAutodeskRfaBCBObjecten;

            // Converts the factor to a trackbar position: 4 gives 8 and 2.5 gives 5. The catch
            // keeps 8 if the conversion throws. The position must lie between 2 and 16. The text
            // box then receives the integer half, so position 5 shows "2".
            int symboolwaarde = 8;
            try { symboolwaarde = Convert.ToInt32(Math.Round(SymboolSchaalFactor * 2)); } catch (Exception) { }
            trackBarSymboolGrootte.Value = symboolwaarde;
            symboolwaarde /= 2;
            maskedTextBoxSchaalFactor.Text = symboolwaarde.ToString();


            // The standard radio buttons mirror converteer.DefaultStructuur, but their group is
            // hidden just below, so OK normally writes the same value back.
            rbNLRS.Checked = converteer.DefaultStructuur == converteer.StructuurStandaard.NLRS;
            rbNlSfb.Checked = converteer.DefaultStructuur == converteer.StructuurStandaard.NL_SFB_7_Dig;
            rbGeenStandaard.Checked = converteer.DefaultStructuur == converteer.StructuurStandaard.GeenStandaard;

            groupBoxGebruikStandaard.Visible = false;
            rbNLRS.Visible = false;
            rbNlSfb.Visible = false;
            rbGeenStandaard.Visible = false;

            // A non-empty value here raises the TextChanged handlers, which build the filename
            // previews from ApplicationDoc, so the document must be set by now.
            cbOpenLocatieNaAfdrukken.Checked = ResultOpenLocatieNaAfdrukken;
            txtBoxLocatieAfdrukken.Text = ResultLocatieAfdrukkenPDF;
            txtBoxBestandnaamAfdrukken.Text = ResultBestandsnaamAfdrukkenPDF;
            txtFilterTekensUitBestandsnaam.Text = ResultFilterTekensUitBestandsnaam;

            txtBoxLocatieExport.Text = ResultLocatieAfdrukkenDWG;
            txtBoxBestandnaamExport.Text = ResultBestandsnaamAfdrukkenDWG;


            // Ticks each element type from its SOLRADEXProjectUtils flag, using the same prefixes
            // as btnOk_MouseUp.
            for (int i = 0; i < checkedListBox1.Items.Count; i++)
            {
                string itemNaam = checkedListBox1.Items[i].ToString();
                if (itemNaam.StartsWith("Labels"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loadtags);
                }
                else if (itemNaam.StartsWith("Bouwlagen"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loadlevels);
                }
                else if (itemNaam.StartsWith("Markeringen"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loadmarks);
                }
                else if (itemNaam.StartsWith("Stramienen"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loadgrids);
                }
                else if (itemNaam.StartsWith("Maten"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loaddimensions);
                }
                else if (itemNaam.StartsWith("2D"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loaddetaileditems);
                }
                else if (itemNaam.StartsWith("Viewtitels"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loadviewports);
                }
                else if (itemNaam.StartsWith("Onderhoeken"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loadtitleblocks);
                }
                else if (itemNaam.StartsWith("Invalshoeken"))
                {
                    checkedListBox1.SetItemChecked(i, SOLRADEXProjectUtils.loadviewtemplates);
                }
            
            }

            // The element-type list can only be edited while import is checked.
            checkedListBox1.Enabled = cbImportSOLRADEXSjabloon.Checked;

        }

        /// <summary>
        /// Guard shared by the change handlers: while it is true they skip their work. Load,
        /// getArrowheads and the paired trackbar and factor-box handlers set it around their own
        /// writes to controls, which stops recursion and keeps initial values from being taken as
        /// user choices.
        /// </summary>
        private bool Activating = false;
        private void NavInstellingen_Load(object sender, EventArgs e)
        {
            Activating = true;
            ZetJuisteSchakelaars();

            // Each font list starts with an empty entry, and picking it stores an empty font name.
            // cbFontOnderhoeken receives only this entry.
            cbFontTeksten.Items.Add("");
            cbFontMaten.Items.Add("");
            cbFontLabels.Items.Add("");
            cbFontAsLijnen.Items.Add("");
            cbFontViewTitels.Items.Add("");
            cbFontOnderhoeken.Items.Add("");

            int i;
            // Every installed font family is added in the same order to the five visible lists,
            // which comboBox1_DrawItem depends on.
            InstalledFontCollection installFont = new InstalledFontCollection();
            FontFamily[] fontFamilies = installFont.Families.ToArray();

            for (i = 0; i < fontFamilies.Length; i++)
            {
                cbFontTeksten.Items.Add(fontFamilies[i].Name);
                cbFontMaten.Items.Add(fontFamilies[i].Name);
                cbFontLabels.Items.Add(fontFamilies[i].Name);
                cbFontAsLijnen.Items.Add(fontFamilies[i].Name);
                cbFontViewTitels.Items.Add(fontFamilies[i].Name);
            }
            // Index 6 is tabPage8 (PDF formats), given the order in which the pages were added, so
            // that page is never shown and tabPage6 moves down to index 6.
            int tabindex = 6;
            tabControl1.TabPages.RemoveAt(tabindex);

            // Index 0 is skipped because the first tab is already selected.
            if (TabbladActief > 0 && TabbladActief < this.tabControl1.TabCount)
            {
                tabControl1.SelectTab(TabbladActief);
            }
            // Points the template path at the versioned SOLRADEX template, replacing any value set
            // before loading. This needs ApplicationDoc to be set.
            ResultProjectSjabloon = GetPathSOLRADEXSjabloon();
            Activating = false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only the font results are cleared on cancel. The other properties are written only
            // by btnOk_MouseUp, so they still hold the values the caller set.
            ResultLetterTypeTekst = string.Empty;
            ResultLetterTypeMaat = string.Empty;
            ResultLetterTypeLabel = string.Empty;
            ResultLetterTypeGrid = string.Empty;
            ResultLetterTypeViewTitel = string.Empty;
            ResultLetterTypeOnderhoek = string.Empty;
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void NavInstellingen_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // The title-bar help button and the F1 key open the same help topic.
            ASDVRHelp.ToonHelp(26);
        }

        private void NavInstellingen_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ASDVRHelp.ToonHelp(26);
        }


        private Font GetFont(string name = "", float size = 9)
        {
            Font f = null;
            // An empty name falls back to Microsoft Sans Serif, and a size below 3 falls back to 9
            // points. If creating the font throws, the same fallback family is used at the given
            // size.
            if (string.IsNullOrEmpty(name))
            {
                name = "Microsoft Sans Serif";
            }
            if (size < 3) { size = 9; }
            try
            {
                f = new Font(name, size);
            }
            catch (Exception ex)
            {
                string errmsg = ex.Message;
                f = new Font("Microsoft Sans Serif", size);
            }
            return f;
        }


        private void comboBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Shared by all five owner-drawn lists, but it reads the item text from cbFontTeksten.
            // This works because Load adds the same entries in the same order to each list.
            Font f = cbFontTeksten.Font;
            System.Drawing.Brush b = Brushes.Black;

            // Index -1 is requested when nothing is selected, and nothing is painted then.
            if (e.Index < 0) { return; }
            String s = cbFontTeksten.Items[e.Index].ToString();
            f = GetFont(s);
            e.Graphics.DrawString(s, f, b, e.Bounds);
        }

        private void cbFontTeksten_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored during Load. A SelectedIndex of -1 makes the item lookup throw, and the
            // catch swallows it. Otherwise the name is stored and the box shows it in that font;
            // for example, picking "Arial" stores "Arial", and the empty entry stores "" while
            // drawing in the fallback font.
            if (!Activating)
            {
                try
                {
                    this.ResultLetterTypeTekst = cbFontTeksten.Items[cbFontTeksten.SelectedIndex].ToString();
                    cbFontTeksten.Font = this.GetFont(this.ResultLetterTypeTekst);
                }
                catch (Exception ex)
                {
                    string errmsg = ex.Message;
                }
            }
        }

        private void cbFontMaten_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Activating)
            {
                try
                {
                    this.ResultLetterTypeMaat = cbFontMaten.Items[cbFontMaten.SelectedIndex].ToString();
                    cbFontMaten.Font = this.GetFont(this.ResultLetterTypeMaat);
                }
                catch (Exception ex)
                {
                    string errmsg = ex.Message;
                }
            }
        }

        private void cbFontLabels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Activating)
            {
                try
                {
                    ResultLetterTypeLabel = cbFontLabels.Items[cbFontLabels.SelectedIndex].ToString();
                    cbFontLabels.Font = this.GetFont(this.ResultLetterTypeLabel);
                }
                catch (Exception ex)
                {
                    string errmsg = ex.Message;
                }
            }
        }

        private void cbFontAsLijnen_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Activating)
            {
                try
                {
                    ResultLetterTypeGrid = cbFontAsLijnen.Items[cbFontAsLijnen.SelectedIndex].ToString();
                    cbFontAsLijnen.Font = this.GetFont(this.ResultLetterTypeGrid);
                }
                catch (Exception ex)
                {
                    string errmsg = ex.Message;
                }
            }
        }

        private void cbFontViewTitels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Activating)
            {
                try
                {
                    ResultLetterTypeViewTitel = cbFontViewTitels.Items[cbFontViewTitels.SelectedIndex].ToString();
                    cbFontViewTitels.Font = this.GetFont(this.ResultLetterTypeViewTitel);
                }
                catch (Exception ex)
                {
                    string errmsg = ex.Message;
                }
            }
        }

        private void cbFontOnderhoeken_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Activating)
            {
                try
                {
                    // The hidden onderhoek list only holds the empty entry, so this can only store
                    // an empty name.
                    ResultLetterTypeOnderhoek = cbFontOnderhoeken.Items[cbFontOnderhoeken.SelectedIndex].ToString();
                    cbFontOnderhoeken.Font = this.GetFont(this.ResultLetterTypeOnderhoek);
                }
                catch (Exception ex)
                {
                    string errmsg = ex.Message;
                }
            }
        }

        private void rbSelectieFases_CheckedChanged(object sender, EventArgs e)
        {
            // The phase checklist can only be edited while the selection option is chosen.
            checkedListBoxProjectFasen.Enabled = rbSelectieFases.Checked;
        }

        private void btnImportSOLRADEXSjabloon_Click(object sender, EventArgs e)
        {
        }

        private void cbImportSOLRADEXSjabloon_CheckedChanged(object sender, EventArgs e)
        {
            checkedListBox1.Enabled = cbImportSOLRADEXSjabloon.Checked;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Keeps the stored template path in step with every edit, including clearing the box.
            m_ResultProjectSjabloon = textBox1.Text;
        }

        private void tabPage4_Click(object sender, EventArgs e)
        {

        }

        private void btnFileOpen_Click(object sender, EventArgs e)
        {
            string sjabloonPad = string.Empty;

            using (OpenFileDialog file = new OpenFileDialog())
            {
                // Starts in the folder of the current template path, or in C:\ when none is set.
                // The first filter, .rte templates, is preselected; .rvt projects come second.
                string locatie = "C:\\";
                if (!String.IsNullOrEmpty(ResultProjectSjabloon))
                {

                    locatie = System.IO.Path.GetDirectoryName(ResultProjectSjabloon);

                }
                file.InitialDirectory = locatie;
                file.Filter = "Project-sjabloon (*.rte)|*.rte|Revit projecten (*.rvt)|*.rvt";
                file.FilterIndex = 1;
                file.RestoreDirectory = true;

                if (file.ShowDialog() == DialogResult.OK)
                {
                    sjabloonPad = file.FileName;
                    // A cancelled dialog or an empty file name leaves the path unchanged.
                    if (!string.IsNullOrEmpty(sjabloonPad)) { ResultProjectSjabloon = sjabloonPad; }
                }

            }
        }

        private string ResultaatFullFilename(string padconfiguratie, string naamconfiguratie, string naamtekenfilter, string extension)
        {
            string result = string.Empty;

            // Picks a sample sheet for the preview, in this order: the active view if it is a
            // sheet, the first open UI view that is a sheet, the handler's active print sheet, and
            // finally the first sheet in the document. Reading SheetNumber inside the try checks
            // that the active sheet can still be used; if it throws, av is cleared and the next
            // source is tried.
            ViewSheet av = ApplicationDoc.ActiveView as ViewSheet;
            try
            {
                if( av != null )
                {
                    string sn = av.SheetNumber;
                }
            }
            catch(Exception ex)
            {
                string fout = ex.Message;
                av = null;
            }
            if( av == null && UiApplication != null )
            {
                var vws = UiApplication.ActiveUIDocument.GetOpenUIViews();
                foreach( UIView uiv in vws )
                {
                    ElementId vid = uiv.ViewId;
                    ViewSheet vs = ApplicationDoc.GetElement(vid) as ViewSheet;
                    if( vs != null )
                    {
                        av = vs;
                        break;
                    }

                }
            }
            if( av == null && Handler != null && Handler.ActieveAfdrukIndx >= 0 && Handler.SheetLijst != null )
            {
                if( Handler.SheetLijst.Sheets == null || Handler.SheetLijst.Sheets.Count == 0 )
                {
                    // Reads the sheets on demand so ActieveAfdrukView has a list to pick from.
                    Handler.SheetLijst.ReadSheets(ApplicationDoc);
                }
                av = Handler.ActieveAfdrukView;
            }
            if (av == null)
            {
                FilteredElementCollector sheets = SheetCommon.GetAllSheets(ApplicationDoc);
                if (sheets != null)
                {
                    foreach (ViewSheet sheet in sheets)
                    {
                        if (sheet != null)
                        {
                            av = sheet;
                            break;
                        }
                    }
                }
            }


            // Project number, project name and sheet number are fixed placeholders, so the preview
            // shows where those values will appear in the configured pattern.
            BestandsnaamSamenstelling bns = new BestandsnaamSamenstelling()
            {
                Projectnummer = "-ProjNr-",
                Projectnaam = "-PrNaam-",
                BladNummer = "-BldNr-",
                BestandslocatieConfiguratie = padconfiguratie,
                BestandsnaamConfiguratie = naamconfiguratie,
                BestandsnaamTekenFilter = naamtekenfilter,
                doc = this.ApplicationDoc,
                ViewSheet = av
            };

            // An empty extension defaults to .pdf. The extension also decides which drive flag
            // receives StationBestaat below: .pdf sets the print flag and anything else sets the
            // export flag.
            if(String.IsNullOrEmpty(extension))
            {
                extension = ".pdf";
            }
            string projectlocatie = bns.ProjectLocatie;
            string fullfilename = bns.Bestandslocatie;
            string val = bns.Bestandsnaam;
            val += extension;
            if (extension == ".pdf")
            {
                this.LocatieAfdrukkenStationBestaat = bns.StationBestaat;
            }
            else
            {
                this.LocatieExportStationBestaat = bns.StationBestaat;
            }
            // If combining the location and the name fails, the error marker is returned instead
            // of a path.
            try
            {
                result = Path.Combine(fullfilename, val);
            }
            catch (Exception ex)
            {
                string fout = ex.Message;
                result = "* configuratie fout *";
            }
            return result;
        }

        private void ZetAfdrukBestandsnaamVoorbeeld()
        {
            // Rebuilds the PDF location and name preview from the three text boxes. It runs on
            // every edit of any of them.
            string padconfiguratie = txtBoxLocatieAfdrukken.Text;
            string naamconfiguratie = txtBoxBestandnaamAfdrukken.Text;
            string tekenfilter = txtFilterTekensUitBestandsnaam.Text;

            string v = ResultaatFullFilename(padconfiguratie, naamconfiguratie, tekenfilter, ".pdf");
            string locatie = string.Empty;
            try
            {
                // The location label shows the full directory with a trailing backslash, and the
                // name label shows the file name with its extension. If resolving the path throws,
                // the location label shows the error marker.
                locatie = Path.GetFullPath(v);
                locatie = Path.GetDirectoryName(locatie) + @"\";
            }
            catch (Exception ex)
            {
                string fout = ex.Message;
                locatie = "* configuratie fout *";
            }
            labelVoorbeeldLocatiePDF.Text = locatie;

            labelVoorbeeldNaamPDF.Text = Path.GetFileName(v);
            // A drive reported as missing turns the location red; otherwise the colour captured in
            // the constructor is restored.
            if (this.LocatieAfdrukkenStationBestaat)
            {
                labelVoorbeeldLocatiePDF.ForeColor = orgtextcolor;
            }
            else
            {
                labelVoorbeeldLocatiePDF.ForeColor = Color.Red;
            }
        }

        private Color orgtextcolor = Color.Black;
        private void ZetExportBestandsnaamVoorbeeld()
        {
            // Works like the PDF preview, but with no character filter, a .dwg extension and the
            // export drive flag.
            string padconfiguratie = txtBoxLocatieExport.Text;
            string naamconfiguratie = txtBoxBestandnaamExport.Text;
            string tekenfilter = "";

            string v = ResultaatFullFilename(padconfiguratie, naamconfiguratie, tekenfilter, ".dwg");
            string locatie = string.Empty;
            try
            {
                locatie = Path.GetFullPath(v);
                locatie = Path.GetDirectoryName(locatie) + @"\";
            }
            catch (Exception ex)
            {
                string fout = ex.Message;
                locatie = "* configuratie fout *";
            }
            labelVoorbeeldLocatieDWG.Text = locatie;

            labelVoorbeeldNaamDWG.Text = Path.GetFileName(v);
            if (this.LocatieExportStationBestaat)
            {
                labelVoorbeeldLocatieDWG.ForeColor = orgtextcolor;
            }
            else
            {
                labelVoorbeeldLocatieDWG.ForeColor = Color.Red;
            }
        }

        private void txtBoxLocatieAfdrukken_TextChanged(object sender, EventArgs e)
        {
            ZetAfdrukBestandsnaamVoorbeeld();
        }

        private void txtBoxBestandnaamAfdrukken_TextChanged(object sender, EventArgs e)
        {
            ZetAfdrukBestandsnaamVoorbeeld();
        }
        private void txtFilterTekensUitBestandsnaam_TextChanged(object sender, EventArgs e)
        {
            ZetAfdrukBestandsnaamVoorbeeld();
        }

        private void txtBoxLocatieExport_TextChanged(object sender, EventArgs e)
        {
            ZetExportBestandsnaamVoorbeeld();
        }

        private void txtBoxBestandnaamExport_TextChanged(object sender, EventArgs e)
        {
            ZetExportBestandsnaamVoorbeeld();
        }


        private void btnVoegToe_Click(object sender, EventArgs e)
        {
        }

        static DialogResult ShowInputDialog(string titel, ref string input)
        {
            System.Drawing.Size size = new System.Drawing.Size(300, 80);
            // Builds a small modal input form with one text box and two buttons aligned to the
            // right: OK at x 140 and Cancel at x 220 in a client area 300 wide.
            Form inputBox = new Form()
            {
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ClientSize = size,
                Text = titel
            };

            TextBox textBox = new TextBox();
            textBox.Size = new System.Drawing.Size(size.Width - 10, 23);
            textBox.Location = new System.Drawing.Point(5, 5);
            textBox.Text = input;
            inputBox.Controls.Add(textBox);

            Button okButton = new Button();
            okButton.DialogResult = DialogResult.OK;
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.Text = "&OK";
            okButton.Location = new System.Drawing.Point(size.Width - 80 - 80, 39);
            inputBox.Controls.Add(okButton);

            Button cancelButton = new Button();
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.Text = "&Annuleren";
            cancelButton.Location = new System.Drawing.Point(size.Width - 80, 39);
            inputBox.Controls.Add(cancelButton);

            // These two settings map Enter and Escape to the two buttons.
            inputBox.AcceptButton = okButton;
            inputBox.CancelButton = cancelButton;

            DialogResult result = inputBox.ShowDialog();
            // input is replaced by the box text whatever the outcome, so callers must check the
            // returned DialogResult.
            input = textBox.Text;
            return result;

        }


        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
        }

        private void btnVerwijder_Click(object sender, EventArgs e)
        {
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridView1_RowLeave(object sender, DataGridViewCellEventArgs e)
        {


        }

        private void dataGridView1_CellLeave(object sender, DataGridViewCellEventArgs e)
        {


        }



        private void btnConvertNaarNLRS_Click(object sender, EventArgs e)
        {
            // Closes the dialog with OK directly, so btnOk_MouseUp does not run and only the
            // convert flag changes.
            m_ResultConvertNLRS = true;
            DialogResult = DialogResult.OK;
        }

        private void checkBox1_Click(object sender, EventArgs e)
        {
            // Tracks the check box immediately; btnOk_MouseUp copies the same state again.
            m_ResultConvertNLRS = checkBox1.Checked;
        }

        private void btnFileOpenBureauLocatie_Click(object sender, EventArgs e)
        {
            string locatie = string.Empty;

            using (FolderBrowserDialog map = new FolderBrowserDialog())
            {
                // Starts in the current office folder only if it exists, and otherwise in C:\. A
                // cancelled dialog leaves ResultBureauLocatie unchanged.
                string startlocatie = "C:\\";
                if (!String.IsNullOrEmpty(ResultBureauLocatie) && System.IO.Directory.Exists(ResultBureauLocatie))
                {

                    startlocatie = ResultBureauLocatie;
                }
                map.SelectedPath = startlocatie;
                map.Description = "Locatie bureau map";
                map.ShowNewFolderButton = true;

                if (map.ShowDialog() == DialogResult.OK)
                {
                    locatie = map.SelectedPath;
                    if (!string.IsNullOrEmpty(locatie)) { ResultBureauLocatie = locatie; }
                }
            }
        }

        private void maskedTextBoxSchaalFactor_TextChanged(object sender, EventArgs e)
        {
            if (Activating) { return; }
            // Converts a typed factor to a trackbar position. The text is parsed, falling back to
            // the current factor when parsing fails, then doubled, rounded and clamped to 2 to 16.
            // For example, 9.0 gives 18, which is clamped to 16, so the trackbar moves to 16 and
            // the box is rewritten as "8".
            string str = maskedTextBoxSchaalFactor.Text;
            Double val = SymboolSchaalFactor;
            try { val = Convert.ToDouble(str); } catch (Exception) { }
            int trackbarval = 6;
            try
            {
                trackbarval = Convert.ToInt32(Math.Round(val * 2));
                if (trackbarval > trackBarSymboolGrootte.Maximum)
                {
                    trackbarval = trackBarSymboolGrootte.Maximum;
                }
                if (trackbarval < trackBarSymboolGrootte.Minimum)
                {
                    trackbarval = trackBarSymboolGrootte.Minimum;
                }
            }
            catch (Exception) { }
            // Activating keeps both slider handlers from reacting to the writes below, so
            // SymboolSchaalFactor is not updated here; btnOk_MouseUp takes it from the trackbar.
            // The integer division rewrites an odd position as its whole half, so position 7 shows
            // "3".
            Activating = true;
            trackBarSymboolGrootte.Value = trackbarval;
            trackbarval /= 2;
            maskedTextBoxSchaalFactor.Text = trackbarval.ToString();
            Activating = false;
        }

        private void trackBarSymboolGrootte_ValueChanged(object sender, EventArgs e)
        {
            if (Activating) { return; }
            // Converts the trackbar position to the factor (position 7 gives 3.5) and stores it at
            // once. The box is then written under the guard to avoid a loop back into
            // maskedTextBoxSchaalFactor_TextChanged.
            Double trackbarval = trackBarSymboolGrootte.Value;
            trackbarval /= 2;

            SymboolSchaalFactor = trackbarval;
            Activating = true;

            maskedTextBoxSchaalFactor.Text = trackbarval.ToString();
            Activating = false;
        }

        private void rbNlSfb_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbSynchroniseerSchaalInNLRSParameter_CheckedChanged(object sender, EventArgs e)
        {
            if (Activating) { return; }
            Activating = true;
            // Toggles only the scale-display controls; the stored property is updated on OK.
            SetSyncSchaalSchakelaar(cbSynchroniseerSchaalInNLRSParameter.Checked);
            this.Activating = false;
        }

        private void cbSynchroniseerSchaalInNLRSParameterInclLegends_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void SetSyncSchaalSchakelaar(bool schakeling)
        {
            // Control.Enabled reports false for a child whose parent is disabled, so
            // lblVoorbeeldResultaatSchaal.Enabled also reflects this group's state.
            // ToonVoorbeeldResultaatSchaalweergave relies on that to detect that sync is off.
            groupBoxShaalweergave.Enabled = schakeling;
            lblVoorbeeldResultaatSchaal.Enabled = schakeling;
            lblVoorbeeldResultaatSchaalTitel.Enabled = schakeling;
            cbSynchroniseerSchaalInNLRSParameterInclLegends.Enabled = schakeling;
        }

        private void rbOpsomming_CheckedChanged(object sender, EventArgs e)
        {
            // Switching modes raises this handler and rbVasteTekst_CheckedChanged. Each makes only
            // the box of its own mode editable and refreshes the preview after releasing the
            // guard.
            if (Activating) { return; }
            Activating = true;
            tbScheidingsTekenSchaal.Enabled = rbOpsomming.Checked;
            tbVasteTekstSchaal.Enabled = !rbOpsomming.Checked;
            Activating = false;
            ToonVoorbeeldResultaatSchaalweergave();
        }

        private void rbVasteTekst_CheckedChanged(object sender, EventArgs e)
        {
            if (Activating) { return; }
            Activating = true;
            tbScheidingsTekenSchaal.Enabled = !rbVasteTekst.Checked;
            tbVasteTekstSchaal.Enabled = rbVasteTekst.Checked;
            Activating = false;
            ToonVoorbeeldResultaatSchaalweergave();
        }

        private void ToonVoorbeeldResultaatSchaalweergave()
        {
            // With sync off, the preview and the hidden scale text are cleared, so OK then stores
            // an empty ResultAfdrukbladSchaalAsIndicated.
            if (!lblVoorbeeldResultaatSchaal.Enabled)
            {
                lblVoorbeeldResultaatSchaal.Text = string.Empty;
                tbTekstVoorGebruikVerschillendeSchalen.Text = string.Empty;
                return;
            }
            if (rbOpsomming.Checked)
            {
                // Uses the sample scales 1:100, 1:50 and 1:10; with the separator " | " the label
                // reads "1:100 | 1:50 | 1:10". A separator that does not trim to one character
                // shows the error text, but the hidden box still takes the raw separator.
                List<int> voorbeeldGetalLijst = new List<int>();
                voorbeeldGetalLijst.Add(100);
                voorbeeldGetalLijst.Add(50);
                voorbeeldGetalLijst.Add(10);

                string schalenopsomming = @"* één scheidingsteken toegestaan *";
                string scheidingsteken = tbScheidingsTekenSchaal.Text;
                if (scheidingsteken.Trim().Length == 1)
                {
                    schalenopsomming = @"1:" + voorbeeldGetalLijst[0]
                        + scheidingsteken
                        + "1:" + voorbeeldGetalLijst[1]
                        + scheidingsteken
                        + "1:" + voorbeeldGetalLijst[2];
                }
                lblVoorbeeldResultaatSchaal.Text = schalenopsomming;
                tbTekstVoorGebruikVerschillendeSchalen.Text = tbScheidingsTekenSchaal.Text;
            }
            else if (rbVasteTekst.Checked)
            {
                // In fixed-text mode the label and the hidden box both show the text exactly as
                // typed.
                string vasteschaal = tbVasteTekstSchaal.Text;
                lblVoorbeeldResultaatSchaal.Text = vasteschaal;

                tbTekstVoorGebruikVerschillendeSchalen.Text = tbVasteTekstSchaal.Text;
            }
        }

        private void tbScheidingsTekenSchaal_TextChanged(object sender, EventArgs e)
        {
            // Both scale text boxes refresh the preview on every keystroke, which keeps the hidden
            // carrier box current.
            ToonVoorbeeldResultaatSchaalweergave();
        }

        private void tbVasteTekstSchaal_TextChanged(object sender, EventArgs e)
        {
            ToonVoorbeeldResultaatSchaalweergave();
        }

        private void cbLabelArrowHeads_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while getArrowheads refills the list. The "<Geen>" entry at index 0 is
            // stored as "None", and every other entry by its type name.
            if (Activating) { return; }
            ResultWijzigLabelKopjes = cbLabelArrowHeads.Text;
            if (ResultWijzigLabelKopjes == "<Geen>")
            {
                ResultWijzigLabelKopjes = "None";
            }
        }

        private void cbTextArrowHeads_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Activating) { return; }
            ResultWijzigTekstKopjes = cbTextArrowHeads.Text;
            if (ResultWijzigTekstKopjes == "<Geen>")
            {
                ResultWijzigTekstKopjes = "None";
            }
        }

        private void cbDimArrowHeads_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Activating) { return; }
            ResultWijzigMaatlijnKopjes = cbDimArrowHeads.Text;
            if (ResultWijzigMaatlijnKopjes == "<Geen>")
            {
                ResultWijzigMaatlijnKopjes = "None";
            }
        }
    }
}
