/*
 * A WinForms panel for editing a single write step, with the source text in ResultaatTextBox and
 * the target file name in BestandsNaamTextBox. Toon fills both boxes from the first entry of the
 * incoming operation list. On a record action, VoerAktieUit takes the list stored under the
 * "DhReOperaties" key of the post-action context and copies both boxes back into its first entry.
 */
using System.Windows.Forms;


using DhDocument;
using EldaRio;
using LorsaLin;
using FenteNia;
using FenteNiaUI;

namespace FenteNiaUI {
  public class OperatieSchrijfControl : DhWinControl {

		#region Init
		private System.Windows.Forms.Label label15;
		private FenteNiaExpressieTextBox BestandsNaamTextBox;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label9;
		private FenteNiaExpressieTextBox ResultaatTextBox;
		private System.Windows.Forms.Label labelRelatief;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Reads only the first step of the incoming list, and expects it to be a write step.
		/// </summary>
		public override void Toon() {
			// The as casts give null for an object of another type, and OperatieNaarDialoog then
			// throws on its first property read.
			DhReOperatieSchrijf op = ((base.ObjectIn as DhReOperaties)[0] as DhReOperatieSchrijf);
			OperatieNaarDialoog(op);
		}

		/// <summary>
		/// Only a record action copies the panel into the step; any other action is accepted as is.
		/// </summary>
		public override bool VoerAktieUit(DhAktieObject Aktie) {
			if (Aktie is DhAktieOpnemen) {
				// The step comes from the action's post-action context rather than ObjectIn, so
				// the edits are written into the list the action carries.
				DhReOperatieSchrijf op = ((Aktie.NaAktie as DhContext)["DhReOperaties"] as DhReOperaties)[0] as DhReOperatieSchrijf;
				return DialoogNaarOperatie(op);	
			}
			return true;
		}

        /// <summary>
        /// Empty override: actions cause no visual change in this panel.
        /// </summary>
        public override void VerwerkAktieVisueel(DhAktieObject Aktie) {
        }

		#endregion

		public OperatieSchrijfControl() {
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
            label15 = new System.Windows.Forms.Label();
            BestandsNaamTextBox = new FenteNiaExpressieTextBox();
            label16 = new System.Windows.Forms.Label();
            labelRelatief = new System.Windows.Forms.Label();
            this.ResultaatTextBox = new FenteNiaExpressieTextBox();
            label11 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label9
            // 
            label9.Location = new System.Drawing.Point(6, 25);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(64, 16);
            label9.TabIndex = 24;
            label9.Text = "Bron:";
            // 
            // label11
            // 
            label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            label11.Location = new System.Drawing.Point(135, 42);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(16, 16);
            label11.TabIndex = 25;
            label11.Text = ":=";
            // 
            // label15
            // 
            label15.Location = new System.Drawing.Point(7, 73);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(76, 16);
            label15.TabIndex = 11;
            label15.Text = "Opslaan als:";
            // 
            // label16
            // 
            label16.Location = new System.Drawing.Point(7, 8);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(133, 16);
            label16.TabIndex = 9;
            label16.Text = "Schrijf geometriebestand";
            // 
            // labelRelatief
            // 
            labelRelatief.AutoSize = true;
            labelRelatief.Location = new System.Drawing.Point(6, 119);
            labelRelatief.Name = "labelRelatief";
            labelRelatief.Size = new System.Drawing.Size(239, 13);
            labelRelatief.TabIndex = 27;
            labelRelatief.Text = "Wordt opgeslagen in Data\\__TESTRECEPTEN\\";
            // 
            // ResultaatTextBox
            // 
            this.ResultaatTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ResultaatTextBox.Location = new System.Drawing.Point(6, 41);
            this.ResultaatTextBox.Name = "ResultaatTextBox";
            this.ResultaatTextBox.OverschrijfBijDrop = true;
            this.ResultaatTextBox.Size = new System.Drawing.Size(121, 20);
            this.ResultaatTextBox.TabIndex = 5;
            // 
            // BestandsNaamTextBox
            // 
            BestandsNaamTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            BestandsNaamTextBox.Location = new System.Drawing.Point(7, 89);
            BestandsNaamTextBox.Name = "BestandsNaamTextBox";
            BestandsNaamTextBox.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            BestandsNaamTextBox.Size = new System.Drawing.Size(158, 20);
            BestandsNaamTextBox.TabIndex = 15;
            // 
            // OperatieSchrijfControl
            // 
            this.Controls.Add(labelRelatief);
            this.Controls.Add(label11);
            this.Controls.Add(label9);
            this.Controls.Add(this.ResultaatTextBox);
            this.Controls.Add(label15);
            this.Controls.Add(BestandsNaamTextBox);
            this.Controls.Add(label16);
            this.MinimumSize = new System.Drawing.Size(0, 110);
            this.Name = "OperatieSchrijfControl";
            this.Size = new System.Drawing.Size(168, 135);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

		/// <summary>
		/// Both fields are copied as typed, with no check, so an empty name or source is stored as
		/// empty.
		/// </summary>
		private bool DialoogNaarOperatie(DhReOperatieSchrijf OperatieSchrijf) {
			OperatieSchrijf.Verzameling= ResultaatTextBox.Text;
			OperatieSchrijf.TeSchrijven = BestandsNaamTextBox.Text;
			return true;
		}

		private void OperatieNaarDialoog(DhReOperatieSchrijf OperatieSchrijf) {
			ResultaatTextBox.Text = OperatieSchrijf.Verzameling;
			// A missing file name shows as an empty box, while the Tag keeps the stored value,
			// which may be null.
			string Naam = "";
			if (OperatieSchrijf.TeSchrijven != null)
				Naam = OperatieSchrijf.TeSchrijven;
			BestandsNaamTextBox.Text = Naam;
			BestandsNaamTextBox.Tag = OperatieSchrijf.TeSchrijven;
		}
	}
}
