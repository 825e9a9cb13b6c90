/*
 * Dialog for editing two colours, background and selection. The constructor stores the starting
 * colours, the Load handler shows them on the two KleurButton controls, and each button click
 * opens an RGBADialoog through MaakKleurKeuze and keeps the result. The caller reads
 * AchtergrondKleurKeuze and SelectieKleurKeuze after the form closes. Both values change as soon
 * as a colour is picked, whether the form later closes with OK or Annuleren.
 */
using System.Drawing;
using System.Windows.Forms;

using TorleVel;
using TorleVel.Controls;

namespace FenleRexToolForms
{

	public class KleurenForm: Form
	{

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuleren;
		private System.Windows.Forms.Label lAchtergrondkleur;
		private System.Windows.Forms.Label lSelectiekleur;
		private KleurButton btnAchtergrondkleur;
		private KleurButton btnSelectiekleur;
		private System.ComponentModel.Container components;

		//-- constructor -------------------------------------------------------

		public KleurenForm(Color HuidigeAchtergrondKleur, Color HuidigeSelectieKleur)
		{
			InitializeComponent();
			// The controls exist after InitializeComponent, but they get these colours only in
			// KleurenForm_Load.
			mAchtergrondKleurKeuze = HuidigeAchtergrondKleur;
			mSelectieKleurKeuze = HuidigeSelectieKleur;
		}

		//-- destructor --------------------------------------------------------

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		//-- properties --------------------------------------------------------

		private Color mAchtergrondKleurKeuze;
		public Color AchtergrondKleurKeuze
		{
  get { return mAchtergrondKleurKeuze; }
		}
		
		private Color mSelectieKleurKeuze;
		public Color SelectieKleurKeuze
		{
  get { return mSelectieKleurKeuze; }
		}
		
		//-- methods -----------------------------------------------------------

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuleren = new System.Windows.Forms.Button();
			this.lAchtergrondkleur = new System.Windows.Forms.Label();
			this.lSelectiekleur = new System.Windows.Forms.Label();
			this.btnAchtergrondkleur = new KleurButton();
			this.btnSelectiekleur = new KleurButton();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(175, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 24);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			// 
			// btnAnnuleren
			// 
			this.btnAnnuleren.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuleren.Location = new System.Drawing.Point(175, 48);
			this.btnAnnuleren.Name = "btnAnnuleren";
			this.btnAnnuleren.Size = new System.Drawing.Size(75, 23);
			this.btnAnnuleren.TabIndex = 1;
			this.btnAnnuleren.Text = "Annuleren";
			// 
			// lAchtergrondkleur
			// 
			this.lAchtergrondkleur.Location = new System.Drawing.Point(8, 16);
			this.lAchtergrondkleur.Name = "lAchtergrondkleur";
			this.lAchtergrondkleur.Size = new System.Drawing.Size(96, 16);
			this.lAchtergrondkleur.TabIndex = 0;
			this.lAchtergrondkleur.Text = "Achtergrondkleur:";
			// 
			// lSelectiekleur
			// 
			this.lSelectiekleur.Location = new System.Drawing.Point(8, 49);
			this.lSelectiekleur.Name = "lSelectiekleur";
			this.lSelectiekleur.Size = new System.Drawing.Size(88, 16);
			this.lSelectiekleur.TabIndex = 0;
			this.lSelectiekleur.Text = "Selectiekleur:";
			// 
			// btnAchtergrondkleur
			// 
			this.btnAchtergrondkleur.Location = new System.Drawing.Point(104, 10);
			this.btnAchtergrondkleur.Name = "btnAchtergrondkleur";
			this.btnAchtergrondkleur.Size = new System.Drawing.Size(48, 28);
			this.btnAchtergrondkleur.TabIndex = 2;
			this.btnAchtergrondkleur.UseVisualStyleBackColor = false;
			this.btnAchtergrondkleur.Click += new System.EventHandler(this.btnAchtergrondkleur_Click);
			// 
			// btnSelectiekleur
			// 
			this.btnSelectiekleur.Location = new System.Drawing.Point(104, 43);
			this.btnSelectiekleur.Name = "btnSelectiekleur";
			this.btnSelectiekleur.Size = new System.Drawing.Size(48, 28);
			this.btnSelectiekleur.TabIndex = 3;
			this.btnSelectiekleur.UseVisualStyleBackColor = false;
			this.btnSelectiekleur.Click += new System.EventHandler(this.btnSelectiekleur_Click);
			// 
			// KleurenForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnnuleren;
			this.ClientSize = new System.Drawing.Size(260, 81);
			this.Controls.Add(this.btnSelectiekleur);
			this.Controls.Add(this.btnAchtergrondkleur);
			this.Controls.Add(this.btnAnnuleren);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lAchtergrondkleur);
			this.Controls.Add(this.lSelectiekleur);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KleurenForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Kleuren";
			this.Load += new System.EventHandler(this.KleurenForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void KleurenForm_Load(object sender, System.EventArgs e)
		{
			btnAchtergrondkleur.RGBA = mAchtergrondKleurKeuze;
			btnSelectiekleur.RGBA = mSelectieKleurKeuze;
		}
		
		private void btnAchtergrondkleur_Click(object sender, System.EventArgs e)
		{
			// The field is updated first so the button shows exactly the value MaakKleurKeuze
			// returned.
			mAchtergrondKleurKeuze = MaakKleurKeuze(mAchtergrondKleurKeuze);
			btnAchtergrondkleur.RGBA = mAchtergrondKleurKeuze;
		}
		
		private void btnSelectiekleur_Click(object sender, System.EventArgs e)
		{
			mSelectieKleurKeuze = MaakKleurKeuze(mSelectieKleurKeuze);
			btnSelectiekleur.RGBA = mSelectieKleurKeuze;
		}
		
		/// <summary>
		/// Returns the chosen colour, or StartKleur unchanged when the dialog is cancelled or gives
		/// no value.
		/// </summary>
		private Color MaakKleurKeuze(Color StartKleur)
		{
			// The using block disposes whatever DhKleurenManager.RGBDialoog returns once the
			// choice is read.
			using (RGBADialoog KleurenDialoog = DhKleurenManager.RGBDialoog)
			{
				KleurenDialoog.NullToestaan = false;
				KleurenDialoog.Kleur = StartKleur;
				if (KleurenDialoog.ShowDialog(this) == DialogResult.OK)
				{
					// Kleur is nullable, so the cast on the next line runs only when the check
					// passes.
					if (KleurenDialoog.Kleur.HasValue)
						return (Color)KleurenDialoog.Kleur;
				}
			}
			return StartKleur;
		}
		
	}

}
