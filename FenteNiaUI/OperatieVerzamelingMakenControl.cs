/*
 * Edits a DhReOperatieVerzamelingMaken in a WinForms control. Toon copies the first operation in
 * ObjectIn into the text boxes and combo boxes. On a DhAktieOpnemen action, VoerAktieUit writes
 * those fields back into the first operation of the action's context. The Load handler fills both
 * combo boxes, so they have no items until the control has loaded. Separator values go through the
 * DhReOperatie conversion helpers in both directions.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

using DhDocument;
using EldaRio;
using LorsaLin;
using DhGrid;
using FenteNia;
using DhGeometrie;
using FenteNiaUI;

namespace FenteNiaUI {
  public class OperatieVerzamelingMakenControl : DhWinControl {

		#region Init
		private FenteNiaExpressieTextBox AanVerzamelingTextBox;
		private FenteNiaExpressieTextBox VullingTextBox;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox WaardeTypeComboBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBoxScheidingsteken;
		private System.ComponentModel.Container components = null;

		public override void Toon() {
			// Only element 0 of the DhReOperaties collection is edited; any other operations in it
			// are left alone.
			DhReOperatieVerzamelingMaken op = ((base.ObjectIn as DhReOperaties)[0] as DhReOperatieVerzamelingMaken);
			OperatieNaarDialoog(op);
		}

		public override bool VoerAktieUit(DhAktieObject Aktie) {
			if (Aktie is DhAktieOpnemen) {
				// The operation comes from the "DhReOperaties" entry of the action's NaAktie
				// context, and the save result is returned, so an empty separator stops the
				// action.
				DhReOperatieVerzamelingMaken op = ((Aktie.NaAktie as DhContext)["DhReOperaties"] as DhReOperaties)[0] as DhReOperatieVerzamelingMaken;
				return DialoogNaarOperatie(op);	
			}
			// Any other kind of action passes without touching the operation.
			return true;
		}

		#endregion

		public OperatieVerzamelingMakenControl() {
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
			label1 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			label10 = new System.Windows.Forms.Label();
			AanVerzamelingTextBox = new FenteNiaExpressieTextBox();
			VullingTextBox = new FenteNiaExpressieTextBox();
			this.WaardeTypeComboBox = new System.Windows.Forms.ComboBox();
			label2 = new System.Windows.Forms.Label();
			this.comboBoxScheidingsteken = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 25);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(154, 16);
			this.label9.TabIndex = 33;
			this.label9.Text = "Verzameling:";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 9);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(215, 16);
			this.label10.TabIndex = 31;
			this.label10.Text = "Verzameling maken";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(9, 68);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(41, 13);
			label1.TabIndex = 39;
			label1.Text = "Vulling:";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(9, 110);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(89, 13);
			label3.TabIndex = 41;
			label3.Text = "Scheidingsteken:";
			// 
			// AanVerzamelingTextBox
			// 
			this.AanVerzamelingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.AanVerzamelingTextBox.Location = new System.Drawing.Point(3, 44);
			this.AanVerzamelingTextBox.Name = "AanVerzamelingTextBox";
			this.AanVerzamelingTextBox.OverschrijfBijDrop = true;
			this.AanVerzamelingTextBox.Size = new System.Drawing.Size(233, 20);
			this.AanVerzamelingTextBox.TabIndex = 35;
			// 
			// VullingTextBox
			// 
			this.VullingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.VullingTextBox.Location = new System.Drawing.Point(3, 86);
			this.VullingTextBox.Name = "VullingTextBox";
			this.VullingTextBox.Size = new System.Drawing.Size(233, 20);
			this.VullingTextBox.TabIndex = 36;
			// 
			// WaardeTypeComboBox
			// 
			this.WaardeTypeComboBox.FormattingEnabled = true;
			this.WaardeTypeComboBox.Location = new System.Drawing.Point(3, 170);
			this.WaardeTypeComboBox.Name = "WaardeTypeComboBox";
			this.WaardeTypeComboBox.Size = new System.Drawing.Size(177, 21);
			this.WaardeTypeComboBox.TabIndex = 42;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(11, 152);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(68, 13);
			label2.TabIndex = 43;
			label2.Text = "Waardetype:";
			// 
			// comboBoxScheidingsteken
			// 
			this.comboBoxScheidingsteken.FormattingEnabled = true;
			this.comboBoxScheidingsteken.Location = new System.Drawing.Point(3, 128);
			this.comboBoxScheidingsteken.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.comboBoxScheidingsteken.Name = "comboBoxScheidingsteken";
			this.comboBoxScheidingsteken.Size = new System.Drawing.Size(100, 21);
			this.comboBoxScheidingsteken.TabIndex = 40;
			// 
			// OperatieVerzamelingMakenControl
			// 
			this.Controls.Add(this.comboBoxScheidingsteken);
			this.Controls.Add(label2);
			this.Controls.Add(this.WaardeTypeComboBox);
			this.Controls.Add(label3);
			this.Controls.Add(label1);
			this.Controls.Add(this.AanVerzamelingTextBox);
			this.Controls.Add(this.VullingTextBox);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label10);
			this.MinimumSize = new System.Drawing.Size(110, 0);
			this.Name = "OperatieVerzamelingMakenControl";
			this.Size = new System.Drawing.Size(249, 199);
			this.Load += new System.EventHandler(this.OperatieVerzamelingMakenControl_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        private bool DialoogNaarOperatie(DhReOperatieVerzamelingMaken Operatie) {
            string scheidingsTeken = comboBoxScheidingsteken_Lees();
            // The separator is checked before any field is written, so a rejected save leaves the
            // operation as it was.
            if (String.IsNullOrEmpty(scheidingsTeken)) {
                MessageBox.Show("Scheidingsteken moet minstens één karakter bevatten");
                return false;
            }
			Operatie.Verzameling = AanVerzamelingTextBox.Text;
			Operatie.VullingExpressie = VullingTextBox.Text;
            Operatie.ScheidingsTeken = scheidingsTeken;
            // SelectedItem is null when no type is chosen, and that null is handed to
            // TypeFromString unchanged.
            string waardeType = WaardeTypeComboBox.SelectedItem as string;
            Operatie.WaardeType = DhWaarde.TypeFromString(waardeType);
			return true;
		}

		private void OperatieNaarDialoog(DhReOperatieVerzamelingMaken Operatie) {
			AanVerzamelingTextBox.Text = Operatie.Verzameling;
			VullingTextBox.Text = Operatie.VullingExpressie;
            this.comboBoxScheidingsteken_Toon(Operatie.ScheidingsTeken);
            // An item is only selected if this string matches one of the names added in the Load
            // handler.
            WaardeTypeComboBox.SelectedItem = DhWaarde.TypeToString(Operatie.WaardeType);
        }

        private void comboBoxScheidingsteken_Toon(string waarde) {
            comboBoxScheidingsteken.Text = DhReOperatie.ScheidingsTekenToString(waarde);
        }

        private string comboBoxScheidingsteken_Lees() {
            return DhReOperatie.StringToScheidingsTeken(comboBoxScheidingsteken.Text);
        }

		private void OperatieVerzamelingMakenControl_Load(object sender, EventArgs e) {
            List<String> lst = DhWaarde.GeefReceptTypes();
            for(int ix = 0; ix < lst.Count; ix ++) {
                WaardeTypeComboBox.Items.Add(lst[ix]);
            }
            // Word entries such as TAB and SPATIE are shown as typed; comboBoxScheidingsteken_Lees
            // passes the text through StringToScheidingsTeken before it is stored.
            string[] scheidingstekens = new string[] {"TAB", ";", ",", "SPATIE", "~", "|", "ENTER"};
            foreach (string str in scheidingstekens) {
                comboBoxScheidingsteken.Items.Add(str);
            }
		}
	}
}
