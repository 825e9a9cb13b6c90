/*
 * Edits a single file-add operation through three expression text boxes. Toon copies the first
 * operation in ObjectIn into the boxes. VoerAktieUit, on a DhAktieOpnemen action, writes the box
 * texts back into the first operation stored under "DhReOperaties" in the action's context. Any
 * other action is accepted unchanged.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EldaRio;
using FenteNia;

namespace FenteNiaUI
{
	public class OperatieBestandToevoegenControl : DhWinControl
	{
		#region Interne datavelden

		private FenteNiaExpressieTextBox VerzamelingTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label8;
		private FenteNiaExpressieTextBox ExpressieTextBox;
		private System.Windows.Forms.Label label9;
		private FenteNiaExpressieTextBox ToeTeVoegenTextBox;
		private System.Windows.Forms.Label label10;
		private System.ComponentModel.Container components = null;

		#endregion

		#region Overrides DhWinControl

		public override void Toon()
		{
			DhReOperatieBestandToevoegen DhReOperatieBestandToevoegen;

			// Only element 0 is used, and the as cast yields null when that element is another
			// operation type.
			DhReOperatieBestandToevoegen = ((DhReOperaties)ObjectIn)[0] as DhReOperatieBestandToevoegen;
			OperatieNaarDialoog(DhReOperatieBestandToevoegen);
		}

		public override bool VoerAktieUit(DhAktieObject Aktie)
		{
			if(Aktie is DhAktieOpnemen)
			{
				DhReOperatieBestandToevoegen DhReOperatieBestandToevoegen;

				// The target is the operation in the action's context, not ObjectIn, so recording
				// writes to whatever list the action carries.
				DhReOperatieBestandToevoegen = (((DhContext)Aktie.NaAktie)["DhReOperaties"] as DhReOperaties)[0] as DhReOperatieBestandToevoegen;
				return DialoogNaarOperatie(DhReOperatieBestandToevoegen);
			}
			return true;
		}

		#endregion

		#region Constructors

		public OperatieBestandToevoegenControl()
		{
			// required for windows forms designer.
			InitializeComponent();
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Interne Methodes

		private void InitializeComponent()
		{
			this.VerzamelingTextBox = new FenteNiaExpressieTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.ExpressieTextBox = new FenteNiaExpressieTextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.ToeTeVoegenTextBox = new FenteNiaExpressieTextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// VerzamelingTextBox
			// 
			this.VerzamelingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.VerzamelingTextBox.Location = new System.Drawing.Point(8, 88);
			this.VerzamelingTextBox.Name = "VerzamelingTextBox";
			this.VerzamelingTextBox.OverschrijfBijDrop = true;
			this.VerzamelingTextBox.Size = new System.Drawing.Size(184, 20);
			this.VerzamelingTextBox.TabIndex = 33;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(38, 16);
			this.label2.TabIndex = 38;
			this.label2.Text = "Aan:";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 112);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(64, 16);
			this.label8.TabIndex = 35;
			this.label8.Text = "Op plaats:";
			// 
			// ExpressieTextBox
			// 
			this.ExpressieTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ExpressieTextBox.Location = new System.Drawing.Point(8, 128);
			this.ExpressieTextBox.Name = "ExpressieTextBox";
			this.ExpressieTextBox.Size = new System.Drawing.Size(184, 20);
			this.ExpressieTextBox.TabIndex = 34;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 25);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(136, 16);
			this.label9.TabIndex = 33;
			this.label9.Text = "Toe te voegen bestand:";
			// 
			// ToeTeVoegenTextBox
			// 
			this.ToeTeVoegenTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ToeTeVoegenTextBox.Location = new System.Drawing.Point(8, 41);
			this.ToeTeVoegenTextBox.Name = "ToeTeVoegenTextBox";
			this.ToeTeVoegenTextBox.OverschrijfBijDrop = true;
			this.ToeTeVoegenTextBox.Size = new System.Drawing.Size(184, 20);
			this.ToeTeVoegenTextBox.TabIndex = 32;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 9);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(194, 16);
			this.label10.TabIndex = 31;
			this.label10.Text = "Bestand toevoegen aan verzameling";
			// 
			// OperatieBestandToevoegenControl
			// 
			this.Controls.Add(this.VerzamelingTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.ExpressieTextBox);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.ToeTeVoegenTextBox);
			this.Controls.Add(this.label10);
			this.Name = "OperatieBestandToevoegenControl";
			this.Size = new System.Drawing.Size(200, 160);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Copies the texts as they are, without parsing or validation, so recording always reports
		/// success.
		/// </summary>
		private bool DialoogNaarOperatie(DhReOperatieBestandToevoegen Operatie)
		{
			Operatie.Verzameling = VerzamelingTextBox.Text;
			Operatie.IndexExpressie = ExpressieTextBox.Text;
			Operatie.VarBestand = ToeTeVoegenTextBox.Text;
			return true;
		}

		/// <summary>
		/// Uses the same three field pairings as DialoogNaarOperatie, so a load followed by a
		/// record leaves the operation unchanged.
		/// </summary>
		private void OperatieNaarDialoog(DhReOperatieBestandToevoegen Operatie)
		{
			VerzamelingTextBox.Text = Operatie.Verzameling;
			ExpressieTextBox.Text = Operatie.IndexExpressie;
			ToeTeVoegenTextBox.Text = Operatie.VarBestand;
		}

		#endregion
	}
}
