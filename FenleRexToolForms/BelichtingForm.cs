/*
 * A dialog for editing a shared Belichting object: it copies the object's values into start
 * fields, shows them on the controls, and writes the controls back only when Toepassen is clicked,
 * then calls the supplied callback. A start value is also written back for each slider the user
 * has not moved, so values are not rounded to whole percents. A change event from the Belichting
 * reloads the start values, except during the form's own write-back. Herstel restores the controls
 * from the start fields, and closing without applying leaves the object untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BelvoRia;

namespace FenleRexToolForms {
	internal class BelichtingForm : Form {
		#region Properties
		// de te tonen belichting
		private Belichting mBelichting;
		internal Belichting Belichting {
			set {
				if (value == null) {
					throw new ArgumentNullException("Geen belichting aangeleverd.");
				}

				// Unsubscribe from the old object before swapping, so it no longer reloads this
				// form when it changes.
				mBelichting.BelichtingVeranderd -= new Action(Belichting_BelichtingVeranderd);
				mBelichting = value;
				mBelichting.BelichtingVeranderd += new Action(Belichting_BelichtingVeranderd);

				// Store first, then show, because ZetStartWaarden reads only the start fields.
				BewaarStartWaarden();
				ZetStartWaarden();
			}
			get => mBelichting;
		}
		// de te doorlopen methode bij Toepassen
		private readonly Action mBijToepassen;
		// indicatie interne aanpassing van Belichting
		private bool mIsInterneAanpassing = false;

		// startwaarden voor reset en sluiten zonder toepassen
		private bool mStartIsCameraLicht;
		private double mStartLichtvalRichting;
		private double mStartLichtvalHelling;
		private double mStartOmgevinglichtSterkte;
		private double mStartLichtbronSterkte;
		private double mStartSchittering;
		private double mStartSlagschaduwVerzadiging;
		private bool mStartToonSlagschaduw;
		#endregion Properties

		#region Controls
		private Button btnToepassen;
		private Button btnSluiten;
		private TrackBar trbOmgevinglichtSterkte;
		private TrackBar trbSchittering;
		private CheckBox chbToonSlagschaduw;
		private TrackBar trbSlagschaduwVerzadiging;
		private RadioButton rbCameralicht;
		private RadioButton rbModellicht;
		private Button btnHerstel;
		private LichtvalRichtingControl ctrlLichtvalRichting;
		private LichtvalHellingControl ctrlLichtvalHelling;
		private Label lSlagschaduw;
		private Label lSlagschaduwLicht;
		private Label lSlagschaduwDonker;
		private TrackBar trbLichtbronSterkte;
		private Label lTotaleSterkte;
		private IContainer components;
		#endregion Controls

		#region Constructor
		/// <summary>
		/// InitializeComponent must run first, because the checks and the legacy branch below touch
		/// controls it creates.
		/// </summary>
		public BelichtingForm(Belichting Belichting, Action BijToepassen, bool MetLegacy) {
			InitializeComponent();

			if (BijToepassen == null) {
				throw new ArgumentNullException("Geen methode voor toepassen aangeleverd.");
			}
			mBijToepassen = BijToepassen;

			if (Belichting == null) {
				throw new ArgumentNullException("Geen belichting aangeleverd.");
			}
			mBelichting = Belichting;
			mBelichting.BelichtingVeranderd += new Action(Belichting_BelichtingVeranderd);

			// This must happen before BewaarStartWaarden, which reads chbToonSlagschaduw.Enabled
			// to force the start shadow setting to false.
			if (MetLegacy) {
				chbToonSlagschaduw.Checked = false;
				chbToonSlagschaduw.Enabled = false;
				trbSlagschaduwVerzadiging.Enabled = false;
				lSlagschaduw.Enabled = false;
				lSlagschaduwLicht.Enabled = false;
				lSlagschaduwDonker.Enabled = false;
			}

			BewaarStartWaarden();
			ZetStartWaarden();
		}
		#endregion Constructor

		#region Designer
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			ctrlLichtvalHelling = new LichtvalHellingControl();
			rbCameralicht = new RadioButton();
			ctrlLichtvalRichting = new LichtvalRichtingControl();
			rbModellicht = new RadioButton();
			lSlagschaduw = new Label();
			lSlagschaduwLicht = new Label();
			lSlagschaduwDonker = new Label();
			trbSchittering = new TrackBar();
			trbOmgevinglichtSterkte = new TrackBar();
			btnSluiten = new Button();
			chbToonSlagschaduw = new CheckBox();
			trbSlagschaduwVerzadiging = new TrackBar();
			btnHerstel = new Button();
			trbLichtbronSterkte = new TrackBar();
			lTotaleSterkte = new Label();
			btnToepassen = new Button();
			Label label12 = new Label();
			Label label13 = new Label();
			Label label11 = new Label();
			Label label21 = new Label();
			Label label02 = new Label();
			Label label03 = new Label();
			GroupBox glLichtval = new GroupBox();
			Label label01 = new Label();
			Label label22 = new Label();
			Label label23 = new Label();
			Label label14 = new Label();
			Label label15 = new Label();
			glLichtval.SuspendLayout();
			((ISupportInitialize)trbSchittering).BeginInit();
			((ISupportInitialize)trbOmgevinglichtSterkte).BeginInit();
			((ISupportInitialize)trbSlagschaduwVerzadiging).BeginInit();
			((ISupportInitialize)trbLichtbronSterkte).BeginInit();
			SuspendLayout();
			// 
			// label12
			// 
			label12.Location = new Point(100, 183);
			label12.Name = "label12";
			label12.Size = new Size(80, 13);
			label12.TabIndex = 0;
			label12.Text = "Zwak";
			// 
			// label13
			// 
			label13.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			label13.Location = new Point(293, 183);
			label13.Name = "label13";
			label13.Size = new Size(51, 13);
			label13.TabIndex = 0;
			label13.Text = "Sterk";
			// 
			// label11
			// 
			label11.Location = new Point(9, 201);
			label11.Name = "label11";
			label11.Size = new Size(80, 13);
			label11.TabIndex = 0;
			label11.Text = "Omgevinglicht:";
			// 
			// label21
			// 
			label21.Location = new Point(9, 315);
			label21.Name = "label21";
			label21.Size = new Size(75, 13);
			label21.TabIndex = 0;
			label21.Text = "Schittering:";
			// 
			// label02
			// 
			label02.Location = new Point(121, 21);
			label02.Name = "label02";
			label02.Size = new Size(50, 13);
			label02.TabIndex = 0;
			label02.Text = "Richting:";
			// 
			// label03
			// 
			label03.Location = new Point(236, 21);
			label03.Name = "label03";
			label03.Size = new Size(50, 13);
			label03.TabIndex = 0;
			label03.Text = "Helling:";
			// 
			// glLichtval
			// 
			glLichtval.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			glLichtval.Controls.Add(ctrlLichtvalHelling);
			glLichtval.Controls.Add(rbCameralicht);
			glLichtval.Controls.Add(ctrlLichtvalRichting);
			glLichtval.Controls.Add(rbModellicht);
			glLichtval.Controls.Add(label02);
			glLichtval.Controls.Add(label01);
			glLichtval.Controls.Add(label03);
			glLichtval.Location = new Point(9, 10);
			glLichtval.Name = "glLichtval";
			glLichtval.Size = new Size(321, 159);
			glLichtval.TabIndex = 2;
			glLichtval.TabStop = false;
			glLichtval.Text = "Lichtval";
			// 
			// ctrlLichtvalHelling
			// 
			ctrlLichtvalHelling.Location = new Point(239, 38);
			ctrlLichtvalHelling.Name = "ctrlLichtvalHelling";
			ctrlLichtvalHelling.Size = new Size(70, 110);
			ctrlLichtvalHelling.Spiegelen = true;
			ctrlLichtvalHelling.TabIndex = 6;
			// 
			// rbCameralicht
			// 
			rbCameralicht.AutoSize = true;
			rbCameralicht.Location = new Point(13, 65);
			rbCameralicht.Name = "rbCameralicht";
			rbCameralicht.Size = new Size(77, 17);
			rbCameralicht.TabIndex = 2;
			rbCameralicht.TabStop = true;
			rbCameralicht.Text = "De camera";
			rbCameralicht.UseVisualStyleBackColor = true;
			// 
			// ctrlLichtvalRichting
			// 
			ctrlLichtvalRichting.Location = new Point(121, 38);
			ctrlLichtvalRichting.Name = "ctrlLichtvalRichting";
			ctrlLichtvalRichting.Size = new Size(110, 110);
			ctrlLichtvalRichting.TabIndex = 4;
			// 
			// rbModellicht
			// 
			rbModellicht.AutoSize = true;
			rbModellicht.Location = new Point(13, 42);
			rbModellicht.Name = "rbModellicht";
			rbModellicht.Size = new Size(73, 17);
			rbModellicht.TabIndex = 1;
			rbModellicht.TabStop = true;
			rbModellicht.Text = "Het model";
			rbModellicht.UseVisualStyleBackColor = true;
			rbModellicht.CheckedChanged += new EventHandler(rbModellicht_CheckedChanged);
			// 
			// label01
			// 
			label01.Location = new Point(10, 21);
			label01.Name = "label01";
			label01.Size = new Size(100, 13);
			label01.TabIndex = 0;
			label01.Text = "Ten opzichte van:";
			// 
			// label22
			// 
			label22.Location = new Point(100, 297);
			label22.Name = "label22";
			label22.Size = new Size(80, 13);
			label22.TabIndex = 0;
			label22.Text = "Weinig";
			// 
			// label23
			// 
			label23.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			label23.Location = new Point(296, 297);
			label23.Name = "label23";
			label23.Size = new Size(51, 13);
			label23.TabIndex = 0;
			label23.Text = "Veel";
			// 
			// label14
			// 
			label14.Location = new Point(9, 234);
			label14.Name = "label14";
			label14.Size = new Size(75, 13);
			label14.TabIndex = 0;
			label14.Text = "Lichtbron:";
			// 
			// label15
			// 
			label15.Location = new Point(100, 267);
			label15.Name = "label15";
			label15.Size = new Size(100, 13);
			label15.TabIndex = 0;
			label15.Text = "Totale lichtsterkte:";
			// 
			// lSlagschaduw
			// 
			lSlagschaduw.Location = new Point(9, 398);
			lSlagschaduw.Name = "lSlagschaduw";
			lSlagschaduw.Size = new Size(75, 13);
			lSlagschaduw.TabIndex = 0;
			lSlagschaduw.Text = "Slagschaduw:";
			// 
			// lSlagschaduwLicht
			// 
			lSlagschaduwLicht.Location = new Point(100, 380);
			lSlagschaduwLicht.Name = "lSlagschaduwLicht";
			lSlagschaduwLicht.Size = new Size(79, 13);
			lSlagschaduwLicht.TabIndex = 0;
			lSlagschaduwLicht.Text = "Licht";
			// 
			// lSlagschaduwDonker
			// 
			lSlagschaduwDonker.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lSlagschaduwDonker.Location = new Point(282, 380);
			lSlagschaduwDonker.Name = "lSlagschaduwDonker";
			lSlagschaduwDonker.Size = new Size(51, 13);
			lSlagschaduwDonker.TabIndex = 0;
			lSlagschaduwDonker.Text = "Donker";
			// 
			// trbSchittering
			// 
			trbSchittering.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			trbSchittering.LargeChange = 10;
			trbSchittering.Location = new Point(90, 311);
			trbSchittering.Maximum = 100;
			trbSchittering.Name = "trbSchittering";
			trbSchittering.Size = new Size(242, 45);
			trbSchittering.TabIndex = 5;
			trbSchittering.TickFrequency = 10;
			trbSchittering.ValueChanged += new EventHandler(trbAlle_ValueChanged);
			// 
			// trbOmgevinglichtSterkte
			// 
			trbOmgevinglichtSterkte.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			trbOmgevinglichtSterkte.LargeChange = 10;
			trbOmgevinglichtSterkte.Location = new Point(90, 197);
			trbOmgevinglichtSterkte.Maximum = 100;
			trbOmgevinglichtSterkte.Name = "trbOmgevinglichtSterkte";
			trbOmgevinglichtSterkte.Size = new Size(242, 45);
			trbOmgevinglichtSterkte.TabIndex = 3;
			trbOmgevinglichtSterkte.TickFrequency = 10;
			trbOmgevinglichtSterkte.ValueChanged += new EventHandler(trbLichtSterkte_ValueChanged);
			// 
			// btnSluiten
			// 
			btnSluiten.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnSluiten.DialogResult = DialogResult.Cancel;
			btnSluiten.Location = new Point(254, 441);
			btnSluiten.Name = "btnSluiten";
			btnSluiten.Size = new Size(75, 24);
			btnSluiten.TabIndex = 1;
			btnSluiten.Text = "&Sluiten";
			btnSluiten.Click += new EventHandler(btnSluiten_Click);
			// 
			// chbToonSlagschaduw
			// 
			chbToonSlagschaduw.AutoSize = true;
			chbToonSlagschaduw.Location = new Point(12, 355);
			chbToonSlagschaduw.Name = "chbToonSlagschaduw";
			chbToonSlagschaduw.Size = new Size(128, 17);
			chbToonSlagschaduw.TabIndex = 6;
			chbToonSlagschaduw.Text = "Toon slagschaduwen";
			chbToonSlagschaduw.UseVisualStyleBackColor = true;
			chbToonSlagschaduw.CheckedChanged += new EventHandler(chbToonSlagschaduw_CheckedChanged);
			// 
			// trbSlagschaduwVerzadiging
			// 
			trbSlagschaduwVerzadiging.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			trbSlagschaduwVerzadiging.Enabled = false;
			trbSlagschaduwVerzadiging.LargeChange = 10;
			trbSlagschaduwVerzadiging.Location = new Point(90, 394);
			trbSlagschaduwVerzadiging.Maximum = 100;
			trbSlagschaduwVerzadiging.Name = "trbSlagschaduwVerzadiging";
			trbSlagschaduwVerzadiging.Size = new Size(242, 45);
			trbSlagschaduwVerzadiging.TabIndex = 7;
			trbSlagschaduwVerzadiging.TickFrequency = 10;
			trbSlagschaduwVerzadiging.ValueChanged += new EventHandler(trbAlle_ValueChanged);
			// 
			// btnHerstel
			// 
			btnHerstel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnHerstel.Location = new Point(12, 441);
			btnHerstel.Name = "btnHerstel";
			btnHerstel.Size = new Size(75, 24);
			btnHerstel.TabIndex = 8;
			btnHerstel.Text = "&Herstel";
			btnHerstel.Click += new EventHandler(btnHerstel_Click);
			// 
			// trbLichtbronSterkte
			// 
			trbLichtbronSterkte.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			trbLichtbronSterkte.LargeChange = 10;
			trbLichtbronSterkte.Location = new Point(90, 230);
			trbLichtbronSterkte.Maximum = 100;
			trbLichtbronSterkte.Name = "trbLichtbronSterkte";
			trbLichtbronSterkte.Size = new Size(242, 45);
			trbLichtbronSterkte.TabIndex = 4;
			trbLichtbronSterkte.TickFrequency = 10;
			trbLichtbronSterkte.ValueChanged += new EventHandler(trbLichtSterkte_ValueChanged);
			// 
			// lTotaleSterkte
			// 
			lTotaleSterkte.AutoSize = true;
			lTotaleSterkte.Location = new Point(200, 267);
			lTotaleSterkte.Name = "lTotaleSterkte";
			lTotaleSterkte.Size = new Size(33, 13);
			lTotaleSterkte.TabIndex = 0;
			lTotaleSterkte.Text = "100%";
			// 
			// btnToepassen
			// 
			btnToepassen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnToepassen.Location = new Point(173, 441);
			btnToepassen.Name = "btnToepassen";
			btnToepassen.Size = new Size(75, 24);
			btnToepassen.TabIndex = 0;
			btnToepassen.Text = "&Toepassen";
			btnToepassen.Click += new EventHandler(btnToepassen_Click);
			// 
			// BelichtingForm
			// 
			AcceptButton = btnToepassen;
			AutoScaleMode = AutoScaleMode.None;
			CancelButton = btnSluiten;
			ClientSize = new Size(341, 475);
			Controls.Add(lTotaleSterkte);
			Controls.Add(label15);
			Controls.Add(label14);
			Controls.Add(trbLichtbronSterkte);
			Controls.Add(lSlagschaduwDonker);
			Controls.Add(lSlagschaduwLicht);
			Controls.Add(glLichtval);
			Controls.Add(trbSlagschaduwVerzadiging);
			Controls.Add(trbSchittering);
			Controls.Add(lSlagschaduw);
			Controls.Add(label23);
			Controls.Add(label13);
			Controls.Add(label21);
			Controls.Add(label22);
			Controls.Add(label11);
			Controls.Add(label12);
			Controls.Add(trbOmgevinglichtSterkte);
			Controls.Add(btnHerstel);
			Controls.Add(btnToepassen);
			Controls.Add(btnSluiten);
			Controls.Add(chbToonSlagschaduw);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BelichtingForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = " Belichting";
			glLichtval.ResumeLayout(false);
			glLichtval.PerformLayout();
			((ISupportInitialize)trbSchittering).EndInit();
			((ISupportInitialize)trbOmgevinglichtSterkte).EndInit();
			((ISupportInitialize)trbSlagschaduwVerzadiging).EndInit();
			((ISupportInitialize)trbLichtbronSterkte).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion Designer

		#region Events Interne aanpassing van Belichting
		// belichting is door iets ergens intern aangepast
		private void Belichting_BelichtingVeranderd() {
			// Set only inside LeesHuidigeWaarden, so applying does not replace the start values
			// that Herstel returns to.
			if (mIsInterneAanpassing) {
				// mutatie komt vanuit het formulier zelf; niet verder doorgeven
				return;
			}

			BewaarStartWaarden();
			ZetStartWaarden();
		}
		#endregion Events Interne aanpassing van Belichting

		#region Events Wijzigen lichtval
		/// <summary>
		/// The two radio buttons share one group box, so a switch either way changes
		/// rbModellicht.Checked and this one handler covers both.
		/// </summary>
		private void rbModellicht_CheckedChanged(object sender, EventArgs e) {
			ctrlLichtvalRichting.IsCameraLicht = rbCameralicht.Checked;
		}
		#endregion Events Wijzigen lichtval

		#region Events Wijzigen belichting
		private void chbToonSlagschaduw_CheckedChanged(object sender, EventArgs e) {
			trbSlagschaduwVerzadiging.Enabled = chbToonSlagschaduw.Checked;
		}

		private void trbLichtSterkte_ValueChanged(object sender, EventArgs e) {
			// Example: 60 + 30 gives "90% (onderbelicht)"; exactly 100 shows "100% " with no
			// remark.
			int lTotaleWaarde = trbOmgevinglichtSterkte.Value + trbLichtbronSterkte.Value;
			string lVermelding = lTotaleWaarde < 100 ? "(onderbelicht)" : lTotaleWaarde > 100 ? "(overbelicht)" : string.Empty;
			lTotaleSterkte.Text = string.Format("{0}% {1}", lTotaleWaarde.ToString(), lVermelding);

			trbAlle_ValueChanged(sender, e);
		}

		/// <summary>
		/// A null Tag marks a slider as moved by the user, so LeesHuidigeWaarden uses its rounded
		/// value instead of the exact start value.
		/// </summary>
		private void trbAlle_ValueChanged(object sender, EventArgs e) {
			// reset interne aanpassing
			(sender as TrackBar).Tag = null;
		}
		#endregion Events Wijzigen belichting

		#region Events Toepassen/Sluiten
		private void btnHerstel_Click(object sender, EventArgs e) {
			ZetStartWaarden();
		}

		private void btnToepassen_Click(object sender, EventArgs e) {
			LeesHuidigeWaarden();
			mBijToepassen();
		}

		private void btnSluiten_Click(object sender, EventArgs e) {
			Close();
		}
		#endregion Events Toepassen/Sluiten

		#region Events Form
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
		}

		protected override void OnClosed(EventArgs e) {
			// Detach from the shared object so its changes no longer call into a closed form.
			mBelichting.BelichtingVeranderd -= new Action(Belichting_BelichtingVeranderd);
			base.OnClosed(e);
		}
		#endregion Events Form

		#region Waarden
		// kan zijn:
		// - laden als StartWaarden
		// - niet geladen: bij doorvoeren wijzigingen
		private void BewaarStartWaarden() {
			mStartIsCameraLicht = mBelichting.IsCameraLicht;
			// Lichtval geeft normalen; bepaal richting en helling: afmeten vanuit (0,0,-1)
			mBelichting.GeefLichtval(out mStartLichtvalRichting, out mStartLichtvalHelling);
			// zorg dat 0 <= Richting < 360
			mStartLichtvalRichting = (mStartLichtvalRichting % 360 + 360) % 360;

			mStartOmgevinglichtSterkte = mBelichting.OmgevinglichtSterkte;
			mStartLichtbronSterkte = mBelichting.LichtbronSterkte;
			mStartSchittering = mBelichting.LichtSchittering;
			mStartSlagschaduwVerzadiging = mBelichting.SlagschaduwVerzadiging;
			// When the shadow controls are disabled for legacy use, shadows always start as off.
			mStartToonSlagschaduw = chbToonSlagschaduw.Enabled ? mBelichting.ToonSlagschaduw : false;
		}

		// kan zijn:
		// - laden
		// - interne aanpassing
		private void ZetStartWaarden() {
			ctrlLichtvalRichting.SetValue(mStartLichtvalRichting, mStartIsCameraLicht);
			ctrlLichtvalHelling.Value = mStartLichtvalHelling;
			// opm: alleen de instelling is extern relevant, niet het gevolg voor de posities van camera en model
			rbCameralicht.Checked = mStartIsCameraLicht;
			rbModellicht.Checked = !mStartIsCameraLicht;

			// Values are fractions scaled to 0..100. A start value above 1.0 or below 0 falls
			// outside the TrackBar range, and setting Value then throws.
			trbOmgevinglichtSterkte.Value = (int)Math.Round(100 * mStartOmgevinglichtSterkte, MidpointRounding.AwayFromZero);
			trbLichtbronSterkte.Value = (int)Math.Round(100 * mStartLichtbronSterkte, MidpointRounding.AwayFromZero);
			trbSchittering.Value = (int)Math.Round(100 * mStartSchittering, MidpointRounding.AwayFromZero);
			trbSlagschaduwVerzadiging.Value = (int)Math.Round(100 * mStartSlagschaduwVerzadiging, MidpointRounding.AwayFromZero);
			chbToonSlagschaduw.Checked = mStartToonSlagschaduw;

			// reset interne aanpassing
			trbOmgevinglichtSterkte.Tag = true;
			// These are set after the Value assignments because each assignment may raise
			// ValueChanged, which clears the Tag. Example: a start value of 0.337 shows as 34, and
			// if the slider is untouched 0.337 is written back, not 0.34.
			trbLichtbronSterkte.Tag = true;
			trbSchittering.Tag = true;
			trbSlagschaduwVerzadiging.Tag = true;
		}

		// kan zijn:
		// - toepassen
		private void LeesHuidigeWaarden() {
			// Suppresses Belichting_BelichtingVeranderd for the change events that the writes
			// below raise.
			mIsInterneAanpassing = true;

			// The writes are grouped between SuspendUpdate and ResumeUpdate, which must stay
			// paired.
			mBelichting.SuspendUpdate();
			mBelichting.IsCameraLicht = rbCameralicht.Checked;
			mBelichting.ZetLichtval(ctrlLichtvalRichting.Value, ctrlLichtvalHelling.Value);
			double lWaarde;
			// A non-null Tag means the slider was not moved since the last ZetStartWaarden, so the
			// exact start value is written back instead of the slider position divided by 100.
			lWaarde = trbOmgevinglichtSterkte.Tag != null ? mStartOmgevinglichtSterkte : trbOmgevinglichtSterkte.Value / 100.0;
			mBelichting.OmgevinglichtSterkte = lWaarde;
			lWaarde = trbLichtbronSterkte.Tag != null ? mStartLichtbronSterkte : trbLichtbronSterkte.Value / 100.0;
			mBelichting.LichtbronSterkte = lWaarde;
			lWaarde = trbSchittering.Tag != null ? mStartSchittering : trbSchittering.Value / 100.0;
			mBelichting.LichtSchittering = lWaarde;
			lWaarde = trbSlagschaduwVerzadiging.Tag != null ? mStartSlagschaduwVerzadiging : trbSlagschaduwVerzadiging.Value / 100.0;
			mBelichting.SlagschaduwVerzadiging = lWaarde;
			mBelichting.ToonSlagschaduw = chbToonSlagschaduw.Checked;
			mBelichting.ResumeUpdate();

			mIsInterneAanpassing = false;
		}
		#endregion Waarden
	}
}
