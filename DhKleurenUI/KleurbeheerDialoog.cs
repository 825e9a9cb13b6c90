/*
 * Shows a modal dialog that lists colour references from the DigiHuis, Buro and Project library
 * levels, filtered by name, alias and gamma, and lets the user create, copy, move, edit and delete
 * them. OnLoad refreshes and validates the requested available and editable levels into snapshots,
 * and derives one task mask per level from those snapshots. Each selection change ANDs the masks
 * of the selected items' levels and rebuilds the task links and context menu only when the result
 * differs. Every task goes through VoerTaakUit to a mutation method, which handles the database
 * result with retries or messages and then refills the list through VulLijst. The three filter
 * strings are static, so all dialog instances share them, and closing clears them unless the
 * keep-filter flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DhBasis.DhConfiguratie;
using TorleVel;
using DhKleurenUI.Controls;

namespace DhKleurenUI
{
    public class KleurbeheerDialoog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each value is its own bit, so one value can hold a set of allowed tasks. The constructor
        /// and UpdateTaken(TaakVlaggen) walk Enum.GetValues from index 1 to skip Geen.
        /// Enum.GetValues sorts by magnitude, so index i matches lTakentitels[i] only while the
        /// values stay ascending in declaration order. Values below AllesDeselecteren go to the
        /// upper task panel, and the two select-all tasks go to the lower one.
        /// </summary>
        [Flags()]
        private enum TaakVlaggen
        {
            Geen = 0,
            NieuwInDigiHuis = 1,
            NieuwInBuro = 2,
            NieuwInProject = 4,
            KopierenNaarDigiHuis = 8,
            KopierenNaarBuro = 16,
            KopierenNaarProject = 32,
            VerplaatsenNaarBuro = 64,
            Wijzigen = 128,
            Verwijderen = 256,
            AllesDeselecteren = 512,
            AllesSelecteren = 1024
        }

        private delegate void VergrendelingGeschondenDelegate(NivoType Niveau, string VergrendelingPad, string Schending);

        /// <summary>
        /// Base name for new colours. NieuweVerwijzing collects existing names starting with it and
        /// passes them to MaakNieuweNaam, so a new colour does not reuse a taken name in the target
        /// level.
        /// </summary>
        private const string cStandaardNaam = "Nieuwe kleur";
        /// <summary>
        /// Gamma given to every colour created by NieuweVerwijzing. Name and gamma together must be
        /// unique, as the NotUnique handling shows.
        /// </summary>
        private const string cStandaardGamma = "Nieuw gamma";

        #region Statics

        /// <summary>
        /// Static defaults. Each new dialog copies them into its own lists in the field
        /// initialisers, so later changes here do not reach a dialog that already exists.
        /// </summary>
        private static List<NivoType> mDefaultNiveausBeschikbaar = new List<NivoType>();
        private static List<NivoType> mDefaultNiveausWijzigbaar = new List<NivoType>();
        /// <summary>
        /// The filters are static. They are shared by every dialog instance and outlive a closed
        /// dialog when mFiltersBehouden is true.
        /// </summary>
        private static string mNaamFilter = string.Empty;
        private static string mAliasFilter = string.Empty;
        private static string mGammaFilter = string.Empty;
        /// <summary>
        /// Set by the checkbox and forced on by ZetFilters. OnClosed clears the filters only while
        /// this is false, and OnLoad restores the filter boxes only while it is true.
        /// </summary>
        private static bool mFiltersBehouden = false;

        #endregion

        #region Afgeleide eigenschappen

        /// <summary>
        /// The setter replaces the list reference, so only dialogs constructed later see the new
        /// list. Assigning null makes the next construction fail, because the field initialiser
        /// passes it to the List copy constructor.
        /// </summary>
        public static List<NivoType> DefaultNiveausBeschikbaar
        {
            get { return mDefaultNiveausBeschikbaar; }
            set { mDefaultNiveausBeschikbaar = value; }
        }

        public static List<NivoType> DefaultNiveausWijzigbaar
        {
            get { return mDefaultNiveausWijzigbaar; }
            set { mDefaultNiveausWijzigbaar = value; }
        }

        #endregion

        #region Velden

        /// <summary>
        /// A copy of the static default, taken at construction. It can be replaced through
        /// NiveausBeschikbaar before the dialog is shown, and OnLoad reads it once.
        /// </summary>
        private List<NivoType> mNiveausBeschikbaar = new List<NivoType>(mDefaultNiveausBeschikbaar);

        private List<NivoType> mNiveausWijzigbaar = new List<NivoType>(mDefaultNiveausWijzigbaar);
        /// <summary>
        /// Validated snapshot built in OnLoad by ControleerNiveaus. All availability checks and all
        /// list refills use this list, not the public property, so changing the property after load
        /// has no effect.
        /// </summary>
        private List<NivoType> mNiveausBeschikbaarBijLaden;
        /// <summary>
        /// Validated in OnLoad and then reduced to levels that are also in
        /// mNiveausBeschikbaarBijLaden. The editable levels are therefore always a subset of the
        /// available ones.
        /// </summary>
        private List<NivoType> mNiveausWijzigbaarBijLaden;
        /// <summary>
        /// Holds the initial selection, which OnLoad applies to the list. After OK it holds the
        /// list's final selection for the caller.
        /// </summary>
        private List<DhKleurverwijzing> mSelectie = new List<DhKleurverwijzing>();
        /// <summary>
        /// Set while code writes filter text boxes, so that tbFilter_TextChanged does not refill
        /// the list once for each box.
        /// </summary>
        private bool mNegeerFilterwijziging;
        /// <summary>
        /// The four masks are computed once per load by MaakSelectieTaakVlaggen and combined in
        /// UpdateTaken. The first applies when nothing is selected, and the others apply to items
        /// of each level.
        /// </summary>
        private TaakVlaggen mTaakVlaggenGeenSelectie;
        private TaakVlaggen mTaakVlaggenDigiHuisSelectie;
        private TaakVlaggen mTaakVlaggenBuroSelectie;
        private TaakVlaggen mTaakVlaggenProjectSelectie;
        private bool mIsRGBAVerplicht = true;
        private bool mHoudRGBAOpaak = true;
        /// <summary>
        /// Last mask rendered as links and menu items. OnLoad resets it to Geen, and UpdateTaken
        /// rebuilds the controls only when a new mask differs from it.
        /// </summary>
        private TaakVlaggen mTaakVlaggenVorigeSelectie;
        /// <summary>
        /// Maps each TaakVlaggen value except Geen to its display title. It is filled in the
        /// constructor and read when link and menu texts are built.
        /// </summary>
        private Hashtable mTakentabel;
        private Button btnOK;
        private Button btnAnnuleren;
        private FlowLayoutPanel flpTaken;
        private FlowLayoutPanel flpTakenOnder;
        private KleurenLijst uctrlLijst;
        private ContextMenuStrip cmTaken;
        private TextBox tbNaamFilter;
        private TextBox tbGammaFilter;
        private TextBox tbAliasFilter;
        private CheckBox cbFilterOnthouden;
        private LinkLabel llFilterOpheffen;
        private IContainer components;

        #endregion

        #region Afgeleide eigenschappen

        /// <summary>
        /// Must be set before the dialog loads. OnLoad copies and validates it once, and later
        /// assignments are not used.
        /// </summary>
        public List<NivoType> NiveausBeschikbaar
        {
            get { return mNiveausBeschikbaar; }

            set{ mNiveausBeschikbaar = value;}
        }

        public List<NivoType> NiveausWijzigbaar
        {
            get{ return mNiveausWijzigbaar; }

            set{ mNiveausWijzigbaar = value;}
        }

        /// <summary>
        /// A null assignment is stored as an empty list, so OnLoad and callers can always read a
        /// list. btnOK_Click replaces it with the list control's selection.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DhKleurverwijzing> Selectie
        {
            get{return mSelectie;}

            set
            {
                if(value != null)
                    mSelectie = value;
                else
                    mSelectie = new List<DhKleurverwijzing>();
            }
        }

        /// <summary>
        /// Passes straight through to the list control, so it can only be used after
        /// InitializeComponent has created uctrlLijst.
        /// </summary>
        [Category("Extra"), DefaultValue(true)]
        public bool Multiselectie
        {
            get{return uctrlLijst.Multiselectie;}

            set{uctrlLijst.Multiselectie = value;}
        }

        /// <summary>
        /// An instance property backed by a static field. Setting it on one dialog changes the
        /// filter for every dialog, and the text box is not updated.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NaamFilter
        {
            get { return mNaamFilter; }

            set { mNaamFilter = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AliasFilter
        {
            get { return mAliasFilter; }

            set { mAliasFilter = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GammaFilter
        {
            get { return mGammaFilter; }

            set { mGammaFilter = value; }
        }

        /// <summary>
        /// Copied onto each KleurWijzigenDialoog opened by NieuweVerwijzing and WijzigVerwijzingen.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRGBAVerplicht
        {
            get { return mIsRGBAVerplicht; }
            set { mIsRGBAVerplicht = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HoudRGBAOpaak
        {
            get { return mHoudRGBAOpaak; }
            set { mHoudRGBAOpaak = value; }
        }

        #endregion

        #region Confituratie events

        /// <summary>
        /// Builds mTakentabel by pairing each enum value with the title at the same index. Index 0,
        /// "Niets", belongs to Geen and is skipped. For example, i = 8 gives Wijzigen (128) and
        /// "Kleur wijzigen", because the sorted values are 0, 1, 2, 4 … 1024.
        /// </summary>
        internal KleurbeheerDialoog()
        {
            InitializeComponent();

            string[] lTakentitels = new string[]
            {
                "Niets",
                "Nieuwe DigiHuis kleur",
                "Nieuwe Buro kleur",
                "Nieuwe Project kleur",
                "Kleur kopiëren naar DigiHuis",
                "Kleur kopiëren naar Buro",
                "Kleur kopiëren naar Project",
                "Kleur verplaatsen naar Buro",
                "Kleur wijzigen",
                "Kleur verwijderen",
                "Alles deselecteren",
                "Alles selecteren"
            };

            mTakentabel = new Hashtable();

            Array lVlaggenWaarden = Enum.GetValues(typeof(TaakVlaggen));

            for(int i = 1;i < lVlaggenWaarden.Length;i++)
            {
                TaakVlaggen lVlaggen = (TaakVlaggen)lVlaggenWaarden.GetValue(i);

                mTakentabel.Add(lVlaggen, lTakentitels[i]);
            }
        }

		/// <summary>
		/// Disposes the designer container, then lets the Form base class release the controls and
		/// the window.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Designer-generated layout. The three filter boxes share tbFilter_TextChanged, and the
        /// list control's SelectieVeranderd and DubbelKlik events are wired to this dialog. cmTaken
        /// is the list's context menu. btnOK carries DialogResult.OK, so the dialog closes after
        /// btnOK_Click has stored the selection. AcceptButton and CancelButton map Enter and
        /// Escape.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KleurbeheerDialoog));
            System.Windows.Forms.GroupBox gbTaken;
            this.flpTakenOnder = new System.Windows.Forms.FlowLayoutPanel();
            this.flpTaken = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.GroupBox gbFilteren;
            this.llFilterOpheffen = new System.Windows.Forms.LinkLabel();
            this.cbFilterOnthouden = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label1;
            this.tbGammaFilter = new System.Windows.Forms.TextBox();
            this.tbAliasFilter = new System.Windows.Forms.TextBox();
            this.tbNaamFilter = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnnuleren = new System.Windows.Forms.Button();
            this.cmTaken = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uctrlLijst = new DhKleurenUI.Controls.KleurenLijst();
            gbTaken = new System.Windows.Forms.GroupBox();
            gbFilteren = new System.Windows.Forms.GroupBox();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            gbTaken.SuspendLayout();
            gbFilteren.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbTaken
            // 
            gbTaken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbTaken.Controls.Add(this.flpTakenOnder);
            gbTaken.Controls.Add(this.flpTaken);
            gbTaken.Location = new System.Drawing.Point(731, 7);
            gbTaken.Name = "gbTaken";
            gbTaken.Size = new System.Drawing.Size(175, 290);
            gbTaken.TabIndex = 1;
            gbTaken.TabStop = false;
            gbTaken.Text = "Taken";
            // 
            // flpTakenOnder
            // 
            this.flpTakenOnder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpTakenOnder.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
            this.flpTakenOnder.Location = new System.Drawing.Point(6, 220);
            this.flpTakenOnder.Name = "flpTakenOnder";
            this.flpTakenOnder.Size = new System.Drawing.Size(163, 64);
            this.flpTakenOnder.TabIndex = 1;
            // 
            // flpTaken
            // 
            this.flpTaken.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpTaken.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpTaken.Location = new System.Drawing.Point(6, 16);
            this.flpTaken.Name = "flpTaken";
            this.flpTaken.Size = new System.Drawing.Size(163, 198);
            this.flpTaken.TabIndex = 0;
            // 
            // gbFilteren
            // 
            gbFilteren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            gbFilteren.Controls.Add(this.llFilterOpheffen);
            gbFilteren.Controls.Add(this.cbFilterOnthouden);
            gbFilteren.Controls.Add(label3);
            gbFilteren.Controls.Add(label2);
            gbFilteren.Controls.Add(label1);
            gbFilteren.Controls.Add(this.tbGammaFilter);
            gbFilteren.Controls.Add(this.tbAliasFilter);
            gbFilteren.Controls.Add(this.tbNaamFilter);
            gbFilteren.Location = new System.Drawing.Point(731, 303);
            gbFilteren.Name = "gbFilteren";
            gbFilteren.Size = new System.Drawing.Size(175, 151);
            gbFilteren.TabIndex = 2;
            gbFilteren.TabStop = false;
            gbFilteren.Text = "Filteren";
            // 
            // llFilterOpheffen
            // 
            this.llFilterOpheffen.ActiveLinkColor = System.Drawing.Color.CornflowerBlue;
            this.llFilterOpheffen.AutoSize = true;
            this.llFilterOpheffen.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llFilterOpheffen.Location = new System.Drawing.Point(6, 129);
            this.llFilterOpheffen.Name = "llFilterOpheffen";
            this.llFilterOpheffen.Size = new System.Drawing.Size(74, 13);
            this.llFilterOpheffen.TabIndex = 4;
            this.llFilterOpheffen.TabStop = true;
            this.llFilterOpheffen.Text = "Filter opheffen";
            this.llFilterOpheffen.Visible = false;
            this.llFilterOpheffen.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llFilterOpheffen_LinkClicked);
            // 
            // cbFilterOnthouden
            // 
            this.cbFilterOnthouden.AutoSize = true;
            this.cbFilterOnthouden.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbFilterOnthouden.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbFilterOnthouden.Location = new System.Drawing.Point(4, 100);
            this.cbFilterOnthouden.Name = "cbFilterOnthouden";
            this.cbFilterOnthouden.Size = new System.Drawing.Size(102, 17);
            this.cbFilterOnthouden.TabIndex = 3;
            this.cbFilterOnthouden.Text = "Filter onthouden:";
            this.cbFilterOnthouden.UseVisualStyleBackColor = true;
            this.cbFilterOnthouden.CheckedChanged += new System.EventHandler(this.cbFilterOnthouden_CheckedChanged);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 74);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(46, 13);
            label3.TabIndex = 0;
            label3.Text = "Gamma:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 48);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(32, 13);
            label2.TabIndex = 0;
            label2.Text = "Alias:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(38, 13);
            label1.TabIndex = 0;
            label1.Text = "Naam:";
            // 
            // tbGammaFilter
            // 
            this.tbGammaFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbGammaFilter.Location = new System.Drawing.Point(57, 71);
            this.tbGammaFilter.Name = "tbGammaFilter";
            this.tbGammaFilter.Size = new System.Drawing.Size(110, 20);
            this.tbGammaFilter.TabIndex = 2;
            this.tbGammaFilter.TextChanged += new System.EventHandler(this.tbFilter_TextChanged);
            // 
            // tbAliasFilter
            // 
            this.tbAliasFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbAliasFilter.Location = new System.Drawing.Point(57, 45);
            this.tbAliasFilter.Name = "tbAliasFilter";
            this.tbAliasFilter.Size = new System.Drawing.Size(110, 20);
            this.tbAliasFilter.TabIndex = 1;
            this.tbAliasFilter.TextChanged += new System.EventHandler(this.tbFilter_TextChanged);
            // 
            // tbNaamFilter
            // 
            this.tbNaamFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbNaamFilter.Location = new System.Drawing.Point(57, 19);
            this.tbNaamFilter.Name = "tbNaamFilter";
            this.tbNaamFilter.Size = new System.Drawing.Size(110, 20);
            this.tbNaamFilter.TabIndex = 0;
            this.tbNaamFilter.TextChanged += new System.EventHandler(this.tbFilter_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(831, 461);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "Selecteren";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAnnuleren
            // 
            this.btnAnnuleren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAnnuleren.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnuleren.Location = new System.Drawing.Point(831, 490);
            this.btnAnnuleren.Name = "btnAnnuleren";
            this.btnAnnuleren.Size = new System.Drawing.Size(75, 23);
            this.btnAnnuleren.TabIndex = 4;
            this.btnAnnuleren.Text = "Sluiten";
            this.btnAnnuleren.UseVisualStyleBackColor = true;
            // 
            // cmTaken
            // 
            this.cmTaken.Name = "cmLijst";
            this.cmTaken.Size = new System.Drawing.Size(61, 4);
            // 
            // uctrlLijst
            // 
            this.uctrlLijst.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uctrlLijst.ContextMenuStrip = this.cmTaken;
            this.uctrlLijst.Location = new System.Drawing.Point(12, 12);
            this.uctrlLijst.Name = "uctrlLijst";
            this.uctrlLijst.Size = new System.Drawing.Size(711, 503);
            this.uctrlLijst.TabIndex = 0;
            this.uctrlLijst.SelectieVeranderd += new DhKleurenUI.Controls.KleurenLijst.SelectieVeranderdDelegate(this.uctrlLijst_SelectieVeranderd);
            this.uctrlLijst.DubbelKlik += new DhKleurenUI.Controls.KleurenLijst.DubbelKlikDelegate(this.uctrlLijst_DubbelKlik);
            // 
            // KleurbeheerDialoog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnAnnuleren;
            this.ClientSize = new System.Drawing.Size(918, 527);
            this.Controls.Add(gbFilteren);
            this.Controls.Add(this.uctrlLijst);
            this.Controls.Add(gbTaken);
            this.Controls.Add(this.btnAnnuleren);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KleurbeheerDialoog";
            this.ShowInTaskbar = false;
            this.Text = " Kleurenbeheer";
            gbTaken.ResumeLayout(false);
            gbFilteren.ResumeLayout(false);
            gbFilteren.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Private methodes

        /// <summary>
        /// The count argument is ignored. UpdateTaken reads both the value count and the selection
        /// count directly from the control.
        /// </summary>
        private void uctrlLijst_SelectieVeranderd(object sender, int AantalGeselecteerdeVerwijzingen)
        {
            UpdateTaken();
        }

        /// <summary>
        /// A negative or too large index is ignored. The item is edited alone, and only when its
        /// level is both available and editable, which matches the checks WijzigVerwijzingen makes
        /// itself.
        /// </summary>
        private void uctrlLijst_DubbelKlik(object sender, int VerwijzingIndex)
        {
            if(VerwijzingIndex < 0 || VerwijzingIndex >= uctrlLijst.AantalWaarden)
                return;
            DhKleurverwijzing lKleurverwijzing = uctrlLijst.Waarden[VerwijzingIndex];
            if(!IsNiveauBeschikbaar(lKleurverwijzing.BiebNiveau) || !IsNiveauWijzigbaar(lKleurverwijzing.BiebNiveau))
                return;
            List<DhKleurverwijzing> lSelectie = new List<DhKleurverwijzing>();
            lSelectie.Add(lKleurverwijzing);
            VoerTaakUit(TaakVlaggen.Wijzigen,lSelectie);
        }

        private void TakenLinks_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The Tag holds the TaakVlaggen value stored by UpdateTaken(TaakVlaggen), so one
            // handler serves every link. The task acts on the list's current selection.
            TaakVlaggen lTaak = (TaakVlaggen)((LinkLabel)sender).Tag;
            VoerTaakUit(lTaak, uctrlLijst.Selectie);
        }

        private void TakenContextMenu_Click(object sender, EventArgs e)
        {
            // The menu items use the same Tag scheme as the links, so the menu and the panel run
            // identical tasks.
            TaakVlaggen lTaak = (TaakVlaggen)((ToolStripMenuItem)sender).Tag;
            VoerTaakUit(lTaak, uctrlLijst.Selectie);
        }

        /// <summary>
        /// A shared handler for all three filter boxes. The sender decides which static filter
        /// receives the cleaned text, and any other sender throws.
        /// </summary>
        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            if(mNegeerFilterwijziging) return;
            //
            string lFilter = ((TextBox)sender).Text;
            //
            lFilter = SchoonFilterOp(lFilter);
            //
            if(sender == tbNaamFilter)
                mNaamFilter = lFilter;
            else
                if(sender == tbAliasFilter)
                    mAliasFilter = lFilter;
                else
                    if(sender == tbGammaFilter)
                        mGammaFilter = lFilter;
                    else
                        throw new Exception(DhKleurenUI.Properties.Resources.excIllegalUse);
            //
            llFilterOpheffen.Visible = IsGefilterd();
            // Needs the snapshot built in OnLoad, because VulLijst throws on null. OnLoad writes
            // the boxes with mNegeerFilterwijziging set, so this handler returns early during
            // load.
            VulLijst(mNiveausBeschikbaarBijLaden);
        }

        private void cbFilterOnthouden_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the static flag, so unchecking the box also makes OnClosed clear the shared
            // filters.
            mFiltersBehouden = cbFilterOnthouden.Checked;
        }

        private void llFilterOpheffen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The guard stops each Clear from refilling the list, so the three filters reset first
            // and VulLijst then runs only once.
            mNegeerFilterwijziging = true;
            tbNaamFilter.Clear();
            tbAliasFilter.Clear();
            tbGammaFilter.Clear();
            mNegeerFilterwijziging = false;
            mNaamFilter = string.Empty;
            mAliasFilter = string.Empty;
            mGammaFilter = string.Empty;
            llFilterOpheffen.Visible = false;
            VulLijst(mNiveausBeschikbaarBijLaden);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Runs before the form closes with DialogResult.OK, so the caller reads the selection
            // as it stood at that moment.
            mSelectie = uctrlLijst.Selectie;
        }

        #endregion

        #region Statische methoden

        /// <summary>
        /// Stores the filters and switches keeping on, so the next dialog's OnLoad fills the boxes
        /// with them. Null or empty becomes string.Empty. SchoonFilterOp is not applied, so a
        /// filter of only '*' stays as given.
        /// </summary>
        public static void ZetFilters(string NaamFilter, string AliasFilter, string GammaFilter)
        {
            mFiltersBehouden = true;
            mNaamFilter = string.IsNullOrEmpty(NaamFilter) ? string.Empty : NaamFilter;
            mAliasFilter = string.IsNullOrEmpty(AliasFilter) ? string.Empty : AliasFilter;
            mGammaFilter = string.IsNullOrEmpty(GammaFilter) ? string.Empty : GammaFilter;
        }

        /// <summary>
        /// Returns the shared filters as last stored by the text boxes, by ZetFilters, or by
        /// clearing.
        /// </summary>
        public static void GeefFilters(out string NaamFilter, out string AliasFilter, out string GammaFilter)
        {
            NaamFilter = mNaamFilter;
            AliasFilter = mAliasFilter;
            GammaFilter = mGammaFilter;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The order matters. Cached levels are refreshed, the levels validated, editable levels
        /// cut to available ones, and the list's rights set. Then the masks are computed before the
        /// list is filled, so selection-driven calls to UpdateTaken read valid masks. Finally the
        /// stored selection is restored and scrolled into view, and kept filters are copied into
        /// the boxes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Refreshes every requested level, including Geen or duplicates, which
            // ControleerNiveaus removes only afterwards.
            foreach(NivoType lNiveauType in NiveausBeschikbaar)
            {
                DhKleurenManager.Refresh(lNiveauType);
            }

            mNiveausBeschikbaarBijLaden = ControleerNiveaus(NiveausBeschikbaar);
            mNiveausWijzigbaarBijLaden  = ControleerNiveaus(NiveausWijzigbaar);

            // Iedere wijzigbaar niveau moet beschikbaar zijn
            mNiveausWijzigbaarBijLaden.RemoveAll(delegate(NivoType Niveau) { return !mNiveausBeschikbaarBijLaden.Contains(Niveau); });

            // Available levels outside the editable list are locked in the list control with a
            // message. The others are explicitly unlocked.
            mNiveausBeschikbaarBijLaden.ForEach(delegate(NivoType Niveau)
                                                  {
                                                      if (!mNiveausWijzigbaarBijLaden.Contains(Niveau))
                                                      {
                                                          uctrlLijst.ZetRechten(Niveau, true, @"Vergrendeld door de applicatie");
                                                          return;
                                                      }
                                                      uctrlLijst.ZetRechten(Niveau, false, null);
                                                  });
            MaakSelectieTaakVlaggen();
            mTaakVlaggenVorigeSelectie = TaakVlaggen.Geen;
            // Already uses the static filters, which may come from an earlier dialog when keeping
            // was on, before the boxes show them.
            VulLijst(mNiveausBeschikbaarBijLaden);
            uctrlLijst.Selectie = mSelectie;
            uctrlLijst.SelectieInBeeld(true);
            // The boxes are written under the guard because the list is already filtered by these
            // values, and a refill per box would be wasted.
            if(mFiltersBehouden)
            {
                mNegeerFilterwijziging = true;
                tbNaamFilter.Text = mNaamFilter;
                tbAliasFilter.Text = mAliasFilter;
                tbGammaFilter.Text = mGammaFilter;
                mNegeerFilterwijziging = false;
                cbFilterOnthouden.Checked = true;
                llFilterOpheffen.Visible = IsGefilterd();
            }
        }

        /// <summary>
        /// Without keeping, the shared filters are reset, so the next dialog opens unfiltered.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if(!mFiltersBehouden)
            {
                mNaamFilter = string.Empty;
                mAliasFilter = string.Empty;
                mGammaFilter = string.Empty;
            }
        }

        #endregion

        #region INherited

        /// <summary>
        /// Reads the snapshot built in OnLoad, so it gives meaningful answers only after load.
        /// </summary>
        private bool IsNiveauBeschikbaar(NivoType Niveau)
        {
            return mNiveausBeschikbaarBijLaden.Contains(Niveau);
        }

        /// <summary>
        /// Because OnLoad removed editable levels that are not available, a true result here
        /// implies availability as well.
        /// </summary>
        private bool IsNiveauWijzigbaar(NivoType Niveau)
        {
            return mNiveausWijzigbaarBijLaden.Contains(Niveau);
        }

        #endregion

        #region Aanroepbaarheid

        // Geblokkeerd
        public new void Show()
        {
            // Both Show overloads throw, leaving modal ShowDialog as the way to open the dialog.
            // The hiding with new only applies when Show is called through a KleurbeheerDialoog
            // reference, not through a Form reference.
            throw new Exception(DhKleurenUI.Properties.Resources.excIllegalUse);
        }

        // Geblokkeerd
        public new void Show(IWin32Window Owner)
        {
            throw new Exception(DhKleurenUI.Properties.Resources.excIllegalUse);
        }

        #endregion

        #region Dialoogmethoden

        /// <summary>
        /// Rebuilds the list from DhKleurenManager.Find using the given levels and the three static
        /// filters. Application.DoEvents first handles pending window messages. The selection is
        /// read before the values are replaced and written back afterwards, so a refill does not
        /// discard the user's selection outright.
        /// </summary>
        private void VulLijst(List<NivoType> NiveausBeschikbaar)
        {
            if(NiveausBeschikbaar == null)
                throw new Exception(DhKleurenUI.Properties.Resources.excArgumentNull);
            Application.DoEvents();
            List<DhKleurverwijzing> lOudeSelectie = uctrlLijst.Selectie;
            List<DhKleurverwijzing> lKleurverwijzingen = DhKleurenManager.Find(NiveausBeschikbaar, mNaamFilter, mAliasFilter, mGammaFilter);
            uctrlLijst.Waarden = lKleurverwijzingen;
            uctrlLijst.Refresh();
            uctrlLijst.Selectie = lOudeSelectie;
        }

        /// <summary>
        /// Example: available {Buro, Project}, editable {Project}. The no-selection mask is
        /// NieuwInProject, and the base mask is NieuwInProject|KopierenNaarProject. DigiHuis items
        /// get Geen and Buro items get the base mask. Project items get the base mask plus
        /// Wijzigen|Verwijderen, but not VerplaatsenNaarBuro, because Buro is not editable.
        /// </summary>
        private void MaakSelectieTaakVlaggen()
        {
            bool lDigiHuisBeschikbaar = IsNiveauBeschikbaar(NivoType.DigiHuis);
            bool lBuroBeschikbaar     = IsNiveauBeschikbaar(NivoType.Buro);
            bool lProjectBeschikbaar  = IsNiveauBeschikbaar(NivoType.Project);
            bool lDigiHuisWijzigbaar  = IsNiveauWijzigbaar(NivoType.DigiHuis);
            bool lBuroWijzigbaar      = IsNiveauWijzigbaar(NivoType.Buro);
            bool lProjectWijzigbaar   = IsNiveauWijzigbaar(NivoType.Project);

            TaakVlaggen lTaakVlag     = TaakVlaggen.Geen;

            if (lDigiHuisWijzigbaar)
                lTaakVlag |= TaakVlaggen.NieuwInDigiHuis;
            if (lBuroWijzigbaar)
                lTaakVlag |= TaakVlaggen.NieuwInBuro;
            if (lProjectWijzigbaar)
                lTaakVlag |= TaakVlaggen.NieuwInProject;

            // With nothing selected, only creating in an editable level makes sense, so copy, edit
            // and delete are left out.
            mTaakVlaggenGeenSelectie = lTaakVlag;


            // Creating in and copying to every editable level is shared by all three level masks.
            // Copying is therefore offered regardless of which level the source item belongs to.
            TaakVlaggen lTaakVlagBasis = TaakVlaggen.Geen;

            if (lDigiHuisWijzigbaar)
                lTaakVlagBasis |= TaakVlaggen.NieuwInDigiHuis |
                                  TaakVlaggen.KopierenNaarDigiHuis;
            if (lBuroWijzigbaar)
                lTaakVlagBasis |= TaakVlaggen.NieuwInBuro |
                                  TaakVlaggen.KopierenNaarBuro;
            if (lProjectWijzigbaar)
                lTaakVlagBasis |= TaakVlaggen.NieuwInProject |
                                  TaakVlaggen.KopierenNaarProject;

            lTaakVlag = TaakVlaggen.Geen;

            // A level that is not available keeps the mask Geen. Selecting one of its items then
            // removes every selection task in UpdateTaken.
            if(lDigiHuisBeschikbaar)
            {
                lTaakVlag = lTaakVlagBasis;
                if (lDigiHuisWijzigbaar)
                    lTaakVlag |= TaakVlaggen.Wijzigen |
                                 TaakVlaggen.Verwijderen;
            }

            mTaakVlaggenDigiHuisSelectie = lTaakVlag;


            lTaakVlag            = TaakVlaggen.Geen;

            if(lBuroBeschikbaar)
            {
                lTaakVlag = lTaakVlagBasis;
                if (lBuroWijzigbaar)
                    lTaakVlag |= TaakVlaggen.Wijzigen |
                                 TaakVlaggen.Verwijderen;
            }

            mTaakVlaggenBuroSelectie = lTaakVlag;


            lTaakVlag                = TaakVlaggen.Geen;

            if(lProjectBeschikbaar)
            {
                lTaakVlag = lTaakVlagBasis;
                if (lProjectWijzigbaar)
                    lTaakVlag |= TaakVlaggen.Wijzigen |
                                 TaakVlaggen.Verwijderen;
                // Moving is only offered from Project to Buro, and only when both levels are
                // editable, matching VerplaatsVerwijzingen, which removes from the source and adds
                // to the target.
                if (lProjectWijzigbaar && lBuroWijzigbaar)
                    lTaakVlag |= TaakVlaggen.VerplaatsenNaarBuro;
            }

            mTaakVlaggenProjectSelectie = lTaakVlag;
        }

        /// <summary>
        /// Combines the masks for the current selection. It starts from every bit and ANDs the mask
        /// of each selected item's level, so only tasks allowed for all selected items remain.
        /// Example: with the masks from MaakSelectieTaakVlaggen, one Buro item plus one Project
        /// item leaves the base mask, so Wijzigen and Verwijderen disappear.
        /// </summary>
        private void UpdateTaken()
        {
            int lAantalWaarden  = uctrlLijst.AantalWaarden;
            int lAantalSelectie = uctrlLijst.AantalSelectie;
            TaakVlaggen lVlaggen = TaakVlaggen.Geen;

            // "Select all" appears only while something is still unselected. With an empty list, 0
            // < 0 is false, so it is absent.
            if(lAantalSelectie < lAantalWaarden)
                lVlaggen = lVlaggen | TaakVlaggen.AllesSelecteren;

            if(lAantalSelectie == 0)
                lVlaggen = lVlaggen | mTaakVlaggenGeenSelectie;
            else
            {
                lVlaggen = lVlaggen | TaakVlaggen.AllesDeselecteren;

                TaakVlaggen lSelectieVlaggen = TaakVlaggen.Geen;
                Array lVlaggenWaarden = Enum.GetValues(typeof(TaakVlaggen));

                for (int i = 0; i < lVlaggenWaarden.Length; i++)
                {
                    lSelectieVlaggen = lSelectieVlaggen | (TaakVlaggen)lVlaggenWaarden.GetValue(i);
                }

                List<DhKleurverwijzing> lSelectie = uctrlLijst.Selectie;

                for(int i = 0;i < lSelectie.Count;i++)
                {
                    NivoType lNiveau = lSelectie[i].BiebNiveau;

                    switch(lNiveau)
                    {
                        // An item with level Geen clears every selection task, whatever else is
                        // selected.
                        case NivoType.Geen:
                            lSelectieVlaggen = TaakVlaggen.Geen;
                            break;
                        case NivoType.DigiHuis:
                            lSelectieVlaggen = lSelectieVlaggen & mTaakVlaggenDigiHuisSelectie;
                            break;
                        case NivoType.Buro:
                            lSelectieVlaggen = lSelectieVlaggen & mTaakVlaggenBuroSelectie;
                            break;
                        case NivoType.Project:
                            lSelectieVlaggen = lSelectieVlaggen & mTaakVlaggenProjectSelectie;
                            break;
                    }
                }

                lVlaggen = lVlaggen | lSelectieVlaggen;
            }

            // Controls are rebuilt only when the mask changes, so ordinary selection changes do
            // not recreate every link and menu item.
            if(mTaakVlaggenVorigeSelectie != lVlaggen)
            {
                UpdateTaken(lVlaggen);
                mTaakVlaggenVorigeSelectie = lVlaggen;
            }

            // Runs on every call because the counts change without the mask changing. For example,
            // the link text reads "Alles selecteren (12)" with twelve listed values.
            foreach(LinkLabel lLabel in flpTakenOnder.Controls)
            {
                TaakVlaggen lVlag = (TaakVlaggen)lLabel.Tag;
                if(lVlag == TaakVlaggen.AllesDeselecteren)
                    lLabel.Text = string.Format("{0} ({1})", mTakentabel[TaakVlaggen.AllesDeselecteren], lAantalSelectie.ToString());
                else
                    if(lVlag == TaakVlaggen.AllesSelecteren)
                        lLabel.Text = string.Format("{0} ({1})", mTakentabel[TaakVlaggen.AllesSelecteren], lAantalWaarden.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the links and menu items in enum order. A task is included when its bit is set
        /// in Vlaggen. The lower panel flows bottom-up, and each label is inserted at child index
        /// 0, so AllesSelecteren ends at the bottom and AllesDeselecteren sits above it.
        /// </summary>
        private void UpdateTaken(TaakVlaggen Vlaggen)
        {
            flpTaken.Controls.Clear();
            flpTakenOnder.Controls.Clear();

            cmTaken.Items.Clear();

            bool lStreepje = false;

            Array lVlaggenWaarden = Enum.GetValues(typeof(TaakVlaggen));

            for(int i = 1;i < lVlaggenWaarden.Length;i++)
            {
                TaakVlaggen lVlaggen = (TaakVlaggen)lVlaggenWaarden.GetValue(i);

                if((Vlaggen & lVlaggen) == lVlaggen)
                {
                    string lTaaknaam = mTakentabel[lVlaggen] as string;

                    LinkLabel lLabel = new LinkLabel();
                    lLabel.Text = lTaaknaam;
                    lLabel.LinkBehavior = LinkBehavior.HoverUnderline;
                    lLabel.ActiveLinkColor = Color.CornflowerBlue;
                    lLabel.Size = new Size(flpTaken.Width, 16);
                    lLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(TakenLinks_LinkClicked);
                    lLabel.Tag = lVlaggen;

                    // Only AllesDeselecteren and AllesSelecteren reach the lower panel, because
                    // they are the two highest values.
                    if ((int) lVlaggen < (int) TaakVlaggen.AllesDeselecteren)
                        flpTaken.Controls.Add(lLabel);
                    else
                    {
                        flpTakenOnder.Controls.Add(lLabel);
                        flpTakenOnder.Controls.SetChildIndex(lLabel, 0);
                    }

                    // A single separator goes into the menu before the first select-all task,
                    // dividing the colour tasks from the selection tasks.
                    if ((int) lVlaggen >= (int) TaakVlaggen.AllesDeselecteren && !lStreepje)
                    {
                        cmTaken.Items.Add(new ToolStripSeparator());
                        lStreepje = true;
                    }

                    ToolStripMenuItem lItem = new ToolStripMenuItem(lTaaknaam, null, TakenContextMenu_Click);
                    lItem.Tag = lVlaggen;
                    cmTaken.Items.Add(lItem);
                }
            }
        }

        /// <summary>
        /// Dispatches one task. The success lists returned by the mutation methods are discarded.
        /// Geen or an unknown value does nothing except scroll the selection into view and return
        /// focus to the list.
        /// </summary>
        private void VoerTaakUit(TaakVlaggen Vlag, List<DhKleurverwijzing> Verwijzingen)
        {
            switch(Vlag)
            {
                case TaakVlaggen.NieuwInDigiHuis:
                    NieuweVerwijzing(NivoType.DigiHuis);
                    break;

                case TaakVlaggen.NieuwInBuro:
                    NieuweVerwijzing(NivoType.Buro);
                    break;

                case TaakVlaggen.NieuwInProject:
                    NieuweVerwijzing(NivoType.Project);
                    break;

                case TaakVlaggen.KopierenNaarDigiHuis:
                    KopieerVerwijzingen(Verwijzingen, NivoType.DigiHuis);
                    break;

                case TaakVlaggen.KopierenNaarBuro:
                    KopieerVerwijzingen(Verwijzingen, NivoType.Buro);
                    break;

                case TaakVlaggen.KopierenNaarProject:
                    KopieerVerwijzingen(Verwijzingen, NivoType.Project);
                    break;

                case TaakVlaggen.VerplaatsenNaarBuro:
                    VerplaatsVerwijzingen(Verwijzingen, NivoType.Buro);
                    break;

                case TaakVlaggen.Wijzigen:
                    WijzigVerwijzingen(Verwijzingen);
                    break;

                case TaakVlaggen.Verwijderen:
                    VerwijderVerwijzingen(Verwijzingen);
                    break;

                case TaakVlaggen.AllesDeselecteren:
                    uctrlLijst.DeselecteerAlles();
                    break;

                case TaakVlaggen.AllesSelecteren:
                    uctrlLijst.SelecteerAlles();
                    break;
            }
            uctrlLijst.SelectieInBeeld(true);
            uctrlLijst.Focus();
        }

        /// <summary>
        /// Creates one colour in the target level. The ID is generated once before the loop, so
        /// retries reuse it and the final selection finds the new item. Returns false when the
        /// level is blocked, the edit dialog is cancelled, or the user stops after a failure.
        /// </summary>
        private bool NieuweVerwijzing(NivoType DoelNiveau)
        {
            if (!IsNiveauBeschikbaar(DoelNiveau))
                return false;
            if (!IsNiveauWijzigbaar(DoelNiveau))
                return false;

            // Haal de namen van alle kleuren in het doelniveau op
            List<string> lAlleKleurnamenInBiblioteek = DhKleurenManager.Compile(DoelNiveau, DhKleurenManager.BenamingVeld.Naam);
            // Haal de namen van alle kleuren op die beginnen met de standaardnaam
            lAlleKleurnamenInBiblioteek = lAlleKleurnamenInBiblioteek.FindAll(delegate(string Naam) { return Naam.StartsWith(cStandaardNaam); });
            // Maak de nieuwe naam
            string NieuweNaam = DhKleurenManager.MaakNieuweNaam(cStandaardNaam, lAlleKleurnamenInBiblioteek, @"{0} ({1})");

            // Er mag in ons doelniveau géén kleur zijn met deze naam
            System.Diagnostics.Debug.Assert(!DhKleurenManager.Exists(DoelNiveau, NieuweNaam, cStandaardGamma));

            Guid lNieuweID = Guid.NewGuid();

            DhKleur lKleur = new DhKleur(NieuweNaam, cStandaardGamma, null);

            string MeldingTitel = cStandaardNaam;

            bool lNetDoen = true;

            // lNetDoen decides whether the edit dialog is shown again. It is true at the start and
            // after a name clash, so the user can change the data. It is false after an access
            // retry, so the same colour is submitted again.
            while(true)
            {
                if(lNetDoen)
                {
                    using (KleurWijzigenDialoog lDialoogvenster = new KleurWijzigenDialoog(DoelNiveau, lKleur))
                    {
                        lDialoogvenster.Text = MeldingTitel;
                        lDialoogvenster.IsRGBAVerplicht = IsRGBAVerplicht;
                        lDialoogvenster.HoudRGBAOpaak = HoudRGBAOpaak;
                        lDialoogvenster.DesktopLocation = MousePosition;
                        DhKleurenUIManager.ClampDesktopLocation(lDialoogvenster);
                        if (lDialoogvenster.ShowDialog(this) == DialogResult.OK)
                        {
                            // The edited colour replaces lKleur. After a NotUnique result, the
                            // dialog reopens with the user's last input rather than the defaults.
                            lKleur = lDialoogvenster.GewijzigdeKleur;
                        }
                        else
                            return false;
                    }
                }

                // De variabelen lKleur moet hier 'niet zo nul zijn'.
                System.Diagnostics.Debug.Assert(lKleur != null);

                DhKleurenDb.MutatieResultaat lDbResultaat;
                if(DhKleurenManager.Add(DoelNiveau, lNieuweID, lKleur, out lDbResultaat))
                {
                    break;
                }
                else
                {
                    string MeldingTekst = string.Format(@"Het aanmaken van de kleur met de naam ""{0}"" in het gamma ""{1}"" in niveau {2} is niet gelukt",
                        lKleur.Naam,lKleur.Gamma,DoelNiveau);
                    if(DhKleurenDb.MutatieResultaat.GeenToegang == lDbResultaat)
                    {
                        MeldingTekst += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine + Environment.NewLine + "Wilt u nog een poging doen?";
                        if(DialogResult.Yes == MessageBox.Show(this, MeldingTekst, MeldingTitel, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                        {
                            lNetDoen = false;
                            continue;
                        }
                        return false;
                    }
                    if(DhKleurenDb.MutatieResultaat.NotUnique == lDbResultaat)
                    {
                        MeldingTekst += " omdat de naam, in combinatie met het gamma, al in gebruik is." + Environment.NewLine + Environment.NewLine + "Wilt u de gegevens aanpassen?";
                        if(DialogResult.Yes == MessageBox.Show(this, MeldingTekst, MeldingTitel, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                        {
                            lNetDoen = true;
                            continue;
                        }
                        return false;
                    }
                    // Results other than no access or a duplicate name are reported with the enum
                    // value's name, and nothing is retried.
                    MeldingTekst = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", MeldingTekst, lDbResultaat);
                    MessageBox.Show(this, MeldingTekst, MeldingTitel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // After a refill, the new item is selected through a reference that holds only its ID.
            VulLijst(mNiveausBeschikbaarBijLaden);
            List<DhKleurverwijzing> lSelectieIDs = new List<DhKleurverwijzing>();
            lSelectieIDs.Add(new DhKleurverwijzing(lNieuweID));
            uctrlLijst.Selectie = lSelectieIDs;
            return true;
        }

        /// <summary>
        /// Edits each item separately and returns one success flag per input position. Items whose
        /// level is not available or not editable are skipped and stay false. The mouse position is
        /// captured once, so every successive edit dialog opens at the same spot.
        /// </summary>
        private List<bool> WijzigVerwijzingen(List<DhKleurverwijzing> Verwijzingen)
        {
            List<bool> lResultaat = Enumerable.Repeat(false, Verwijzingen.Count).ToList();
            string MeldingTitel = "Kleur wijzigen";
            Point lDesktopLocation = MousePosition;
            for(int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing lKleurverwijzing = Verwijzingen[i];

                if(!IsNiveauBeschikbaar(lKleurverwijzing.BiebNiveau) || !IsNiveauWijzigbaar(lKleurverwijzing.BiebNiveau))
                    continue;

                DhKleur lKleur = null;

                bool lNetDoen = true;

                while(true)
                {
                    if(lNetDoen)
                    {
                        using (KleurWijzigenDialoog lDialoogvenster = new KleurWijzigenDialoog(lKleurverwijzing))
                        {
                            lDialoogvenster.Text = MeldingTitel;
                            lDialoogvenster.IsRGBAVerplicht = IsRGBAVerplicht;
                            lDialoogvenster.HoudRGBAOpaak = HoudRGBAOpaak;
                            lDialoogvenster.DesktopLocation = lDesktopLocation;
                            DhKleurenUIManager.ClampDesktopLocation(lDialoogvenster);
                            // Cancelling, or confirming an unchanged colour, ends this item
                            // without calling Modify, and it stays false.
                            if (lDialoogvenster.ShowDialog(this) == DialogResult.OK && !lDialoogvenster.GewijzigdeKleur.Equals(lKleurverwijzing.Kleur))
                            {
                                lKleur = lDialoogvenster.GewijzigdeKleur;
                            }
                            else
                                break;
                        }
                    }

                    DhKleurenDb.MutatieResultaat lDbResultaat;
                    if (DhKleurenManager.Modify(lKleurverwijzing, lKleur, out lDbResultaat))
                    {
                        lResultaat[i] = true;
                        break;
                    }

                    string MeldingTekst = string.Format(@"Het wijzigen van de kleur met de naam ""{0}"" in het gamma ""{1}"" van niveau {2} is niet gelukt",
                        lKleurverwijzing.Kleur.Naam, lKleurverwijzing.Kleur.Gamma, lKleurverwijzing.BiebNiveau);
                    if (DhKleurenDb.MutatieResultaat.GeenToegang == lDbResultaat)
                    {
                        MeldingTekst += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine +
                                        Environment.NewLine + "Wilt u nog een poging doen?";
                        if (
                            DialogResult.Yes !=
                            MessageBox.Show(this, MeldingTekst, MeldingTitel, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Exclamation))
                            break;
                        // An access retry resubmits the same edited colour without reopening the
                        // dialog.
                        lNetDoen = false;
                        continue;
                    }

                    if (DhKleurenDb.MutatieResultaat.NotExists == lDbResultaat)
                    {
                        MeldingTekst += " omdat de kleur gewist is.";
                        MessageBox.Show(this, MeldingTekst, MeldingTitel, MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        break;
                    }

                    MeldingTekst = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", MeldingTekst, lDbResultaat);
                    MessageBox.Show(this, MeldingTekst, MeldingTitel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }

            }

            // The list is refilled only when at least one Modify succeeded.
            if(lResultaat.Any(delegate(bool IsUitgevoerd) { return IsUitgevoerd; }))
            {
                VulLijst(mNiveausBeschikbaarBijLaden);
            }

            return lResultaat;
        }

        /// <summary>
        /// Asks Yes/No/Cancel per item. No skips the item, and Cancel stops all remaining items.
        /// Each confirmed item loops on Remove while the user keeps answering Yes to access
        /// failures. The list is always refilled, and the result holds one flag per input.
        /// </summary>
        private List<bool> VerwijderVerwijzingen(List<DhKleurverwijzing> Verwijzingen)
        {
            List<bool> lResultaat = Enumerable.Repeat(false, Verwijzingen.Count).ToList();
            string MeldingTitel = "Kleur verwijderen";

            for(int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing lKleurverwijzing = Verwijzingen[i];


                if(!IsNiveauBeschikbaar(lKleurverwijzing.BiebNiveau) || !IsNiveauWijzigbaar(lKleurverwijzing.BiebNiveau))
                    continue;

                string lMeldingTekst = string.Format("Weet u zeker dat u de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} wilt verwijderen?",
                    lKleurverwijzing.Kleur.Naam, lKleurverwijzing.Kleur.Gamma, lKleurverwijzing.BiebNiveau);
                DialogResult lVraag = MessageBox.Show(this, lMeldingTekst, MeldingTitel, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (lVraag == DialogResult.Yes)
                {
                    bool lBreken = false;
                    DhKleurenDb.MutatieResultaat lResultaatDb;
                    do
                    {
                        if (DhKleurenManager.Remove(lKleurverwijzing, out lResultaatDb))
                        {
                            lResultaat[i] = true;
                            break;
                        }
                        lMeldingTekst = string.Format(@"Het verwijderen van de kleur met de naam ""{0}"" in het gamma ""{1}"" van niveau {2} is niet gelukt",
                            lKleurverwijzing.Kleur.Naam, lKleurverwijzing.Kleur.Gamma, lKleurverwijzing.BiebNiveau);
                        if (DhKleurenDb.MutatieResultaat.GeenToegang == lResultaatDb)
                        {
                            lMeldingTekst += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine +
                                             Environment.NewLine + "Wilt u nog een poging doen?";
                            // Cancel is offered only when more items follow. For the last item, No
                            // and Cancel would have the same effect.
                            MessageBoxButtons lKnoppen = (i < Verwijzingen.Count - 1) ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
                            lVraag = MessageBox.Show(this, lMeldingTekst, MeldingTitel, lKnoppen, MessageBoxIcon.Exclamation);
                            // In a do-while, continue jumps to the condition. A Yes retries
                            // Remove, and No or Cancel leaves the loop for the checks below.
                            continue;
                        }
                        if (DhKleurenDb.MutatieResultaat.NotExists == lResultaatDb)
                        {
                            lMeldingTekst += " omdat de kleur al gewist is.";
                            MessageBox.Show(this, lMeldingTekst, MeldingTitel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        lMeldingTekst = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", lMeldingTekst, lResultaatDb);
                        MessageBox.Show(this, lMeldingTekst, MeldingTitel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    } while (lVraag == DialogResult.Yes);
                    // Reached after a success (lVraag still Yes), after a warning, or after a
                    // refused retry. No moves to the next item, and Cancel stops the whole loop.
                    if (lVraag == DialogResult.No)
                        continue;
                    if (lVraag == DialogResult.Cancel)
                        lBreken = true;
                    if (lBreken)
                        break;
                }
                else
                    if (lVraag == DialogResult.No)
                        continue;
                    else
                        if (lVraag == DialogResult.Cancel)
                            break;
            }

            VulLijst(mNiveausBeschikbaarBijLaden);
            return lResultaat;
        }

        /// <summary>
        /// Copies each available source item into the target level under a new name and a new ID.
        /// The target must be available and editable, but the source only needs to be available. A
        /// Cancel on an access failure stops the remaining items. The new IDs become the selection
        /// after the refill.
        /// </summary>
        private List<bool> KopieerVerwijzingen(List<DhKleurverwijzing> Verwijzingen, NivoType DoelNiveau)
        {
            List<bool> lResultaat = Enumerable.Repeat(false, Verwijzingen.Count).ToList();

            if(!IsNiveauBeschikbaar(DoelNiveau))
                return lResultaat;
            if(!IsNiveauWijzigbaar(DoelNiveau))
                return lResultaat;

            string MeldingTitel = "Kleur kopiëren";
            List<Guid> lNieuweIDs = new List<Guid>();
            for(int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing lKleurverwijzing = Verwijzingen[i];
                if (!IsNiveauBeschikbaar(lKleurverwijzing.BiebNiveau))
                    continue;


                string OrigineleNaam = lKleurverwijzing.Kleur.Naam;
                // The names are collected again for each item, so copies made earlier in this call
                // count as taken.
                List<string> lAlleKleurnamenInBiblioteek = DhKleurenManager.Compile(DoelNiveau, DhKleurenManager.BenamingVeld.Naam);
                // Contains is used rather than StartsWith, because the copy patterns put text
                // before the original name.
                lAlleKleurnamenInBiblioteek = lAlleKleurnamenInBiblioteek.FindAll(delegate(string Naam) { return Naam.Contains(OrigineleNaam); });
                string NieuweNaam = string.Format("Kopie van {0}", OrigineleNaam);
                string lBestaandValidatieResultaat;
                // "Kopie van X" is tried first. If IsNaamGeldig rejects it or it is taken,
                // MaakNieuweNaam builds a name from the pattern "Kopie ({1}) van {0}".
                if (!DhKleurenManager.IsNaamGeldig(NieuweNaam, out lBestaandValidatieResultaat) || lAlleKleurnamenInBiblioteek.Contains(NieuweNaam))
                    NieuweNaam = DhKleurenManager.MaakNieuweNaam(OrigineleNaam, lAlleKleurnamenInBiblioteek, @"Kopie ({1}) van {0}");

                Guid lNieuweID = Guid.NewGuid();

                DhKleur lKleur = lKleurverwijzing.Kleur.Copy();
                lKleur.Naam = NieuweNaam;

                bool lBreken = false;
                DhKleurenDb.MutatieResultaat lResultaatDb;
                do
                {
                    if(DhKleurenManager.Add(DoelNiveau, lNieuweID, lKleur, out lResultaatDb))
                    {
                        lResultaat[i] = true;
                        lNieuweIDs.Add(lNieuweID);
                        break;
                    }
                    string MeldingTekst = string.Format("Het kopiëren van de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} naar niveau {3} is niet gelukt",
                        lKleurverwijzing.Kleur.Naam, lKleurverwijzing.Kleur.Gamma, lKleurverwijzing.BiebNiveau, DoelNiveau);
                    if(DhKleurenDb.MutatieResultaat.GeenToegang == lResultaatDb)
                    {
                        MeldingTekst += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine + Environment.NewLine + "Wilt u nog een poging doen?";
                        MessageBoxButtons lKnoppen = (i < Verwijzingen.Count - 1) ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
                        DialogResult lVraag = MessageBox.Show(this, MeldingTekst, MeldingTitel, lKnoppen, MessageBoxIcon.Exclamation);
                        // Yes repeats the Add with the same ID and name. No gives up on this item
                        // only, and Cancel also sets lBreken to stop the outer loop.
                        if(lVraag == DialogResult.Yes)
                            continue;
                        if(lVraag == DialogResult.No)
                            break;
                        if(lVraag == DialogResult.Cancel)
                            lBreken = true;
                        break;
                    }

                    MeldingTekst = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", MeldingTekst, lResultaatDb);
                    MessageBox.Show(this, MeldingTekst, MeldingTitel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                } while(true);
                if(lBreken)
                    break;
            }

            VulLijst(mNiveausBeschikbaarBijLaden);
            List<DhKleurverwijzing> lSelectieIDs = new List<DhKleurverwijzing>();
            for(int i = 0; i < lNieuweIDs.Count; i++)
                lSelectieIDs.Add(new DhKleurverwijzing(lNieuweIDs[i]));
            uctrlLijst.Selectie = lSelectieIDs;

            return lResultaat;
        }

        /// <summary>
        /// Moves each item by adding a renamed copy with the same ID to the target level and then
        /// removing the source. Both levels must be editable. If the removal fails, the copy is
        /// removed again. If that also fails, a support message is shown and the remaining items
        /// are skipped.
        /// </summary>
        private List<bool> VerplaatsVerwijzingen(List<DhKleurverwijzing> Verwijzingen, NivoType DoelNiveau)
        {
            List<bool> lResultaat = Enumerable.Repeat(false, Verwijzingen.Count).ToList();

            if (!IsNiveauBeschikbaar(DoelNiveau))
                return lResultaat;
            if (!IsNiveauWijzigbaar(DoelNiveau))
                return lResultaat;

            string MeldingTitel = "Kleur verplaatsen";
            for(int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing lKleurverwijzing = Verwijzingen[i];
                if(!IsNiveauBeschikbaar(lKleurverwijzing.BiebNiveau))
                    continue;
                if(!IsNiveauWijzigbaar(lKleurverwijzing.BiebNiveau))
                    continue;

                string NieuweNaam = lKleurverwijzing.Kleur.Naam;

                // A name and gamma clash in the target level opens KleurVerplaatsenDialoog. Yes
                // shows a not-available message and skips the item, and No picks a free name from
                // "{0} ({1})". Cancel skips the item.
                if(DhKleurenManager.Exists(DoelNiveau, lKleurverwijzing.Kleur.Naam, lKleurverwijzing.Kleur.Gamma))
                {
                    using(KleurVerplaatsenDialoog lDialoogvenster = new KleurVerplaatsenDialoog())
                    {
                        DialogResult lVraag = lDialoogvenster.ShowDialog(this);
                        if(lVraag == DialogResult.Yes)
                        {
                            string lMeldingTekst = @"Deze functionaliteit is nog niet beschikbaar. Het wachten is op een API voor zoeken op eigenschap.";
                            MessageBox.Show(this, lMeldingTekst, @"Kleur omleiden", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                        if(lVraag == DialogResult.No)
                        {
                            // Onderzoek eerst welke namen nog vrij zijn

                            string OrigineleNaam = lKleurverwijzing.Kleur.Naam;
                            // Haal de namen van alle kleuren in het doelniveau op
                            List<string> lAlleKleurnamenInBiblioteek = DhKleurenManager.Compile(DoelNiveau, DhKleurenManager.BenamingVeld.Naam);
                            // Haal de namen van alle kleuren op die beginnen met de originele naam
                            lAlleKleurnamenInBiblioteek = lAlleKleurnamenInBiblioteek.FindAll(delegate(string Naam) { return Naam.StartsWith(OrigineleNaam); });
                            // Maak de nieuwe naam
                            NieuweNaam = DhKleurenManager.MaakNieuweNaam(OrigineleNaam, lAlleKleurnamenInBiblioteek, @"{0} ({1})");
                        }
                        if(lVraag == DialogResult.Cancel)
                            continue;
                    }
                }


                DhKleur lNieuweKleur = lKleurverwijzing.Kleur.Copy();
                lNieuweKleur.Naam = NieuweNaam;

                // The new reference keeps the source ID but caches the renamed colour and the
                // target level. Remove(lNieuweVerwijzing) below therefore addresses the copy, not
                // the source.
                DhKleurverwijzing lNieuweVerwijzing = new DhKleurverwijzing(lKleurverwijzing.ID);
                lNieuweVerwijzing.ZetCache(lNieuweKleur, DoelNiveau);

                DhKleurenDb.MutatieResultaat lResultaatDb;
                // Kopieer kleurverwijzing naar een hoger niveau.
                if(!DhKleurenManager.Add(DoelNiveau, lNieuweVerwijzing.ID, lNieuweKleur, out lResultaatDb))
                {
                    string lMeldingTekst = string.Format("Het verplaatsen van de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} naar niveau {3} is niet gelukt",
                        lKleurverwijzing.Kleur.Naam, lKleurverwijzing.Kleur.Gamma, lKleurverwijzing.BiebNiveau, DoelNiveau);
                    lMeldingTekst = string.Format("{0}. Het kopiëren faalde. De omschrijving van de oorzaak is: '{1}'.", lMeldingTekst, lResultaatDb);
                    MessageBox.Show(this, lMeldingTekst, @"Kleur verplaatsen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // Verwijder de kleurverwijzing uit het originele niveau.
                    if(!DhKleurenManager.Remove(lKleurverwijzing, out lResultaatDb))
                    {
                        string lMeldingTekst = string.Format(@"Het verwijderen van de kleur met de naam ""{0}"" in het gamma ""{1}"" uit niveau {2} is niet gelukt",
                            lNieuweKleur.Naam, lNieuweKleur.Gamma, DoelNiveau);
                        lMeldingTekst = string.Format("{0}. Het verwijderen faalde. De omschrijving van de oorzaak is: '{1}'.", lMeldingTekst, lResultaatDb);

                        // Verwijder de kopie uit het bestemmingsniveau.
                        bool lBreken = false;
                        if(!DhKleurenManager.Remove(lNieuweVerwijzing, out lResultaatDb))
                        {
                            lMeldingTekst += Environment.NewLine + Environment.NewLine + "Een poging om de situatie te herstellen is mislukt. De omschrijving van de oorzaak is: '" +
                                lResultaatDb.ToString() + "'." + Environment.NewLine + Environment.NewLine + @"Neem contact op met support." + Environment.NewLine +
                                "(U kunt de tekst van deze melding kopiëren (met Ctrl+C) en vervolgens plakken (met Ctrl+V) in uw correspondentie.)";

                            lBreken = true;
                        }
                        MessageBox.Show(this, lMeldingTekst, MeldingTitel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if(lBreken)
                            break;
                    }
                    else
                    {
                        lResultaat[i] = true;
                    }
                }
            }

            VulLijst(mNiveausBeschikbaarBijLaden);
            // The selection is reset to the input references. Because moving keeps each ID, they
            // still point to the moved items.
            List<DhKleurverwijzing> lSelectieIDs = Verwijzingen;
            uctrlLijst.Selectie = lSelectieIDs;

            return lResultaat;
        }

        #endregion

        #region Interne methoden

        /// <summary>
        /// Trims the text and turns a filter made only of '*' into empty, so it does not count as
        /// filtering. Example: " ** " trims to "**", splitting on '*' without empty entries yields
        /// 0 parts, and the result is "". "a*" yields ["a"] and is kept.
        /// </summary>
        private string SchoonFilterOp(string Filter)
        {
            Filter = Filter.Trim();
            if(Filter.Split(new char[]{'*'},StringSplitOptions.RemoveEmptyEntries).Length == 0)
            {
                Filter = string.Empty;
            }

            return Filter;
        }

        /// <summary>
        /// True when any of the three shared filters is non-empty. It controls the visibility of
        /// the "Filter opheffen" link.
        /// </summary>
        private bool IsGefilterd()
        {
            return !string.IsNullOrEmpty(mNaamFilter) || !string.IsNullOrEmpty(mAliasFilter) || !string.IsNullOrEmpty(mGammaFilter);
        }

        /// <summary>
        /// Returns at most MaximaleLengte characters. A non-positive length gives "", and null or
        /// empty text is returned unchanged. Example: ("Kleur", 3) gives "Kle".
        /// </summary>
        private string Truncate(string Tekst, int MaximaleLengte)
        {
            if(MaximaleLengte <= 0)
                return string.Empty;

            if(string.IsNullOrEmpty(Tekst))
                return Tekst;

            return Tekst.Substring(0, Math.Min(Tekst.Length,MaximaleLengte));
        }

        /// <summary>
        /// Returns a new list without Geen, without levels for which IsNiveauAanwezig is false, and
        /// without duplicates, keeping first-seen order. Null gives an empty list. Example: [Buro,
        /// Geen, Buro, Project] with Project absent gives [Buro].
        /// </summary>
        private List<NivoType> ControleerNiveaus(List<NivoType> Niveaus)
        {
            List<NivoType> lNiveaus = new List<NivoType>();

            if(Niveaus == null)
                return lNiveaus;

            foreach(NivoType lNiveau in Niveaus)
            {
                if (lNiveau == NivoType.Geen)
                    continue;
                if(!DhKleurenManager.IsNiveauAanwezig(lNiveau))
                    continue;

                if (!lNiveaus.Contains(lNiveau))
                    lNiveaus.Add(lNiveau);
            }
            return lNiveaus;
        }

        #endregion
    }
}
