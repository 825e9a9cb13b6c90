/*
 * Modal Windows Forms dialog that lists color references from one or more library levels, lets the
 * user filter them through three text boxes, and runs tasks on the selection: create, copy, move
 * to Buro, edit and delete, plus select all and deselect all. OnLoad narrows the requested
 * available and modifiable levels to those present, derives per-level task sets, and fills the
 * KleurenLijst control through VulLijst, which every mutating task calls again afterwards. On each
 * selection change the offered tasks become the intersection of the sets of the selected items,
 * and the task links and context menu are rebuilt only when that set changes; a click goes through
 * VoerTaakUit to a helper that calls DhKleurenManager and handles failures with retry prompts.
 * Filter strings are static, so all instances share them and they can survive between openings
 * when retention is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using TorleVel.Controls;
using TorleVel.Properties;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace TorleVel
{
    public class KleurbeheerDialoog : Form
    {
        #region Inner Classes

        /// <summary>
        /// Bit flags, one per task, combined into sets of allowed tasks. Enum.GetValues returns
        /// them in ascending value order. The constructor relies on that order to pair each value
        /// with the name at the same index. UpdateTaken(TaakVlaggen) uses the numeric order to put
        /// every value from AllesDeselecteren upward in the lower panel. A new task must therefore
        /// keep the names array aligned, and must sit below AllesDeselecteren if it belongs in the
        /// upper panel.
        /// </summary>
        [Flags]
        private enum TaakVlaggen
        {
            /// <summary>
            /// Empty set; skipped when names and links are built, because every set contains it.
            /// </summary>
            Geen                    = 0x000,
            NieuwInDigiHuis         = 0x001,
            NieuwInBuro             = 0x002,
            NieuwInProject          = 0x004,
            KopierenNaarDigiHuis    = 0x008,
            KopierenNaarBuro        = 0x010,
            KopierenNaarProject     = 0x020,
            VerplaatsenNaarBuro     = 0x040,
            Wijzigen                = 0x080,
            Verwijderen             = 0x100,
            AllesDeselecteren       = 0x200,
            AllesSelecteren         = 0x400
        }

        #endregion //  Inner Classes

        #region Properties

        /// <summary>
        /// Levels offered to each dialog created afterwards. Every instance copies this list once
        /// in its field initializer, so a later change does not reach dialogs already constructed.
        /// </summary>
        public static List<NivoType> DefaultNiveausBeschikbaar
        {
            get { return mDefaultNiveausBeschikbaar; }
            set { mDefaultNiveausBeschikbaar = value; }
        }

        /// <summary>
        /// Read by OnLoad, which filters it through ControleerNiveaus; changes made after loading
        /// do not affect the list or the tasks.
        /// </summary>
        public List<NivoType> NiveausBeschikbaar
        {
            get
            {
                return mNiveausBeschikbaar;
            }
            set
            {
                mNiveausBeschikbaar = value;
            }
        }

        /// <summary>
        /// Same construction-time copying as DefaultNiveausBeschikbaar, for the modifiable levels.
        /// </summary>
        public static List<NivoType> DefaultNiveausWijzigbaar
        {
            get { return mDefaultNiveausWijzigbaar; }
            set { mDefaultNiveausWijzigbaar = value; }
        }

        /// <summary>
        /// OnLoad also drops any level here that is not in the available set, so a level listed
        /// only here is neither shown nor editable.
        /// </summary>
        public List<NivoType> NiveausWijzigbaar
        {
            get
            {
                return mNiveausWijzigbaar;
            }
            set
            {
                mNiveausWijzigbaar = value;
            }
        }

        /// <summary>
        /// Selection handed in before showing and read back after OK. OnLoad applies it to the
        /// list, and btnOK_Click replaces it with the list's selection. Assigning null stores an
        /// empty list, so the setter never stores null.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DhKleurverwijzing> Selectie
        {
            get
            {
                return mSelectie;
            }
            set
            {
                mSelectie = (value != null)? value : new List<DhKleurverwijzing>();
            }
        }

        /// <summary>
        /// Passed straight to the list control; the dialog keeps no value of its own.
        /// </summary>
        [Category("Extra"), DefaultValue(true)]
        public bool Multiselectie
        {
            get
            {
                return uctrlLijst.Multiselectie;
            }
            set
            {
                uctrlLijst.Multiselectie = value;
            }
        }

        /// <summary>
        /// Instance accessor over a static field, so reading or writing it affects every dialog.
        /// The setter stores the value without the cleaning that typing applies.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String NaamFilter
        {
            get { return mNaamFilter; }
            set { mNaamFilter = value; }
        }

        /// <summary>
        /// Same static sharing as NaamFilter, for the alias box.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String AliasFilter
        {
            get { return mAliasFilter; }
            set { mAliasFilter = value; }
        }

        /// <summary>
        /// Same static sharing as NaamFilter, for the gamma box.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String GammaFilter
        {
            get { return mGammaFilter; }
            set { mGammaFilter = value; }
        }

        /// <summary>
        /// Copied onto each KleurWijzigenDialoog opened to create or edit a color.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRGBAVerplicht
        {
            get { return mIsRGBAVerplicht; }
            set { mIsRGBAVerplicht = value; }
        }

        /// <summary>
        /// Copied onto each KleurWijzigenDialoog opened to create or edit a color.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HoudRGBAOpaak
        {
            get { return mHoudRGBAOpaak; }
            set { mHoudRGBAOpaak = value; }
        }

        #endregion Properties

        /// <summary>
        /// Base name for new colors. NieuweVerwijzing also uses it as the dialog caption and as the
        /// prefix for finding existing names in the target level.
        /// </summary>
        private const string    cStandaardNaam = "Nieuwe kleur";
        /// <summary>
        /// Gamma given to a new color before the user edits it.
        /// </summary>
        private const string    cStandaardGamma = "Nieuw gamma";

        private static List<NivoType>   mDefaultNiveausBeschikbaar = new List<NivoType>();
        /// <summary>
        /// Copied from the static default when the instance is constructed, so each dialog owns its
        /// own list.
        /// </summary>
        private List<NivoType>  mNiveausBeschikbaar = new List<NivoType>(mDefaultNiveausBeschikbaar);

        private static List<NivoType>   mDefaultNiveausWijzigbaar = new List<NivoType>();
        private List<NivoType>  mNiveausWijzigbaar = new List<NivoType>(mDefaultNiveausWijzigbaar);
        /// <summary>
        /// Checked copies made in OnLoad, null until then. Every availability and modifiability
        /// test reads them, so tasks and VulLijst require OnLoad to have run.
        /// </summary>
        private List<NivoType>  mNiveausBeschikbaarBijLaden;
        /// <summary>
        /// Restricted in OnLoad to levels that are also in mNiveausBeschikbaarBijLaden.
        /// </summary>
        private List<NivoType>  mNiveausWijzigbaarBijLaden;

        /// <summary>
        /// Set while the dialog writes the filter boxes itself. tbFilter_TextChanged then neither
        /// overwrites the static filters nor refills the list once per box.
        /// </summary>
        private bool    mNegeerFilterwijziging  = false;

        private List<DhKleurverwijzing>    mSelectie = new List<DhKleurverwijzing>();

        /// <summary>
        /// Static, so one filter set is shared by all instances and outlives a closed dialog.
        /// OnClosed clears them unless mFiltersBehouden is set.
        /// </summary>
        private static String   mNaamFilter = String.Empty;
        private static String   mAliasFilter = String.Empty;
        private static String   mGammaFilter = String.Empty;
        /// <summary>
        /// Set by the checkbox or by ZetFilters. Because it is static, once on it stays on for
        /// later dialogs until the checkbox is cleared.
        /// </summary>
        private static bool     mFiltersBehouden = false;

        private bool    mIsRGBAVerplicht = true;
        private bool    mHoudRGBAOpaak = true;

        /// <summary>
        /// Task sets built by MaakSelectieTaakVlaggen. One is offered when nothing is selected, and
        /// one for what an item of each level permits. UpdateTaken intersects the per-level sets
        /// over the selection.
        /// </summary>
        private TaakVlaggen     mTaakVlaggenGeenSelectie;
        private TaakVlaggen     mTaakVlaggenDigiHuisSelectie;
        private TaakVlaggen     mTaakVlaggenBuroSelectie;
        private TaakVlaggen     mTaakVlaggenProjectSelectie;
        /// <summary>
        /// Last set shown. UpdateTaken compares against it to skip rebuilding unchanged links and
        /// menu items.
        /// </summary>
        private TaakVlaggen     mTaakVlaggenVorigeSelectie;
        /// <summary>
        /// Maps each non-empty flag to its display text. Filled in the constructor and read when
        /// links, menu items and count labels are written.
        /// </summary>
        private Hashtable       mTakentabel;

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAnnuleren;
        private System.Windows.Forms.FlowLayoutPanel flpTaken;
        private System.Windows.Forms.FlowLayoutPanel flpTakenOnder;
        private TorleVel.Controls.KleurenLijst uctrlLijst;
        private System.Windows.Forms.ContextMenuStrip cmTaken;
        private System.Windows.Forms.TextBox tbNaamFilter;
        private System.Windows.Forms.TextBox tbGammaFilter;
        private System.Windows.Forms.TextBox tbAliasFilter;
        private System.Windows.Forms.CheckBox cbFilterOnthouden;
        private System.Windows.Forms.LinkLabel llFilterOpheffen;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Internal, so only this assembly can create the dialog. It builds the flag-to-name table
        /// after the designer controls exist.
        /// </summary>
        internal KleurbeheerDialoog()
        {
            this.InitializeComponent();
            // Names in enum value order. Index 0 belongs to Geen and is never stored; index i
            // pairs with the i-th value from Enum.GetValues.
            String[]  takennamen = new String[]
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
            Array   taakvlaggen = Enum.GetValues(typeof(TaakVlaggen));
            // Starts at 1 to skip Geen. For example, Wijzigen is value index 8 and receives
            // takennamen[8]. Each key is a distinct enum value, so Hashtable.Add sees no
            // duplicates.
            for (int i = 1; i < taakvlaggen.Length; i++)
            {
                TaakVlaggen taakvlag = (TaakVlaggen)taakvlaggen.GetValue(i);
                mTakentabel.Add(taakvlag, takennamen[i]);
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns cmTaken, before the base form releases its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.GroupBox gbTaken;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KleurbeheerDialoog));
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
            this.uctrlLijst = new TorleVel.Controls.KleurenLijst();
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
            this.tbGammaFilter.TextChanged += new System.EventHandler(tbFilter_TextChanged);
            // 
            // tbAliasFilter
            // 
            this.tbAliasFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbAliasFilter.Location = new System.Drawing.Point(57, 45);
            this.tbAliasFilter.Name = "tbAliasFilter";
            this.tbAliasFilter.Size = new System.Drawing.Size(110, 20);
            this.tbAliasFilter.TabIndex = 1;
            this.tbAliasFilter.TextChanged += new System.EventHandler(tbFilter_TextChanged);
            // 
            // tbNaamFilter
            // 
            this.tbNaamFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbNaamFilter.Location = new System.Drawing.Point(57, 19);
            this.tbNaamFilter.Name = "tbNaamFilter";
            this.tbNaamFilter.Size = new System.Drawing.Size(110, 20);
            this.tbNaamFilter.TabIndex = 0;
            this.tbNaamFilter.TextChanged += new System.EventHandler(tbFilter_TextChanged);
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
            this.uctrlLijst.SelectieVeranderd += new TorleVel.Controls.KleurenLijst.SelectieVeranderdDelegate(this.uctrlLijst_SelectieVeranderd);
            this.uctrlLijst.DubbelKlik += new TorleVel.Controls.KleurenLijst.DubbelKlikDelegate(this.uctrlLijst_DubbelKlik);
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

        /// <summary>
        /// The count argument is not used; UpdateTaken reads both counts from the control itself.
        /// </summary>
        private void uctrlLijst_SelectieVeranderd(object sender, int AantalGeselecteerdeVerwijzingen)
        {
            this.UpdateTaken();
        }

        /// <summary>
        /// A double-click edits one color directly, bypassing the task set. The bounds check
        /// rejects indexes outside the list, such as -1. The level test repeats the rule that
        /// WijzigVerwijzingen applies again.
        /// </summary>
        private void uctrlLijst_DubbelKlik(object sender, int VerwijzingIndex)
        {
            if (VerwijzingIndex >= 0 && VerwijzingIndex < uctrlLijst.AantalWaarden)
            {
                DhKleurverwijzing   verwijzing = uctrlLijst.Waarden[VerwijzingIndex];
                if (IsNiveauBeschikbaar(verwijzing.BiebNiveau) && IsNiveauWijzigbaar(verwijzing.BiebNiveau))
                {
                    List<DhKleurverwijzing> Verwijzingen = new List<DhKleurverwijzing>();
                    Verwijzingen.Add(verwijzing);
                    this.VoerTaakUit(TaakVlaggen.Wijzigen, Verwijzingen);
                }
            }
        }

        /// <summary>
        /// Tag holds the flag set in UpdateTaken(TaakVlaggen). The task runs on the control's
        /// current selection, not on mSelectie.
        /// </summary>
        private void TakenLinks_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel   link = sender as LinkLabel;
            TaakVlaggen   taak = (TaakVlaggen)link.Tag;
            this.VoerTaakUit(taak, uctrlLijst.Selectie);
        }

        /// <summary>
        /// Context-menu counterpart of TakenLinks_LinkClicked, using the same Tag convention.
        /// </summary>
        private void TakenContextMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem   mnu = sender as ToolStripMenuItem;
            TaakVlaggen           taak = (TaakVlaggen)mnu.Tag;
            this.VoerTaakUit(taak, uctrlLijst.Selectie);
        }

        /// <summary>
        /// Cleans the typed text and stores it in the static filter that matches the sender. The
        /// reset link is shown only while some filter is set, and the list is refilled with the new
        /// filters. The whole handler is skipped while mNegeerFilterwijziging is set.
        /// </summary>
        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            if (!mNegeerFilterwijziging)
            {
                String Filter = (sender as TextBox).Text;
                Filter = SchoonFilterOp(Filter);
                // Any other sender means the handler is attached to an unexpected box, which
                // throws.
                if (sender == tbNaamFilter)
                    mNaamFilter = Filter;
                else if (sender == tbAliasFilter)
                    mAliasFilter = Filter;
                else if (sender == tbGammaFilter)
                    mGammaFilter = Filter;
                else throw new Exception(Resources.excIllegalUse);

                llFilterOpheffen.Visible = this.IsGefilterd();

                // The refill uses the levels checked at load, so filtering never widens what the
                // dialog shows.
                this.VulLijst(mNiveausBeschikbaarBijLaden);
            }
        }

        /// <summary>
        /// Only records the choice; OnClosed keeps or clears the filters themselves.
        /// </summary>
        private void cbFilterOnthouden_CheckedChanged(object sender, EventArgs e)
        {
            mFiltersBehouden = cbFilterOnthouden.Checked;
        }

        /// <summary>
        /// Clears the boxes with change handling suppressed. The list is then refilled once, after
        /// all three static filters are emptied, instead of three times.
        /// </summary>
        private void llFilterOpheffen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            mNegeerFilterwijziging = true;
            tbNaamFilter.Clear();
            tbAliasFilter.Clear();
            tbGammaFilter.Clear();
            mNegeerFilterwijziging = false;
            mNaamFilter = string.Empty;
            mAliasFilter = string.Empty;
            mGammaFilter = string.Empty;
            llFilterOpheffen.Visible = false;
            this.VulLijst(mNiveausBeschikbaarBijLaden);
        }

        /// <summary>
        /// Runs before the form closes with OK, which is the button's DialogResult. It copies the
        /// list's selection so callers can read Selectie afterwards; closing with Cancel leaves the
        /// selection that was passed in.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            mSelectie = uctrlLijst.Selectie;
        }

        /// <summary>
        /// Presets filters for the next dialog shown and turns retention on, so OnLoad writes them
        /// into the boxes and OnClosed keeps them. Null becomes empty; other values are stored
        /// without the trimming that typing applies.
        /// </summary>
        public static void ZetFilters(String NaamFilter, String AliasFilter, String GammaFilter)
        {
            mFiltersBehouden = true;
            mNaamFilter = String.IsNullOrEmpty(NaamFilter)? String.Empty: NaamFilter;
            mAliasFilter = String.IsNullOrEmpty(AliasFilter) ? String.Empty : AliasFilter;
            mGammaFilter = String.IsNullOrEmpty(GammaFilter) ? String.Empty : GammaFilter;
        }

        /// <summary>
        /// Reads the shared filters. After a dialog closes with retention off, all three are empty.
        /// </summary>
        public static void GeefFilters(out String NaamFilter, out String AliasFilter, out String GammaFilter)
        {
            NaamFilter = mNaamFilter;
            AliasFilter = mAliasFilter;
            GammaFilter = mGammaFilter;
        }

        /// <summary>
        /// The load order matters. Levels are refreshed and checked first, the task sets need the
        /// checked lists, and the list fill needs both. The incoming selection is applied after the
        /// fill so that it can match loaded items.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Refreshes every requested level, before ControleerNiveaus drops absent or repeated
            // ones.
            foreach (NivoType Niveau in NiveausBeschikbaar)
                DhKleurenManager.Refresh(Niveau);

            mNiveausBeschikbaarBijLaden = ControleerNiveaus(NiveausBeschikbaar);
            mNiveausWijzigbaarBijLaden = ControleerNiveaus(NiveausWijzigbaar);

            // A modifiable level must also be available. For example, available {Buro} and
            // modifiable {Buro, Project} leave modifiable {Buro}.
            mNiveausWijzigbaarBijLaden.RemoveAll
                (
                    delegate (NivoType Niveau) { return !mNiveausBeschikbaarBijLaden.Contains(Niveau); }
                );

            // Locks every shown level that may not be changed, with the reason text, and unlocks
            // the rest.
            mNiveausBeschikbaarBijLaden.ForEach
                (
                    delegate (NivoType Niveau)
                        {
                            if (!mNiveausWijzigbaarBijLaden.Contains(Niveau))
                                uctrlLijst.ZetRechten(Niveau, true, "Vergrendeld door de applicatie");
                            else
                                uctrlLijst.ZetRechten(Niveau, false, null);
                        }
                );

            this.MaakSelectieTaakVlaggen();
            // Reset so that the first UpdateTaken sees a change and creates links for any
            // non-empty set.
            mTaakVlaggenVorigeSelectie = TaakVlaggen.Geen;

            this.VulLijst(mNiveausBeschikbaarBijLaden);
            uctrlLijst.Selectie = mSelectie;
            uctrlLijst.SelectieInBeeld(true);

            // Writes the retained filters into the boxes without triggering refills; the fill
            // above already used these static filters. Checking the box raises its handler, which
            // sets the static flag true again.
            if (mFiltersBehouden)
            {
                mNegeerFilterwijziging = true;
                tbNaamFilter.Text = mNaamFilter;
                tbAliasFilter.Text = mAliasFilter;
                tbGammaFilter.Text = mGammaFilter;
                mNegeerFilterwijziging = false;
                cbFilterOnthouden.Checked = true;

                llFilterOpheffen.Visible = this.IsGefilterd();
            }
        }

        /// <summary>
        /// After base.OnClosed, clears the shared filters unless retention is on, so the next
        /// dialog starts unfiltered.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (!mFiltersBehouden)
            {
                mNaamFilter = string.Empty;
                mAliasFilter = string.Empty;
                mGammaFilter = string.Empty;
            }
        }

        /// <summary>
        /// Both tests read the lists built in OnLoad, so they only answer correctly after loading.
        /// </summary>
        private bool IsNiveauBeschikbaar(NivoType Niveau)
        {
            return mNiveausBeschikbaarBijLaden.Contains(Niveau);
        }

        private bool IsNiveauWijzigbaar(NivoType Niveau)
        {
            return mNiveausWijzigbaarBijLaden.Contains(Niveau);
        }

        /// <summary>
        /// Non-modal showing through this type throws; ShowDialog is the path that works. These are
        /// hiding members, not overrides, so they only apply to calls made through a
        /// KleurbeheerDialoog reference.
        /// </summary>
        public void Show()
        {
            throw new Exception(Resources.excIllegalUse);
        }

        public void Show(IWin32Window Owner)
        {
            throw new Exception(Resources.excIllegalUse);
        }

        /// <summary>
        /// Replaces the list content with the items of the given levels that match all three static
        /// filters. The selection survives the replacement: it is read before Waarden is set and
        /// assigned back afterwards. Application.DoEvents first processes pending window messages.
        /// A null level list throws; an empty one is passed to Find as is.
        /// </summary>
        private void VulLijst(List<NivoType> NiveausBeschikbaar)
        {
            if (NiveausBeschikbaar == null) throw new Exception(Resources.excArgumentNull);
            Application.DoEvents();
            List<DhKleurverwijzing> verwijzingen = uctrlLijst.Selectie;
            List<DhKleurverwijzing> lijst = DhKleurenManager.Find
                    (
                        NiveausBeschikbaar,
                        mNaamFilter, mAliasFilter, mGammaFilter
                    );
            uctrlLijst.Waarden = lijst;
            uctrlLijst.Refresh();
            uctrlLijst.Selectie = verwijzingen;
        }

        /// <summary>
        /// Precomputes four task sets from the checked levels. With nothing selected, only creating
        /// in a modifiable level is offered. An item of an available level allows creating and
        /// copying into every modifiable level, plus editing and deleting when its own level is
        /// modifiable. A Project item also allows moving to Buro when both Project and Buro are
        /// modifiable. Items of unavailable levels get the empty set.
        /// </summary>
        private void MaakSelectieTaakVlaggen()
        {
            bool IsBeschikbaarDigiHuis = IsNiveauBeschikbaar(NivoType.DigiHuis);
            bool IsBeschikbaarBuro = IsNiveauBeschikbaar(NivoType.Buro);
            bool IsBeschikbaarProject = IsNiveauBeschikbaar(NivoType.Project);
            bool IsWijzigbaarDigiHuis = IsNiveauWijzigbaar(NivoType.DigiHuis);
            bool IsWijzigbaarBuro = IsNiveauWijzigbaar(NivoType.Buro);
            bool IsWijzigbaarProject = IsNiveauWijzigbaar(NivoType.Project);

            TaakVlaggen   taakvlaggen = TaakVlaggen.Geen;

            if (IsWijzigbaarDigiHuis) 
                taakvlaggen |= TaakVlaggen.NieuwInDigiHuis;
            if (IsWijzigbaarBuro) 
                taakvlaggen |= TaakVlaggen.NieuwInBuro;
            if (IsWijzigbaarProject) 
                taakvlaggen |= TaakVlaggen.NieuwInProject;

            mTaakVlaggenGeenSelectie = taakvlaggen;

            TaakVlaggen   taakvlaggenSelectie = TaakVlaggen.Geen;

            // Example: with Buro and Project modifiable and DigiHuis not, this gives
            // 0x002|0x010|0x004|0x020 = 0x036.
            if (IsWijzigbaarDigiHuis)
                taakvlaggenSelectie |= TaakVlaggen.NieuwInDigiHuis | TaakVlaggen.KopierenNaarDigiHuis;
            if (IsWijzigbaarBuro)
                taakvlaggenSelectie |= TaakVlaggen.NieuwInBuro | TaakVlaggen.KopierenNaarBuro;
            if (IsWijzigbaarProject)
                taakvlaggenSelectie |= TaakVlaggen.NieuwInProject | TaakVlaggen.KopierenNaarProject;

            // Continuing the example with all three levels available: DigiHuis gets 0x036, Buro
            // gets 0x036|0x180 = 0x1B6, and Project gets 0x1B6|0x040 = 0x1F6.
            taakvlaggen = TaakVlaggen.Geen;
            if (IsBeschikbaarDigiHuis)
            {
                taakvlaggen = taakvlaggenSelectie;
                if (IsWijzigbaarDigiHuis)
                    taakvlaggen |= TaakVlaggen.Wijzigen | TaakVlaggen.Verwijderen;
            }
            mTaakVlaggenDigiHuisSelectie = taakvlaggen;

            taakvlaggen = TaakVlaggen.Geen;
            if (IsBeschikbaarBuro)
            {
                taakvlaggen = taakvlaggenSelectie;
                if (IsWijzigbaarBuro)
                    taakvlaggen |= TaakVlaggen.Wijzigen | TaakVlaggen.Verwijderen;
            }
            mTaakVlaggenBuroSelectie = taakvlaggen;

            taakvlaggen = TaakVlaggen.Geen;
            if (IsBeschikbaarProject)
            {
                taakvlaggen = taakvlaggenSelectie;
                if (IsWijzigbaarProject)
                    taakvlaggen |= TaakVlaggen.Wijzigen | TaakVlaggen.Verwijderen;
                if (IsWijzigbaarProject && IsWijzigbaarBuro)
                    taakvlaggen |= TaakVlaggen.VerplaatsenNaarBuro;
            }
            mTaakVlaggenProjectSelectie = taakvlaggen;
        }

        /// <summary>
        /// Recomputes the offered tasks from the current counts and selection. Links and menu are
        /// rebuilt only when the set differs from the last one, but the counts on the select and
        /// deselect links are refreshed every time.
        /// </summary>
        private void UpdateTaken()
        {
            int AantalVerwijzingen = uctrlLijst.AantalWaarden;
            int AantalGeselecteerdeVerwijzingen = uctrlLijst.AantalSelectie;

            TaakVlaggen Vlaggen = TaakVlaggen.Geen;
            // Select-all is offered while anything is unselected. With an empty list, 0 < 0 is
            // false, so it is not offered.
            if (AantalGeselecteerdeVerwijzingen < AantalVerwijzingen)
                Vlaggen |= TaakVlaggen.AllesSelecteren;
            // Nothing selected: only the creation tasks from mTaakVlaggenGeenSelectie.
            if (AantalGeselecteerdeVerwijzingen == 0)
                Vlaggen |= mTaakVlaggenGeenSelectie;
            else
            {
                Vlaggen |= TaakVlaggen.AllesDeselecteren;

                TaakVlaggen VlaggenVerwijzingen = TaakVlaggen.Geen;

                // Starts from every bit (0x7FF) and ANDs in each selected item's level set, so
                // only tasks that every item permits remain. In the MaakSelectieTaakVlaggen
                // example, a DigiHuis item and a Project item give 0x036 & 0x1F6 = 0x036: create
                // and copy, but no edit, delete or move.
                Array   taakvlaggen = Enum.GetValues(typeof(TaakVlaggen));
                for (int i = 0; i < taakvlaggen.Length; i++)
                    VlaggenVerwijzingen |= (TaakVlaggen)taakvlaggen.GetValue(i);

                List<DhKleurverwijzing>    Verwijzingen = uctrlLijst.Selectie;
                for (int i = 0; i < Verwijzingen.Count; i++)
                {
                    switch (Verwijzingen[i].BiebNiveau)
                    {
                        case NivoType.DigiHuis:
                            VlaggenVerwijzingen &= mTaakVlaggenDigiHuisSelectie;
                            break;
                        case NivoType.Buro:
                            VlaggenVerwijzingen &= mTaakVlaggenBuroSelectie;
                            break;
                        case NivoType.Project:
                            VlaggenVerwijzingen &= mTaakVlaggenProjectSelectie;
                            break;
                        // An item with an undetermined level clears the whole set. AND cannot
                        // restore bits, so later items keep it empty.
                        case NivoType.Onbepaald:
                            VlaggenVerwijzingen = TaakVlaggen.Geen;
                            break;
                        // Other levels leave the set unchanged.
                        default:
                            break;
                    }
                }
                Vlaggen |= VlaggenVerwijzingen;
            }
            
            // Skipping the rebuild when nothing changed avoids recreating every link and menu item
            // on each selection change.
            if (mTaakVlaggenVorigeSelectie != Vlaggen)
            {
                UpdateTaken(Vlaggen);
                mTaakVlaggenVorigeSelectie = Vlaggen;
            }

            // Example: with 3 of 10 items selected, the deselect text gets (3) and the select-all
            // text gets (10).
            foreach (LinkLabel link in flpTakenOnder.Controls)
            {
                TaakVlaggen taak = (TaakVlaggen)link.Tag;
                if (taak == TaakVlaggen.AllesDeselecteren)
                    link.Text = string.Format("{0} ({1})", mTakentabel[TaakVlaggen.AllesDeselecteren], AantalGeselecteerdeVerwijzingen.ToString());
                else if (taak == TaakVlaggen.AllesSelecteren)
                    link.Text = string.Format("{0} ({1})", mTakentabel[TaakVlaggen.AllesSelecteren], AantalVerwijzingen.ToString());
            }
        }

        /// <summary>
        /// Clears both panels and the context menu, then creates one link and one menu item per
        /// flag in the set, each tagged with its flag for the click handlers. Flags below
        /// AllesDeselecteren go to the upper panel in value order. The two selection tasks go to
        /// the lower, bottom-up panel, and a separator precedes the first of them in the menu.
        /// </summary>
        private void UpdateTaken(TaakVlaggen Vlaggen)
        {
            flpTaken.Controls.Clear();
            flpTakenOnder.Controls.Clear();
            cmTaken.Items.Clear();

            bool    menuOnderDicht = false;
            Array   taakvlaggen = Enum.GetValues(typeof(TaakVlaggen));
            // Starts at 1 because (Vlaggen & Geen) == Geen holds for every set.
            for (int i = 1; i < taakvlaggen.Length; i++)
            {
                TaakVlaggen taak = (TaakVlaggen)taakvlaggen.GetValue(i);
                if ((Vlaggen & taak) == taak)
                {
                    string  tekst = mTakentabel[taak] as string;
                    LinkLabel   link = new LinkLabel();
                    link.Text = tekst;
                    link.LinkBehavior = LinkBehavior.HoverUnderline;
                    link.ActiveLinkColor = Color.CornflowerBlue;
                    link.Size = new Size(flpTaken.Width, 16);
                    link.LinkClicked += new LinkLabelLinkClickedEventHandler(TakenLinks_LinkClicked);
                    link.Tag = taak;
                    if ((int)taak < (int)TaakVlaggen.AllesDeselecteren)
                        flpTaken.Controls.Add(link);
                    else
                    {
                        flpTakenOnder.Controls.Add(link);
                        // Each new link moves to child index 0 of a bottom-up panel, which puts
                        // the last one added at the bottom: AllesSelecteren ends up below
                        // AllesDeselecteren.
                        flpTakenOnder.Controls.SetChildIndex(link, 0);
                    }

                    // Added only once, before the first lower-panel task, so the menu separates
                    // the selection tasks from the rest.
                    if ((int)taak >= (int)TaakVlaggen.AllesDeselecteren && !menuOnderDicht)
                    {
                        cmTaken.Items.Add(new ToolStripSeparator());
                        menuOnderDicht = true;
                    }

                    ToolStripMenuItem item = new ToolStripMenuItem(tekst, null, TakenContextMenu_Click);
                    item.Tag = taak;
                    cmTaken.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Dispatches a task to its helper with the given items; the helpers' per-item results are
        /// not used here. Afterwards the selection is scrolled into view and focus returns to the
        /// list. Geen matches no case and only does that.
        /// </summary>
        private void VoerTaakUit(TaakVlaggen Vlag, List<DhKleurverwijzing> Verwijzingen)
        {
            switch (Vlag)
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
        /// Creates a color in the target level through the edit dialog and returns true once
        /// DhKleurenManager.Add succeeds; the list is then refilled and only the new item is
        /// selected. The id is generated once, so retries add under the same id. It returns false
        /// if the level is not both available and modifiable, if the user cancels, or if a failure
        /// is not retried.
        /// </summary>
        private bool NieuweVerwijzing(NivoType DoelNiveau)
        {
            if (!IsNiveauBeschikbaar(DoelNiveau) || !IsNiveauWijzigbaar(DoelNiveau)) return false;

            List<string>    namen = DhKleurenManager.Compile(DoelNiveau, DhKleurenManager.BenamingVeld.Naam);
            // Only existing names that begin with the base name are passed to MaakNieuweNaam as
            // names to avoid.
            namen = namen.FindAll(delegate (string Naam) { return Naam.StartsWith(cStandaardNaam); });
            string  nieuwenaam = DhKleurenManager.MaakNieuweNaam(cStandaardNaam, namen, "{0} ({1})");

            Guid    id = Guid.NewGuid();
            DhKleur kleur = new DhKleur(nieuwenaam, cStandaardGamma, null);
            string  caption = cStandaardNaam;

            // vraag decides whether the next pass shows the dialog. A retry after lost library
            // access adds the same color again without asking. A name clash reopens the dialog
            // with the color last entered.
            bool    vraag = true;
            while (true)
            {
                if (vraag)
                {
                    using (KleurWijzigenDialoog dlgKleur = new KleurWijzigenDialoog(DoelNiveau, kleur))
                    {
                        dlgKleur.Text = caption;
                        dlgKleur.IsRGBAVerplicht = IsRGBAVerplicht;
                        dlgKleur.HoudRGBAOpaak = HoudRGBAOpaak;
                        // Opens at the mouse position, which ClampDesktopLocation then adjusts.
                        dlgKleur.DesktopLocation = MousePosition;
                        DhKleurenManager.ClampDesktopLocation(dlgKleur);
                        if (dlgKleur.ShowDialog(this) == DialogResult.OK)
                            kleur = dlgKleur.GewijzigdeKleur;
                        else
                            break;
                    }
                }

                DhKleurenDb.MutatieResultaat resultaat;
                if (!DhKleurenManager.Add(DoelNiveau, id, kleur, out resultaat))
                {
                    string  bericht = string.Format("Het aanmaken van de kleur met de naam \"{0}\" in het gamma \"{1}\" in niveau {2} is niet gelukt",
                        kleur.Naam, kleur.Gamma, DoelNiveau);
                    if (resultaat == DhKleurenDb.MutatieResultaat.ToegangNietVerkregen)
                    {
                        bericht += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine + Environment.NewLine +
                            "Wilt u nog een poging doen?";
                        if (MessageBox.Show(this, bericht, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            vraag = false;
                            continue;
                        }
                    }
                    else if (resultaat == DhKleurenDb.MutatieResultaat.InvoerOngeldig)
                    {
                        bericht += " omdat de naam, in combinatie met het gamma, al in gebruik is." + Environment.NewLine + Environment.NewLine +
                                "Wilt u de gegevens aanpassen?";
                        if (MessageBox.Show(this, bericht, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            vraag = true;
                            continue;
                        }
                    }
                    else
                    {
                        // Any other result is shown by its enum name and ends the attempt.
                        bericht = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", bericht, resultaat);
                        MessageBox.Show(this, bericht, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // Reached when a retry question is answered No, or after the error message.
                    return false;
                }

                this.VulLijst(mNiveausBeschikbaarBijLaden);
                List<DhKleurverwijzing> verwijzingen = new List<DhKleurverwijzing>();
                verwijzingen.Add(new DhKleurverwijzing(id));
                uctrlLijst.Selectie = verwijzingen;

                return true;
            }
            // Reached only when the edit dialog is cancelled.
            return false;
        }

        /// <summary>
        /// Opens the edit dialog for each item in turn and returns one flag per input item, true
        /// where DhKleurenManager.Modify succeeded. Items whose level is not both available and
        /// modifiable stay false. So do items closed without OK or left equal to the current color,
        /// which never reach Modify. The list is refilled only if at least one change was saved.
        /// </summary>
        private List<bool> WijzigVerwijzingen(List<DhKleurverwijzing> Verwijzingen)
        {
            List<bool>  uitvoering = Enumerable.Repeat(false, Verwijzingen.Count).ToList();

            string  caption = "Kleur wijzigen";
            // Captured once, so every dialog in the run opens at the same spot even if the mouse
            // moves.
            Point   positie = MousePosition;

            for (int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing  verwijzing = Verwijzingen[i];
                if (!IsNiveauBeschikbaar(verwijzing.BiebNiveau) || !IsNiveauWijzigbaar(verwijzing.BiebNiveau)) continue;

                DhKleur gewijzigd = null;
                bool    vraag = true;
                while (true)
                {
                    if (vraag)
                    {
                        using (KleurWijzigenDialoog dlgKleur = new KleurWijzigenDialoog(verwijzing))
                        {
                            dlgKleur.Text = caption;
                            dlgKleur.IsRGBAVerplicht = IsRGBAVerplicht;
                            dlgKleur.HoudRGBAOpaak = HoudRGBAOpaak;
                            dlgKleur.DesktopLocation = positie;
                            DhKleurenManager.ClampDesktopLocation(dlgKleur);
                            if (!(dlgKleur.ShowDialog(this) == DialogResult.OK && !dlgKleur.GewijzigdeKleur.Equals(verwijzing.Kleur)))
                                break;
                            gewijzigd = dlgKleur.GewijzigdeKleur;
                        }
                    }

                    DhKleurenDb.MutatieResultaat resultaat;
                    if (!DhKleurenManager.Modify(verwijzing, gewijzigd, out resultaat))
                    {
                        string  bericht = string.Format("Het wijzigen van de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} is niet gelukt",
                            verwijzing.Kleur.Naam, verwijzing.Kleur.Gamma, verwijzing.BiebNiveau);
                        if (resultaat == DhKleurenDb.MutatieResultaat.ToegangNietVerkregen)
                        {
                            bericht += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine + Environment.NewLine +
                                "Wilt u nog een poging doen?";
                            if (MessageBox.Show(this, bericht, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            {
                                // Retries Modify with the same edited color, without reopening the
                                // dialog.
                                vraag = false;
                                continue;
                            }
                            break;
                        }
                        else
                        {
                            // IDOngeldig ends this item with a warning that the color is gone; any
                            // other result shows its enum name.
                            if (resultaat == DhKleurenDb.MutatieResultaat.IDOngeldig)
                            {
                                bericht += " omdat de kleur gewist is.";
                                MessageBox.Show(this, bericht, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                break;
                            }
                            else
                            {
                                bericht = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", bericht, resultaat);
                                MessageBox.Show(this, bericht, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }
                        }
                    }
                    // Example: three items where the second dialog is cancelled give [true, false,
                    // true].
                    uitvoering[i] = true;
                    break;
                }
            }

            if (uitvoering.Any(delegate (bool IsUitgevoerd) { return IsUitgevoerd; }))
                this.VulLijst(mNiveausBeschikbaarBijLaden);

            return uitvoering;
        }

        /// <summary>
        /// Asks for each item whether to delete it and returns one flag per input item, true where
        /// Remove succeeded. No skips the item and Cancel stops the run. Items whose level is not
        /// both available and modifiable are skipped without asking. The list is refilled at the
        /// end in every case.
        /// </summary>
        private List<bool> VerwijderVerwijzingen(List<DhKleurverwijzing> Verwijzingen)
        {
            List<bool>  uitvoering = Enumerable.Repeat(false, Verwijzingen.Count).ToList();

            string  caption = "Kleur verwijderen";
            for (int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing  verwijzing = Verwijzingen[i];
                if (!IsNiveauBeschikbaar(verwijzing.BiebNiveau) || !IsNiveauWijzigbaar(verwijzing.BiebNiveau)) continue;

                string  bericht = string.Format("Weet u zeker dat u de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} wilt verwijderen?",
                    verwijzing.Kleur.Naam, verwijzing.Kleur.Gamma, verwijzing.BiebNiveau);

                DialogResult    resultaatdlg = MessageBox.Show(this, bericht, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (resultaatdlg == DialogResult.Yes)
                {
                    bool stop = false;
                    // Loops only to retry a Remove that could not reach the library. continue
                    // jumps to the while(true) test and tries again.
                    do
                    {
                        DhKleurenDb.MutatieResultaat resultaat;
                        if (!DhKleurenManager.Remove(verwijzing, out resultaat))
                        {
                            bericht = string.Format("Het verwijderen van de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} is niet gelukt",
                                verwijzing.Kleur.Naam, verwijzing.Kleur.Gamma, verwijzing.BiebNiveau);
                            if (resultaat == DhKleurenDb.MutatieResultaat.ToegangNietVerkregen)
                            {
                                bericht += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine + Environment.NewLine +
                                    "Wilt u nog een poging doen?";

                                // Cancel, which stops the whole run, is offered only while items
                                // remain; the last item gets only Yes or No. With 3 items, index 2
                                // gets YesNo.
                                MessageBoxButtons   knoppen = i < Verwijzingen.Count - 1? MessageBoxButtons.YesNoCancel: MessageBoxButtons.YesNo;
                                resultaatdlg = MessageBox.Show(this, bericht, caption, knoppen, MessageBoxIcon.Warning);
                                if (resultaatdlg == DialogResult.No)
                                    break;
                                else if (resultaatdlg == DialogResult.Cancel)
                                {
                                    stop = true;
                                    break;
                                }
                                continue;
                            }
                            else
                            {
                                // IDOngeldig means the color was already deleted; it is shown as a
                                // warning and the item stays false.
                                if (resultaat == DhKleurenDb.MutatieResultaat.IDOngeldig)
                                {
                                    bericht += " omdat de kleur al gewist is.";
                                    MessageBox.Show(this, bericht, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                                else
                                {
                                    bericht = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", bericht, resultaat);
                                    MessageBox.Show(this, bericht, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                break;
                            }
                        }

                        uitvoering[i] = true;
                        break;
                    } while (true);

                    // Cancel at the retry prompt also ends the outer loop.
                    if (stop)
                        break;
                }
                else if (resultaatdlg == DialogResult.No)
                    continue;
                else if (resultaatdlg == DialogResult.Cancel)
                    break;
            }

            // Refilled unconditionally, whereas WijzigVerwijzingen refills only after a success.
            this.VulLijst(mNiveausBeschikbaarBijLaden);

            return uitvoering;
        }

        /// <summary>
        /// Copies each item into the target level under a new id and name, and returns one flag per
        /// input item. The target must be available and modifiable, otherwise nothing happens and
        /// all flags are false. A source only has to be available, since copying does not change
        /// it. Afterwards the list is refilled and the selection becomes exactly the new copies,
        /// which is empty if none succeeded.
        /// </summary>
        private List<bool> KopieerVerwijzingen(List<DhKleurverwijzing> Verwijzingen, NivoType DoelNiveau)
        {
            List<bool>  uitvoering = Enumerable.Repeat(false, Verwijzingen.Count).ToList();

            if (!IsNiveauBeschikbaar(DoelNiveau) || !IsNiveauWijzigbaar(DoelNiveau)) return uitvoering;

            string  caption = "Kleur kopiëren";
            List<Guid> nieuwelingen = new List<Guid>();
            for (int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing  verwijzing = Verwijzingen[i];
                if (!IsNiveauBeschikbaar(verwijzing.BiebNiveau)) continue;

                string  origineleNaam = verwijzing.Kleur.Naam;
                List<string>    namen = DhKleurenManager.Compile(DoelNiveau, DhKleurenManager.BenamingVeld.Naam);
                // Names in the target that contain the original name form the pool that
                // MaakNieuweNaam must avoid. The first-choice name also contains the original, so
                // the Contains test below finds it if it is taken.
                namen = namen.FindAll(delegate (string Naam) { return Naam.Contains(origineleNaam); });
                string  nieuwenaam = string.Format("Kopie van {0}", origineleNaam);
                string  bericht;
                // Falls back to MaakNieuweNaam with the second pattern, where {0} takes the
                // original name, when IsNaamGeldig rejects the first choice or the target already
                // holds it.
                if (!DhKleurenManager.IsNaamGeldig(nieuwenaam, out bericht) || namen.Contains(nieuwenaam))
                    nieuwenaam = DhKleurenManager.MaakNieuweNaam(origineleNaam, namen, "Kopie ({1}) van {0}");

                Guid      IDKopie = Guid.NewGuid();
                // Only the name of the copy is changed here.
                DhKleur   kleurKopie = verwijzing.Kleur.Copy();
                kleurKopie.Naam = nieuwenaam;

                bool stop = false;
                do
                {
                    DhKleurenDb.MutatieResultaat resultaat;
                    if (!DhKleurenManager.Add(DoelNiveau, IDKopie, kleurKopie, out resultaat))
                    {
                        bericht = string.Format("Het kopiëren van de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} naar niveau {3} is niet gelukt",
                            verwijzing.Kleur.Naam, verwijzing.Kleur.Gamma, verwijzing.BiebNiveau, DoelNiveau);
                        if (resultaat == DhKleurenDb.MutatieResultaat.ToegangNietVerkregen)
                        {
                            bericht += " omdat de bibliotheek niet toegankelijk was." + Environment.NewLine + Environment.NewLine +
                                "Wilt u nog een poging doen?";
                            MessageBoxButtons   knoppen = i < Verwijzingen.Count - 1 ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
                            DialogResult    resultaatdlg = MessageBox.Show(this, bericht, caption, knoppen, MessageBoxIcon.Warning);
                            // Yes retries the same Add, Cancel ends the run after this item, and
                            // No gives up this item only.
                            if (resultaatdlg == DialogResult.Yes)
                                continue;
                            else if (resultaatdlg == DialogResult.Cancel)
                                stop = true;
                        }
                        else
                        {
                            bericht = string.Format("{0}. De omschrijving van de oorzaak is: '{1}'.", bericht, resultaat);
                            MessageBox.Show(this, bericht, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        break;
                    }

                    uitvoering[i] = true;
                    // Collected so that the new copies can be selected after the refill.
                    nieuwelingen.Add(IDKopie);
                    break;
                } while (true);

                if (stop)
                    break;
            }

            this.VulLijst(mNiveausBeschikbaarBijLaden);

            List<DhKleurverwijzing> verwijzingen = new List<DhKleurverwijzing>();
            for (int i = 0; i < nieuwelingen.Count; i++)
                verwijzingen.Add(new DhKleurverwijzing(nieuwelingen[i]));
            uctrlLijst.Selectie = verwijzingen;

            return uitvoering;
        }

        /// <summary>
        /// Moves each item to the target level by adding a copy under the same id and then removing
        /// the original, and returns one flag per input item. Both the target and each source level
        /// must be available and modifiable, otherwise the item is skipped. After the run the list
        /// is refilled and the input items are assigned back as the selection.
        /// </summary>
        private List<bool> VerplaatsVerwijzingen(List<DhKleurverwijzing> Verwijzingen, NivoType DoelNiveau)
        {
            List<bool>  uitvoering = Enumerable.Repeat(false, Verwijzingen.Count).ToList();

            if (!IsNiveauBeschikbaar(DoelNiveau) || !IsNiveauWijzigbaar(DoelNiveau)) return uitvoering;

            string  caption = "Kleur verplaatsen";
            for (int i = 0; i < Verwijzingen.Count; i++)
            {
                DhKleurverwijzing origineel = Verwijzingen[i];
                if (!IsNiveauBeschikbaar(origineel.BiebNiveau) || !IsNiveauWijzigbaar(origineel.BiebNiveau)) continue;

                string  nieuwenaam = origineel.Kleur.Naam;
                // When the name and gamma already exist in the target, KleurVerplaatsenDialoog
                // decides. No renames the moved color, avoiding target names that start with its
                // name; Cancel skips this item.
                if (DhKleurenManager.Exists(DoelNiveau, origineel.Kleur.Naam, origineel.Kleur.Gamma))
                {
                    using (KleurVerplaatsenDialoog dlg = new KleurVerplaatsenDialoog())
                    {
                        DialogResult vraag = dlg.ShowDialog(this);
                        if (vraag == DialogResult.Yes)
                        {
                            string  bericht = "Deze functionaliteit is nog niet beschikbaar. Het wachten is op een API voor zoeken op eigenschap.";
                            MessageBox.Show(this, bericht, "Kleur omleiden", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                        else if (vraag == DialogResult.No)
                        {
                            string origineleNaam = origineel.Kleur.Naam;
                            List<string> namen = DhKleurenManager.Compile(DoelNiveau, DhKleurenManager.BenamingVeld.Naam);
                            namen = namen.FindAll(delegate (string Naam) { return Naam.StartsWith(origineleNaam); });
                            nieuwenaam = DhKleurenManager.MaakNieuweNaam(origineleNaam, namen, "{0} ({1})");
                        }
                        else if (vraag == DialogResult.Cancel)
                        {
                            continue;
                        }
                    }
                }

                DhKleur   kleur = origineel.Kleur.Copy();
                kleur.Naam = nieuwenaam;

                // The new reference reuses the original id and receives the renamed copy and the
                // target level through ZetCache before Add. The rollback below removes the color
                // through this reference.
                DhKleurverwijzing nieuwe = new DhKleurverwijzing(origineel.ID);
                nieuwe.ZetCache(kleur, DoelNiveau);

                DhKleurenDb.MutatieResultaat resultaat;
                // Adding before removing means a failed Add leaves the original untouched and the
                // run moves on. A failed Remove is followed by removing the added copy, so the
                // color is not left in both levels.
                if (!DhKleurenManager.Add(DoelNiveau, nieuwe.ID, kleur, out resultaat))
                {
                    string  bericht = string.Format("Het verplaatsen van de kleur met de naam \"{0}\" in het gamma \"{1}\" van niveau {2} naar niveau {3} is niet gelukt",
                        origineel.Kleur.Naam, origineel.Kleur.Gamma, origineel.BiebNiveau, DoelNiveau);
                    bericht = string.Format("{0}. Het kopiëren faalde. De omschrijving van de oorzaak is: '{1}'.", bericht, resultaat);
                    MessageBox.Show(this, bericht, "Kleur verplaatsen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (!DhKleurenManager.Remove(origineel, out resultaat))
                {
                    string bericht = string.Format("Het verwijderen van de kleur met de naam \"{0}\" in het gamma \"{1}\" uit niveau {2} is niet gelukt",
                        kleur.Naam, kleur.Gamma, DoelNiveau);
                    bericht = string.Format("{0}. Het verwijderen faalde. De omschrijving van de oorzaak is: '{1}'.", bericht, resultaat);
                    bool stop = false;
                    // If that rollback also fails, the message gets the support notice and the
                    // whole run stops, because neither removal succeeded.
                    if (!DhKleurenManager.Remove(nieuwe, out resultaat))
                    {
                        bericht += Environment.NewLine + Environment.NewLine + "Een poging om de situatie te herstellen is mislukt. De omschrijving van de oorzaak is: '" + resultaat.ToString() + "'."
							 +  Environment.NewLine + Environment.NewLine +  "Neem contact op met support."
                             + Environment.NewLine + "(U kunt de tekst van deze melding kopiëren (met Ctrl+C) en vervolgens plakken (met Ctrl+V) in uw correspondentie.)";
                        stop = true;
                    }
                    MessageBox.Show(this, bericht, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (stop)
                        break;
                }
                else
                    uitvoering[i] = true;
            }

            this.VulLijst(mNiveausBeschikbaarBijLaden);
            // The input list itself becomes the selection again.
            List<DhKleurverwijzing> verwijzingen = Verwijzingen;
            uctrlLijst.Selectie = verwijzingen;

            return uitvoering;
        }

        /// <summary>
        /// Trims the text and turns a filter made only of asterisks into empty, so it counts as no
        /// filter. Example: " ** " trims to "**", and splitting on '*' with empty parts removed
        /// yields nothing, so the result is empty. "a*" keeps the part "a" and is returned as "a*".
        /// </summary>
        private string SchoonFilterOp(string Filter)
        {
            Filter = Filter.Trim();
            if (Filter.Split(new char[] {'*'}, StringSplitOptions.RemoveEmptyEntries).Length == 0)
                Filter = string.Empty;
            return Filter;
        }

        /// <summary>
        /// True when any of the three shared filters is non-empty; this drives the reset link's
        /// visibility.
        /// </summary>
        private bool IsGefilterd()
        {
            return !string.IsNullOrEmpty(mNaamFilter) || !string.IsNullOrEmpty(mAliasFilter) || !string.IsNullOrEmpty(mGammaFilter);
        }

        /// <summary>
        /// Returns at most MaximaleLengte leading characters. Zero or less gives an empty string,
        /// null or empty text is returned unchanged, and ("Rood", 2) gives "Ro".
        /// </summary>
        private string Truncate(string Tekst, int MaximaleLengte)
        {
            if (MaximaleLengte <= 0)
                return string.Empty;
            else if (string.IsNullOrEmpty(Tekst))
                return Tekst;

            return Tekst.Substring(0, Math.Min(Tekst.Length, MaximaleLengte));
        }

        /// <summary>
        /// Builds a new list and leaves the caller's list untouched. Null gives an empty list;
        /// Onbepaald, levels that IsNiveauAanwezig rejects, and repeats are dropped, keeping
        /// first-occurrence order. Example: [Buro, Onbepaald, Buro, Project] gives [Buro, Project]
        /// if both are present.
        /// </summary>
        private List<NivoType> ControleerNiveaus(List<NivoType> Niveaus)
        {
            List<NivoType> lijst = new List<NivoType>();
            if (Niveaus != null)
            {
                foreach (NivoType Niveau in Niveaus)
                {
                    if (Niveau != NivoType.Onbepaald && DhKleurenManager.IsNiveauAanwezig(Niveau) && !lijst.Contains(Niveau))
                        lijst.Add(Niveau);
                }
            }
            return lijst;
        }

        #region Delegates

        private delegate void VergrendelingGeschondenDelegate(NivoType Niveau, String VergrendelingPad, String Schending);

        #endregion Delegates
    }
}
