/*
 * Edits an operation that runs a recipe document: it shows the chosen recipe's file name and a
 * grid that maps the recipe's variables. Toon and VerwerkAktieVisueel push operation state into
 * the controls, while VoerAktieUit, on an opname action, reads the grid back into the mapping
 * found in the action's context. The Kiezen button opens a recipe file, changes the current
 * operation in place and raises the change as an action that carries a copy and the changed
 * operation. Grid selection is passed on to the control two parent levels up, and the grid's
 * column widths are saved to and restored from XML.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using EldaRio;
using FenteNia;
using LorsaLin;
using DhGeometrie;
using DhDocumentUI;
using DhDocument;
using DhGrid;
using FenteNiaUI;

namespace FenteNiaUI
{
    public class OperatieVoerUitControl : DhWinControl
    {
        private Label label15;
        private TextBox ReceptNaamTextBox;
        private Label label16;
        private DhVarMappingGrid VarMapping;
        private Button KiezenButton;
        private Container components = null;
        /// <summary>
        /// When true, both grid selection handlers return at once without telling the info control;
        /// the shown code only ever sets it to false.
        /// </summary>
        private bool mBenDoof;

        public override void Toon()
        {
            // Assumes ObjectIn holds a DhReOperaties whose first element is a DhReOperatieVoerUit;
            // any other content yields null here, which DialoogUpdaten then dereferences.
            DhReOperatieVoerUit OperatieExe = (ObjectIn as DhReOperaties)[0] as DhReOperatieVoerUit;

            OperatieNaarDialoog(OperatieExe);
        }

        /// <summary>
        /// Only an opname action is handled; every other action type is accepted by returning true,
        /// and the result decides whether the opname may go ahead.
        /// </summary>
        public override bool VoerAktieUit(DhAktieObject Aktie)
        {
            if (Aktie is DhAktieOpnemen)
            {
                // The after-state is a context keyed by type name; it must hold the operation list
                // and may hold a variable mapping, which reads as null when absent.
                DhContext Naaktie = (Aktie.NaAktie as DhContext);
                DhReOperatieVoerUit OperatieExe = (Naaktie["DhReOperaties"] as DhReOperaties)[0] as DhReOperatieVoerUit;
                DhReVariabeleMapping VarMap = Naaktie["DhReVariabeleMapping"] as DhReVariabeleMapping;

                return DialoogNaarOperatie(OperatieExe, VarMap);
            }
            return true;
        }
        /// <summary>
        /// Keeps the view in step with actions: an inserted or removed mapping adds or drops one
        /// grid row, and a change of recipe redraws the whole control from the action's
        /// after-state. Other actions leave the view as it is.
        /// </summary>
        public override void VerwerkAktieVisueel(DhAktieObject Aktie)
        {
            if (Aktie is DhAktieInvoegen)
            {
                DhAktieInvoegen Aktie1 = Aktie as DhAktieInvoegen;

                if (Aktie1.InTeVoegen is DhReVariabeleMapping)
                {
                    ParameterInvoegen(Aktie1.InTeVoegen as DhReVariabeleMapping);
                    return;
                }
            }
            else if (Aktie is DhAktieVerwijderen)
            {
                DhAktieVerwijderen Aktie1 = Aktie as DhAktieVerwijderen;

                if (Aktie1.TeVerwijderen is DhReVariabeleMapping)
                {
                    ParameterVerwijderen(Aktie1.TeVerwijderen as DhReVariabeleMapping);
                    return;
                }
            }
            else if (Aktie is DhAktieVoerUitWijzigen)
            {
                // For this action NaAktie is the operation itself, not a context, matching how
                // KiezenButton_Click builds it.
                OperatieNaarDialoog(Aktie.NaAktie as DhReOperatieVoerUit);
            }
        }
        public OperatieVoerUitControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            mBenDoof = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label15 = new System.Windows.Forms.Label();
            ReceptNaamTextBox = new System.Windows.Forms.TextBox();
            label16 = new System.Windows.Forms.Label();
            this.KiezenButton = new System.Windows.Forms.Button();
            this.VarMapping = new FenteNiaUI.DhVarMappingGrid();
            this.SuspendLayout();
            // 
            // label15
            // 
            label15.Location = new System.Drawing.Point(7, 24);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(64, 16);
            label15.TabIndex = 11;
            label15.Text = "Naam:";
            // 
            // ReceptNaamTextBox
            // 
            ReceptNaamTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            ReceptNaamTextBox.Location = new System.Drawing.Point(7, 49);
            ReceptNaamTextBox.Name = "ReceptNaamTextBox";
            ReceptNaamTextBox.ReadOnly = true;
            ReceptNaamTextBox.Size = new System.Drawing.Size(250, 20);
            ReceptNaamTextBox.TabIndex = 10;
            // 
            // label16
            // 
            label16.Location = new System.Drawing.Point(7, 4);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(120, 16);
            label16.TabIndex = 9;
            label16.Text = "Voer recept uit";
            // 
            // KiezenButton
            // 
            this.KiezenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.KiezenButton.Location = new System.Drawing.Point(190, 0);
            this.KiezenButton.Name = "KiezenButton";
            this.KiezenButton.Size = new System.Drawing.Size(71, 22);
            this.KiezenButton.TabIndex = 13;
            this.KiezenButton.Text = "Kiezen...";
            this.KiezenButton.UseVisualStyleBackColor = true;
            this.KiezenButton.Click += new System.EventHandler(this.KiezenButton_Click);
            // 
            // VarMapping
            // 
            this.VarMapping.AllowDrop = true;
            this.VarMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.VarMapping.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.VarMapping.Location = new System.Drawing.Point(8, 76);
            this.VarMapping.MultiselectieToestaan = false;
            this.VarMapping.Name = "VarMapping";
            this.VarMapping.NullTekst = "<geen waarde>";
            this.VarMapping.Size = new System.Drawing.Size(250, 104);
            this.VarMapping.TabIndex = 12;
            this.VarMapping.DragDrop += new System.Windows.Forms.DragEventHandler(this.VarMapping_DragDrop);
            this.VarMapping.DragGestart += new DhGrid.DhBasisGrid.DragGestartDelegate(this.EigenschapDrag);
            this.VarMapping.DragEnter += new System.Windows.Forms.DragEventHandler(this.VarMapping_DragEnter);
            this.VarMapping.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate(this.NaSelectie);
            this.VarMapping.SelectieVeranderend += new DhGrid.DhBasisGrid.SelectieVeranderendDelegate(this.VoorSelectie);
            // 
            // OperatieVoerUitControl
            // 
            this.Controls.Add(this.KiezenButton);
            this.Controls.Add(this.VarMapping);
            this.Controls.Add(label15);
            this.Controls.Add(ReceptNaamTextBox);
            this.Controls.Add(label16);
            this.MinimumSize = new System.Drawing.Size(0, 110);
            this.Name = "OperatieVoerUitControl";
            this.Size = new System.Drawing.Size(264, 183);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Lets the info control veto a row change: its answer in the CancelEventArgs is copied
        /// onto the grid's own cancel flag.
        /// </summary>
        void VoorSelectie(object sender, DhGrid.GridSelectieCancelArgs e)
        {
            if (mBenDoof) return;

            System.ComponentModel.CancelEventArgs CancelArgs = new CancelEventArgs();

            GeefInfoControl().OnBeforeSelection(CancelArgs);

            e.Cancel = CancelArgs.Cancel;
        }
        /// <summary>
        /// Hands the newly selected mapping to the info control and then fires OnAfterSelection.
        /// The active row number goes through VanRijNaarRecordIndex before GeefVarMap, which takes
        /// a record index.
        /// </summary>
        void NaSelectie(object sender, DhGrid.GridSelectieArgs Args)
        {
            if (mBenDoof) return;

            DhWinControl InfoControl = GeefInfoControl();
            InfoControl.NaamObjectUit = "DhReVariabeleMapping";

            int Index = Args.ActieveRij;
            InfoControl.ObjectUit = VarMapping.GeefVarMap(VarMapping.VanRijNaarRecordIndex(Index));

            EventArgs SelectionArgs = new EventArgs();

            InfoControl.OnAfterSelection(SelectionArgs);
        }
        private void EigenschapDrag(object sender, DhGrid.GridSelectieArgs e)
        {
            
        }
        private void VarMapping_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            
        }

        private void VarMapping_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {

        }

        /// <summary>
        /// Lets the user pick a recipe file and applies it as one action. Nothing happens unless
        /// Dialoog.MaakOpname() returns true, or when the open dialog fails or yields no
        /// FenteNiaDocument.
        /// </summary>
        private void KiezenButton_Click(object sender, System.EventArgs e)
        {
            if (!Dialoog.MaakOpname()) return;

            DhDocumentOnderwerp Document = DhRegistratie.GeefOnderwerp("DhDocumentUI.DhDocumentOnderwerp") as DhDocumentOnderwerp;
            DhDocumentFilter Filter = new DhDocumentFilter();
            string Toelichting = "Selecteer het recept bestand";

            Filter.ReceptMag = true;

            DhContext OpenContext = new DhContext();
            if (Document.OpenDocument(Filter, Toelichting, true, false, false, OpenContext))
            {
                FenteNiaDocument Doc = OpenContext["FenteNiaDocument"] as FenteNiaDocument;

                //Is het hier wel een recept?
                if (Doc != null)
                {
                    // The Copy result, given the same ObjectId, becomes VoorAktie; the operation
                    // held by the dialog is changed below and becomes NaAktie, so OperatieNieuw
                    // holds the state before the change.
                    DhReOperatieVoerUit OperatieOud = (Dialoog.GeefHuidig("DhReOperaties") as DhReOperaties)[0] as DhReOperatieVoerUit;
                    DhReOperatieVoerUit OperatieNieuw = OperatieOud.Copy() as DhReOperatieVoerUit;

                    OperatieNieuw.ObjectId = OperatieOud.ObjectId;

                    OperatieOud.ReceptReferentie.Document = Doc;
                    // The reference is pointed at the new document first, then the mapping merges
                    // the variables of that same document.
                    OperatieOud.VarMapping.MergeVariabelen(Doc);
                    

                    DhAktieVoerUitWijzigen Aktie = new DhAktieVoerUitWijzigen();

                    Aktie.VoorAktie = OperatieNieuw;
                    Aktie.NaAktie = OperatieOud;

                    DhAktieEventArgs Args = new DhAktieEventArgs();
                    Args.Aktie = Aktie;

                    // Neither the name box nor the grid is updated here; that is left to the
                    // handling of this action, for which VerwerkAktieVisueel redraws from NaAktie.
                    OnAktie(this, Args);
                }

                

            }
        }


        /// <summary>
        /// Saves the grid's column widths as a GridKolomBreedten element, version 1, with one
        /// KolomBreedte child per column.
        /// </summary>
        public override void XmlWrite(XmlTextWriter xmlOut)
        {
            XmlWriteIntro(xmlOut);

            int Cur_Version = 1;
            xmlOut.WriteStartElement("GridKolomBreedten");

            xmlOut.WriteAttributeString("Versie", Cur_Version.ToString());

            // The count is the larger of live columns and stored defaults, so remembered widths of
            // columns not now shown are kept. Example: 3 live columns and 5 defaults give Aantal
            // 5; columns 0 to 2 are read from the grid and also stored as defaults, and 3 and 4
            // come from the stored defaults.
            int Aant_Kols = VarMapping.AantalKolommen;
            if (Aant_Kols < VarMapping.AantalDefaultKolomBreedtes)
                Aant_Kols = VarMapping.AantalDefaultKolomBreedtes;
                

            xmlOut.WriteAttributeString("Aantal", Aant_Kols.ToString());

            for (int i = 0; i < Aant_Kols; ++i)
            {

                int KolomBreedte = 0;
                if (i < VarMapping.AantalKolommen)
                {
                    KolomBreedte = Convert.ToInt32(VarMapping.GeefKolomBreedte(i));
                    VarMapping.ZetDefaultKolomBreedte(i, KolomBreedte);
                }    
                else
                {
                    KolomBreedte = VarMapping.GeefDefaultKolomBreedte(i);
                    
                }
                xmlOut.WriteElementString("KolomBreedte", KolomBreedte.ToString());
            }

            // WriteEndElement closes the innermost open element: this call closes
            // GridKolomBreedten, and the next two close elements that were open before it, so
            // their number must match what is open when this method starts.
            xmlOut.WriteEndElement();
            xmlOut.WriteEndElement();
           
            xmlOut.WriteEndElement();
        }

        /// <summary>
        /// Restores default column widths as written by XmlWrite, and returns without reading when
        /// XmlReadIntro returns false. The loop reads only nodes nested deeper than the element
        /// reached by the first Read, and the final Read moves past its end.
        /// </summary>
        public override void XmlRead(XmlTextReader xmlIn)
        {
            if (!XmlReadIntro(xmlIn)) return;

            xmlIn.Read();
            if (!xmlIn.IsEmptyElement)
            {
                int Path_Depth = xmlIn.Depth;
                while (xmlIn.Read() && xmlIn.Depth > Path_Depth)
                {
                    if (xmlIn.Name == "GridKolomBreedten")
                    {
                        // Convert.ToInt32 turns a missing attribute (null) into 0, so then no
                        // widths are read.
                        int AantKols = Convert.ToInt32(xmlIn.GetAttribute("Aantal"));

                        for (int i = 0; i < AantKols; ++i)
                        {
                            int KolomBreedte = Convert.ToInt32(xmlIn.ReadElementString());

                            // Image columns always get width 20, whatever width was stored.
                            if (VarMapping.GeefCelSoort(i) == DhGrid.CelSoorten.Afbeelding)
                            {
                                VarMapping.ZetDefaultKolomBreedte(i, 20);    //image
                            }
                            else
                            {
                                VarMapping.ZetDefaultKolomBreedte(i, KolomBreedte);
                            }
                        }
                    }
                }
            }
            xmlIn.Read();
        }


        /// <summary>
        /// Returns true without reading when there is neither a mapping in the context nor a chosen
        /// recipe document; otherwise the grid's LeesVarMap result decides, even when the mapping
        /// is null.
        /// </summary>
        bool DialoogNaarOperatie(DhReOperatieVoerUit OperatieExe, DhReVariabeleMapping VarMap)
        {
            if (VarMap == null && OperatieExe.ReceptReferentie.Document == null)
            {
                return true;
            }

            return VarMapping.LeesVarMap(VarMap);
        }
        void OperatieNaarDialoog(DhReOperatieVoerUit OperatieExe)
        {
            DialoogUpdaten(OperatieExe);
        }

        /// <summary>
        /// Fills the name box with the recipe's file name, or empty text when no document is set,
        /// then rebuilds the grid.
        /// </summary>
        void DialoogUpdaten(DhReOperatieVoerUit OperatieExe)
        {
            string BestandsNaam;

            if (OperatieExe.ReceptReferentie.Document != null)
                BestandsNaam = OperatieExe.ReceptReferentie.Document.BestandsNaam;
            else
                BestandsNaam = "";

            ReceptNaamTextBox.Text = BestandsNaam;

            // The mapping is set before the variables, and Toon runs only after both are set. When
            // the reference has no document, or its contents are not a DhReRecept, the grid is
            // left without Variabelen.
            VarMapping.VarMaps = OperatieExe.VarMapping;
            VarMapping.InfoTonen = true;
            VarMapping.Variabelen = null;

            if (OperatieExe.ReceptReferentie.Document != null)
            {
                DhReRecept Recept = OperatieExe.ReceptReferentie.Document.Inhoud as DhReRecept;
                
                if (Recept != null)
                {
                    VarMapping.Variabelen = Recept.Variabelen;
                }
            }

            VarMapping.Toon();

            // After the rebuild the info control gets a null DhReVariabeleMapping and
            // OnAfterSelection, so it no longer shows a mapping from before the rebuild.
            DhWinControl InfoControl = GeefInfoControl();
            InfoControl.NaamObjectUit = "DhReVariabeleMapping";
            InfoControl.ObjectUit = null;
            EventArgs Args = new EventArgs();
            InfoControl.OnAfterSelection(Args);
            
        }
        void ParameterInvoegen(DhReVariabeleMapping VarMap)
        {
            VarMapping.VoegRijToe(VarMap);
        }
        void ParameterVerwijderen(DhReVariabeleMapping VarMap)
        {
            VarMapping.VerwijderVarMap(VarMap);               
        }

        /// <summary>
        /// Requires the grandparent to be a DhWinControl; otherwise null comes back and every
        /// caller dereferences it.
        /// </summary>
        DhWinControl GeefInfoControl()
        {
            return Parent.Parent as DhWinControl;
        }
    }
}
