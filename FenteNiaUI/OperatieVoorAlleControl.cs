/*
 * Edits a for-each operation through two expression boxes, one for the loop variable and one for
 * the collection it walks. Toon copies the first operation in ObjectIn into the boxes, and an
 * opname action copies the box text back into the operation held in the action's context.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenteNia;
using EldaRio;
using DhGrid;
using FenteNiaUI;

namespace FenteNiaUI
{
    public class OperatieVoorAlleControl : DhWinControl
    {
        private Label label1;
        private FenteNiaExpressieTextBox IndexerTextBox;
        private Label label2;
        private FenteNiaExpressieTextBox VerzamelingTextBox;
        private Container components = null;

        public override void Toon()
        {
            DhReOperatieVoorAlle OperatieExe = (ObjectIn as DhReOperaties)[0] as DhReOperatieVoorAlle;

            OperatieNaarDialoog(OperatieExe);
        }

        /// <summary>
        /// Only an opname action writes back; DialoogNaarOperatie always returns true, so this
        /// control never blocks an opname, and other actions are accepted as they are.
        /// </summary>
        public override bool VoerAktieUit(DhAktieObject Aktie)
        {
            if (Aktie is DhAktieOpnemen)
            {
                // Assumes the context's DhReOperaties starts with a DhReOperatieVoorAlle;
                // otherwise null is passed on and dereferenced in DialoogNaarOperatie.
                DhReOperatieVoorAlle OperatieExe = ((Aktie.NaAktie as DhContext)["DhReOperaties"] as DhReOperaties)[0] as DhReOperatieVoorAlle;

                return DialoogNaarOperatie(OperatieExe);
            }
            return true;
        }

        public OperatieVoorAlleControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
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
            this.label1 = new System.Windows.Forms.Label();
            this.IndexerTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.VerzamelingTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Voor elk";
            // 
            // IndexerTextBox
            // 
            this.IndexerTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.IndexerTextBox.Location = new System.Drawing.Point(8, 16);
            this.IndexerTextBox.Name = "IndexerTextBox";
            this.IndexerTextBox.OverschrijfBijDrop = true;
            this.IndexerTextBox.Size = new System.Drawing.Size(178, 20);
            this.IndexerTextBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "in";
            // 
            // VerzamelingTextBox
            // 
            this.VerzamelingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.VerzamelingTextBox.Location = new System.Drawing.Point(8, 56);
            this.VerzamelingTextBox.Name = "VerzamelingTextBox";
            this.VerzamelingTextBox.OverschrijfBijDrop = true;
            this.VerzamelingTextBox.Size = new System.Drawing.Size(176, 20);
            this.VerzamelingTextBox.TabIndex = 2;
            // 
            // OperatieVoorAlleControl
            // 
            this.Controls.Add(this.VerzamelingTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.IndexerTextBox);
            this.Controls.Add(this.label1);
            this.Name = "OperatieVoorAlleControl";
            this.Size = new System.Drawing.Size(192, 88);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Text is stored as typed, empty text included, with no parsing or check of the
        /// expressions.
        /// </summary>
        bool DialoogNaarOperatie(DhReOperatieVoorAlle Operatie)
        {
            Operatie.Verzameling = VerzamelingTextBox.Text;
            Operatie.Indexer = IndexerTextBox.Text;
            return true;
        }
        void OperatieNaarDialoog(DhReOperatieVoorAlle Operatie)
        {
            VerzamelingTextBox.Text = Operatie.Verzameling;
            IndexerTextBox.Text = Operatie.Indexer;
        }
    }
}
