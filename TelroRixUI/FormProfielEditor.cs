/*
 * A modal dialog lets the user change a profile's width and depth, previews the result on a copy
 * and applies the chosen sizes to the original profile only after OK. Edit keeps the given profile
 * and makes a copy. It fills each NumericUpDown and preset ComboBox from that profile's variable
 * ranges and defaults, draws the copy, then shows the dialog. Each value change validates both
 * sizes, colours a failing value red, enables or disables OK, and redraws the copy. Choosing a
 * preset writes its parsed value into the matching numeric control, which runs the same path.
 * mBezigMetInitialisatie is shared between the init methods and validation, so no preview is drawn
 * while the controls are being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using LorsaLin;
using DhGeometrie;
using TelroRix;
using Stramien.Geometrie;

namespace TelroRixUI
{
	public class FormProfielEditor : Form
	{
		/// <summary>
		/// The profile passed to Edit. Its range and default properties set the control limits and
		/// presets, and it is the profile handed to ParametriseerProfielen on OK.
		/// </summary>
		private DhKozijnBasisObject mProfielBestaand;
		/// <summary>
		/// Preview copy that ToonGeometrie reparametrises and draws. Edit never passes it to
		/// ParametriseerProfielen; callers can still read it through NieuwProfiel.
		/// </summary>
		private DhKozijnBasisObject mProfielNieuw;
		/// <summary>
		/// True only inside InitProfielBreedte and InitProfielHoogte. Validation still runs and
		/// sets OK while it is true; only the redraw is held back.
		/// </summary>
		private bool mBezigMetInitialisatie;

		private System.ComponentModel.IContainer components;
		private Controls.GroepHeader groepHeader1;
		private Controls.GroepHeader groepHeader2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numProfielBreedte;
		private System.Windows.Forms.NumericUpDown numProfielDiepte;
		private System.Windows.Forms.ComboBox cmbProfielBreedte;
		private System.Windows.Forms.ComboBox cmbProfielDiepte;
		private Dh2DViewer.Dh2DViewer viewer;
		private DBBCommonUI.DBBTextButton btnOK;
		private DBBCommonUI.DBBTextButton btnAnnuleren;
		private System.Windows.Forms.CheckBox chkOverigeProfielen;
		private System.Windows.Forms.CheckBox chkKopieMaken;
		private Label lblLetOp;

		public FormProfielEditor()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Both profile properties stay null until Edit has assigned the fields.
		/// </summary>
		public DhKozijnBasisObject BestaandProfiel
		{
			get { return this.mProfielBestaand; }
		}
		public DhKozijnBasisObject NieuwProfiel
		{
			get { return this.mProfielNieuw; }
		}
		/// <summary>
		/// The decimal control value is converted to double here. Edit passes this value and Hoogte
		/// straight to ParametriseerProfielen.
		/// </summary>
		public double Breedte
		{
			get { return (double)this.numProfielBreedte.Value; }
		}
		/// <summary>
		/// Hoogte reads the depth control.
		/// </summary>
		public double Hoogte
		{
			get { return (double)this.numProfielDiepte.Value; }
		}
		/// <summary>
		/// Both checkbox properties are read by Edit only after the dialog closes with OK.
		/// </summary>
		public bool KopieMaken
		{
			get { return this.chkKopieMaken.Checked; }
		}
		public bool OverigeProfielenAanpassen
		{
			get { return this.chkOverigeProfielen.Checked; }
		}

		/// <summary>
		/// profiel must not be null, because Copy is called on it directly.
		/// </summary>
		public bool Edit(Form eigenaar, DhKozijnBasisObject profiel)
		{
			mProfielBestaand = profiel;
			// The copy must exist before InitVariabelen and ToonGeometrie, which parametrise and
			// draw it.
			mProfielNieuw = profiel.Copy();

			InitVariabelen();
			this.ToonGeometrie();

			// Any other dialog result, including closing the window, returns false without calling
			// ParametriseerProfielen.
			bool result = false;
			if (this.ShowDialog(eigenaar).Equals(DialogResult.OK))
			{
				// The chosen sizes are applied to the original profile, not to the preview copy.
				// The method returns true only on OK.
				DhKozijnSessieFactory.Huidig().Kozijn.ParametriseerProfielen(profiel as DhKozijnProfiel, Breedte, Hoogte, KopieMaken, OverigeProfielenAanpassen);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Only sets Enabled on the given control.
		/// </summary>
		private void ActiveerControl(Control ctrl, bool enabled)
		{
			ctrl.Enabled = enabled;
		}
		/// <summary>
		/// Width is initialised before depth. Validation raised from the width control also checks
		/// the depth control, which at that moment still holds its earlier value and bounds.
		/// </summary>
		private void InitVariabelen()
		{
			this.InitProfielBreedte();
			this.InitProfielHoogte();
		}
		private void InitProfielBreedte()
		{
			// The flag stays set while bounds, value and presets are filled in, because each of
			// those assignments raises ValueChanged or SelectedIndexChanged. ValideerAfmetingen
			// then skips the preview, and Edit draws it once afterwards.
			this.mBezigMetInitialisatie = true;
			this.numProfielBreedte.Enabled = true;
			this.cmbProfielBreedte.Enabled = true;

			// These sentinels only survive when no range bound parses. The width then falls back
			// to the current width, so a width of 70 gives the range 70..70.
			decimal minBreedte = decimal.MaxValue;
			decimal maxBreedte = decimal.MinValue;

			if (this.BestaandProfiel.HeeftVariabeleBreedte)
			{
				// The range is the union of every entry: ranges 50..70 and 60..90 give Minimum 50
				// and Maximum 90.
				for (int i = 0; i < this.BestaandProfiel.VariabeleBreedte.Count; i++)
				{
					decimal bestaandeMinBreedte;
					// The bound is read through its string form. A bound that does not parse is
					// ignored rather than narrowing the range.
					if (decimal.TryParse(this.BestaandProfiel.VariabeleBreedte[i].GeefMinimum().ToString(), out bestaandeMinBreedte) && bestaandeMinBreedte < minBreedte)
					{
						minBreedte = bestaandeMinBreedte;
					}

					decimal bestaandeMaxBreedte;
					if (decimal.TryParse(this.BestaandProfiel.VariabeleBreedte[i].GeefMaximum().ToString(), out bestaandeMaxBreedte) && bestaandeMaxBreedte > maxBreedte)
					{
						maxBreedte = bestaandeMaxBreedte;
					}
				}
			}

			// Each bound falls back on its own: if a minimum of 50 parses but no maximum does, a
			// width of 70 gives 50..70.
			if (minBreedte == decimal.MaxValue)
			{
				minBreedte = (decimal)this.BestaandProfiel.Breedte;
			}
			if (maxBreedte == decimal.MinValue)
			{
				maxBreedte = (decimal)this.BestaandProfiel.Breedte;
			}

			// Value is assigned after both bounds because NumericUpDown throws when Value lies
			// outside Minimum..Maximum.
			this.numProfielBreedte.Minimum = minBreedte;
			this.numProfielBreedte.Maximum = maxBreedte;
			this.numProfielBreedte.Value = (decimal)this.BestaandProfiel.Breedte;

			// Clearing first keeps a second Edit on the same form from stacking presets.
			this.cmbProfielBreedte.Items.Clear();
			if (this.BestaandProfiel.HeeftVariabeleBreedteDefaults)
			{
				// The empty first entry means "no preset". It stays selected when the current
				// width equals none of the defaults, and the validators fall back to it.
				this.cmbProfielBreedte.Items.Add("");
				object selItem = this.cmbProfielBreedte.Items[0];
				// Defaults 60, 70 and 80 with a width of 70 give the items "", "60", "70" and
				// "80", with "70" selected.
				for (int i = 0; i < this.BestaandProfiel.VariabeleBreedteDefaults.Waarden.Count; i++)
				{
					int index  = this.cmbProfielBreedte.Items.Add(this.BestaandProfiel.VariabeleBreedteDefaults.Waarden[i].ToString());
					// Exact double comparison: a preset is preselected only when it matches the
					// width exactly.
					if ((double)this.BestaandProfiel.VariabeleBreedteDefaults.Waarden[i] == this.BestaandProfiel.Breedte)
					{
						selItem = this.cmbProfielBreedte.Items[index];
					}
				}
				if (selItem != null)
				{
					// Setting SelectedItem raises SelectedIndexChanged. The handler writes the
					// preset's value back into the numeric control, or does nothing for the empty
					// entry.
					this.cmbProfielBreedte.SelectedItem = selItem;
				}
			}
			this.mBezigMetInitialisatie = false;
		}
		private void InitProfielHoogte()
		{
			this.mBezigMetInitialisatie = true;
			// Width controls are always enabled, while the depth controls follow the profile's
			// variable-height flags.
			this.numProfielDiepte.Enabled = this.BestaandProfiel.HeeftVariabeleHoogte;
			this.cmbProfielDiepte.Enabled = this.BestaandProfiel.HeeftVariabeleHoogteDefaults;

			decimal minHoogte = decimal.MaxValue;
			decimal maxHoogte = decimal.MinValue;

			if (this.BestaandProfiel.HeeftVariabeleHoogte)
			{
				for (int i = 0; i < this.BestaandProfiel.VariabeleHoogte.Count; i++)
				{
					decimal bestaandeMinHoogte;
					if (decimal.TryParse(this.BestaandProfiel.VariabeleHoogte[i].GeefMinimum().ToString(), out bestaandeMinHoogte) && bestaandeMinHoogte < minHoogte)
					{
						minHoogte = bestaandeMinHoogte;
					}

					decimal bestaandeMaxHoogte;
					if (decimal.TryParse(this.BestaandProfiel.VariabeleHoogte[i].GeefMaximum().ToString(), out bestaandeMaxHoogte) && bestaandeMaxHoogte > maxHoogte)
					{
						maxHoogte = bestaandeMaxHoogte;
					}
				}
			}

			// With no parsable height range, the depth may move one step either way. A depth of 67
			// allows 66..68.
			if (minHoogte == decimal.MaxValue)
			{
				minHoogte = (decimal)this.BestaandProfiel.Diepte - 1;
			}
			if (maxHoogte == decimal.MinValue)
			{
				maxHoogte = (decimal)this.BestaandProfiel.Diepte + 1;
			}

			// Bounds are again set before Value. When no bound parses, the current depth sits in
			// the middle of its range.
			this.numProfielDiepte.Minimum = minHoogte;
			this.numProfielDiepte.Maximum = maxHoogte;
			this.numProfielDiepte.Value = (decimal)this.BestaandProfiel.Diepte;

			// When the profile has no depth defaults, this list stays empty and its disabled
			// ComboBox shows nothing.
			this.cmbProfielDiepte.Items.Clear();
			if (this.BestaandProfiel.HeeftVariabeleHoogteDefaults)
			{
				this.cmbProfielDiepte.Items.Add("");
				object selItem = this.cmbProfielDiepte.Items[0];
				for (int i = 0; i < this.BestaandProfiel.VariabeleHoogteDefaults.Waarden.Count; i++)
				{
					int index = this.cmbProfielDiepte.Items.Add(this.BestaandProfiel.VariabeleHoogteDefaults.Waarden[i].ToString());
					if ((double)this.BestaandProfiel.VariabeleHoogteDefaults.Waarden[i] == this.BestaandProfiel.Diepte)
					{
						selItem = this.cmbProfielDiepte.Items[index];
					}
				}
				if (selItem != null)
				{
					this.cmbProfielDiepte.SelectedItem = selItem;
				}
			}
			this.mBezigMetInitialisatie = false;
		}
		private void ResetControls(Control ctrl)
		{
			ctrl.Enabled = false;
		}
		private void ToonGeometrie()
		{
			double breedte = (double)this.numProfielBreedte.Value;
			double hoogte = (double)this.numProfielDiepte.Value;

			// Only the copy is reparametrised for the preview. The existing profile is untouched
			// until OK is confirmed in Edit.
			this.NieuwProfiel.Parametriseer(breedte, hoogte);

			// Parametriseer runs outside this try, so failures there reach the caller. Only
			// failures in naming and drawing are caught.
			try
			{
				string naam = NieuwProfiel.Naam;
				string[] split = naam.Split(' ');
				naam = split[0];
				// IndexOf finds only a token that is exactly "x", as in a name with spaces around
				// the x.
				int xIndex = Array.IndexOf(split, "x");
				if (xIndex > -1)
				{
					if (xIndex > 0)
						split[xIndex - 1] = breedte.ToString();
					if (xIndex > 0)
						split[xIndex + 1] = hoogte.ToString();
					for (int i = 0; i < split.Length; i++)
					{
						string spl = split[i];
						naam += " " + spl;
					}
				}
				else
				{
					// Without a standalone x, every token that contains an x is replaced by the
					// new sizes: "Kozijn 67x114" with 70 and 120 becomes "Kozijn 70x120".
					for (int i = 1; i < split.Length; i++)
					{
						string spl = split[i];
						naam += spl.Contains("x") ? String.Format(" {0}x{1}", breedte, hoogte) : " " + spl;
					}
				}

				DhGeGeometrie geometrie = this.NieuwProfiel.Geometrie;

				this.viewer.AfbeeldDefinities = geometrie.AfbeeldDefinities;
				// The preview shows the section stored under SnedeNaarRechts. The direct cast to
				// DhGeElementen throws if that entry has another type, and the catch below handles
				// that.
				DhGe2DModel model = ((DhGeElementen)geometrie.Snedes[SnedeType.SnedeNaarRechts]).GeefAfbeeldModel() as DhGe2DModel;
				DhKozijnGeometrieHelper.BepaalAfbeeldDefinities(model, geometrie, false, GebruikerSmaakType.Onbepaald);

				this.viewer.Model = model;
				// Layers whose name contains MaatSpecifiek, compared case-sensitively, are left
				// out of the array given to viewer.Lagen.
				List<DhGeLaag> alleLagen = FenleRexToolForms.LagenForm.VerzamelLagen(model).ToList();
				// Walks backwards so RemoveAt does not skip the element that shifts into the freed
				// index.
				for (int i = alleLagen.Count - 1; i >= 0; i--)
				{
					if (alleLagen[i].Naam.Contains("MaatSpecifiek"))
					{
						alleLagen.RemoveAt(i);
					}
				}
				this.viewer.Lagen = alleLagen.ToArray();
				this.viewer.ZetZoomGeheel();
				this.viewer.ToonModel();
			}
			catch
			{
				// Any failure while building the preview is logged as a session error, and the
				// viewer is cleared instead of showing a stale model.
				DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Afbeelden", "Er is een fout opgetreden bij het afbeelden van een snede of aanzicht."));
				this.viewer.Model = null;
				this.viewer.ToonModel();
			}
		}
		/// <summary>
		/// Both dimensions are rechecked, not only the one that changed, so OK reflects the pair: a
		/// valid width cannot enable OK while the depth is red.
		/// </summary>
		private void ValideerAfmetingen()
		{
			bool valideren = true;
			if (!this.ValideerProfielAfmeting())
			{
				valideren = false;
			}
			// The preview is redrawn only for values inside the allowed ranges and never during
			// initialisation.
			if (valideren && !this.mBezigMetInitialisatie)
			{
				this.ToonGeometrie();
			}
			// OK stays disabled while either dimension is outside its range.
			this.btnOK.Enabled = valideren;
		}
		private bool ValideerProfielAfmeting()
		{
			bool profielValid = true;
			// Both checks always run, so each can reset its own preset list even when the other
			// already failed.
			if (!this.ValideerProfielBreedte())
			{
				profielValid = false;
			}
			if (!this.ValideerProfielHoogte())
			{
				profielValid = false;
			}
			return profielValid;
		}
		/// <summary>
		/// Returns whether the width fits the allowed range. As a side effect, it selects the empty
		/// preset when the value is not one of the defaults.
		/// </summary>
		private bool ValideerProfielBreedte()
		{
			// Validity is decided by VariabeleBreedte.VoldoetWaarde, not by the control's Minimum
			// and Maximum, which only bound what can be entered.
			bool isBreedteValid = this.BestaandProfiel.VariabeleBreedte.VoldoetWaarde((double)this.numProfielBreedte.Value, eItemWaardeType.DhDouble);
			// The Count check covers profiles without width defaults, whose preset list stays
			// empty.
			if (!this.BestaandProfiel.VariabeleBreedteDefaults.VoldoetWaarde((double)this.numProfielBreedte.Value) && this.cmbProfielBreedte.Items.Count > 0)
			{
				this.cmbProfielBreedte.SelectedItem = this.cmbProfielBreedte.Items[0];
			}
			return isBreedteValid;
		}
		private bool ValideerProfielHoogte()
		{
			// Depth follows the same rules as width: VariabeleHoogte decides validity, and a value
			// outside the defaults resets the preset list to its empty entry.
			bool isHoogteValid = this.BestaandProfiel.VariabeleHoogte.VoldoetWaarde((double)this.numProfielDiepte.Value, eItemWaardeType.DhDouble);
			if (!this.BestaandProfiel.VariabeleHoogteDefaults.VoldoetWaarde((double)this.numProfielDiepte.Value) && this.cmbProfielDiepte.Items.Count > 0)
			{
				this.cmbProfielDiepte.SelectedItem = this.cmbProfielDiepte.Items[0];
			}
			return isHoogteValid;
		}
		/// <summary>
		/// The text is updated even while the label is hidden, so it is already right when
		/// chkOverigeProfielen shows it. Until this handler first runs, the label keeps its
		/// designer text.
		/// </summary>
		private void chkKopieMaken_CheckedChanged(object sender, EventArgs e)
		{
			String action = "gewijzigd";
			if (chkKopieMaken.Checked)
				action = "gekopiëerd";
			this.lblLetOp.Text = "Let op: Alle bestaande profielen worden " + action;
		}
		private void chkOverigeProfielen_CheckedChanged(object sender, EventArgs e)
		{
			// The warning is shown only while changes apply to all profiles. Its wording follows
			// the copy option.
			this.lblLetOp.Visible = chkOverigeProfielen.Checked;
		}
		private void cmbProfielBreedte_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Setting Value raises ValueChanged, whose validation may select item 0. That item is
			// the empty entry, which fails TryParse, so the cycle stops there.
			if (this.cmbProfielBreedte.SelectedItem != null)
			{
				decimal nieuweWaarde;
				if (decimal.TryParse(this.cmbProfielBreedte.SelectedItem.ToString(), out nieuweWaarde))
				{
					this.numProfielBreedte.Value = nieuweWaarde;
				}
			}
		}
		/// <summary>
		/// Mirrors the width handler. The empty entry fails TryParse, so selecting it leaves the
		/// depth unchanged.
		/// </summary>
		private void cmbProfielHoogte_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.cmbProfielDiepte.SelectedItem != null)
			{
				decimal nieuweWaarde;
				if (decimal.TryParse(this.cmbProfielDiepte.SelectedItem.ToString(), out nieuweWaarde))
				{
					this.numProfielDiepte.Value = nieuweWaarde;
				}
			}
		}
		private void numProfielBreedte_ValueChanged(object sender, EventArgs e)
		{
			Color c = SystemColors.WindowText;
			// Red marks a width outside the allowed range. The value itself is kept so the user
			// can correct it.
			if (!this.ValideerProfielBreedte())
			{
				c = Color.Red;
			}
			this.numProfielBreedte.ForeColor = c;
			// Runs during initialisation too. This keeps OK and the preset selections in step,
			// while the flag holds back only the preview.
			this.ValideerAfmetingen();
		}
		private void numProfielHoogte_ValueChanged(object sender, EventArgs e)
		{
			Color c = SystemColors.WindowText;
			if (!this.ValideerProfielHoogte())
			{
				c = Color.Red;
			}
			this.numProfielDiepte.ForeColor = c;
			this.ValideerAfmetingen();
		}

		/// <summary>
		/// Disposes the container that both GroepHeader controls were created with. The other
		/// controls are disposed by base.Dispose through the Controls collection.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Wires the ValueChanged, SelectedIndexChanged and CheckedChanged handlers that the
		/// validation and preview depend on. OK and Annuleren close the dialog through their
		/// DialogResult, which Edit reads from ShowDialog.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numProfielBreedte = new System.Windows.Forms.NumericUpDown();
            this.numProfielDiepte = new System.Windows.Forms.NumericUpDown();
            this.cmbProfielBreedte = new System.Windows.Forms.ComboBox();
            this.cmbProfielDiepte = new System.Windows.Forms.ComboBox();
            this.viewer = new Dh2DViewer.Dh2DViewer();
            this.btnAnnuleren = new DBBCommonUI.DBBTextButton();
            this.btnOK = new DBBCommonUI.DBBTextButton();
            this.chkOverigeProfielen = new System.Windows.Forms.CheckBox();
            this.chkKopieMaken = new System.Windows.Forms.CheckBox();
            this.groepHeader2 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.groepHeader1 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.lblLetOp = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numProfielBreedte)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numProfielDiepte)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Breedte";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Diepte";
            // 
            // numProfielBreedte
            // 
            this.numProfielBreedte.Location = new System.Drawing.Point(64, 40);
            this.numProfielBreedte.Name = "numProfielBreedte";
            this.numProfielBreedte.Size = new System.Drawing.Size(48, 20);
            this.numProfielBreedte.TabIndex = 2;
            this.numProfielBreedte.ValueChanged += new System.EventHandler(this.numProfielBreedte_ValueChanged);
            // 
            // numProfielDiepte
            // 
            this.numProfielDiepte.Location = new System.Drawing.Point(64, 64);
            this.numProfielDiepte.Name = "numProfielDiepte";
            this.numProfielDiepte.Size = new System.Drawing.Size(48, 20);
            this.numProfielDiepte.TabIndex = 2;
            this.numProfielDiepte.ValueChanged += new System.EventHandler(this.numProfielHoogte_ValueChanged);
            // 
            // cmbProfielBreedte
            // 
            this.cmbProfielBreedte.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProfielBreedte.FormattingEnabled = true;
            this.cmbProfielBreedte.Location = new System.Drawing.Point(120, 40);
            this.cmbProfielBreedte.Name = "cmbProfielBreedte";
            this.cmbProfielBreedte.Size = new System.Drawing.Size(56, 21);
            this.cmbProfielBreedte.TabIndex = 3;
            this.cmbProfielBreedte.SelectedIndexChanged += new System.EventHandler(this.cmbProfielBreedte_SelectedIndexChanged);
            // 
            // cmbProfielDiepte
            // 
            this.cmbProfielDiepte.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProfielDiepte.FormattingEnabled = true;
            this.cmbProfielDiepte.Location = new System.Drawing.Point(120, 64);
            this.cmbProfielDiepte.Name = "cmbProfielDiepte";
            this.cmbProfielDiepte.Size = new System.Drawing.Size(56, 21);
            this.cmbProfielDiepte.TabIndex = 3;
            this.cmbProfielDiepte.SelectedIndexChanged += new System.EventHandler(this.cmbProfielHoogte_SelectedIndexChanged);
            // 
            // viewer
            // 
            this.viewer.AchtergrondKleur = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.viewer.Location = new System.Drawing.Point(8, 136);
            this.viewer.Name = "viewer";
            this.viewer.Size = new System.Drawing.Size(480, 272);
            this.viewer.TabIndex = 5;
            this.viewer.ToolsVisible = false;
            // 
            // btnAnnuleren
            // 
            this.btnAnnuleren.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnuleren.Location = new System.Drawing.Point(416, 416);
            this.btnAnnuleren.Name = "btnAnnuleren";
            this.btnAnnuleren.Size = new System.Drawing.Size(75, 23);
            this.btnAnnuleren.TabIndex = 6;
            this.btnAnnuleren.Text = "Annuleren";
            this.btnAnnuleren.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(336, 416);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // chkOverigeProfielen
            // 
            this.chkOverigeProfielen.AutoSize = true;
            this.chkOverigeProfielen.Location = new System.Drawing.Point(184, 64);
            this.chkOverigeProfielen.Name = "chkOverigeProfielen";
            this.chkOverigeProfielen.Size = new System.Drawing.Size(209, 17);
            this.chkOverigeProfielen.TabIndex = 7;
            this.chkOverigeProfielen.Text = "Wijzigingen toepassen op alle profielen";
            this.chkOverigeProfielen.UseVisualStyleBackColor = true;
            this.chkOverigeProfielen.CheckedChanged += new System.EventHandler(this.chkOverigeProfielen_CheckedChanged);
            // 
            // chkKopieMaken
            // 
            this.chkKopieMaken.AutoSize = true;
            this.chkKopieMaken.Location = new System.Drawing.Point(184, 40);
            this.chkKopieMaken.Name = "chkKopieMaken";
            this.chkKopieMaken.Size = new System.Drawing.Size(286, 17);
            this.chkKopieMaken.TabIndex = 7;
            this.chkKopieMaken.Text = "Wijzigingen als variant profiel toevoegen (kopie maken)";
            this.chkKopieMaken.UseVisualStyleBackColor = true;
            this.chkKopieMaken.CheckedChanged += new System.EventHandler(this.chkKopieMaken_CheckedChanged);
            // 
            // groepHeader2
            // 
            this.groepHeader2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader2.Location = new System.Drawing.Point(8, 112);
            this.groepHeader2.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader2.Name = "groepHeader2";
            this.groepHeader2.Size = new System.Drawing.Size(480, 24);
            this.groepHeader2.TabIndex = 0;
            this.groepHeader2.Text = "Voorbeeld";
            this.groepHeader2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groepHeader1
            // 
            this.groepHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader1.Location = new System.Drawing.Point(8, 8);
            this.groepHeader1.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader1.Name = "groepHeader1";
            this.groepHeader1.Size = new System.Drawing.Size(480, 24);
            this.groepHeader1.TabIndex = 0;
            this.groepHeader1.Text = "Profiel afmetingen";
            this.groepHeader1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLetOp
            // 
            this.lblLetOp.AutoSize = true;
            this.lblLetOp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLetOp.Location = new System.Drawing.Point(184, 88);
            this.lblLetOp.Name = "lblLetOp";
            this.lblLetOp.Size = new System.Drawing.Size(292, 13);
            this.lblLetOp.TabIndex = 8;
            this.lblLetOp.Text = "Let op: alle bestaande profielen worden gewijzigd!";
            this.lblLetOp.Visible = false;
            // 
            // FormProfielEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(497, 451);
            this.Controls.Add(this.lblLetOp);
            this.Controls.Add(this.chkKopieMaken);
            this.Controls.Add(this.chkOverigeProfielen);
            this.Controls.Add(this.btnAnnuleren);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.viewer);
            this.Controls.Add(this.cmbProfielDiepte);
            this.Controls.Add(this.cmbProfielBreedte);
            this.Controls.Add(this.numProfielDiepte);
            this.Controls.Add(this.numProfielBreedte);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groepHeader2);
            this.Controls.Add(this.groepHeader1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormProfielEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wijzig profiel eigenschappen";
            ((System.ComponentModel.ISupportInitialize)(this.numProfielBreedte)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numProfielDiepte)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
